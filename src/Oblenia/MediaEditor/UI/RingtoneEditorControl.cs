/*
 * Shows an audio file's waveform and lets the user pick a time range of one second to one minute,
 * then play it back. A background thread loads the file, and a Player is then built on the UI
 * thread; its state and position events drive a playback marker on the overview strip. Positions
 * are sample indices at 16000 per second, the scroll bar value is the first visible sample, and
 * _zoomFactor sets how many samples one pixel covers. Mouse and wheel handlers change the
 * selection or the zoom, FixSelection clamps the selection, and RenderView draws the waveform grid
 * and the selection overlay into the panel's background bitmap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

using Interop.Quartz;
using Melvinor.Diagnostics;
using Melvinor.Middleware.RingtoneEditor;
using Melvinor.UI;
using Melvinor;

namespace Oblenia.MediaEditor.UI {

	public class RingtoneEditorControl : InoxUserControl {
		/// <summary>
		/// Bit flags passed to RenderView: Wave rebuilds the waveform and time grid into
		/// _bmpWaveGrid, Selection only redraws the overlay on top of that cached grid, and All
		/// sets both bits.
		/// </summary>
		[Flags]
		enum Layer {
			None = 0x00,
			Wave = 0x01,
			Selection = 0x02,
			All = 0xFFFF,
		}

		/// <summary>
		/// What a left drag is doing; EvaluateMouse picks it from the pointer position, and
		/// Disabled is returned while playback runs.
		/// </summary>
		enum MouseMode {
			Undefined = 0,
			Disabled = 1,
			ChangeSelectionLeft,
			ChangeSelectionRight,
			MoveSelection,
			MoveTrack,
		}

		RingtoneEditor _editor = new RingtoneEditor();

		/// <summary>
		/// Converts a sample index to seconds, so the data is taken as 16000 samples per second
		/// throughout; for example, 80000 samples are 5.0 s.
		/// </summary>
		const double smp2sec = 1.0 / 16000;

		/// <summary>
		/// Point.Empty here means no drag is in progress: MouseUp resets it, and MouseMove only
		/// edits the selection while it is set.
		/// </summary>
		Point _mouseDownLocation = Point.Empty;
		/// <summary>
		/// Cached waveform plus time grid, 256 rows high, rebuilt only when the Wave layer is
		/// rendered, so selection-only redraws can reuse it.
		/// </summary>
		Bitmap _bmpWaveGrid;
		/// <summary>
		/// Final composed image (grid plus selection), used as the waveform panel's
		/// BackgroundImage; OnSizeChanged sizes it to the control width and 255 rows.
		/// </summary>
		Bitmap _bmpDisplay;
		/// <summary>
		/// Scales the samples per pixel: one pixel covers 1920 * _zoomFactor samples, so 1 gives
		/// 0.12 s per pixel; the loader and ChangeZoomFactor clamp it to 0.1..3.
		/// </summary>
		float _zoomFactor = 1;
		/// <summary>
		/// First sample passed to the editor's Render for the Wave layer; only _scroll_ValueChanged
		/// updates it from the scroll bar.
		/// </summary>
		double _renderOffset;
		/// <summary>
		/// Selection bounds in samples; FixSelection restores _selBeg &lt;= _selEnd and keeps both
		/// inside the data after each edit.
		/// </summary>
		long _selBeg, _selEnd = 5*16000; // 5 sek preselected
		
		public double SelectionBegin { get { return _selBeg*smp2sec; } }
		public double SelectionEnd { get { return _selEnd*smp2sec; } }

		MouseMode Mode;

		Player _playback;
		event Player.MediaStateChangedHandler _mediaStateChanged;
		/// <summary>
		/// Forwards the Player's state changes after the control has updated its own playback
		/// marker; the accessors are synchronized on this instance.
		/// </summary>
		public event Player.MediaStateChangedHandler MediaStateChanged
		{
			// Synchronized accessors lock on the control instance while the delegate is combined.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _mediaStateChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _mediaStateChanged -= value; }
		}

		//----------------------------------------------------------------------------
		public RingtoneEditor RingtoneEditor { get
		{
			return _editor;
		}}
		System.Windows.Forms.ProgressBar _pbLoading = new System.Windows.Forms.ProgressBar();
		//----------------------------------------------------------------------------
		public RingtoneEditorControl() {
			InitializeComponent();

			this.InoxEnabled = false;

			_hint.Init(_waveForm);

			_pbLoading.Visible = false;
			_pbLoading.Size = new Size(200, 30);
			_pbLoading.MarqueeAnimationSpeed = 80;
			_pbLoading.Style = ProgressBarStyle.Marquee;
			Controls.Add(_pbLoading);

			Invalidated += new InvalidateEventHandler(RingtoneEditorControl_Invalidated);

			_waveForm.MouseWheel += new MouseEventHandler(NtPanelMouseWheel);
			MouseWheel += new MouseEventHandler(NtPanelMouseWheel);

			_overview.TrackChanged += new EventHandler(_overview_TrackChanged);

			_waveForm.Painted += new System.Windows.Forms.PaintEventHandler(this.waveform_Paint);

			Disposed += new EventHandler(RingtoneEditorControl_Disposed);

			// Runs the size logic once so the display bitmaps exist before the first paint.
			OnSizeChanged(EventArgs.Empty);
		}

		//----------------------------------------------------------------------------
		void RingtoneEditorControl_Disposed(object sender, EventArgs e)
		{
			// Each resource is disposed and set to null, so running this a second time does
			// nothing.
			if(_editor!=null) { _editor.Dispose(); _editor=null; }
			if(_playback!=null) { _playback.Dispose(); _playback=null; }
			if(_bmpDisplay!=null) { _bmpDisplay.Dispose(); _bmpDisplay = null; }
			if(_bmpWaveGrid!=null) { _bmpWaveGrid.Dispose(); _bmpWaveGrid = null; }
		}

		//----------------------------------------------------------------------------
		void waveform_Paint(object sender, PaintEventArgs e)
		{
			// Draws the playback cursor over the panel after its normal paint, and only while the
			// overview has PBMarker set.
			Graphics gs = e.Graphics;

			if((_overview.RenderConfig & AudioOverviewControl.RenderOption.PBMarker) == AudioOverviewControl.RenderOption.PBMarker) {
				// Track is in seconds: times 16000 gives a sample, and subtracting the scroll
				// value makes it relative to the left edge of the view.
				float x = (float)SampleToPixel(_overview.Track*16000.0f - _scroll.Value, _zoomFactor);
				gs.DrawLine(Pens.Magenta, x, 0, x, 255);
			}
		}

		//----------------------------------------------------------------------------
		void _overview_TrackChanged(object sender, EventArgs e)
		{
			// A synchronous repaint, so the waveform's magenta marker follows the overview's track
			// position.
			Refresh();
		}

		//----------------------------------------------------------------------------
		public bool CanPlayback { get
		{
			// False until a Player has been created for a loaded file, or after creating one
			// failed.
			return _playback!=null;
		}}
		//----------------------------------------------------------------------------
		public void Play(double from, double to)
		{
			if(_playback!=null) {
				// Does nothing when no Player exists; from and to are in seconds.
				_playback.Play(from, to, 0.5, 0.5);
			}
		}

		//----------------------------------------------------------------------------
		void p_MediaStateChanged(Player.MediaState ms)
		{
			// Running turns on the overview's playback marker; any other state clears it and
			// repaints this control so the magenta line drawn by waveform_Paint disappears.
			switch(ms) {
			case Player.MediaState.Running:
				_overview.RenderConfig |= AudioOverviewControl.RenderOption.PBMarker;
				_overview.Invalidate();
				break;
			default:
				_overview.RenderConfig &= ~AudioOverviewControl.RenderOption.PBMarker;
				_overview.Invalidate();
				Refresh();
				break;
			}

			// Subscribers hear about the state only after the marker flags have been updated.
			if(_mediaStateChanged!=null) _mediaStateChanged(ms);
		}

		//----------------------------------------------------------------------------
		void p_MediaPositionChanged(double p)
		{
			// Position reports go straight to the overview, whose TrackChanged then repaints this
			// control.
			_overview.UpdateTrack(p);
		}

		//----------------------------------------------------------------------------
		public void PlaySelection()
		{
			Play(_selBeg*smp2sec, _selEnd*smp2sec);
		}

		//----------------------------------------------------------------------------
		public void PlayFromTrack()
		{
			// Plays from the overview's track position to the selection end; if the track is
			// already at or past that end, it plays to the end of the data instead.
			float to = (float)(_selEnd*smp2sec);
			if(_overview.Track >= to) to = (float)(_editor.DataLength*smp2sec);
			Play(_overview.Track, to);
		}

		//----------------------------------------------------------------------------
		public void Stop() 
		{
			if(_playback!=null) {
				_playback.Stop();
			}
		}

		//----------------------------------------------------------------------------
		EventHandler _fileNameSetFinished;
		/// <summary>
		/// Raised on the UI thread once a load started by SetFileNameAsync has finished, whether it
		/// succeeded or not; handlers should check FileNameException, and their exceptions are
		/// swallowed.
		/// </summary>
		public event EventHandler EvFileNameSetFinished
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _fileNameSetFinished += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _fileNameSetFinished -= value; }
		}

		//----------------------------------------------------------------------------
		public void SetFileNameAsync(string fn)
		{
			// The delegate's BeginInvoke runs the load on a thread-pool thread; any load exception
			// is stored in FileNameException instead of being thrown, and Invoke then brings
			// ValidateLoadedFile back to the UI thread.
			MethodInvoker mi = new MethodInvoker(delegate {

				WaitingProgress(true);
				FileNameException = null;
				try {
					SetupFileName(fn);
				} catch(Exception ex) {
					FileNameException = ex;
				}
				WaitingProgress(false);

				MethodInvoker mi2 = new MethodInvoker(delegate {

					// Runs on the UI thread because it touches controls and raises
					// EvFileNameSetFinished.
					ValidateLoadedFile();

				});
				Invoke(mi2);
			});
			mi.BeginInvoke(null, null);
		}

		//----------------------------------------------------------------------------
		void ValidateLoadedFile()
		{
			// Notifies listeners first, then fits the view to the new data.
			if(_fileNameSetFinished!=null) {
				try {
					_fileNameSetFinished(this, EventArgs.Empty);
				} catch {
				}
			}

			// ensure a minimum zoom that ensures correct buffer allocations
			_zoomFactor = _editor.DataLength * 500f / (16000f*60f*_waveForm.Width);
			// The formula gives the zoom at which the whole file fills the panel width, DataLength
			// / (1920 * width). For example, 2,880,000 samples (3 min) in a 675 px panel gives
			// 2.22; the result is then clamped to 0.1..3.
			_zoomFactor = Math.Min(Math.Max(0.1f, _zoomFactor), 3f);
			// Clamps the preset five-second selection to the loaded data; if the file is shorter,
			// the selection shrinks to its length.
			FixSelection(MouseMode.ChangeSelectionRight);

			// Rebuilds the scroll range, the bitmaps, the view and the overview thumbnail for the
			// new data and zoom.
			OnSizeChanged(EventArgs.Empty);
		}

		//----------------------------------------------------------------------------
		public void WaitingProgress(bool enabled) 
		{
			// Can be called from the loader thread; InvokeWithinUI makes the UI changes below
			// happen on the control's thread.
			InvokeWithinUI(new MethodInvoker(delegate {
				if(enabled) {
					Cursor = Cursors.WaitCursor;
					_waveForm.Visible = false;
					_pbLoading.Visible = true;
				} else {
					// Ending the wait also enables the control and redraws everything, so this is
					// the point where newly loaded data first becomes visible.
					Enabled = true;
					Cursor = Cursors.Arrow;
					_pbLoading.Visible = false;
					_waveForm.Visible = true;
					RefreshView();
				}
			}));
		}

		//----------------------------------------------------------------------------
		void SetupFileName(string fn)
		{
			try {

				// Any failure in reading or in creating the player goes to
				// PerformExceptionMapping; whatever that throws reaches the catch in
				// SetFileNameAsync and is stored in FileNameException.
				_editor.FetchDataFromFile(fn);
				CreatePlaybackForFile(_editor.PlayableFilename);

			} catch(Exception ex) {
				Melvinor.AudioProcessing.FileFormats.FileFormatActions.DirectShow.PerformExceptionMapping(ex);
			}
		}

		//----------------------------------------------------------------------------
		void CreatePlaybackForFile(string fn)
		{
			// The Player is created on the UI thread even when this is called from the loader
			// thread.
			InvokeWithinUI(new MethodInvoker(delegate { InternalCreatePlaybackForFile(fn); }));
		}
		
		//----------------------------------------------------------------------------
		void InternalCreatePlaybackForFile(string fn)
		{
			try {
				// The old Player is released before the new one is made, so only one instance ever
				// receives events.
				if(_playback!=null) _playback.Dispose();
				_playback = null;
				
				// The length passed in is the data length in seconds.
				_playback = new Player(fn, (_editor.DataLength*smp2sec));
				_playback.MediaPositionChanged += new Player.MediaPositionChangedHandler(p_MediaPositionChanged);
				_playback.MediaStateChanged += new Player.MediaStateChangedHandler(p_MediaStateChanged);

			} catch(Exception ex) {
				// After a failure _playback stays null, so CanPlayback reports false and Play and
				// Stop do nothing; the mapped exception is swallowed.
				_playback = null;

				try {
					Melvinor.AudioProcessing.FileFormats.FileFormatActions.DirectShow.PerformExceptionMapping(ex);
				} catch(Melvinor.AudioProcessing.Core.CoreException cex) {
					cex.ShallowMatch(Melvinor.AudioProcessing.Core.CoreException.BrokenHardware);
				} catch {
				}
			}
		}

		//----------------------------------------------------------------------------
		void RingtoneEditorControl_Invalidated(object sender, InvalidateEventArgs e)
		{
		}

		//----------------------------------------------------------------------------
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Centers the progress bar in the area above the scroll bar, keeping a margin of two
			// scroll-bar heights at the bottom.
			_pbLoading.Location = new Point(
				(ClientRectangle.Width - _pbLoading.Width)/2,
				(ClientRectangle.Height - (_scroll.Height*2) - _pbLoading.Height)/2);
		}
		//----------------------------------------------------------------------------
		public void RefreshView()
		{
			RenderView(Layer.All);
		}

		//----------------------------------------------------------------------------
		protected override void OnSizeChanged(EventArgs e)
		{
			// Called from the constructor, from ValidateLoadedFile and on every resize; it
			// recreates the bitmaps only when their size differs.
			base.OnSizeChanged(e);
			if(_scroll!=null && _pbLoading.Visible) {
				_pbLoading.Location = new Point(
					(ClientRectangle.Width - _pbLoading.Width)/2,
					(ClientRectangle.Height - (_scroll.Height*2) - _pbLoading.Height)/2);
			}

			// Width is at least 8 px, and the height is always 255, the panel's designed height.
			int cx = Math.Max(Size.Width, 8);
			int cy = Math.Max(255, 8);

			if(_bmpDisplay==null || _bmpDisplay.Width != cx || _bmpDisplay.Height != cy ) {
				if(_bmpDisplay!=null) _bmpDisplay.Dispose();
				_bmpDisplay = new Bitmap(cx, cy);
			}
			if(_bmpWaveGrid==null || _bmpWaveGrid.Width != cx) {
				if(_bmpWaveGrid!=null) _bmpWaveGrid.Dispose();
				_bmpWaveGrid = new Bitmap(cx, 16*16, PixelFormat.Format32bppArgb);
			}

			if(_waveForm!=null) {
				_waveForm.BackgroundImage = _bmpDisplay;
				try {
					// Setting _scroll.Value inside UpdateScroll raises ValueChanged; the flag
					// keeps that handler from rendering, since RenderView follows right after.
					// Exceptions are swallowed, so a resize with no data loaded cannot fail.
					supressScrollValueChanged = true;
					UpdateScroll(_zoomFactor, _zoomFactor, _waveForm.Width/2);
					RenderView(Layer.All);
				} catch {
				} finally {
					supressScrollValueChanged = false;
				}

				// The thumbnail is drawn fresh each time at the current width, and the overview
				// takes it over.
				_overview.UpdateThumb(RenderThumb(cx));
			}
		}

		//----------------------------------------------------------------------------
		Bitmap RenderThumb(int cx) 
		{
			// Renders the whole file once, in Audacity style, into a 256-row 8bpp image, then
			// scales it down to a 16-row ARGB strip for the overview; the caller owns the returned
			// bitmap.
			if(_editor==null) return null;

			using(Bitmap bmpWave = new Bitmap(cx, 16*16, PixelFormat.Format8bppIndexed)) {
				var bmp = new Bitmap(cx, 16, PixelFormat.Format32bppPArgb);

				RingtoneEditor.WaveFormRenderStyle rs = _editor.RenderStyle;
				// The style is switched only for this one render and then restored, so the main
				// view keeps its own style.
				_editor.RenderStyle = RingtoneEditor.WaveFormRenderStyle.Audacity;

				_editor.Render(bmpWave, 0, _editor.DataLength);

				_editor.RenderStyle = rs;

				using(Graphics g = Graphics.FromImage(bmp)) {

					g.Clear(Color.Black);
					g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

					// Stretches all 256 rows into 16; high-quality bicubic filtering averages the
					// rows down instead of dropping them.
					g.DrawImage(bmpWave, 0, 0, bmpWave.Width, bmp.Height);
				}

				return bmp;
			}
		}

		/// <summary>
		/// Set while code changes the scroll bar on purpose and then renders by itself, so
		/// _scroll_ValueChanged does not render a second time.
		/// </summary>
		bool supressScrollValueChanged = false;

		//----------------------------------------------------------------------------
		bool UpdateScroll(float oldZoom, float newZoom, long pos)
		{
			// Keeps the sample under pixel pos in the same place when the zoom changes. For
			// example, with scroll 0, pos 300 and zoom 1 going to 0.666: oldPos = 300 * 1920 =
			// 576000, and newPos = 576000 - 300 * 1920 * 0.666, about 192384.
			double newRange = PixelToSample(_waveForm.Width, newZoom);

			double oldPos = _scroll.Value + PixelToSample(pos, oldZoom);
			double newPos = PixelToSample(SampleToPixel(oldPos, newZoom) - pos, newZoom);

			bool changed = false;
			if(_editor!=null) {
				// LargeChange equals the visible sample range, which CenterViewAtSelection reads
				// back to tell whether the whole file fits in the view.
				_scroll.LargeChange = (int)newRange;
				_scroll.SmallChange = Math.Max(1, (int)(newRange/10.0));
				_scroll.Maximum = _editor.DataLength;
				_scroll.Minimum = 0;

				int val = _scroll.Value;
				// When the whole file fits in the view, the view is pinned to sample 0; otherwise
				// the new start is clamped to 0..DataLength.
				_scroll.Value = (newRange < _editor.DataLength ? (int)Math.Min(_scroll.Maximum, Math.Max(newPos, 0)) : 0);
				changed = val != _scroll.Value;
			}
			UpdateOverview();

			return changed;
		}

		//----------------------------------------------------------------------------
		void UpdateOverview()
		{
			if(_editor!=null) {
				// Sends the visible window, the data length and the selection to the overview
				// strip, all in samples.
				_overview.UpdateRange((long)_scroll.Value, PixelToSample(_waveForm.Width, _zoomFactor), _editor.DataLength, _selBeg, _selEnd);
				_overview.Invalidate();
			}
		}

		//----------------------------------------------------------------------------
		protected void NtPanelMouseWheel(object sender, MouseEventArgs e)
		{
			// Ctrl plus the wheel over the selection resizes the selection; the wheel without Ctrl
			// zooms at the pointer; Ctrl anywhere else does nothing.
			var m = EvaluateMouse(e.Location);

			// alternative zoom procedure
			// - zoom the selection at hand 
			if(Control.ModifierKeys == Keys.Control && m == MouseMode.MoveSelection) {
					// Scales the selection around its midpoint. For example, 16000..48000 with a
					// positive delta becomes a range of 38400, so 12800..51200; FixSelection's
					// default case then keeps it at 1 s or more and inside the data.
					double range = (_selEnd - _selBeg); 
					double middle = (_selEnd + _selBeg) * 0.5;
					range *= (e.Delta > 0 ? 1.2 : 0.9);
					_selBeg = (long)(middle-(range*0.5));
					_selEnd = (long)(middle+(range*0.5));
					FixSelection(MouseMode.Undefined);
					RenderView(Layer.Selection);
					UpdateOverview();

			} else if(Control.ModifierKeys != Keys.Control) {
				ChangeZoomFactor(e.Delta, e.X);
			}
		}

		//----------------------------------------------------------------------------
		public void CenterViewAtSelection()
		{
			// Picks the start sample that puts the selection's midpoint in the middle of the
			// visible range, clamped the same way as in UpdateScroll.
			long pos = ((_selEnd + _selBeg) - PixelToSample(_waveForm.Width, _zoomFactor))/2;
			_scroll.Value = (_scroll.LargeChange < _editor.DataLength ? (int)Math.Min(_scroll.Maximum, Math.Max(pos, 0)) : 0);
		}

		//----------------------------------------------------------------------------
		public void ChangeZoomFactor(int k, long pos) 
		{
			float factor = _zoomFactor;

			// A negative delta (wheel down) multiplies the samples per pixel by 1.5, which zooms
			// out; any other delta multiplies by 0.666, which zooms in.
			_zoomFactor *= (k < 0 ? 1.5f : 0.666f);
			_zoomFactor = Math.Min(Math.Max(0.1f, _zoomFactor), 3f);

			// must always shift the view so that the stuff remains sorta centered
			UpdateScroll(factor, _zoomFactor, pos);
			// Setting the scroll value can already trigger a render through ValueChanged; this
			// call also covers the case where the value did not change.
			RenderView(Layer.All);
		}

		//----------------------------------------------------------------------------
		protected void NtPanelMouseDown(object sender, MouseEventArgs e)
		{

			if(e.Button==MouseButtons.Left) {
				_mouseDownLocation = e.Location;

				// A press on an edge or inside the selection starts that drag. A press elsewhere
				// starts a new selection at the clicked sample, which FixSelection widens to one
				// second to the right.
				Mode = EvaluateMouse(e.Location);
				if(Mode == MouseMode.Undefined) {
					Mode = MouseMode.ChangeSelectionRight;
					_selBeg = PixelToSample(e.X, _zoomFactor) + _scroll.Value;
					_selEnd = _selBeg;

					FixSelection(Mode);
					RenderView(Layer.Selection);
				}
			}
		}

		//----------------------------------------------------------------------------
		protected void NtPanelMouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left) {
				// Clears the drag marker; Mode itself is set again on the next MouseMove.
				_mouseDownLocation = Point.Empty;
			}
		}

		//----------------------------------------------------------------------------
		double GetTimeWindow(float zoom)
		{
			// Samples visible across the panel: zoom * 1920 * width. For example, zoom 1 and width
			// 675 give 1,296,000 samples, which is 81 s.
			return zoom*16000*60*_waveForm.Width/500f;
		}

		//----------------------------------------------------------------------------
		long SampleToPixel(long smp, float zoom) 
		{
			// The integer version truncates toward zero; the double versions below keep the
			// fraction for drawing.
			return (long)((_waveForm.Width*smp)/GetTimeWindow(zoom));
		}

		//----------------------------------------------------------------------------
		double SampleToPixel(double smp, float zoom) 
		{
			return (_waveForm.Width*smp)/GetTimeWindow(zoom);
		}

		//----------------------------------------------------------------------------
		long PixelToSample(long px, float zoom) 
		{
			return (long)((px*GetTimeWindow(zoom))/_waveForm.Width);
		}

		//----------------------------------------------------------------------------
		double PixelToSample(double px, float zoom) 
		{
			return (px*GetTimeWindow(zoom))/_waveForm.Width;
		}

		//----------------------------------------------------------------------------
		MouseMode EvaluateMouse(Point p)
		{
			// Checks run in order: while playback runs every edit is disabled; the left edge is
			// checked before the right, so on a selection narrower than 20 px the left handle
			// wins.
			if(_playback!=null && _playback.State == Player.MediaState.Running) return MouseMode.Disabled;

			var pxBeg = SampleToPixel(_selBeg-_scroll.Value, _zoomFactor);
			var pxEnd = SampleToPixel(_selEnd-_scroll.Value, _zoomFactor);

			var r = RectangleF.FromLTRB(pxBeg, 0, pxEnd, 255);

			if(Math.Abs(p.X-pxBeg)<10) return MouseMode.ChangeSelectionLeft;
			if(Math.Abs(p.X-pxEnd)<10) return MouseMode.ChangeSelectionRight;
			if(r.Contains(p.X, p.Y)) return MouseMode.MoveSelection;

			return MouseMode.Undefined;
		}

		//----------------------------------------------------------------------------
		string SampleToTimeString(long smp)
		{
			// 16 samples make one millisecond. The text is minutes, seconds and hundredths; for
			// example, 1,000,000 samples become 62500 ms, shown as 01:02.50. Minutes past 59 wrap,
			// since only ts.Minutes is shown.
			var ts = TimeSpan.FromMilliseconds(smp/16);
			return String.Format("{0:00}:{1:00}.{2:00}", ts.Minutes, ts.Seconds, ts.Milliseconds/10);
		}

		Point lastMouse = Point.Empty;

		//----------------------------------------------------------------------------
		protected void NtPanelMouseMove(object sender, MouseEventArgs e)
		{
			// Application.DoEvents below can deliver another MouseMove while this one is still
			// running; the flag drops that nested call.
			if(insideMouseMove) return;
			try {

				insideMouseMove = true;

				base.OnMouseMove(e);

				if(e.Location != lastMouse) {
					_hint.Reset();
				}
				lastMouse = e.Location;

				long p = PixelToSample(e.X, _zoomFactor) + _scroll.Value;

				var mode = EvaluateMouse(e.Location);
				string tip = "";
				switch(mode) {
				case MouseMode.MoveSelection:
					tip = String.Format("{0}-{1} -> {2}", SampleToTimeString(_selBeg), SampleToTimeString(_selEnd), SampleToTimeString(_selEnd-_selBeg));
					break;
				default:
					tip = SampleToTimeString(p);
					break;
				}
				_hint.Update(tip);

				// A drag edits the selection here; without a drag, Mode only follows what is under
				// the pointer so the cursor can change.
				if(_mouseDownLocation != Point.Empty && e.Button == MouseButtons.Left) {
					switch(Mode) {
					case MouseMode.MoveSelection:
						// The move is incremental: the offset is measured from the previous point,
						// and _mouseDownLocation then moves to the current point.
						double d = PixelToSample(_mouseDownLocation.X - e.Location.X, _zoomFactor);
						_selBeg -= (long)d;
						_selEnd -= (long)d;
						_mouseDownLocation = e.Location;
						FixSelection(Mode);
						UpdateOverview();
						Application.DoEvents();
						RenderView(Layer.Selection);

						break;
					case MouseMode.ChangeSelectionRight:
						_selEnd = PixelToSample(e.Location.X, _zoomFactor) + _scroll.Value;
						// Dragging an edge past the other one flips the mode; FixSelection swaps
						// the bounds so the dragged edge stays the one that moves.
						if(_selEnd<_selBeg) Mode = MouseMode.ChangeSelectionLeft;
						FixSelection(Mode);
						UpdateOverview();
						Application.DoEvents();
						RenderView(Layer.Selection);
						break;
					case MouseMode.ChangeSelectionLeft:
						_selBeg = PixelToSample(e.Location.X, _zoomFactor) + _scroll.Value;
						if(_selBeg>_selEnd) Mode = MouseMode.ChangeSelectionRight;
						FixSelection(Mode);
						UpdateOverview();
						Application.DoEvents();
						RenderView(Layer.Selection);
						break;
					}
				} else {
					Mode = EvaluateMouse(e.Location);
				}
				Application.DoEvents();

				switch(Mode) {
				case MouseMode.ChangeSelectionLeft:
					Cursor = Cursors.SizeWE;
					break;
				case MouseMode.ChangeSelectionRight:
					Cursor = Cursors.SizeWE;
					break;
				case MouseMode.MoveSelection:
					Cursor = Cursors.Hand;
					break;
				case MouseMode.MoveTrack:
					Cursor = Cursors.VSplit;
					break;
				case MouseMode.Disabled: 
					Cursor = Cursors.No;
					break;

				default:
					Cursor = Cursors.Arrow;
					break;
				}

			} finally {
				insideMouseMove = false;
			}
		}
		bool insideMouseMove = false;

		//----------------------------------------------------------------------------
		MouseMode FixSelection(MouseMode mode)
		{
			// Swaps the bounds if they are reversed, then limits the length to at most 60 s
			// (960000 samples) and to the data length. Each mode then pins a different side: a
			// move keeps the length; an edge drag keeps at least 1 s and anchors the other edge;
			// any other mode re-centers on the midpoint.
			var newMode = mode;
			bool swap = false;
			if(_selBeg > _selEnd) {
				swap = true;
				long t = _selBeg;
				_selBeg = _selEnd;
				_selEnd = t;
			}

			long cx = Math.Min(_selEnd-_selBeg, Math.Min(_editor.DataLength, 60*16000)); // limit selection to exactly 1 minute / avoid OOM / correct pointer addressing / last but not least matches mobile timer range!
			switch(mode) {
			case MouseMode.MoveSelection:
				_selBeg = Math.Min(Math.Max(0, _selBeg), _editor.DataLength - cx);
				_selEnd = _selBeg + cx;
				break;

			case MouseMode.ChangeSelectionLeft:
				if(cx < 16000) {
					cx = 16000;
					// Example: _selBeg 40000 and _selEnd 48000 give cx 8000, raised to 16000, so
					// _selBeg becomes 32000. After a swap the begin edge stays where it is, and
					// the end is moved instead.
					if(!swap) _selBeg = _selEnd - cx;
				}
				_selBeg = Math.Min(Math.Max(0, _selBeg), _editor.DataLength - cx);
				_selEnd = _selBeg + cx;
				break;

			case MouseMode.ChangeSelectionRight:
				if(cx < 16000) {
					cx = 16000;
					if(!swap) _selEnd = _selBeg + cx;
				}
				// The end is clamped into the data, and the begin follows from the length, so a
				// selection pushed past the end slides back whole.
				_selEnd = Math.Min(Math.Max(0, _selEnd), _editor.DataLength);
				_selBeg = _selEnd - cx;
				break;

			default:
				// Keeps the midpoint and a length of at least 1 s; clamping only at the data
				// bounds can make the selection shorter near either end.
				cx = Math.Max(cx, 16000);
				long m = (_selBeg+_selEnd)/2;
				_selBeg = Math.Max(0, m-cx/2);
				_selEnd = Math.Min(m+cx/2, _editor.DataLength);
				break;
			}
			return newMode;
		}

		//----------------------------------------------------------------------------
		void RenderView(Layer layer) 
		{
			// The Wave layer renders the samples from _renderOffset into an 8bpp image, copies it
			// into _bmpWaveGrid and adds time labels and grid lines. Every call then composes that
			// grid with the selection overlay into _bmpDisplay and refreshes the panel.
			TimeStats ts = new TimeStats("RingtoneEditorControl.RenderView");
			if((layer & Layer.Wave) == Layer.Wave) {

				int cx = _waveForm.Width;
				int w = (int)GetTimeWindow(_zoomFactor);

				int beg = (int)Math.Max(_renderOffset, 0.0);
				int end = beg+w;

				using(Bitmap bmpWave = new Bitmap(cx, 256, PixelFormat.Format8bppIndexed)) {

					ts.Begin("RW");
					if(_editor!=null) _editor.Render(bmpWave, beg, end);
					ts.End();

					ts.Begin("RT");

					using(Graphics gs = Graphics.FromImage(_bmpWaveGrid)) {
						gs.Clear(Color.Transparent);

						gs.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
						gs.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
						gs.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
						gs.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
						gs.DrawImageUnscaled(bmpWave, 0, 0);

						gs.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
						Font fnt = new Font("Arial", 10, FontStyle.Bold);

						Pen pen = new Pen(Color.FromArgb(128, 80, 220,80));

						long last = _scroll.Value;
						// Label spacing is the width of two labels turned into samples and rounded
						// up to whole seconds. For example, 140 px at zoom 1 is 268800 samples
						// (16.8 s), which becomes 17 s = 272000; an exact multiple still gains one
						// more second.
						long ax = PixelToSample((long)(gs.MeasureString("00:00.00", fnt).Width*2), _zoomFactor);
						ax /= 16000; // make it full seconds
						++ax;
						ax *= 16000;
						// Snaps to a multiple of the spacing so the labels stay in step while
						// scrolling.
						last = (last/ax)*ax;

						int sam = _editor!=null ? _editor.DataLength : 0;
						for(long ix=0; ix < _bmpDisplay.Width; ++ix) {
							long px = PixelToSample(ix, _zoomFactor) + _scroll.Value;

							// The first column gets a label at the bottom edge; after that, a new
							// label appears once the sample passes the last label plus the
							// spacing. The first column past the data draws a right-aligned end
							// label and stops the loop.
							if(px < sam) {
								if(px > (last+ax) || ix == 0) {
									int ay = 0;
									if(ix == 0) ay = _bmpDisplay.Height-gs.MeasureString("00:00.00", fnt).ToSize().Height;
									gs.DrawString(SampleToTimeString(px), fnt, Brushes.White, ix, ay);
									gs.DrawLine(pen, ix, 0, ix, _bmpDisplay.Height);
									if(ix!=0) last = px;
								}
							} else {
								Size sz = gs.MeasureString("00:00.00", fnt).ToSize();
								int ay = _bmpDisplay.Height-sz.Height;
								gs.DrawString(SampleToTimeString(px), fnt, Brushes.White, ix-sz.Width, ay);
								gs.DrawLine(pen, ix, 0, ix, _bmpDisplay.Height);
								break;
							}
						}
					}
				}
				ts.End();
			}

			ts.Begin("RS");
			using(Graphics gs = Graphics.FromImage(_bmpDisplay)) {
				gs.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

				gs.Clear(Color.Transparent);
				// The selection-only path starts here, reusing the cached grid, so dragging does
				// not render the waveform again.
				gs.DrawImage(_bmpWaveGrid, 0, 0);

				RectangleF r = RectangleF.FromLTRB((float)SampleToPixel(_selBeg - _scroll.Value, _zoomFactor), 0, (float)SampleToPixel(_selEnd - _scroll.Value, _zoomFactor), 254);

				Brush bb = new Pen(Color.FromArgb(80, Colors.Current[Colors.SelectionFill])).Brush;
				Pen pen = new Pen(Colors.Current[Colors.SelectionFrame]);

				Brush bp = pen.Brush;

				gs.FillRectangle(bb, r);
				gs.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);

				// The triangle handles are at most 10 px and shrink to half the rectangle's
				// smaller side.
				float cr = Math.Min(10, Math.Min(r.Width, r.Height)*0.5f);
				float m = (r.Top+r.Bottom)*0.5f;

				PointF[] r0 = new PointF[] { new PointF(r.Right,		m-cr), 
																		 new PointF(r.Right-cr, m),
																		 new PointF(r.Right,		m+cr) };
				gs.FillPolygon(bp, r0);

				PointF[] l0 = new PointF[] { new PointF(r.Left,			m-cr), 
																		 new PointF(r.Left+cr,	m),
																		 new PointF(r.Left,			m+cr) };
				gs.FillPolygon(bp, l0);

				string text = SampleToTimeString(_selEnd-_selBeg);

				bool vert = r.Height > r.Width;

				StringFormat format = new StringFormat(vert ? StringFormatFlags.DirectionVertical : StringFormatFlags.NoWrap);
				float emSize = 50;

				bb = new Pen(Color.FromArgb(120, Colors.Current[Colors.SelectionLength])).Brush;
				Font fnt;
				SizeF textSize;
				// Tries font sizes 50, 45, 40.5 and 36.45; it stops at the first that fits the
				// rectangle, and always after the 36.45 attempt, whose size is used even if it
				// does not fit.
				while(true) {
					fnt = new Font("Arial", emSize, FontStyle.Bold);
					textSize = gs.MeasureString(text, fnt, new SizeF(5000, 5000), format);

					if(textSize.Height < r.Height && textSize.Width < r.Width || emSize < 40) break;
					emSize *= 0.9f;
				}

				// Vertical text is chosen for tall, narrow selections; if its height already fits
				// across the width, it switches to horizontal and swaps the measured sizes.
				if(vert && textSize.Height < r.Width) {
					format.FormatFlags = StringFormatFlags.NoWrap;
					textSize = new SizeF(textSize.Height, textSize.Width);
					vert = false;
				}

				using(Bitmap bmpText = new Bitmap((int)textSize.Width, (int)textSize.Height+1)) {
					RectangleF dstSrc = RectangleF.FromLTRB(0f, 0f, textSize.Width, textSize.Height);
					// The text is rendered into its own bitmap and then stretched: vertical text
					// fills the selection's height, horizontal text fills its width.
					RectangleF dstDst = vert ? new RectangleF(0, 0, textSize.Width*r.Height/textSize.Height, r.Height) :
										   new RectangleF(0, 0, r.Width, textSize.Height*r.Width/textSize.Width);

					// When it fits, the height is capped (full height for vertical text, half for
					// horizontal) and the text is right-aligned inside the selection or at the
					// display's edge; otherwise it is drawn after the selection in the overflow
					// color.
					if(dstDst.Width < r.Width + 10) {
						float tmp = vert ? r.Height : r.Height*0.5f;
						if(dstDst.Height > tmp) {
							dstDst.Width *= tmp/dstDst.Height;
							dstDst.Height = tmp;
						}
						dstDst.X = Math.Min(r.Right, _bmpDisplay.Width) - dstDst.Width;
						dstDst.X = Math.Max(r.Left, dstDst.X);
					} else {
						bb = new Pen(Color.FromArgb(120, Colors.Current[Colors.SelectionLengthOverflow])).Brush;
						dstDst.X = (float)r.Right;
					}

					using(Graphics gs2 = Graphics.FromImage(bmpText)) {
						gs2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
						gs2.DrawString(text, fnt, bb, 0, 0, format);
					}

					gs.DrawImage(bmpText, dstDst, dstSrc, GraphicsUnit.Pixel);
				}

				ts.End();
			}

			_waveForm.Refresh();
		}

		//----------------------------------------------------------------------------
		void _scroll_ValueChanged(object sender, EventArgs e)
		{
			// The hint is updated even when rendering is suppressed. Integer division by 16000
			// leaves whole seconds.
			long pxTime = PixelToSample(0, _zoomFactor) + _scroll.Value;
			_hint.Update(TimeSpan.FromSeconds(pxTime/16000).ToString());

			if(supressScrollValueChanged) return;

			UpdateOverview();

			// Only this handler moves _renderOffset; suppressed changes leave it where it was.
			_renderOffset = _scroll.Value;
			RenderView(Layer.All);

		}

		//----------------------------------------------------------------------------
		private void NtMouseMove(object sender, MouseEventArgs e)
		{
			// Hides the hint once the pointer leaves the waveform panel, even while it moves over
			// the control's other areas.
			if(!_waveForm.ClientRectangle.Contains(_waveForm.PointToClient(Cursor.Position))) {
				_hint.Reset(true);
			}
		}

		//----------------------------------------------------------------------------
		private void _scroll_Scroll(object sender, ScrollEventArgs e)
		{
			// Keeps the overview strip up to date while the scroll thumb is being dragged.
			UpdateOverview();
		}

		//----------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// Only designer components are released here; the editor, the player and the bitmaps
			// are freed in the Disposed handler.
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		//----------------------------------------------------------------------------
		private void InitializeComponent()
		{
			this._waveForm = new FastPanel();
			this._scroll = new System.Windows.Forms.HScrollBar();
			this._overview = new AudioOverviewControl();
			this._hint = new Hinter();
			this.SuspendLayout();
			// 
			// _waveForm
			// 
			this._waveForm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
								| System.Windows.Forms.AnchorStyles.Right)));
			this._waveForm.BackColor = System.Drawing.Color.Transparent;
			this._waveForm.Cursor = System.Windows.Forms.Cursors.Arrow;
			this._waveForm.Location = new System.Drawing.Point(4, 18);
			this._waveForm.Margin = new System.Windows.Forms.Padding(4);
			this._waveForm.Name = "_waveForm";
			this._waveForm.Size = new System.Drawing.Size(675, 255);
			this._waveForm.TabIndex = 0;
			this._waveForm.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NtPanelMouseMove);
			this._waveForm.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NtPanelMouseDown);
			this._waveForm.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NtPanelMouseUp);
			// 
			// _scroll
			// 
			this._scroll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
								| System.Windows.Forms.AnchorStyles.Right)));
			this._scroll.LargeChange = 150;
			this._scroll.Location = new System.Drawing.Point(4, 277);
			this._scroll.Maximum = 1000;
			this._scroll.Name = "_scroll";
			this._scroll.Size = new System.Drawing.Size(675, 33);
			this._scroll.TabIndex = 1;
			this._scroll.ValueChanged += new System.EventHandler(this._scroll_ValueChanged);
			this._scroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this._scroll_Scroll);
			// 
			// _overview
			// 
			this._overview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
								| System.Windows.Forms.AnchorStyles.Right)));
			this._overview.Location = new System.Drawing.Point(4, 4);
			this._overview.Margin = new System.Windows.Forms.Padding(4);
			this._overview.Name = "_overview";
			this._overview.Size = new System.Drawing.Size(675, 12);
			this._overview.TabIndex = 2;
			this._overview.Track = 0F;
			// 
			// _hint
			// 
			this._hint.BackColor = System.Drawing.Color.Black;
			this._hint.Delay = 1;
			this._hint.ForeColor = System.Drawing.Color.White;
			// 
			// RingtoneEditorControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._overview);
			this.Controls.Add(this._scroll);
			this.Controls.Add(this._waveForm);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "RingtoneEditorControl";
			this.Size = new System.Drawing.Size(683, 316);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NtMouseMove);
			this.ResumeLayout(false);
		}

		#endregion

		FastPanel _waveForm;
		HScrollBar _scroll;
		AudioOverviewControl _overview;
		Hinter _hint;

		System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Null after a successful load; otherwise it holds the exception from the last
		/// SetFileNameAsync, and it is set before EvFileNameSetFinished is raised.
		/// </summary>
		public Exception FileNameException = null;
	}
}
