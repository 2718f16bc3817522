using System.Diagnostics;

namespace Melvinor.Diagnostics
{
    /// <summary>
    /// Times the sections of a piece of work (Begin ... End) and logs those that are slow.
    /// </summary>
    public class TimeStats
    {
        private const long SlowMs = 100;

        private static Logger log = new Logger("TimeStats");

        private readonly string _name;
        private readonly Stopwatch _watch = new Stopwatch();
        private string _section;

        public TimeStats(string name)
        {
            _name = name;
        }

        public void Begin(string section)
        {
            _section = section;
            _watch.Restart();
        }

        public void End()
        {
            _watch.Stop();
            if (_watch.ElapsedMilliseconds >= SlowMs)
                log.WriteInfo("{0}/{1}: {2} ms", _name, _section, _watch.ElapsedMilliseconds);
        }
    }
}
