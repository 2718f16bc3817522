/*
 * Wraps a RingtoneEditorControl under a toolbar and turns toolbar clicks and control notifications
 * into panel events and button states. Setting RingtoneFileName disables the toolbar and starts an
 * asynchronous load, and EvFileNameSetFinished re-enables it, copies any load error and raises
 * FailEvent. The play/stop button's Tag, "Play" or "Stop", picks the action on each click and is
 * rewritten by MediaStateChanged. Callers render the current selection with GetResultAs722 or
 * GetResultAs733 and can stop playback with ForceStop.
 */
using System;
using System.Drawing;
using Melvinor.UI;
using Melvinor.Runtime;
using Oblenia.MediaEditor.Properties;
using Oblenia.Wording;
using System.Windows.Forms;

namespace Oblenia.MediaEditor.UI
{
    public partial class RingtoneEditorPanel : InoxUserControl
    {
        public event EventHandler AbortEvent;
        public event EventHandler SendEvent;
        public event EventHandler FailEvent;

        /// <summary>
        /// Copied from the editor control when a load finishes, so it is null whenever the control
        /// reported no exception.
        /// </summary>
        public Exception FileNameException;

        public RingtoneEditorPanel()
        {
            InitializeComponent();

            InoxEnabled = false;

            _ringtoneEdit.MediaStateChanged += new Interop.Quartz.Player.MediaStateChangedHandler(RingtoneEditorControl_MediaStateChanged);
            _ringtoneEdit.EvFileNameSetFinished += new EventHandler(RingtoneEditorControl_EvFileNameSetFinished);

            this.SizeChanged += new System.EventHandler(this.RingtoneEditorPanel_SizeChanged);

            updateWording();
        }

        void RingtoneEditorPanel_SizeChanged(object sender, System.EventArgs e)
        {
            // Centers the editor vertically in the area below the toolbar plus a 2-pixel gap; for
            // a 351-high panel with a 31-high toolbar and a 316-high editor, topPart is 33 and top
            // is (351-33-316)/2+33 = 34.
            int topPart = _toolStrip.Height + 2;

            // If the panel is shorter than topPart plus the editor height, the offset goes
            // negative and the editor is placed higher than topPart.
            int top = (this.ClientRectangle.Height - topPart - _ringtoneEdit.Height) / 2 + topPart;
            _ringtoneEdit.Location = new Point(0, top);
        }

        public string RingtoneFileName
        {
            set
            {
                // The toolbar stays disabled until EvFileNameSetFinished, so no button can be
                // clicked while the file is loading.
                _toolStrip.Enabled = false;
                _ringtoneEdit.SetFileNameAsync(value);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _toolStrip.Renderer = new MelvinorToolStripRenderer();
        }

        void RingtoneEditorControl_EvFileNameSetFinished(object sender, EventArgs e)
        {
            _toolStrip.Enabled = true;
            // Play is enabled only when the control reports that it can play back the loaded file.
            _tsbPlayStop.Enabled = _ringtoneEdit.CanPlayback;

            FileNameException = _ringtoneEdit.FileNameException;
            // FailEvent is raised only if a handler is attached and the load reported an
            // exception; anything the handler throws is swallowed.
            if (FailEvent != null && _ringtoneEdit.FileNameException != null)
            {
                try
                {
                    FailEvent(this, EventArgs.Empty);
                }
                catch { }
            }
        }

        /// <summary>
        /// Overwrites the texts set by the designer with CommonWording strings; the play/stop
        /// button keeps one text for both of its states.
        /// </summary>
        void updateWording()
        {
            _tsbSend.Text = CommonWording.UI_HME_SEND;
            _tsbClose.Text = CommonWording.UI_HME_CLOSE_AND_ABORT;
            _tsbZoomIn.Text = CommonWording.UI_HME_ZOOM_IN;
            _tsbZoomOut.Text = CommonWording.UI_HME_ZOOM_OUT;
            _tsbSelAll.Text = CommonWording.UI_HME_SELECT_ALL;
            _tsbPlayStop.Text = CommonWording.UI_HRE_PLAYSTOP;
            _tsbClearSel.Text = CommonWording.UI_HME_CLEAR_SEL;
        }

        void RingtoneEditorControl_MediaStateChanged(Interop.Quartz.Player.MediaState ms)
        {
            switch (ms)
            {
                // Both branches re-enable the button that the click handler disabled; any state
                // other than Running falls through to the play images and the "Play" tag.
                case Interop.Quartz.Player.MediaState.Running:

                    _tsbPlayStop.Enabled = true;
                    _tsbPlayStop.Image = Oblenia.MediaEditor.Properties.Resources.hre_stop_default;
                    _tsbPlayStop.ImageActive = Oblenia.MediaEditor.Properties.Resources.hre_stop_active;
                    _tsbPlayStop.ImageHover = Oblenia.MediaEditor.Properties.Resources.hre_stop_hover;
                    this._tsbPlayStop.Tag = "Stop";
                    break;

                default:
                case Interop.Quartz.Player.MediaState.Stopped:
                    _tsbPlayStop.Enabled = true;
                    _tsbPlayStop.Image = Oblenia.MediaEditor.Properties.Resources.hre_play_default;
                    _tsbPlayStop.ImageActive = Oblenia.MediaEditor.Properties.Resources.hre_play_active;
                    _tsbPlayStop.ImageHover = Oblenia.MediaEditor.Properties.Resources.hre_play_hover;
                    this._tsbPlayStop.Tag = "Play";
                    break;
            }
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);

            // Passing true also invalidates the editor's child controls.
            _ringtoneEdit.Invalidate(true);
        }

