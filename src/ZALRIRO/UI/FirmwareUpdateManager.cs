/*
 * Downloads firmware and pushes it to a handset through a DeviceUpdater, turning updater events
 * into progress, status text and errors on an IProgressView. QuickUpdateCheck runs a header-only
 * pass that records the payload of the transfer_header status in _sizeExpected. If it ran first,
 * FirmwareUpdate uses that value as the upload total; otherwise it falls back to the downloaded
 * binary length. FirmwareUpdate first downloads with a nested listener that maps byte counts to
 * percentages. It then runs the real update while a UI-thread timer animates the phase whose
 * duration the device reports in its up_brb status.
 */
using System;
using Newtonsoft.Json;
using System.Windows.Forms;
using Melvinor.UI;
using InternalDB.Interfaces;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;
using Melvinor.Exceptions;
using Microsoft.Win32.SafeHandles;
using System.Net.NetworkInformation;
using Melvinor.Diagnostics;
using System.Runtime.CompilerServices;
using Oblenia.Wording;
using Melvinor.Devices;
using ZALRIRO.UI;
using Oblenia.Firmware;
using Melvinor.Threading;

namespace ZALRIRO.UI
{
    public class FirmwareUpdateManager
    {
        private static Logger log = new Logger("FW-UMGR");

        string _url;
        bool _emergency;
        /// <summary>
        /// Static, so one setting applies to every instance; when set, QuickUpdateCheck reports
        /// that an update is needed even if the header pass returns no size.
        /// </summary>
        public static bool ForceUpdateRequired = false;

        public FirmwareUpdateManager(string url, bool emergency)
        {
            _url = url;
            _emergency = emergency;
        }

        /// <summary>
        /// -1 means no size is known yet; only a negative value is replaced by the binary length in
        /// FirmwareUpdate.
        /// </summary>
        private int _sizeExpected = -1;
		public string FirmwareVersionAfterUpdate = string.Empty;


        /// <summary>
        /// Adapts download byte counts to the progress view and checks the abort flag on every
        /// callback.
        /// </summary>
        private class TransferProgressToViewProgress : FirmwareDownloader.ITransferProgressListener
        {
			private IProgressView _pv;
			private Stopwatch sw;
			private ManualResetEvent _flagAbort;
			/// <summary>
			/// Last whole percent shown, so the view is updated only when the integer percent
			/// changes.
			/// </summary>
			int last_p = -1;
			public TransferProgressToViewProgress(IProgressView pv, ManualResetEvent flagAbort) {
				_pv = pv;
				sw = Stopwatch.StartNew();
				_flagAbort = flagAbort;
			}

            public bool Progress(long cnt, long total)
            {
				// A signalled abort flag raises Cancel for the downloader to handle; the method
				// itself still returns true.
				if( _flagAbort.WaitOne(0, false) ) {
					Cancel();
				}

				// Percent is clamped to 0..100 before truncation, so counts past the total still
				// show 100.
				float p = ( cnt * 100f ) / total;
				p = Math.Max(Math.Min(p, 100f), 0f);

				int ip = (int)p;
				if( ip != last_p && cnt != 0 ) {
					_pv.Progress.OnProgress(ip);
					long time = sw.ElapsedMilliseconds;
					// ensure always 0..100%
					cnt = Math.Min(total, cnt);
					// Remaining time is elapsed time scaled by remaining/done bytes: with 300 of
					// 1000 bytes after 6000 ms, 6000*700/300 = 14000 ms, shown as "00:14". Only
					// the minutes and seconds components are shown.
					TimeSpan estimation = TimeSpan.FromMilliseconds(time*(total-Math.Min(total, cnt))/cnt);
					string suffix = string.Format("{0:00}:{1:00}", estimation.Minutes, estimation.Seconds);
                    _pv.SetStatus(String.Format(CommonWording.HSUPD_DOWNLOADING_FIRMWARE, ip) + "(" + suffix + ")");
					last_p = ip;
				}
                return true;
            }

