/*
 * A WinForms panel that lets the user crop, rotate and zoom a bitmap in an editor on the left,
 * while a handset-screen preview on the right shows the result. Both controls share one
 * PictureEditor.Settings instance (pes), and every edit flows from the editor into pes.Area and
 * then into the preview. A host assigns Picture and calls SelectPictureResolution to supply the
 * clip and screen sizes and optionally fix the target. It then listens for SendEvent or
 * AbortEvent, and on send it reads the output through GetResultAsImage or GetResultAsJpeg, which
 * render the editor's picture through pes. The panel disposes the bitmap it was given when that
 * bitmap is replaced or when the panel is disposed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using Melvinor.Middleware.PictureEditor;
using Oblenia.MediaEditor.UI;
using Oblenia.Wording;
using System.Runtime.InteropServices;

namespace Melvinor.UI
{
    /// <summary>
    /// This panel shows the image associated given and preview to handset if present.
    /// </summary>
    public class PictureEditorPanel : Melvinor.UI.InoxUserControl
    {
        #region Fields...

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// The left panel holds the editor and the main toolbar, and the right panel holds the
        /// preview and the target toolbar; Panel2 is the fixed panel, so resizing only grows or
        /// shrinks the editor side.
        /// </summary>
        private System.Windows.Forms.SplitContainer _containerPictures;
        private HandsetScreenPreviewControl _picturePreview;
        private PictureEditorControl _pictureEdit;

        /// <summary>
        /// Main toolbar. Select-all, clear-selection, 1:1, face and next-face buttons are created
        /// hidden in InitializeComponent and nothing here shows them.
        /// </summary>
        private MelvinorToolStrip _toolStrip;
        private MelvinorToolStripButton _tsbZoomIn;
        private MelvinorToolStripButton _tsbZoomOut;
        private ToolStripSeparator toolStripSeparator1;
        private MelvinorToolStripButton _tsbLockAspect;
        private MelvinorToolStripButton _tsbRotateRight;
        private MelvinorToolStripButton _tsbRotateLeft;
        private MelvinorToolStripButton _tsbSel11;
        private MelvinorToolStripButton _tsbSelFace;
        private MelvinorToolStripButton _tsbClearSel;
        private MelvinorToolStripButton _tsbSelAll;
        private MelvinorToolStripButton _tsbSelNextFace;
        private MelvinorToolStripButton _tsbSend;
        private MelvinorToolStrip _toolHandset;
        /// <summary>
        /// Target toggles. The screen button starts checked, and UA_ToggleTarget keeps exactly one
        /// of the pair checked.
        /// </summary>
        private MelvinorToolStripButton _tsbTgScreen;
        private MelvinorToolStripButton _tsbTgClip;
        private MelvinorToolStripButton _tsbClose;

        /// <summary>
        /// Clip and screen sizes stored by SelectPictureResolution. They stay 0x0 until that is
        /// called, and UpdateResolutionSettings reads them on every target change.
        /// </summary>
        private Size clip;
        private Size screen;

        /// <summary>
        /// The target use of the image we are about to handle. The user must chose it before make changes,
        /// otherwise no size constraint would be respected and handset might reject it.
        /// </summary>
        public enum Target
        {
            /// <summary>
            /// Image target was not yet choosed.
            /// </summary>
            None,

            /// <summary>
            /// Image will be used as screen saver one (Stand-By).
            /// </summary>
            ScreenSaver,

            /// <summary>
            /// Image will be used as banner show before pin/pass request.
            /// </summary>
            ClipPicture
        }

        #endregion Fields...

        #region events...

        /// <summary>
        /// Represents called if operation has ended successfully, in this case someone has to retreive image data
        /// in jpeg or as bitmap and to post it to phone.
        /// </summary>
        public event EventHandler SendEvent;

        /// <summary>
        /// Event handler would be called if user abort without change editing.
        /// </summary>
        public event EventHandler AbortEvent;

        #endregion events...

        #region Constructors...

        /// <summary>
        /// InitializeComponent must run first because every control field is created there; the
        /// later steps all dereference those fields.
        /// </summary>
        public PictureEditorPanel()
        {
            InitializeComponent();

            // Initialize to some settings
            pes.PictureSize = new SizeF(240.0f, 320.0f);

            // A blank 320x240 bitmap goes through the Picture setter, so the editor and preview
            // receive pes and a non-null image before any host assigns one.
            Bitmap pic = new Bitmap(320, 240);
            this.Picture = pic;

            // From here on, every editor change copies the selection into pes and refreshes the
            // preview through OnPictureEdited.
            _pictureEdit.Changed += this.OnPictureEdited;
            // ResizeToFill pairs with LockAspect true and the checked lock button;
            // UA_ToggleAspectLock keeps these three values in agreement.
            pes.StretchMode = PictureEditor.StretchMode.ResizeToFill;
            _pictureEdit.LockAspect = true;

            this._tsbLockAspect.Checked = true;
            
            // Force wording update...
            this.updateWording();

            // Releases the owned bitmap; Dispose(bool) only handles the designer container.
            this.Disposed += PictureEditorPanel_Disposed;
            // Each repaint request from the editor re-evaluates whether sending is allowed.
            this._pictureEdit.Invalidated += this._pictureEdit_Invalidated;
        }

        void _pictureEdit_Invalidated(object sender, InvalidateEventArgs e)
        {
            // Send is enabled only when the selection has both a non-zero width and height; for
            // example, an area of 0x50 disables it.
            this._tsbSend.Enabled = ((this._pictureEdit.Area.Width != 0) && (this._pictureEdit.Area.Height != 0));
        }

        void PictureEditorPanel_Disposed(object sender, EventArgs e)
        {
            // The field is nulled after disposing, so a later setter call or a second Disposed
            // event does not dispose the same bitmap again.
            if (_picture != null)
            {
                this._picture.Dispose();
                this._picture = null;
            }
        }

        #endregion Constructors...

        /// <summary>
        /// Occurs once component is displayed.
        /// </summary>
        /// <param name="e">Arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Custom renderers are applied at load time. The handset buttons are then resized, and
            // Panel2MinSize is set to the pane's current width so the preview cannot be dragged
            // narrower than it was at load.
            base.OnLoad(e);

            // Assign custom renderers
            this._toolStrip.Renderer = new MelvinorToolStripRenderer();
            this._toolHandset.Renderer = new MelvinorToolStripRenderer();

            // the toolHandset must be refeshed manually with correct already-set buttons images
            this._toolHandset_UpdateButtons(this, new EventArgs());

            // setup fixed-size
            this._containerPictures.Panel2MinSize = this._containerPictures.Panel2.Width;

        }

        /// <summary>
        /// Container... to change size for instance.
        /// </summary>
        public SplitContainer ContainerPictures
        {
            // Exposed so the host can adjust splitter or panel sizes.
            get { return _containerPictures; }
        }

        #region Editing...

        /// <summary>
        /// One shared settings object: the editor and preview both hold this reference, so any
        /// change to pes reaches both, and the Render calls in GetResultAs* read it too.
        /// </summary>
        private PictureEditor.Settings pes = new PictureEditor.Settings();
        /// <summary>
        /// Bitmap owned by the panel; it is disposed when replaced or when the panel is disposed.
        /// </summary>
        private Bitmap _picture = null;

        /// <summary>
        /// Image we are working with.
        /// </summary>
        public Bitmap Picture
        {
            // Write-only. Ownership of the assigned bitmap passes to the panel and the previous
            // one is disposed first, so callers must not keep using a bitmap after replacing it.
            set
            {
                if (_picture != null)
                    _picture.Dispose();

                _picture = value;
                _pictureEdit.PictureEditorSettings = pes;
                _picturePreview.PictureEditorSettings = pes;
                _picturePreview.Picture = value;
                _pictureEdit.Picture = value;
                
                updateWording();

                // Copied after the editor has taken the new picture, so pes.Area starts from the
                // editor's initial selection for that image.
                pes.Area = _pictureEdit.Area;

                // true also invalidates child controls, so both the editor and the preview
                // repaint.
                this.Invalidate(true);                             
            }
        }

        /// <summary>
        /// Update wording for all TEXT component... not images one.
        /// </summary>
        private void updateWording()
        {
            #region TOP COMMANDS BOX...

            // Replaces the designer's literal button texts with entries from CommonWording.
            this._tsbSend.Text = CommonWording.UI_HME_SEND;
            this._tsbRotateRight.Text = CommonWording.UI_HPE_ROTATE_RIGHT;
            this._tsbRotateLeft.Text = CommonWording.UI_HPE_ROTATE_LEFT;
            this._tsbZoomIn.Text = CommonWording.UI_HME_ZOOM_IN;
            this._tsbZoomOut.Text = CommonWording.UI_HME_ZOOM_OUT;
            this._tsbSelAll.Text = CommonWording.UI_HME_SELECT_ALL;
            this._tsbClearSel.Text = CommonWording.UI_HME_CLEAR_SEL;
            this._tsbLockAspect.Text = CommonWording.UI_HPE_KEEP_ASPECT;
            this._tsbClose.Text = CommonWording.UI_HME_CLOSE_AND_ABORT;
            
            // non-wording commands...
            this._tsbSel11.Text = "$Select 1:1 pixel (no resize, plain cut)";
            // These selection buttons get literal texts here rather than CommonWording entries.
            this._tsbSelFace.Text = "$Find and select face";
            this._tsbSelNextFace.Text = "$Find next face and select it";

            #endregion TOP COMMANDS BOX...

            #region TARGET IMAGE COMMANDS...

            // UI_HPE_TARGET is used as a format string whose {0} receives the target's name.
            this._tsbTgScreen.Text = string.Format(Oblenia.Wording.CommonWording.UI_HPE_TARGET ,Oblenia.Wording.CommonWording.UI_F_FUQ_B_SS);
            this._tsbTgClip.Text = string.Format(Oblenia.Wording.CommonWording.UI_HPE_TARGET ,Oblenia.Wording.CommonWording.UI_F_FUQ_B_CP);

            #endregion TARGET IMAGE COMMANDS...
        }

        /// <summary>
        /// Occurs if editing changed and need to see latest results on handset preview too.
        /// </summary>
        /// <param name="sender">Event raiser.</param>
        /// <param name="args">Arguments.</param>
        private void OnPictureEdited(object sender, EventArgs args)
        {
            // Besides the Changed event, UA_ClearSelection, UA_SelectAll and
            // UpdateResolutionSettings call this directly to push their changes into pes and the
            // preview.
            pes.Area = _pictureEdit.Area;
            _picturePreview.OnPictureEdited();
        }

        #endregion Editing...

        /// <summary>
        /// Display an enum associated with ListControlConvertEvent.
        /// </summary>
        /// <param name="sender">ListControl raiser.</param>
        /// <param name="e">Arguments.</param>
        private void FormatEnumLabel(object sender, ListControlConvertEventArgs e)
        {
            // Forwards enum label formatting for list controls to EnumUtils.
            Melvinor.Diagnostics.EnumUtils.FormatEnumLabelForCombobox(sender, e);
        }

        /// <summary>
        /// Permits to force lock image target to some special uses as clip image for instance.
        /// Resolution settings would be deffered too...
        /// </summary>
        /// <param name="t">Predefined resolution target.</param>
        public void LockTarget(Target t)
        {
            // Checks the button for the given target and disables both toggles; Target.None leaves
            // both unchecked. Unlike UpdateResolutionSettings, this neither hides the buttons nor
            // recomputes pes sizes.
            this._tsbTgClip.Checked = (t == Target.ClipPicture);            
            this._tsbTgScreen.Checked = (t == Target.ScreenSaver);
            this._tsbTgClip.Enabled = this._tsbTgScreen.Enabled = false;
        }

        /// <summary>
        /// Update target pictures settings and force apply.
        /// </summary>
        /// <param name="clip">Cliping picture settings settings.</param>
        /// <param name="screen">ScreenSaver settings.</param>
        /// <param name="lockAs">Default target to be selected.</param>
        public void SelectPictureResolution(Size clip, Size screen, Target lockAs)
        {
            // Both sizes are kept so later toggles can switch between them without the host
            // supplying them again.
            this.clip = clip;
            this.screen = screen;
            this.UpdateResolutionSettings(lockAs);
        }

        /// <summary>
        /// Update target pictures settings, using previously default target.
        /// </summary>
        /// <param name="clip">Cliping picture settings settings.</param>
        /// <param name="screen">ScreenSaver settings.</param>
        public void SelectPictureResolution(Size clip, Size screen)
        {
            // Passing Target.None keeps the current toggle state and makes both toggles enabled
            // and visible again.
            this.clip = clip;
            this.screen = screen;
            this.UpdateResolutionSettings(Target.None);
        }

        #region Actions...

        private void UA_ToggleAspectLock(object sender, EventArgs e)
        {
            // The check state is flipped by hand, because nothing here sets CheckOnClick.
            this._tsbLockAspect.Checked = !(this._tsbLockAspect.Checked);

            // Update editor and preview mode
            this.pes.StretchMode = this._tsbLockAspect.Checked ? Middleware.PictureEditor.PictureEditor.StretchMode.ResizeToFill : Middleware.PictureEditor.PictureEditor.StretchMode.StretchWithoutPreserveAspectRatio;
            // The stretch mode, the editor's aspect lock and the icon all follow the same checked
            // state: locked uses ResizeToFill, and unlocked uses
            // StretchWithoutPreserveAspectRatio.
            this._pictureEdit.LockAspect = this._tsbLockAspect.Checked;
            this._tsbLockAspect.Image = this._tsbLockAspect.Checked ? Oblenia.MediaEditor.Properties.Resources.hpe_lock_aspect_default : Oblenia.MediaEditor.Properties.Resources.hpe_flex_aspect_default;
        }

        private void UA_RotateRight(object sender, EventArgs e)
        {
            // Rotate90FlipNone turns the image 90 degrees clockwise.
            this._pictureEdit.RotateFlip(RotateFlipType.Rotate90FlipNone);
        }

        private void UA_RotateLeft(object sender, EventArgs e)
        {
            // Rotate270FlipNone turns it 90 degrees counterclockwise.
            this._pictureEdit.RotateFlip(RotateFlipType.Rotate270FlipNone);
        }

        private void UA_Select11(object sender, EventArgs e)
        {
            this._pictureEdit.Select11();
        }

        private void UA_FindAndSelectFace(object sender, EventArgs e)
        {
            // A wait cursor is shown while the editor searches for a face. SelectFaces returns
            // false when none is found, and the user is then told.
            this.Cursor = Cursors.WaitCursor;
            if (!this._pictureEdit.SelectFaces())
            {
                System.Windows.Forms.MessageBox.Show(this, "?I'm not able to find face on this picture...", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            this.Cursor = Cursors.Arrow;
        }

        private void UA_ZoomIn(object sender, EventArgs e)
        {
            // Passes a step of +1; UA_ZoomOut passes -1. How the step maps to a zoom level is up
            // to the editor.
            this._pictureEdit.ChangeZoomFactor(1.0f);
        }

        private void UA_ZoomOut(object sender, EventArgs e)
        {
            this._pictureEdit.ChangeZoomFactor(-1.0f);
        }

        private void UA_ClearSelection(object sender, EventArgs e)
        {
            // The editor's selection change is followed by an explicit OnPictureEdited so pes.Area
            // and the preview match it.
            this._pictureEdit.ClearSelection();
            this.OnPictureEdited(this, EventArgs.Empty);
        }

        private void UA_SelectAll(object sender, EventArgs e)
        {
            // The editor's ResetSelection serves as select-all here.
            this._pictureEdit.ResetSelection();
            this.OnPictureEdited(this, EventArgs.Empty);
        }

        private void UA_SelectNextFace(object sender, EventArgs e)
        {
            // Same flow as UA_FindAndSelectFace, but it asks the editor for the next face.
            this.Cursor = Cursors.WaitCursor;
            if (!this._pictureEdit.SelectNextFace())
            {
                System.Windows.Forms.MessageBox.Show(this, "?I'm not able to find face on this picture...", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            this.Cursor = Cursors.Arrow;
        }

        private void UA_ToggleTarget(object sender, EventArgs e)
        {
            // Either button flips the pair: the screen state is inverted and clip takes the
            // opposite. For example, screen checked becomes clip checked whichever button was
            // clicked. Sizes are then recomputed from the new state.
            this._tsbTgScreen.Checked = !(this._tsbTgScreen.Checked);
            this._tsbTgClip.Checked = !(this._tsbTgScreen.Checked);

            this.UpdateResolutionSettings(Target.None);
        }

        /// <summary>
        /// Update model according current resolution target, eventually with an initial set.
        /// </summary>
        /// <param name="t">Initial target.</param>
        private void UpdateResolutionSettings(Target t)
        {
            // Lock or unlock UI...
            if (t != Target.None)
            {
                // A concrete target checks the matching button and hides both toggles, so the user
                // cannot change it.
                this._tsbTgClip.Checked = (t == Target.ClipPicture);
                this._tsbTgScreen.Checked = (t == Target.ScreenSaver);
                this._tsbTgClip.Visible = this._tsbTgScreen.Visible = false;
            }
            else
            {
                // Target.None re-enables and shows the toggles and re-spreads their widths, since
                // their visibility may have changed.
                this._tsbTgClip.Enabled = this._tsbTgScreen.Enabled = true;
                this._tsbTgClip.Visible = this._tsbTgScreen.Visible = true;
                this._toolHandset_UpdateButtons(this,new EventArgs());
            }

            // Clip is used unless the screen toggle is checked. If neither is checked, clip still
            // wins. Example: clip 128x96, screen 240x320 and screen checked give a PictureSize of
            // 240x320, while ScreenSize is always the screen size.
            Size target = this.clip;
            if (this._tsbTgScreen.Checked)
                target = this.screen;

            // Update size , and editor and preview mode
            pes.ScreenSize = this.screen;
            pes.PictureSize = new SizeF(target.Width, target.Height);
            // Both controls are told the settings changed, and OnPictureEdited then re-copies the
            // area and refreshes the preview.
            _picturePreview.OnSettingsChanged();
            _pictureEdit.OnSettingsChanged();
            this.OnPictureEdited(this, EventArgs.Empty);
        }

        private void UA_Abort(object sender, EventArgs e)
        {
            // Does nothing when no handler is attached.
            if (this.AbortEvent != null)
                this.AbortEvent(this, EventArgs.Empty);
        }

        #endregion Actions...

        #region Service...

        /// <summary>
        /// Preserve UI quality.
        /// </summary>
        /// <param name="sender">Event raiser.</param>
        /// <param name="e">Arguments.</param>
        private void _toolHandset_UpdateButtons(object sender, EventArgs e)
        {
            // Returns early so the width division below never divides by zero.
            if (this._toolHandset.Items.Count == 0)
                return;

            // Shares the client width minus 5 pixels equally among all items, with integer
            // division. For example, 248 wide with 2 items gives (248-5)/2 = 121 each.
            int width = (this._toolHandset.ClientRectangle.Width - 5) / this._toolHandset.Items.Count;
            // Layout is suspended while the widths change, then resumed and performed once.
            this._toolHandset.SuspendLayout();
            foreach (ToolStripItem ts in this._toolHandset.Items)
            {
                ts.Width = width;
            }
            this._toolHandset.ResumeLayout(true);
            this._toolHandset.PerformLayout();
        }

        /// <summary>
        /// Returns resulting image.
        /// </summary>
        /// <returns>Image or null if not able to compose one.</returns>
        public Image GetResultAsImage()
        {
            // Renders the editor's current Picture, not the _picture field, through pes (area,
            // sizes, stretch mode) with a new PictureEditor on each call.
            Melvinor.Middleware.PictureEditor.PictureEditor pe = new Melvinor.Middleware.PictureEditor.PictureEditor();
            Bitmap output = pe.Render(_pictureEdit.Picture, this.pes);
            return output;
        }

        /// <summary>
        /// Returns resulting image as JPEG format.
        /// </summary>
        /// <returns>Bytes array or null if couldn't produce output.</returns>
        public byte[] GetResultAsJpeg()
        {
            // Collects the encoded output in memory; ToArray at the end copies out exactly the
            // bytes written.
            MemoryStream ms = new MemoryStream();
            Melvinor.Middleware.PictureEditor.PictureEditor pe = new Melvinor.Middleware.PictureEditor.PictureEditor();
            Bitmap output = pe.Render(_pictureEdit.Picture, this.pes);

            ImageCodecInfo jgpEncoder = null;
            string myMimeTypeOfImage = "image/jpeg";
            // Looks up the installed JPEG encoder by MIME type. If it is found, the image is saved
            // with an explicit quality parameter; otherwise it falls back to the default JPEG save
            // with no parameters.
            ImageCodecInfo[] myEncoders = ImageCodecInfo.GetImageEncoders();
            for (int index = 0; index < myEncoders.Length; index++)
                if (myEncoders[index].MimeType == myMimeTypeOfImage)
                {
                    jgpEncoder = myEncoders[index];
                    break;
                }
            if (jgpEncoder != null)
            {
                // Quality uses the encoder's 0 to 100 scale, so 95 keeps near-full quality.
                long quality = 95L;
                // Create an Encoder object based on the GUID
                // for the Quality parameter category.
                Encoder myEncoder = Encoder.Quality;

                // Create an EncoderParameters object.
                // An EncoderParameters object has an array of EncoderParameter
                // objects. In this case, there is only one
                // EncoderParameter object in the array.
                EncoderParameters myEncoderParameters = new EncoderParameters(1);

                EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
                myEncoderParameters.Param[0] = myEncoderParameter;
                output.Save(ms, jgpEncoder, myEncoderParameters);
            }
            else
                output.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);


            return ms.ToArray();
        }

        private void UA_Send(object sender, EventArgs e)
        {
            // Only raises the event; the handler is expected to pull the result through
            // GetResultAsImage or GetResultAsJpeg.
            if (this.SendEvent != null)
                this.SendEvent(this, EventArgs.Empty);
        }

        #endregion Service...

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PictureEditorPanel));
            this._containerPictures = new System.Windows.Forms.SplitContainer();
            this._pictureEdit = new Oblenia.MediaEditor.UI.PictureEditorControl();
            this._toolStrip = new Melvinor.UI.MelvinorToolStrip();
            this._tsbSend = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbRotateRight = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbRotateLeft = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbZoomIn = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbZoomOut = new Melvinor.UI.MelvinorToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbSelAll = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbClearSel = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbLockAspect = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbClose = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbSel11 = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbSelFace = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbSelNextFace = new Melvinor.UI.MelvinorToolStripButton();
            this._picturePreview = new Oblenia.MediaEditor.UI.HandsetScreenPreviewControl();
            this._toolHandset = new Melvinor.UI.MelvinorToolStrip();
            this._tsbTgScreen = new Melvinor.UI.MelvinorToolStripButton();
            this._tsbTgClip = new Melvinor.UI.MelvinorToolStripButton();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this._containerPictures.Panel1.SuspendLayout();
            this._containerPictures.Panel2.SuspendLayout();
            this._containerPictures.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this._toolHandset.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            toolStripSeparator3.Visible = false;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            toolStripSeparator4.Visible = false;
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // _containerPictures
            // 
            this._containerPictures.BackColor = System.Drawing.Color.Gray;
            this._containerPictures.Dock = System.Windows.Forms.DockStyle.Fill;
            this._containerPictures.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._containerPictures.Location = new System.Drawing.Point(0, 0);
            this._containerPictures.Name = "_containerPictures";
            // 
            // _containerPictures.Panel1
            // 
            this._containerPictures.Panel1.Controls.Add(this._pictureEdit);
            this._containerPictures.Panel1.Controls.Add(this._toolStrip);
            // 
            // _containerPictures.Panel2
            // 
            this._containerPictures.Panel2.Controls.Add(this._picturePreview);
            this._containerPictures.Panel2.Controls.Add(this._toolHandset);
            this._containerPictures.Size = new System.Drawing.Size(909, 381);
            this._containerPictures.SplitterDistance = 657;
            this._containerPictures.TabIndex = 0;
            // 
            // _pictureEdit
            // 
            this._pictureEdit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._pictureEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pictureEdit.Location = new System.Drawing.Point(0, 25);
            this._pictureEdit.LockAspect = true;
            this._pictureEdit.Name = "_pictureEdit";
            this._pictureEdit.Picture = null;
            this._pictureEdit.Size = new System.Drawing.Size(657, 356);
            this._pictureEdit.TabIndex = 0;
            // 
            // _toolStrip
            // 
            this._toolStrip.AutoSize = false;
            this._toolStrip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbSend,
            toolStripSeparator5,
            this._tsbRotateRight,
            this._tsbRotateLeft,
            toolStripSeparator2,
            this._tsbZoomIn,
            this._tsbZoomOut,
            this.toolStripSeparator1,
            this._tsbSelAll,
            toolStripSeparator3,
            this._tsbClearSel,
            toolStripSeparator4,
            this._tsbLockAspect,
            toolStripSeparator6,
            this._tsbClose,
            this._tsbSel11,
            this._tsbSelFace,
            this._tsbSelNextFace});
            this._toolStrip.Location = new System.Drawing.Point(0, 0);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Size = new System.Drawing.Size(657, 25);
            this._toolStrip.TabIndex = 1;
            this._toolStrip.Text = "{toolstrip}";
            // 
            // _tsbSend
            // 
            this._tsbSend.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSend.Image = Oblenia.MediaEditor.Properties.Resources.hme_send_default;
            this._tsbSend.ImageActive = Oblenia.MediaEditor.Properties.Resources.hme_send_active;
            this._tsbSend.ImageHover = Oblenia.MediaEditor.Properties.Resources.hme_send_hover;
            this._tsbSend.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbSend.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbSend.Name = "_tsbSend";
            this._tsbSend.Size = new System.Drawing.Size(29, 22);
            this._tsbSend.Text = "?Send selected area.";
            this._tsbSend.Click += new System.EventHandler(this.UA_Send);
            // 
            // _tsbRotateRight
            // 
            this._tsbRotateRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbRotateRight.Image = Oblenia.MediaEditor.Properties.Resources.hpe_rot_cw_default;
            this._tsbRotateRight.ImageActive = Oblenia.MediaEditor.Properties.Resources.hpe_rot_cw_active;
            this._tsbRotateRight.ImageHover = Oblenia.MediaEditor.Properties.Resources.hpe_rot_cw_hover;
            this._tsbRotateRight.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbRotateRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbRotateRight.Name = "_tsbRotateRight";
            this._tsbRotateRight.Size = new System.Drawing.Size(29, 22);
            this._tsbRotateRight.Text = "?Rotate image 90° right";
            this._tsbRotateRight.Click += new System.EventHandler(this.UA_RotateRight);
            // 
            // _tsbRotateLeft
            // 
            this._tsbRotateLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbRotateLeft.Image = Oblenia.MediaEditor.Properties.Resources.hpe_rot_ccw_default;
            this._tsbRotateLeft.ImageActive = Oblenia.MediaEditor.Properties.Resources.hpe_rot_ccw_active;
            this._tsbRotateLeft.ImageHover = Oblenia.MediaEditor.Properties.Resources.hpe_rot_ccw_hover;
            this._tsbRotateLeft.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbRotateLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbRotateLeft.Name = "_tsbRotateLeft";
            this._tsbRotateLeft.Size = new System.Drawing.Size(29, 22);
            this._tsbRotateLeft.Text = "?Rotate image 90° left";
            this._tsbRotateLeft.Click += new System.EventHandler(this.UA_RotateLeft);
            // 
            // _tsbZoomIn
            // 
            this._tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbZoomIn.Image = Oblenia.MediaEditor.Properties.Resources.hme_zoomin_default;
            this._tsbZoomIn.ImageActive = Oblenia.MediaEditor.Properties.Resources.hme_zoomin_active;
            this._tsbZoomIn.ImageHover = Oblenia.MediaEditor.Properties.Resources.hme_zoomin_hover;
            this._tsbZoomIn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbZoomIn.Name = "_tsbZoomIn";
            this._tsbZoomIn.Size = new System.Drawing.Size(29, 22);
            this._tsbZoomIn.Text = "?Zoom in (also mouse wheel)";
            this._tsbZoomIn.Click += new System.EventHandler(this.UA_ZoomIn);
            // 
            // _tsbZoomOut
            // 
            this._tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbZoomOut.Image = Oblenia.MediaEditor.Properties.Resources.hme_zoomout_default;
            this._tsbZoomOut.ImageActive = Oblenia.MediaEditor.Properties.Resources.hme_zoomout_active;
            this._tsbZoomOut.ImageHover = Oblenia.MediaEditor.Properties.Resources.hme_zoomout_hover;
            this._tsbZoomOut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbZoomOut.Name = "_tsbZoomOut";
            this._tsbZoomOut.Size = new System.Drawing.Size(29, 22);
            this._tsbZoomOut.Text = "?Zoom out (also mouse wheel)";
            this._tsbZoomOut.Click += new System.EventHandler(this.UA_ZoomOut);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // _tsbSelAll
            // 
            this._tsbSelAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSelAll.Image = Oblenia.MediaEditor.Properties.Resources.hpe_sel_all;
            this._tsbSelAll.ImageActive = null;
            this._tsbSelAll.ImageHover = null;
            this._tsbSelAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbSelAll.Name = "_tsbSelAll";
            this._tsbSelAll.Size = new System.Drawing.Size(28, 22);
            this._tsbSelAll.Text = "?Select all";
            this._tsbSelAll.Visible = false;
            this._tsbSelAll.Click += new System.EventHandler(this.UA_SelectAll);
            // 
            // _tsbClearSel
            // 
            this._tsbClearSel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbClearSel.Image = ((System.Drawing.Image)(resources.GetObject("_tsbClearSel.Image")));
            this._tsbClearSel.ImageActive = null;
            this._tsbClearSel.ImageHover = null;
            this._tsbClearSel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbClearSel.Name = "_tsbClearSel";
            this._tsbClearSel.Size = new System.Drawing.Size(28, 22);
            this._tsbClearSel.Text = "?Clear selection (also right mouse button)";
            this._tsbClearSel.Visible = false;
            this._tsbClearSel.Click += new System.EventHandler(this.UA_ClearSelection);
            // 
            // _tsbLockAspect
            // 
            this._tsbLockAspect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbLockAspect.Image = Oblenia.MediaEditor.Properties.Resources.hpe_lock_aspect_default;
            this._tsbLockAspect.ImageActive = Oblenia.MediaEditor.Properties.Resources.hpe_lock_aspect_active;
            this._tsbLockAspect.ImageHover = Oblenia.MediaEditor.Properties.Resources.hpe_lock_aspect_hover;
            this._tsbLockAspect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbLockAspect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbLockAspect.Name = "_tsbLockAspect";
            this._tsbLockAspect.Size = new System.Drawing.Size(29, 22);
            this._tsbLockAspect.Text = "?Lock selection to handset\'s display aspect";
            this._tsbLockAspect.Click += new System.EventHandler(this.UA_ToggleAspectLock);
            // 
            // _tsbClose
            // 
            this._tsbClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbClose.Image = Oblenia.MediaEditor.Properties.Resources.hme_abort_default;
            this._tsbClose.ImageActive = Oblenia.MediaEditor.Properties.Resources.hme_abort_active;
            this._tsbClose.ImageHover = Oblenia.MediaEditor.Properties.Resources.hme_abort_hover;
            this._tsbClose.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbClose.Name = "_tsbClose";
            this._tsbClose.Size = new System.Drawing.Size(29, 22);
            this._tsbClose.Text = "?Close window and abort image upload.";
            this._tsbClose.Click += new System.EventHandler(this.UA_Abort);
            // 
            // _tsbSel11
            // 
            this._tsbSel11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSel11.Image = Oblenia.MediaEditor.Properties.Resources.hpe_1_1;
            this._tsbSel11.ImageActive = null;
            this._tsbSel11.ImageHover = null;
            this._tsbSel11.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbSel11.Name = "_tsbSel11";
            this._tsbSel11.Size = new System.Drawing.Size(28, 22);
            this._tsbSel11.Text = "?Select 1:1 pixel (no resize, plain cut)";
            this._tsbSel11.Visible = false;
            this._tsbSel11.Click += new System.EventHandler(this.UA_Select11);
            // 
            // _tsbSelFace
            // 
            this._tsbSelFace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSelFace.Image = Oblenia.MediaEditor.Properties.Resources.hpe_sel_face;
            this._tsbSelFace.ImageActive = null;
            this._tsbSelFace.ImageHover = null;
            this._tsbSelFace.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbSelFace.Name = "_tsbSelFace";
            this._tsbSelFace.Size = new System.Drawing.Size(28, 22);
            this._tsbSelFace.Text = "?Find and select face";
            this._tsbSelFace.Visible = false;
            this._tsbSelFace.Click += new System.EventHandler(this.UA_FindAndSelectFace);
            // 
            // _tsbSelNextFace
            // 
            this._tsbSelNextFace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSelNextFace.Image = Oblenia.MediaEditor.Properties.Resources.hpe_sel_nx_face;
            this._tsbSelNextFace.ImageActive = null;
            this._tsbSelNextFace.ImageHover = null;
            this._tsbSelNextFace.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbSelNextFace.Name = "_tsbSelNextFace";
            this._tsbSelNextFace.Size = new System.Drawing.Size(28, 22);
            this._tsbSelNextFace.Text = "?Find next face and select it";
            this._tsbSelNextFace.Visible = false;
            this._tsbSelNextFace.Click += new System.EventHandler(this.UA_SelectNextFace);
            // 
            // _picturePreview
            // 
            this._picturePreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._picturePreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this._picturePreview.Location = new System.Drawing.Point(0, 25);
            this._picturePreview.Name = "_picturePreview";
            this._picturePreview.Picture = null;
            this._picturePreview.Size = new System.Drawing.Size(248, 356);
            this._picturePreview.TabIndex = 1;
            // 
            // _toolHandset
            // 
            this._toolHandset.AutoSize = false;
            this._toolHandset.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._toolHandset.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolHandset.ImageScalingSize = new System.Drawing.Size(24, 24);
            this._toolHandset.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbTgScreen,
            this._tsbTgClip});
            this._toolHandset.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this._toolHandset.Location = new System.Drawing.Point(0, 0);
            this._toolHandset.Name = "_toolHandset";
            this._toolHandset.Size = new System.Drawing.Size(248, 25);
            this._toolHandset.TabIndex = 2;
            this._toolHandset.Text = "{toolstrip}";
            this._toolHandset.SizeChanged += new System.EventHandler(this._toolHandset_UpdateButtons);
            // 
            // _tsbTgScreen
            // 
            this._tsbTgScreen.Checked = true;
            this._tsbTgScreen.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tsbTgScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbTgScreen.Image = Oblenia.MediaEditor.Properties.Resources.hpe_target_screen_default;
            this._tsbTgScreen.ImageActive = Oblenia.MediaEditor.Properties.Resources.hpe_target_screen_active;
            this._tsbTgScreen.ImageHover = Oblenia.MediaEditor.Properties.Resources.hpe_target_screen_hover;
            this._tsbTgScreen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbTgScreen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbTgScreen.Name = "_tsbTgScreen";
            this._tsbTgScreen.Size = new System.Drawing.Size(29, 22);
            this._tsbTgScreen.Text = "?Target: Screen Saver";
            this._tsbTgScreen.Click += new System.EventHandler(this.UA_ToggleTarget);
            // 
            // _tsbTgClip
            // 
            this._tsbTgClip.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._tsbTgClip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbTgClip.Image = Oblenia.MediaEditor.Properties.Resources.hpe_target_clip_default;
            this._tsbTgClip.ImageActive = Oblenia.MediaEditor.Properties.Resources.hpe_target_clip_active;
            this._tsbTgClip.ImageHover = Oblenia.MediaEditor.Properties.Resources.hpe_target_clip_hover;
            this._tsbTgClip.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tsbTgClip.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsbTgClip.Name = "_tsbTgClip";
            this._tsbTgClip.Size = new System.Drawing.Size(29, 22);
            this._tsbTgClip.Text = "?Target: CLIP";
            this._tsbTgClip.Click += new System.EventHandler(this.UA_ToggleTarget);
            // 
            // PictureEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._containerPictures);
            this.Name = "PictureEditorPanel";
            this.Size = new System.Drawing.Size(909, 381);
            this._containerPictures.Panel1.ResumeLayout(false);
            this._containerPictures.Panel2.ResumeLayout(false);
            this._containerPictures.ResumeLayout(false);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._toolHandset.ResumeLayout(false);
            this._toolHandset.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is released here; the owned bitmap is
            // released by the Disposed handler registered in the constructor.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
