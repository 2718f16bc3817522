using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// Timed effects on controls: a repeated action, or a value blended from one number to another. Each belongs to
    /// an owner control and ends with it (or with Clear).
    /// </summary>
    public static class Animate
    {
        public enum Transition
        {
            EaseInEaseOut,
            LinearEaseInEaseOut
        }

        private const int BLEND_STEP_MS = 15;

        private static readonly Dictionary<Control, List<Timer>> _timers = new Dictionary<Control, List<Timer>>();

        /// <summary>Stops every effect of the owner.</summary>
        public static void Clear(Control owner)
        {
            List<Timer> list;
            if (!_timers.TryGetValue(owner, out list))
                return;
            _timers.Remove(owner);
            foreach (Timer t in list)
                t.Dispose();
        }

        /// <summary>Runs the action every ms milliseconds until the owner is gone.</summary>
        public static void Interval(int ms, Action action, Control owner)
        {
            Start(ms, owner, delegate(Timer t) { action(); });
        }

        /// <summary>Calls set with values from 'from' to 'to' over ms milliseconds, the last one being 'to'.</summary>
        public static void Blend(int ms, Transition transition, int from, int to, Action<int> set, Control owner)
        {
            DateTime start = DateTime.Now;
            Start(BLEND_STEP_MS, owner, delegate(Timer t)
            {
                double f = Math.Min(1.0, (DateTime.Now - start).TotalMilliseconds / Math.Max(1, ms));
                double eased = (1 - Math.Cos(Math.PI * f)) / 2;
                if (transition == Transition.LinearEaseInEaseOut)
                    eased = (eased + f) / 2;
                set(from + (int)Math.Round((to - from) * eased));
                if (f >= 1.0)
                    Stop(owner, t);
            });
        }

        private static void Start(int ms, Control owner, Action<Timer> tick)
        {
            Timer timer = new Timer();
            timer.Interval = Math.Max(1, ms);
            timer.Tick += delegate
            {
                if (owner.IsDisposed)
                    Clear(owner);
                else
                    tick(timer);
            };
            List<Timer> list;
            if (!_timers.TryGetValue(owner, out list))
            {
                _timers[owner] = list = new List<Timer>();
                owner.Disposed += delegate { Clear(owner); };
            }
            list.Add(timer);
            timer.Start();
        }

        private static void Stop(Control owner, Timer timer)
        {
            List<Timer> list;
            if (_timers.TryGetValue(owner, out list))
                list.Remove(timer);
            timer.Dispose();
        }
    }
}
