/*
 * Hosts the ViewTelephony control in a window. It opens FormSettings on a specific page when the
 * view, the header Contacts button, the Settings action or a progress result asks for it. The view
 * is initialized on the first Shown. On system standby the connection is cleared; after resume, a
 * one-shot timer runs Initialize again twenty seconds later. UA_Dial brings the window forward and
 * passes a number to the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRIRO.Structs;
using InternalDB.Interfaces;
using Melvinor.Threading;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
    public partial class FormTelephony : ObleniaFormTT
    {
        static Type SETPGE_CONTACTS = typeof(ViewSettContactSource);
        static Type SETPGE_AREAS = typeof(ZALRIRO.UI.ViewSettAreaCodes);

        /// <summary>
        /// Makes OnShown initialize the view only once.
        /// </summary>
        bool needRefresh = true;
        private System.Threading.Timer timer = null;
        Device _device;

        public FormTelephony()
        {
            InitializeComponent();
            ShowTsbBack = true;

            NtSystemStandby += new EventHandler(FormTelephony_NtSystemStandby);
            NtSystemResumed += new EventHandler(FormTelephony_NtSystemResumed);

            Header.ButtonsRight.Clear();
            Header.ButtonsRight.Add(Melvinor.UI.MelvinorHeader.ButtonKind.Contacts);
            Header.ButtonsRight.Add(Melvinor.UI.MelvinorHeader.ButtonKind.Settings);
            // Only the Contacts header button is handled here; it opens the contact source
            // settings page.
            HeaderButtonClick += delegate(object sender, Melvinor.UI.HeaderButtonEventArgs e)
            {
                if (e.Button == Melvinor.UI.MelvinorHeader.ButtonKind.Contacts)
                    _view_NtContactsChangeRequest(sender, e);
            };
        }

        void FormTelephony_NtSystemResumed(object sender, EventArgs e)
        {
            // First callback after 20 seconds; the callback disposes the timer, so it fires only
            // once.
            timer = new System.Threading.Timer(new System.Threading.TimerCallback(ReenableCti), null, 20000, 20000);
        }

        private void ReenableCti(object unused)
        {
           
            // Runs on a thread-pool thread. The timer is disposed first, and the view is touched
            // only inside the delegate given to ThreadUtils.InvokeContextSync.
            timer.Dispose();
            ThreadUtils.InvokeContextSync(delegate
            {
                _view.Initialize();           
            }
            );
        }

        void FormTelephony_NtSystemStandby(object sender, EventArgs e)
        {
            // Drops the connection, then blocks this thread for about five seconds, polling every
            // 100 ms.
            _view.ClearUpConnection();

            DateTime now = System.DateTime.Now;
            while (now.AddSeconds(5) > System.DateTime.Now)
                System.Threading.Thread.Sleep(100);
               
        }

        /// <summary>
        /// Chains to the parameterless constructor for the header and power wiring, then gives the
        /// device to the view and subscribes to its change-request events.
        /// </summary>
        public FormTelephony(Device d)
            : this()
        {
            _device = d;
            _view.Device = d;

            _view.NtAreaCodesChangeRequest += new EventHandler(_view_NtAreaCodesChangeRequest);
            _view.NtContactsChangeRequest += new EventHandler(_view_NtContactsChangeRequest);
        }
        public override string HelpTopic
        {
            get
            {
                return "Main_Application-CTI.htm";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Text = CommonWording.UI_M_CTI;
        }
        public override void HandleProgressCloseReason(UserHelpContext progressResult)
        {
            switch (progressResult)
            {
                // Only GotoSetMergeOptions is acted on; other values are ignored.
                case UserHelpContext.GotoSetMergeOptions:
                    // With a null device, FormSettings builds only the application page.
                    using (FormSettings sett = new FormSettings(_view.Device))
                    {
                        sett.Mark(SETPGE_CONTACTS);
                        sett.Select(SETPGE_CONTACTS);

                        sett.ShowDialog(this);
                    }
                    break;
            }
        }
        ISettingsPage[] CreateSettPages()
        {
            // Four pages, with the contact source page bound to the stored device.
            return new List<ISettingsPage> 
			    {
				    new ViewSettApplication(),  
				    new ViewSettAreaCodes(), 
				    new ViewSettContactSource(_device),
                    new ViewSettCTI()
                
			    }.ToArray();
        }
        void _view_NtContactsChangeRequest(object sender, EventArgs e)
        {
            using (FormSettings sett = new FormSettings(_view.Device))
            {
                sett.Select(typeof(ViewSettContactSource));
                sett.Mark(typeof(ViewSettContactSource));

                sett.ShowDialog(this);
            }
        }
        void _view_NtAreaCodesChangeRequest(object sender, EventArgs e)
        {
            using (FormSettings sett = new FormSettings(_view.Device))
            {
                sett.Select(typeof(ViewSettAreaCodes));
                sett.Mark(typeof(ViewSettAreaCodes));

                sett.ShowDialog(this);
            }
        }
        public void UA_Dial(String number)
        {
            Activate();
            _view.UA_Dial(number);
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Initialize runs on the first showing only.
            if (needRefresh) { needRefresh = false; _view.Initialize(); }
        }
        void FormTelephony_UA_Back(object sender, EventArgs e) { Close(); }
        void FormTelephony_UA_Settings(object sender, EventArgs e)
        {
            using (FormSettings sett = new FormSettings(_view.Device))
            {
                sett.Select(typeof(ViewSettCTI));
                sett.Mark(typeof(ViewSettCTI));

                sett.ShowDialog(this);
                // Repaints the view after the settings dialog has closed.
                _view.Invalidate();
            }
        }
    }
}