        void UA_ZoomIn(object sender, EventArgs e)
        {
            // The view is centered on the selection first, so the one-step zoom around the
            // editor's horizontal midpoint anchors on the selection.
            _ringtoneEdit.CenterViewAtSelection();
            _ringtoneEdit.ChangeZoomFactor(+1, _ringtoneEdit.Width / 2);
        }

        void UA_ZoomOut(object sender, EventArgs e)
        {
            _ringtoneEdit.CenterViewAtSelection();
            _ringtoneEdit.ChangeZoomFactor(-1, _ringtoneEdit.Width / 2);
        }

        void UA_Abort(object sender, EventArgs e)
        {
            // Only notifies subscribers; nothing is stopped or closed here.
            if (AbortEvent != null)
            {
                AbortEvent(this, EventArgs.Empty);
            }
        }

        public void ForceStop()
        {
            _ringtoneEdit.Stop();
        }

        /// <summary>
        /// Disabling the button blocks further clicks until MediaStateChanged reports the new
        /// state; a Tag other than "Play" or "Stop" does nothing.
        /// </summary>
        private void _tsbPlayStop_Click(object sender, EventArgs e)
        {
            switch (_tsbPlayStop.Tag as string)
            {
                case "Play":
                    this._tsbPlayStop.Enabled = false;
                    _ringtoneEdit.PlaySelection();
                    break;
                case "Stop":
                    this._tsbPlayStop.Enabled = false;
                    _ringtoneEdit.Stop();
                    break;
            }
        }

        public byte[] GetResultAs722(double gain, double HPCF)
        {
            byte[] data = null;

            // Renders only the range from SelectionBegin to SelectionEnd, passing gain and HPCF
            // through, with WaitingProgress switched on for the duration of the render.
            _ringtoneEdit.WaitingProgress(true);
            data = _ringtoneEdit.RingtoneEditor.Render722(_ringtoneEdit.SelectionBegin, _ringtoneEdit.SelectionEnd, 0.5, 0.5, gain, HPCF);
            _ringtoneEdit.WaitingProgress(false);
            return data;
        }


        /// <summary>
        /// Same as GetResultAs722 except that it calls Render733.
        /// </summary>
        public byte[] GetResultAs733(double gain, double HPCF)
        {
            byte[] data = null;
            _ringtoneEdit.WaitingProgress(true);
            data = _ringtoneEdit.RingtoneEditor.Render733(_ringtoneEdit.SelectionBegin, _ringtoneEdit.SelectionEnd, 0.5, 0.5, gain, HPCF);
            _ringtoneEdit.WaitingProgress(false);
            return data;
        }

        void UA_Send(object sender, EventArgs e)
        {
            // Like UA_Abort, this only raises the event, and only if it has subscribers.
            if (SendEvent != null)
            {
                SendEvent(this, EventArgs.Empty);
            }
        }
    }
}