            /// <summary>
            /// external abort ( user abort )
            /// </summary>
            public event FirmwareDownloader.TransferCancelHandler Cancel = delegate { };
        }

        /// <summary>
        /// Runs the device updater against the header only, without sending data, and keeps the
        /// size the device asks for. The returned true/false is the update-needed answer.
        /// </summary>
        public bool QuickUpdateCheck(Melvinor.Devices.HandsetDriver hd, bool live, IProgressNotification pn, ManualResetEvent flagAbort)
        {
            FirmwareBinaryManager fbm = new FirmwareBinaryManager();
            int req = 0;
            byte[] header = fbm.GetFirmwareHeader(_url, live);
            var du = new Melvinor.Devices.DeviceUpdater(hd, header);
            du.NtDeviceStatus +=  (sndr, e) => {
            };
            du.NtUpdateStatus += (sndr, e) => { 
                // make a header check, not checking the data
                switch (e.Value){
                    case Melvinor.Devices.DeviceUpdater.UpdateStatus.transfer_header:
                        // The payload of this status is the size that gets stored in
                        // _sizeExpected.
                        req = e.Payload;
                        break;

                }
            };
            du.NtUploadProgress += (sndr, e) =>
            {
            };

            du.PerformUpdate(false, flagAbort);
            // Set after PerformUpdate returns, so req holds whatever the status handler captured
            // during the run.
            _sizeExpected = req;
            
            return req != 0 || ForceUpdateRequired;
        }

        

        // non-blocking
        void HandleInactivity(Melvinor.Devices.DeviceUpdater dum, IProgressNotification pn) {
            // Forces the update to fail once inactivity exceeds twice the expected duration; for
            // example, an expected 5 s allows up to 10 s. Called on each timer tick and on up_act
            // statuses. It only checks and never waits.
            var duration = dum.SnapInactivityDuration();
            var timeout = dum.ExpectedInactivityDuration;
            var other_timeout = TimeSpan.FromMilliseconds( timeout.TotalMilliseconds * 2 );
            if( duration > other_timeout ) {
                dum.ForceFinishWithError(FirmwareUpdateException.ErrorGeneralException);
            }
        }

