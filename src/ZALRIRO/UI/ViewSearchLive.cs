/*
 * Runs a live search for devices through up to four device finders (COM, USB, Bluetooth, TCP) and
 * shows the results in a device list. A static device cache is loaded from disk once per process;
 * RunSearch either replays that cache or clears it and starts the finders selected by the
 * interface filter. Finders report devices on their own threads, which add them to the cache and
 * marshal display updates to the UI thread. When the last finder finishes, the cache is written
 * back to disk, the control is re-enabled and NtProgress reports Finished.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Threading;
using Melvinor;
using Melvinor.Diagnostics;
using Melvinor.IO;
using Melvinor.UI;
using Melvinor.Data;
using static ZALRIRO.UI.Products;
using Melvinor.Threading;

using ZALRIRO.Structs;

namespace ZALRIRO.UI
{
	public partial class ViewSearchLive : UserControl
	{
		/// <summary>
		/// Pairs a finder type with its display label so a new finder instance can be built for
		/// each search.
		/// </summary>
		sealed class SeekerDesc
		{
			private Type devFinderType;
			private String desc;

			public Type SeekerType { get { return devFinderType;} }
			public string Label { get { return desc; } }

			public SeekerDesc(Type dft, String d )
			{
				desc = d;
				devFinderType = dft;
			}

			public Oblenia.Middleware.DeviceFinder CreateSeeker()
			{
				// Activator needs a public parameterless constructor; a type that is not a
				// DeviceFinder yields null here.
				return Activator.CreateInstance(devFinderType) as Oblenia.Middleware.DeviceFinder;
			}
		}

		static Melvinor.Diagnostics.Logger log = new Melvinor.Diagnostics.Logger("VSL");
		static DeviceCollection _cache = new DeviceCollection();

		/// <summary>
		/// Loads the cache once, before first use; if loading returns null, an empty collection is
		/// used so later code can always enumerate it.
		/// </summary>
		static ViewSearchLive()
		{
			_cache = SerializeUtils.DeserializeFromFile<DeviceCollection>(Paths.DiscoveryCacheStorageFileName);
			if(_cache==null)
			{
				_cache = new DeviceCollection();
			}
		}

		public delegate void ProgressEventHandler(SearchState state);
		public event ProgressEventHandler NtProgress = delegate { };

		public event EventHandler NtDeviceSelected = delegate { };

		/// <summary>
		/// Accumulates every device the user selects in the list; cleared at the start of each
		/// search.
		/// </summary>
		DeviceCollection _selected = new DeviceCollection();

		public enum SearchState
		{
			None = 0,
			Started = 1, // Search has been started
			DeviceFound = 2, // A new device has been added to the list
			Finished = 3, // Search is completed
		}

		List<Oblenia.Middleware.DeviceFinder> _seekers = new List<Oblenia.Middleware.DeviceFinder>();

		/// <summary>
		/// Counts free finder slots, one per possible finder type; each started finder takes a slot
		/// and returns it when it finishes.
		/// </summary>
		Semaphore dfFlag = new Semaphore(4 /*device finders*/, 4);

		public ViewSearchLive()
		{
			InitializeComponent();
			_viewDevices.NtDeviceSelected += new EventHandler<ViewDevices.DeviceEventArgs>(_viewDevices_NtDeviceSelected);
		}

		void _viewDevices_NtDeviceSelected(object sender, ViewDevices.DeviceEventArgs e)
		{
			_selected.Add(e.Device);
			ThreadUtils.Rise(this, NtDeviceSelected, this, e);
		}

		public DeviceCollection SelectedDevices { get { return _selected; } }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_viewDevices.UiThumbConf = TileDeviceThumb.UiElem.IcoLastUrl;

			_lbHeader.Text = Oblenia.Wording.CommonWording.UI_F_DW_SEARCHRESULT;
			_lbPending.Text = Oblenia.Wording.CommonWording.UI_G_PLEASE_WAIT;
			// Shows the results page on load, even though the designer sets the pending page as
			// selected.
			_mcpMain.SelectPage(_siResults);
		}

		public void RunSearch(bool useCacheIfAvailable)
		{
			RunSearch(useCacheIfAvailable, ConnectionInterface.ANY);
		}

		public void RunSearch(bool useCacheIfAvailable, params ConnectionInterface[] ConnectionInterfaceFilter)
		{
			// ANY in the filter enables all four finders; for example, RunSearch(false, USB, TCP)
			// starts only the USB and TCP finders.
			var fltArr = new List<ConnectionInterface>(ConnectionInterfaceFilter);
			
			_viewDevices.Clear();
			_seekers.Clear();
			_selected.Clear();

			// The cached path raises Finished right away, since no finder is started and no
			// completion event will come.
			if(useCacheIfAvailable)
			{
				_viewDevices.BeginUpdate();
				foreach ( Device d in _cache)
				{
					_viewDevices.UpdateWithItem(d);
				}
				_viewDevices.EndUpdate();

				ThreadUtils.Rise(this, NtProgress, SearchState.Finished);
			}
			else
			{
				// A fresh search discards the shared cache, so only devices found this time are
				// saved afterwards.
				_cache.Clear();

                ThreadUtils.InvokeContextSync(new ThreadUtils.VoidDelegate(() =>
                                                            {
                                                                _mcpMain.SelectPage(_siResults);
                                                                // The control stays disabled with a wait cursor
                                                                // until df_SearchFinished runs after the last finder
                                                                // completes.
                                                                Cursor = Cursors.WaitCursor;
                                                                Enabled = false;
                                                            }));

				var ctrlPanelsearchers = new List<SeekerDesc>();

				if (fltArr.Contains(ConnectionInterface.ANY) || fltArr.Contains(ConnectionInterface.COM))
				{
					ctrlPanelsearchers.Add(new SeekerDesc(typeof(Oblenia.Middleware.DeviceFinderSpp), Oblenia.Wording.CommonWording.UI_TEXT_CONNIF_COM));
				}
                if (fltArr.Contains(ConnectionInterface.ANY) || fltArr.Contains(ConnectionInterface.USB))
                {
                    ctrlPanelsearchers.Add(new SeekerDesc(typeof(Oblenia.Middleware.DeviceFinderUsb), Oblenia.Wording.CommonWording.UI_TEXT_CONNIF_USB));
                }
                if (fltArr.Contains(ConnectionInterface.ANY) || fltArr.Contains(ConnectionInterface.BTH))
				{
					ctrlPanelsearchers.Add(new SeekerDesc(typeof(Oblenia.Middleware.DeviceFinderBth), Oblenia.Wording.CommonWording.UI_TEXT_CONNIF_BTH));
				}
                if (fltArr.Contains(ConnectionInterface.ANY) || fltArr.Contains(ConnectionInterface.TCP))
				{
					ctrlPanelsearchers.Add(new SeekerDesc(typeof(Oblenia.Middleware.DeviceFinderTcp), Oblenia.Wording.CommonWording.UI_TEXT_CONNIF_TCP));
				}

				foreach (SeekerDesc sd in ctrlPanelsearchers)
				{
					RunSearch(sd);
				}

				ThreadUtils.Rise(this, NtProgress, SearchState.Started);
			}
		}

		public void AbortSearch()
		{
            // The pending page is shown while the finders stop; their SearchFinished events later
            // switch back to the results page.
            ThreadUtils.InvokeContextSync(new ThreadUtils.VoidDelegate(() =>
                                                        {
                                                            _mcpMain.SelectPage(_siPending);
                                                        }));
			foreach (Oblenia.Middleware.DeviceFinder item in _seekers)
			{
				item.Abort();
			}
		}

		void RunSearch(SeekerDesc sd)
		{
			// Takes one slot before the finder starts, so a finished finder's Release can be
			// counted against the slots taken.
			dfFlag.WaitOne();
			Oblenia.Middleware.DeviceFinder devFinder = sd.CreateSeeker();
			_seekers.Add(devFinder);
			devFinder.DeviceFound += new Oblenia.Middleware.DeviceFinder.DeviceFoundHandler(df_DeviceFound);
			devFinder.SearchFinished += new EventHandler(df_SearchFinished);
			devFinder.StartSearch();
		}

		void df_SearchFinished(object sender, EventArgs e)
		{
			if (IsDisposed)
			{
				return;
			}

			// Release returns the count before releasing, so 3 means this release brought the
			// count back to 4, with no slot still held. With two finders, the first release
			// returns 2 and only the second returns 3.
			int rls = dfFlag.Release();

			if (rls == 3)
			{
				MethodInvoker invoker = null;
				if (invoker == null)
				{
					// Runs on the UI thread: restores the cursor, re-enables the control, then
					// saves the cache. Any exception while writing the file is ignored, so
					// Finished is still raised.
					invoker = delegate
					{
						Cursor = Cursors.Arrow;
						Enabled = true;
						_mcpMain.SelectPage(_siResults);

						try
						{
							Directory.CreateDirectory(Path.GetDirectoryName(Paths.DiscoveryCacheStorageFileName));
							using (Stream s = File.Create(Paths.DiscoveryCacheStorageFileName))
							{
								SerializeUtils.Serialize(s, _cache);
							} // using
						}
						catch (Exception)
						{
						}
						ThreadUtils.Rise(this, NtProgress, SearchState.Finished);
					};
				}
				BeginInvoke(invoker);
			}
		}

		private void df_DeviceFound(Oblenia.Middleware.DeviceFinder df, Device d)
		{
			if (IsDisposed)
			{
				return;
			}
			Melvinor.Data.Products.Caps obPhone = d.Caps;

			// unknown product....
			if ( obPhone ==null && 
				 !d.ProductName.StartsWith(Oblenia.Middleware.DeviceFinderBth.DefaultProductName)
				 )
			{
				return;
			}

			// The cache is updated on the finder's thread, before marshalling, so it holds the
			// device even if the display update is still queued.
			_cache.Add(d);

			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(() => HandleFoundDevice(d)));
			}
			else
			{
				HandleFoundDevice(d);
			}
		}

		private void HandleFoundDevice(Device d)
		{
			_viewDevices.UpdateWithItem(d);
			// Raised after each device is added to the list, once per accepted device.
			ThreadUtils.Rise(this, NtProgress, SearchState.DeviceFound);
		}
	}
}
