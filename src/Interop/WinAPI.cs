using System;
using System.Runtime.InteropServices;

namespace Interop
{
    /// <summary>
    /// Windows structures and error codes the audio pipeline speaks in
    /// </summary>
    public class WinAPI
    {
        /// <summary>
        /// PCM wave format as it stands in a WAV file's 16 byte 'fmt ' chunk
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct WAVEFORMAT
        {
            public short wFormatTag;
            public short nChannels;
            public int nSamplesPerSec;
            public int nAvgBytesPerSec;
            public short nBlockAlign;
            public short wBitsPerSample;

            public const short WAVE_FORMAT_PCM = 1;

            public WAVEFORMAT(int samplesPerSec, int bitsPerSample, int channels)
            {
                wFormatTag = WAVE_FORMAT_PCM;
                nChannels = (short)channels;
                nSamplesPerSec = samplesPerSec;
                wBitsPerSample = (short)bitsPerSample;
                nBlockAlign = (short)(channels * (bitsPerSample >> 3));
                nAvgBytesPerSec = samplesPerSec * nBlockAlign;
            }
        }

        /// <summary>
        /// COM/DirectShow errors a decode or playback can fail with
        /// </summary>
        public enum HRESULT : int
        {
            FileAccessDenied = unchecked((int)0x80070005),          // E_ACCESSDENIED
            FileNotFound = unchecked((int)0x80070002),              // ERROR_FILE_NOT_FOUND
            FileUnaccessible = unchecked((int)0x80070020),          // ERROR_SHARING_VIOLATION
            BinaryError1 = unchecked((int)0x800401F9),              // CO_E_ERRORINDLL
            ClassBinaryNotFound = unchecked((int)0x800401F8),       // CO_E_DLLNOTFOUND
            ClassNotRegistered = unchecked((int)0x80040154),        // REGDB_E_CLASSNOTREG
            DirectSoundDeviceNotFound = unchecked((int)0x88780078), // DSERR_NODRIVER
            UnrecognizedStream = unchecked((int)0x80040240),        // VFW_E_UNKNOWN_FILE_TYPE
            CannotRenderFile1 = unchecked((int)0x80040218),         // VFW_E_CANNOT_RENDER
            CannotRenderFile2 = unchecked((int)0x80040217),         // VFW_E_CANNOT_CONNECT
            CannotRenderFile3 = unchecked((int)0x80040265),         // VFW_E_UNSUPPORTED_STREAM
            InvalidMediaType = unchecked((int)0x80040200),          // VFW_E_INVALIDMEDIATYPE
            DRMLicenceRequired = unchecked((int)0xC00D2759),        // NS_E_DRM_LICENSE_NOTACQUIRED
            UnspecifiedError = unchecked((int)0x80004005),          // E_FAIL
        }

        public static string HrToString(HRESULT hr)
        {
            return String.Format("{0} (0x{1:X8})", hr, (int)hr);
        }
    }
}
