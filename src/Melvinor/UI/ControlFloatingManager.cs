using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>A control that glides to the place it is given instead of jumping there.</summary>
    public interface IFloatingControl
    {
        Point Target { set; }

        /// <summary>Moves a step towards the target; dt is the time since the last step in seconds.</summary>
        void UpdatePosition(float dt);
    }

    /// <summary>
    /// Steps the registered floating controls on a timer while Enabled; they are dropped when disposed.
    /// </summary>
    public class ControlFloatingManager
    {
        public static readonly ControlFloatingManager Instance = new ControlFloatingManager();

        private readonly List<IFloatingControl> _controls = new List<IFloatingControl>();
        private readonly Timer _timer = new Timer();
        private DateTime _last = DateTime.Now;

        private ControlFloatingManager()
        {
            _timer.Interval = 20;
            _timer.Tick += _timer_Tick;
        }

        public bool Enabled
        {
            get { return _timer.Enabled; }
            set { _timer.Enabled = value; }
        }

        public void Register(IFloatingControl fc)
        {
            if (!_controls.Contains(fc))
                _controls.Add(fc);
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            float dt = (float)(now - _last).TotalSeconds;
            _last = now;
            _controls.RemoveAll(fc => fc is Control && ((Control)fc).IsDisposed);
            foreach (IFloatingControl fc in _controls.ToArray())
                fc.UpdatePosition(dt);
        }
    }

    /// <summary>A point that moves each Update a part (the factor) of its way to the target.</summary>
    public class SimpleFloat
    {
        private readonly float _factor;
        private PointF _location;

        public SimpleFloat(float factor)
        {
            _factor = factor;
        }

        public Point Target { get; set; }

        public Point Location
        {
            get { return Point.Round(_location); }
            set { _location = value; }
        }

        public void Update()
        {
            float dx = Target.X - _location.X, dy = Target.Y - _location.Y;
            if (Math.Abs(dx) < 0.5f && Math.Abs(dy) < 0.5f)
                _location = Target;
            else
                _location = new PointF(_location.X + dx * _factor, _location.Y + dy * _factor);
        }
    }
}
