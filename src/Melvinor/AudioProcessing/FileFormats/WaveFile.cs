/*
 * Parses a RIFF/WAVE stream in one pass inside the constructor. It checks the RIFF and WAVE tags,
 * reads the first 16 bytes of the fmt chunk into a WAVEFORMAT, and skips any extra fmt bytes and
 * every chunk before data. It then reads the data chunk's bytes as PCM. Format and PCM expose the
 * result, and disposing only drops the PCM reference.
 */
using System;
using static Interop.WinAPI;
using System.IO;
using System.IO.Utils;

namespace Melvinor.AudioProcessing.FileFormats
{
    public class WaveFile : IDisposable
    {
        byte[] _pcm;
        WAVEFORMAT _format;

		/// <summary>
		/// PCM data of WAV file
		/// </summary>
        public byte[] PCM { get { return _pcm; } }
		/// <summary>
		/// Format of WAV file
		/// </summary>
        public WAVEFORMAT Format { get { return _format; } }


        void IDisposable.Dispose()
        {
            _pcm = null;
        }

        private const string riff = "RIFF";
        private const string wave = "WAVE";
        private const string fmt = "fmt ";
        private const string data = "data";

        public WaveFile(Stream s)
        {
            using (var br = new BinaryReaderEx(s))
            {
                string chunk = br.ReadChunk();
                if (chunk != riff)
                    throw new FileFormatException("'" + riff + "' not found!");

                // Skips the RIFF size field; its value is not checked.
                br.ReadInt32();

                chunk = br.ReadChunk();

                if (chunk != wave)
                    throw new FileFormatException("'" + wave + "' not found!");

                chunk = br.ReadChunk();

                if (chunk != fmt) //indicates the start of '16' bytes of format data
                    throw new FileFormatException("'" + fmt + "' not found!");

                int chunkSize = br.ReadInt32();

                // Fewer than 16 bytes could not hold the six fields read below.
                if (chunkSize < 16)
                    throw new FileFormatException("This '" + fmt + "' is not supported!");

                /*0	2	wFormatTag	Format code
				2   2	nChannels	Number of interleaved channels
				4	4	nSamplesPerSec	Sampling rate (blocks per second)
				8	4	nAvgBytesPerSec	Data rate
				12	2	nBlockAlign	Data block size (bytes)
				14	2	wBitsPerSample	Bits per sample*/

                var wfex = new WAVEFORMAT(22050, 16, 2);
                wfex.wFormatTag = br.ReadInt16();
                wfex.nChannels = br.ReadInt16();
                wfex.nSamplesPerSec = br.ReadInt32();
                wfex.nAvgBytesPerSec = br.ReadInt32();
                wfex.nBlockAlign = br.ReadInt16();
                wfex.wBitsPerSample = br.ReadInt16();

                // Any fmt bytes past 16, such as an extension block, are skipped one by one, so
                // the next read starts at the following chunk id.
                chunkSize -= 16;

                for (; chunkSize > 0; chunkSize--)
                    br.ReadByte();

                chunk = br.ReadChunk();

                // Chunks other than data, such as LIST, are skipped whole, and the loop ends only
                // once a data id is read.
                while (chunk != data)
                {
                    int skipSize = br.ReadInt32();
                    // RIFF pads odd-sized chunks with one byte, so a declared 7-byte chunk skips
                    // 8.
                    if (skipSize > 0 && (skipSize & 1) != 0)
                        skipSize++;
                    for (; skipSize > 0; skipSize--)
                        br.ReadByte();
                    chunk = br.ReadChunk();
                }

                if (chunk != data)
                    throw new FileFormatException("Unsupported WAV format?!");


                // Declared size of the data chunk in bytes.
                int cbSize = br.ReadInt32();

                if (s.CanSeek)
                {
                    long remaining = Math.Max(0L, s.Length - s.Position);
                    // On seekable streams, a negative or oversized declared size is cut to the
                    // bytes left: 1000 declared with 600 remaining reads 600. Non-seekable streams
                    // use the declared size as is.
                    if (cbSize < 0 || cbSize > remaining)
                        cbSize = (int)Math.Min(remaining, int.MaxValue);
                }

                var pcm = br.ReadBytesAuto(cbSize);


                _pcm = pcm;
                _format = wfex;

            }
        }

         
    }
}
