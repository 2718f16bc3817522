/*
 * Base form that adds a toolbar with Help, Back and Settings buttons and turns their clicks into
 * the UA_Help, UA_Back and UA_Settings events. The Show flags are only copied to button visibility
 * in OnLoad. The Settings button of the inherited header takes the same path as the toolbar's
 * Settings button.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Oblenia.Wording;

namespace ZALRIRO.UI
{
    public partial class ObleniaFormTT : ObleniaForm
    {
        /// <summary>
        /// These flags are read only in OnLoad, so setting the Show properties after the form has
        /// loaded does not change what the toolbar shows.
        /// </summary>
        private bool _bHelp = true;
        private bool _bSett = true;
        private bool _bBack = true;

        [ DefaultValue (true) ]
        public bool ShowTsbBack
        {
            get { return _bBack; }
            set { _bBack = value; }
        }

        [ DefaultValue (true) ]
        public bool ShowTsbHelp
        {
            get { return _bHelp; }
            set { _bHelp = value; }
        }

        [ DefaultValue (true) ]
        public bool ShowTsbSett
        {
            get { return _bSett; }
            set { _bSett = value; }
        }

        #region Constructors

        public ObleniaFormTT ()
        {
            InitializeComponent ();
            
            // Must follow InitializeComponent, because it writes to buttons that method creates.
            updateWording ();

            _gToolStrip.Renderer = new Melvinor.UI.MelvinorToolStripRenderer ();

            // the header's settings button does what the toolbar's does
            HeaderButtonClick += delegate (object sender, Melvinor.UI.HeaderButtonEventArgs e)
            {
                // Only the header's Settings button is forwarded here. Other header buttons are
                // not handled in this class.
                if (e.Button == Melvinor.UI.MelvinorHeader.ButtonKind.Settings)
                    _gTsbSettings_Click (sender, e);
            };
        }

        #endregion

        #region Public Interface

        #endregion

        #region Event Handler

        protected override void OnLoad (EventArgs e)
        {
            base.OnLoad (e);

            // Each button's visibility comes from its flag, which defaults to true. The separator
            // is hidden in every case.
            _gTsbHelp.Visible    = _bHelp;
            _gTsbSettings.Visible = _bSett;
            _gTsbBack.Visible    = _bBack;
            _gTsbSep.Visible     = false;
        }

        private void updateWording()
        {
            _gTsbSettings.Text = Oblenia.Wording.CommonWording.UI_MM_SET_NO_AMP;
            _gTsbHelp.Text = Oblenia.Wording.CommonWording.UI_MM_HELP_NO_AMP;
        }

        private void _gTsbBack_Click (object sender, EventArgs e)
        {
            Melvinor.Threading.ThreadUtils.Rise (this, UA_Back, this, e);
        }

        /// <summary>
        /// First asks the help context for its hint, then raises UA_Help for subscribers.
        /// </summary>
        private void _gTsbHelp_Click (object sender, EventArgs e)
        {
            (this as IHelpContext).GiveHint ();
            Melvinor.Threading.ThreadUtils.Rise (this, UA_Help, this, e);
        }

        private void _gTsbSettings_Click (object sender, EventArgs e)
        {
            Melvinor.Threading.ThreadUtils.Rise (this, UA_Settings, this, e);
        }

        #endregion

        #region Events

        [ Browsable (true) ]
        public event EventHandler UA_Back;
        [ Browsable (true) ]
        public event EventHandler UA_Settings;
        [ Browsable (true) ]
        public event EventHandler UA_Help;

        #endregion

        
    }
}