		/// <summary>
		/// Returns false only when the download yields null. Download, abort, device and CRC
		/// failures surface as exceptions. A finished run with no success status throws
		/// NoUpdateRequired.
		/// </summary>
		public bool FirmwareUpdate(string serial, IProgressView pv, ManualResetEvent flagAbort) 
		{
			pv.Progress.OnProgress(0f);
			pv.SetStatus(CommonWording.HSUPD_DOWNLOADING_NEW_FIRMWARE);
			pv.Progress.OnMessage(CommonWording.HSUPD_DOWNLOADING_NEW_FIRMWARE, MessageType.CONFIRM, UserHelpContext.NONE);


			FirmwareBinaryManager fbm = new FirmwareBinaryManager();

			var tfl = new TransferProgressToViewProgress(pv, flagAbort);
			byte[] calibratedByte = fbm.GetFirmwareBinary(_url, _emergency, tfl);
			
			pv.Progress.OnMessage(CommonWording.HSUPD_DOWNLOAD_SUCCESSFUL, MessageType.CONFIRM, UserHelpContext.NONE);

            // The success message above is sent before this check, so a null binary is followed by
            // the failure message.
            if( calibratedByte == null ) {
                pv.Progress.OnMessage(CommonWording.HSUPD_FIRMWARE_DOWNLOAD_FAILED2, MessageType.ERROR, UserHelpContext.NONE);
				return false;
			}

			pv.SetStatus( CommonWording.HSUPD_DATA_LOADED_TO );
			pv.Progress.OnMessage(_emergency ? CommonWording.HSUPD_STARTING_EMERGENCY_UPDATE : CommonWording.HSUPD_STARTING_FIRMWARE_UPDATE, MessageType.CONFIRM, UserHelpContext.NONE);


            if( _sizeExpected < 0 ) {
                _sizeExpected = calibratedByte.Length;
            }
            
			// progress ui control
			int sent = 0;
			bool fwu_passed = false;
			// Start time and duration of the up_brb phase, both replaced when the device reports a
			// nonzero duration.
			DateTime dtStartBRB = DateTime.Now;
			TimeSpan tsExpectedBRB = TimeSpan.FromMilliseconds(0);
            System.Windows.Forms.Timer tiProgressBRB = null;

			ThreadUtils.InvokeContextSync( delegate {
				// has to be created in context, otherwise env .net reacts with timed exceptions 
				// like on event logs and performance counters
				tiProgressBRB = new System.Windows.Forms.Timer(); 
			});

			// Disposes the timer on the UI context when the block exits, including when one of the
			// exceptions below is thrown.
			using( new ThreadUtils.GenericDisposer(delegate {
				ThreadUtils.InvokeContextSync(delegate {
					tiProgressBRB.Dispose();
				});
			}) ) {

                var dum = new DeviceUpdater(serial, calibratedByte, null, true);

                tiProgressBRB.Interval = 1000;
                tiProgressBRB.Tick += delegate {
					// Remaining time is clamped at zero. With 60 s expected and 15 s elapsed, 45 s
					// remain, progress is 25 and the suffix is " (00:45)".
					TimeSpan remaining = tsExpectedBRB - (DateTime.Now - dtStartBRB);
					if( remaining.TotalMilliseconds < 0 ) {
						remaining = TimeSpan.FromMilliseconds(0);
					}

					double progress = 100 - (remaining.TotalMilliseconds * 100 / tsExpectedBRB.TotalMilliseconds );
					pv.Progress.OnProgress((float)Math.Min(100, Math.Max(0, progress)));


					string suffix = string.Format(" ({0:00}:{1:00})", remaining.Minutes, remaining.Seconds);
					string msg = progress < 100 ? CommonWording.HSUPD_UPDATING_FIRMWARE + suffix : CommonWording.HSUPD_UPDATING_FIRMWARE;
					pv.SetStatus(msg, MessageType.CONFIRM);
					HandleInactivity(dum, pv.Progress);
				};

                // Device statuses control the phase timer and map device-side error states to a
                // general error.
                dum.NtDeviceStatus += delegate(object sndr, DeviceUpdater.DeviceStatusEventArgs e)
                {
                    switch (e.Value) {
                        case Melvinor.Devices.DeviceUpdater.DeviceStatus.up_fin:
                            ThreadUtils.InvokeContextSync(delegate {
                                tiProgressBRB.Stop();
                            });
                            break;

                        // Only a nonzero payload starts the timer; it is also the full duration
                        // the tick handler divides by.
                        case Melvinor.Devices.DeviceUpdater.DeviceStatus.up_brb:
                            fwu_passed = true;
                            if (e.Payload != 0) {
                                tsExpectedBRB = TimeSpan.FromMilliseconds((double)e.Payload);
                                dtStartBRB = DateTime.Now;
                                ThreadUtils.InvokeContextSync(delegate {
                                    tiProgressBRB.Start();
                                });
                            }
                            pv.Progress.OnMessage(CommonWording.UI_G_PLEASE_WAIT, MessageType.CONFIRM, UserHelpContext.NONE);
                            break;
                        case Melvinor.Devices.DeviceUpdater.DeviceStatus.up_act:
                            HandleInactivity(dum, pv.Progress);
                            break;

                        // All three statuses end the update with the general error.
                        case Melvinor.Devices.DeviceUpdater.DeviceStatus.up_err:
                        case Melvinor.Devices.DeviceUpdater.DeviceStatus.up_inc:
                        case Melvinor.Devices.DeviceUpdater.DeviceStatus.up_cnc:
                            dum.ForceFinishWithError(FirmwareUpdateException.ErrorGeneralException);
                            break;
                    }
				};

                // crc_ok and crc_if_brb mark the update as passed; crc_nok ends it with a CRC
                // error only for the crc code, and with the general error for any other code.
                dum.NtUpdateStatus += delegate(object sndr, DeviceUpdater.UpdateStatusEventArgs e)
                {
                    switch (e.Value)
                    {
                        case Melvinor.Devices.DeviceUpdater.UpdateStatus.crc_ok:
                            fwu_passed = true;
                            break;

                        case Melvinor.Devices.DeviceUpdater.UpdateStatus.crc_if_brb:
                            fwu_passed = true;
                            pv.Progress.OnMessage(CommonWording.HSUPD_UPDATING_FIRMWARE, MessageType.CONFIRM, UserHelpContext.NONE);
                            break;

                        case Melvinor.Devices.DeviceUpdater.UpdateStatus.crc_nok:
                            switch (e.Payload)
                            {
                                case Melvinor.Devices.DeviceUpdater.Error.crc :
                                    dum.ForceFinishWithError(FirmwareUpdateException.ErrorCrcException);
                                    break;

                                case Melvinor.Devices.DeviceUpdater.Error.not_responding :
                                case Melvinor.Devices.DeviceUpdater.Error.base_error :
                                default:
                                    dum.ForceFinishWithError(FirmwareUpdateException.ErrorGeneralException);
                                    break;
                            }
                            break;
                    }
				};



                pv.Progress.OnProgress(0f);
                int last_p = -1;
                Stopwatch sw = Stopwatch.StartNew();
                dum.NtUploadProgress += delegate(object sndr, DeviceUpdater.UploadProgressEventArgs e)
                {
                    // sent accumulates chunk sizes across events, so the percent reflects all data
                    // uploaded so far.
                    sent += e.Size;
                    float p = (sent * 100f) / _sizeExpected;
                    p = Math.Max(Math.Min(p, 100f), 0f);
                    int ip = (int)p;
                    if (ip != last_p && sent > 0)
                    {
                        pv.Progress.OnProgress(p);
                        last_p = ip;
                        long time = sw.ElapsedMilliseconds;
                        // With _sizeExpected 200000 and 50000 sent after 8000 ms, the estimate is
                        // 8000*150000/50000 = 24000 ms. The result is capped at 10 minutes.
                        TimeSpan estimation = TimeSpan.FromMilliseconds(time * (_sizeExpected - Math.Min(sent, _sizeExpected)) / sent);
                        if (estimation.TotalMinutes > 10) estimation = TimeSpan.FromMinutes(10);
                        string suffix = string.Format("{0:00}:{1:00}", estimation.Minutes, estimation.Seconds);
                        pv.SetStatus(String.Format(CommonWording.HSUPD_DATA_LOADED_TO_PERCENT, ip) + "(" + suffix + ")");
                    }
				};

				// Cancelling is disabled before the update starts; only an abort already flagged
				// at this point still cancels, and it restores CanCancel first.
				pv.CanCancel = false;

                if (flagAbort.WaitOne(0, false))
                {
                    pv.CanCancel = true;
                    throw new UserAbortException();
                }

                // No abort flag is passed, so once started the device update cannot be aborted
                // from here.
                if (!dum.PerformUpdate(true, null))
                {
                    throw FirmwareUpdateException.ErrorGeneralException;
                }
                this.FirmwareVersionAfterUpdate = dum.FirmwareVersionAfterUpdate;

                // A run that finished without any passing status is reported as not needing an
                // update.
                if (!fwu_passed) {
					throw FirmwareUpdateException.NoUpdateRequired;
				}

			}

			pv.Progress.OnMessage(_emergency ? CommonWording.HSUPD_EMERGENCY_UPDATE_SUCCESSFUL : CommonWording.HSUPD_FIRMWARE_UPDATE_SUCCESSFUL, MessageType.CONFIRM, UserHelpContext.NONE);
			return true;
		}

    }
}
