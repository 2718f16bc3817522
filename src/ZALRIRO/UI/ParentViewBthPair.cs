/*
 * Runs Bluetooth pairing of one Device on a BackgroundWorker and publishes each stage through the
 * Progress property, whose changes reach subclasses via OnPairingProgressChanged. PairAsync wires
 * up the worker and starts it. worker_DoWork pairs the device, reports that it is waiting for
 * confirmation, then waits on the shared static confirmation event, which this class never sets
 * itself, before updating device info. worker_RunWorkerCompleted combines the worker's result with
 * the device's LastConnectionState into a final Success or Error and then calls OnDeviceChanged.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using Melvinor.Threading;
using Melvinor.UI;

using ZALRIRO.Structs;

using Oblenia.Middleware;

namespace ZALRIRO.UI
{
    public class ParentViewBthPair : UserControl
    {
        private static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("ParentViewBthPair");

        protected Device _device;

        private BackgroundWorker _workerPairing;

        /// <summary>
        /// Static, so one event is shared by every instance. worker_DoWork resets it before pairing
        /// and waits on it after a successful pair, so a Set made before that reset is discarded.
        /// </summary>
        protected static ManualResetEvent _addToKnownDeviceListConfirmation = new ManualResetEvent(false);


        public enum PairingProgress
        {
            Unknown = 0,
            Initializing,
            WaitingForDevice,
            WaitingForAddingToKnownDevicesConfirmation,
            Finalizing,

            Emergency,
            RequireAuth,
            RequireParing,
            Unreachable,
            
            Success,
            Error
        }

        private PairingProgress _progress;
        /// <summary>
        /// The private setter ignores repeated values, so OnPairingProgressChanged fires once per
        /// real change. When driven by worker_ProgressChanged it runs on the thread that the
        /// BackgroundWorker raises ProgressChanged on.
        /// </summary>
        protected PairingProgress Progress
        {
            get { return _progress; }

            private set
            {
                if (_progress == value) return;

                _progress = value;
                this.OnPairingProgressChanged();
            }
        }

        /// <summary>
        /// Setting null is ignored; the constructor provides a default constructed Device.
        /// </summary>
        public virtual Device Device
        {
            get { return _device; }
            set
            {
                // Assigning the same instance is also ignored, so OnDeviceChanged fires only when
                // a different Device object is set.
                if (value == null || value == _device) return;
                
                _device = value;
                this.OnDeviceChanged();
            }
        }
        
        protected virtual void OnDeviceChanged() { }
        protected virtual void OnPairingProgressChanged() { }
        
        public ParentViewBthPair()
        {
            this.InitializeComponent();

            _device = new Device();

            _workerPairing = new BackgroundWorker();
        }

        /// <summary>
        /// Pairs synchronously on the calling thread, with no Progress updates and no lock on the
        /// device.
        /// </summary>
        protected void Pair()
        {
            DeviceFinderBth.Pair(_device);
        }

        protected void PairAsync()
        {
            // Initializing is raised before the busy check, so a rejected call shows Initializing
            // followed by Error.
            this.Progress = PairingProgress.Initializing;

            if (_workerPairing.IsBusy)
            {
                this.Progress = PairingProgress.Error;
                return;
            }

            _workerPairing.WorkerSupportsCancellation = false;
            _workerPairing.WorkerReportsProgress = true;
            // Each handler is removed before it is added again, which keeps exactly one
            // subscription per event however often PairAsync runs; otherwise a second run would
            // execute worker_DoWork twice.
            _workerPairing.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            _workerPairing.ProgressChanged -= new ProgressChangedEventHandler(worker_ProgressChanged);
            _workerPairing.DoWork -= new DoWorkEventHandler(worker_DoWork);
            _workerPairing.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            _workerPairing.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            _workerPairing.DoWork += new DoWorkEventHandler(worker_DoWork);
            _workerPairing.RunWorkerAsync();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Result starts false so that any early exit reports failure.
            e.Result = false;
            _addToKnownDeviceListConfirmation.Reset();
            
            // Locking the Device instance makes other code that locks the same object wait until
            // this pairing attempt finishes.
            lock (_device)
            {
                // The percentage is always 0; only UserState carries the stage, which
                // worker_ProgressChanged casts back.
                _workerPairing.ReportProgress(0, PairingProgress.WaitingForDevice);
                DateTime start = DateTime.Now;

                bool isPairSuccess = DeviceFinderBth.Pair(_device);
                DateTime end = DateTime.Now;

                if (!isPairSuccess)
                {
                    e.Result = false;
                    return;
                }
                _workerPairing.ReportProgress(0, PairingProgress.WaitingForAddingToKnownDevicesConfirmation);
                ThreadUtils.BusyWait(_addToKnownDeviceListConfirmation, -1);

                _workerPairing.ReportProgress(0, PairingProgress.Finalizing);
                // If the device is not reported as paired after confirmation, the pairing made
                // above is undone with UnpairDevice before failing.
                bool isWindowsReportedPaired = DeviceFinderBth.UpdateDeviceInfoAfterPair(_device);
                if (!isWindowsReportedPaired)
                {
                    e.Result = false;
                    DeviceFinderBth.UnpairDevice(_device);
                    return;
                }

                e.Result = true;
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // The cast throws if UserState is not a PairingProgress. The empty catch drops
                // such reports along with any exception raised from OnPairingProgressChanged.
                PairingProgress prog = (PairingProgress)e.UserState;
                this.Progress = prog;
            }
            catch (Exception) { }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is checked first because reading e.Result after the worker threw would itself
            // throw.
            if (e.Error != null)
            {
                this.Progress = PairingProgress.Error;
            }
            else if (!(bool)e.Result || this.Device.LastConnectionState != ConnSt.Success)
            {
                // Subclasses first see the converted connection state and then Error. For example,
                // a true result with LastConnectionState RequireAuth publishes RequireAuth, then
                // Error. The conversion throws for unmapped states.
                this.Progress = ConvertToPairingProgress(this.Device.LastConnectionState);
                this.Progress = PairingProgress.Error;
            }
            else
            {
                this.Progress = PairingProgress.Success;
            }
            // Runs after every completion, whatever the outcome, so subclasses can refresh from
            // device data updated by the worker.
            this.OnDeviceChanged();
        }

        /// <summary>
        /// Maps each listed ConnSt member to the PairingProgress member of the same name; any other
        /// value throws InvalidEnumArgumentException.
        /// </summary>
        protected static PairingProgress ConvertToPairingProgress(ConnSt connectionState)
        {
            switch (connectionState)
            {
            case ConnSt.Emergency:
                return PairingProgress.Emergency;
            case ConnSt.RequireAuth:
                return PairingProgress.RequireAuth;
            case ConnSt.RequireParing:
                return PairingProgress.RequireParing;
            case ConnSt.Success:
                return PairingProgress.Success;
            case ConnSt.Unknown:
                return PairingProgress.Unknown;
            case ConnSt.Unreachable:
                return PairingProgress.Unreachable;
            default:
                throw new InvalidEnumArgumentException("Unknown value of ConnSt");
            }
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        #endregion
    }
}
