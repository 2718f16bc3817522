// Part of the DirectShow stand-in (see DexterTypeLib.cs): the source filters' decoding, handed on to
// NAudio (WAV in any PCM or float format) and NLayer (MPEG audio: MP3).
using System;
using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;
using NLayer;
using HRESULT = Interop.WinAPI.HRESULT;

namespace Interop.DirectShowStandIn
{
    internal sealed class SoundSource : IDisposable
    {
        private WaveFileReader _wav;
        private ISampleProvider _samples;
        private MpegFile _mpeg;

        public int SampleRate { get; private set; }
        public int Channels { get; private set; }
        public double Length { get; private set; }
        public bool IsMpeg { get { return _mpeg != null; } }

        /// <exception cref="COMException">the file is missing or holds no sound these decoders know</exception>
        public static SoundSource Open(string path)
        {
            if (!File.Exists(path))
                throw new COMException("File not found: " + path, (int)HRESULT.FileNotFound);

            var s = new SoundSource();
            try
            {
                s._wav = new WaveFileReader(path);
                s._samples = s._wav.ToSampleProvider();
                s.SampleRate = s._wav.WaveFormat.SampleRate;
                s.Channels = s._wav.WaveFormat.Channels;
                s.Length = s._wav.TotalTime.TotalSeconds;
                return s;
            }
            catch (Exception)
            {
                s.Dispose();
            }
            try
            {
                s._mpeg = new MpegFile(path);
                s.SampleRate = s._mpeg.SampleRate;
                s.Channels = s._mpeg.Channels;
                s.Length = s._mpeg.Duration.TotalSeconds;
                if (s.SampleRate > 0 && s.Length > 0)
                    return s;
            }
            catch (Exception)
            {
            }
            s.Dispose();
            // Only WAV and MPEG audio are decoded here, so formats that Windows DirectShow plays
            // through its other installed filters, such as WMA, end here with UnrecognizedStream.
            throw new COMException("Unrecognized stream: " + path, (int)HRESULT.UnrecognizedStream);
        }

        public void Seek(double seconds)
        {
            if (_mpeg != null)
                _mpeg.Time = TimeSpan.FromSeconds(seconds);
            else
                _wav.CurrentTime = TimeSpan.FromSeconds(seconds);
        }

        /// <summary>
        /// interleaved samples in -1..1; fewer than count at the end
        /// </summary>
        public int Read(float[] buffer, int count)
        {
            return _mpeg != null ? _mpeg.ReadSamples(buffer, 0, count) : _samples.Read(buffer, 0, count);
        }

        public void Dispose()
        {
            if (_wav != null) _wav.Dispose();
            if (_mpeg != null) _mpeg.Dispose();
            _wav = null;
            _mpeg = null;
        }
    }
}
