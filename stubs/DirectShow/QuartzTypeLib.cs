// Stands in for Interop.QuartzTypeLib, the tlbimp of DirectShow (quartz.dll), with the filter graph interfaces
// the project calls. The filter graph works in the two ways DirectShow's does:
// - a graph whose output pin is rendered into the WAV writer and a file sink (the render engine's, see
//   DexterTypeLib.cs) writes the decoded fragment as a 16-bit PCM WAV file when run, as fast as it can;
// - a graph made by RenderFile plays the file to the sound device. There is none here: it plays without sound,
//   its position following the clock up to the stop time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Interop.DirectShowStandIn;
using HRESULT = Interop.WinAPI.HRESULT;

namespace Interop.QuartzTypeLib
{
    public interface IPin
    {
    }

    public interface IMediaFilter
    {
        void GetClassID(ref Guid pClassID);
    }

    public interface IBaseFilter : IMediaFilter
    {
    }

    public interface IGraphBuilder
    {
        void AddFilter(IBaseFilter pFilter, string pName);
        void Render(IPin ppinOut);
    }

    public interface IMediaControl
    {
        void Run();
        void Stop();
        void RenderFile(string strFilename);
    }

    public interface IMediaEvent
    {
        void WaitForCompletion(int msTimeout, out int pEvCode);
    }

    public interface IMediaPosition
    {
        double Duration { get; }
        double CurrentPosition { get; set; }
        double StopTime { get; set; }
    }

    public interface IBasicAudio
    {
        /// <summary>attenuation in 1/100 dB, -10000 (silent) to 0 (full)</summary>
        int Volume { get; set; }
    }

    public interface FilgraphManager : IMediaControl, IMediaEvent, IMediaPosition, IBasicAudio
    {
    }

    [Guid("E436EBB3-524F-11CE-9F53-0020AF0BA770")]
    public class FilgraphManagerClass : FilgraphManager, IGraphBuilder
    {
        const int EC_COMPLETE = 1;

        readonly List<IBaseFilter> _filters = new List<IBaseFilter>();
        SourcePin _rendered;
        double _duration, _position, _stopTime;
        Stopwatch _clock;

        public void AddFilter(IBaseFilter pFilter, string pName)
        {
            _filters.Add(pFilter);
        }

        /// <summary>
        /// connects a source pin through the WAV writer to the file sink the graph holds
        /// </summary>
        public void Render(IPin ppinOut)
        {
            if (!(ppinOut is SourcePin) || Find<GigaWaD>() == null || Find<Dexter.IFileSinkFilter>() == null)
                throw new COMException("Cannot connect the pin", (int)HRESULT.CannotRenderFile2);
            _rendered = (SourcePin)ppinOut;
        }

        public void RenderFile(string strFilename)
        {
            using (var s = SoundSource.Open(strFilename))
            {
                _duration = _stopTime = s.Length;
            }
        }

        public void Run()
        {
            if (_rendered != null)
            {
                string fn;
                Find<Dexter.IFileSinkFilter>().GetCurFile(out fn, null);
                _rendered.WriteWave(fn);
            }
            else if (_clock == null)
            {
                _clock = Stopwatch.StartNew();
            }
        }

        public void Stop()
        {
            _position = CurrentPosition;
            _clock = null;
        }

        /// <summary>
        /// a render to a file has ended within Run
        /// </summary>
        public void WaitForCompletion(int msTimeout, out int pEvCode)
        {
            pEvCode = EC_COMPLETE;
        }

        public double Duration
        {
            get { return _duration; }
        }

        public double CurrentPosition
        {
            get { return _clock == null ? _position : Math.Min(_stopTime, _position + _clock.Elapsed.TotalSeconds); }
            set
            {
                _position = value;
                if (_clock != null) _clock.Restart();
            }
        }

        public double StopTime
        {
            get { return _stopTime; }
            set { _stopTime = value; }
        }

        public int Volume { get; set; }

        T Find<T>() where T : class
        {
            foreach (var f in _filters)
                if (f is T) return f as T;
            return null;
        }
    }
}
