/*
 * Runs subscribed handlers on one dedicated background thread, woken by a periodic timer or by
 * ManualPoke. Both set a single AutoResetEvent, so signals arriving while handlers run collapse
 * into one extra pass. Run starts the thread and timer, and the first tick fires immediately.
 */
using System;
using System.Threading;

namespace Oblenia.Middleware
{
  public class BackgroundMonitor
  {
    protected static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("BackMon");
    private Timer _thTimer;
    private Thread _thWorker;
    private readonly string _name;
    private readonly AutoResetEvent _itsTime = new AutoResetEvent(false);

    public delegate void NtTimeEventHandler();
    /// <summary>
    /// Starting with an empty delegate lets CbWorker invoke without a null check, even after every
    /// subscriber is removed.
    /// </summary>
    private NtTimeEventHandler ff = new NtTimeEventHandler(delegate { });
    public event NtTimeEventHandler NtTimeEvent
    {
      add { lock (this) { ff += value; } }
      remove { lock (this) { ff -= value; } }
    }

    public BackgroundMonitor(string name)
    {
      _name = name;
    }

    public void ManualPoke()
    {
      _itsTime.Set();
    }

    private void CbTimer(object state)
    {
      _itsTime.Set();
    }

    private void CbWorker()
    {
      for (; ; )
      {
        bool tick = _itsTime.WaitOne();
        if (tick)
        {
          ff.Invoke();
        }
      }
    }

    public void Run(TimeSpan period)
    {
      _thWorker = new Thread(CbWorker);
      _thWorker.IsBackground = true;
      _thWorker.Name = "MON-" + _name;
      _thWorker.Start();
      _thTimer = new Timer(CbTimer, null, new TimeSpan(0), period);
    }
  }
}
