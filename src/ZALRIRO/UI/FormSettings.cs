/*
 * Shows the settings dialog. The constructor builds a set of ISettingsPage objects and hands each
 * to the ViewSettings control, which owns page selection; callers steer it with Mark and Select
 * before ShowDialog. With a Device, eight pages are added and one of them receives the device;
 * without one, only the application page appears. Closing saves the user settings, and the help
 * topic follows the selected page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRIRO.Structs;
using Melvinor.UI;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
    public partial class FormSettings : ObleniaFormTT
    {
        /// <summary>
        /// Chains to the device constructor with null, so only the application page is shown.
        /// </summary>
        public FormSettings()
            : this(null)
        {
        }
        public override string HelpTopic
        {
            get
            {
                ISettingsPage sp = _view.GetSelectedPage();

                // The view may report no selected page; the About tab topic is the fallback.
                if (sp != null) return sp.HelpTopic;

                return "Main_Application-Settings-About_tab.htm";
            }
        }
        static Form DevGetDefaultInstance()
        {
            // Builds the dialog with a fixed demo device, so the full page set is created.
            FormSettings g = new FormSettings
                (
                    new Device()
                    {
                        DectName = "INT 1",
                        FriendlyName = "MyMelvinor",
                        LastConnectionState = ConnSt.Success,
                        ProductName = "SL78H",
                        SerialNumber = "DEMO12345678"
                    }
                );
            return g;
        }
        public FormSettings(Device device)
        {
            InitializeComponent();

            ISettingsPage[] asp = null;
            if (device != null)
            {
                asp = new ISettingsPage[]
                {
                    new ViewSettApplication(),
                    new ViewSettAreaCodes(),
                    new ViewSettContactSynch(),
                    new ViewSettContactSource(device),
                    new ViewSettCTI(),
                    new ViewSettFWU(),
                    new ViewSettAudioConv(),
                    new ViewSettPictureConv()
                };
            }
            else
            {
                asp = new ISettingsPage[]
                {
                    new ViewSettApplication()
                };
            }

            // Pages go to the view in array order.
            foreach (ISettingsPage p in asp) AddPage(p);
        }

        /// <summary>
        /// Page types for GetAllSettingsPages; each is created through its parameterless
        /// constructor.
        /// </summary>
        static Type[] tsAll = new Type[]{
			typeof(ViewSettApplication), 
			typeof(ViewSettContactSynch), 
			typeof(ViewSettAreaCodes), 
			typeof(ViewSettCTI),
            typeof(ViewSettFWU),
            typeof(ViewSettAudioConv),
            typeof(ViewSettPictureConv)
        };
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Text = CommonWording.UI_F_SET_CAPTION;
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            _view.ParentShown();
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Saves the persisted settings every time the form closes, after the base handlers
            // have run.
            ZALRIRO.UI.Properties.Settings.Default.Save();
        }
        public void Mark(Type sp) { _view.MarkPage(sp); }
        public void Select(Type sp) { _view.SelectPage(sp); }
        public void AddPage(ISettingsPage sp) { _view.AddPage(sp); }
        static ISettingsPage[] GetAllSettingsPages() { return GetSettingsPages(tsAll); }
        static ISettingsPage[] GetSettingsPages(Type[] ts)
        {
            List<ISettingsPage> sps = new List<ISettingsPage>();
            foreach (Type t in ts)
            {
                // Activator.CreateInstance needs a public parameterless constructor; a type that
                // does not implement ISettingsPage gives null from the cast and is skipped.
                ISettingsPage sp = Activator.CreateInstance(t) as ISettingsPage;
                if (sp != null) sps.Add(sp);
            }
            return sps.ToArray();
        }
        /// <summary>
        /// The back action closes the dialog.
        /// </summary>
        void FormSettings_UA_Back(object sender, EventArgs e) { Close(); }
    }
}
