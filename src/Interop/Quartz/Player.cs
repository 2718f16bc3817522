using System;
using System.Windows.Forms;
using Interop.QuartzTypeLib;
using Melvinor.AudioProcessing.DSP;

namespace Interop.Quartz
{
    /// <summary>
    /// Plays a stretch of a sound file through a DirectShow filter graph, fading in and out by the volume,
    /// and tells its state and position. Made and used on the UI thread: the events come from a UI timer.
    /// </summary>
    public class Player : IDisposable
    {
        public enum MediaState
        {
            Stopped,
            Running,
        }

        public delegate void MediaStateChangedHandler(MediaState ms);
        public delegate void MediaPositionChangedHandler(double position);

        public event MediaStateChangedHandler MediaStateChanged;
        public event MediaPositionChangedHandler MediaPositionChanged;

        private FilgraphManager _graph;
        private readonly Timer _timer = new Timer();
        private readonly double _length;
        private double _from, _to, _fadeIn, _fadeOut;
        private MediaState _state = MediaState.Stopped;

        #region constructor

        /// <exception cref="System.Runtime.InteropServices.COMException">the file cannot be played</exception>
        public Player(string file, double lengthSec)
        {
            _graph = new FilgraphManagerClass();
            _graph.RenderFile(file);
            _length = lengthSec;
            _timer.Interval = 50;
            _timer.Tick += new EventHandler(NtTick);
        }

        #endregion

        public MediaState State
        {
            get { return _state; }
        }

        #region playback

        /// <summary>
        /// plays from..to (seconds), fading in and out over the given seconds
        /// </summary>
        public void Play(double from, double to, double fadeIn, double fadeOut)
        {
            _graph.Stop();
            _from = from;
            _to = Math.Min(to, _length);
            _fadeIn = fadeIn;
            _fadeOut = fadeOut;
            _graph.CurrentPosition = from;
            _graph.StopTime = _to;
            _graph.Volume = AudioMath.ToDecibel(fadeIn > 0 ? 0 : 1);
            _graph.Run();
            _timer.Start();
            SetState(MediaState.Running);
        }

        public void Stop()
        {
            _timer.Stop();
            if (_graph != null) _graph.Stop();
            SetState(MediaState.Stopped);
        }

        private void NtTick(object sender, EventArgs e)
        {
            double p = _graph.CurrentPosition;
            double fin = _fadeIn > 0 ? AudioMath.Clamp((p - _from) / _fadeIn, 0, 1) : 1;
            double fout = _fadeOut > 0 ? AudioMath.Clamp((_to - p) / _fadeOut, 0, 1) : 1;
            _graph.Volume = AudioMath.ToDecibel(Math.Min(fin, fout));

            if (MediaPositionChanged != null) MediaPositionChanged(p);
            if (p >= _to) Stop();
        }

        private void SetState(MediaState ms)
        {
            if (_state == ms) return;
            _state = ms;
            if (MediaStateChanged != null) MediaStateChanged(ms);
        }

        #endregion

        public void Dispose()
        {
            Stop();
            _timer.Dispose();
            _graph = null;
        }
    }
}
