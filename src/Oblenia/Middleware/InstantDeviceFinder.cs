/*
 * Keeps a USB search running without end through a singleton created on first use, which wraps a
 * DeviceFinderCollection holding one DeviceFinderUsb. Each time a child search finishes,
 * SearchFinished is forwarded and the finder given as sender is restarted after 5 s on a
 * thread-pool thread. Results therefore keep arriving until the process ends, and Abort does
 * nothing.
 */
using System;
using System.Threading;

namespace Oblenia.Middleware
{
    public class InstantDeviceFinder : DeviceFinder
    {
        private static DeviceFinder _instance;
        public static DeviceFinder Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new InstantDeviceFinder();
                return _instance;
            }
        }
        private DeviceFinderCollection dfc = new DeviceFinderCollection();
        private int cnt = 0;
        private InstantDeviceFinder()
        {
            dfc.DeviceFound += new DeviceFoundHandler(dfc_DeviceFound);
            dfc.SearchFinished += new EventHandler(dfc_SearchFinished);
            dfc.AddAndAttach(new DeviceFinderUsb());
        }

        void dfc_SearchFinished(object sender, EventArgs e)
        {
            RiseSearchFinished(sender, e);
            // Waits 5 s on a pool thread, then restarts whichever finder arrived as sender, so
            // this handler returns without blocking the thread that raised the event.
            ThreadPool.QueueUserWorkItem(delegate(object o)
            {
                Thread.Sleep(5 * 1000);
                (sender as DeviceFinder).StartSearch();
            });
        }

        void dfc_DeviceFound(DeviceFinder df, ZALRIRO.Structs.Device d)
        {
            RiseDeviceFound(df, d);
        }
        public override void StartSearch()
        {
            dfc.Abort();
            dfc.StartSearch();
        }
        public override void Abort()
        {
            /* the search should be running continously */
        }
    }
}
