/*
 * Shows the handset image view for one device and opens the settings dialog, on the application
 * settings page, when the Settings toolbar action is raised. The device given to the constructor
 * is kept both for the view and for that dialog.
 */
using System;
using System.Windows.Forms;

using ZALRIRO.Structs;
using ZALRIRO.UI;
using Oblenia.Wording;

namespace ZALRIRO.UI
{
    public partial class FormHandsetImage : ObleniaFormTT
    {
        #region Fields

        private Device _device;

        #endregion

        #region Constructors

        public FormHandsetImage()
        {
            InitializeComponent();
            
            // Subscribed in the parameterless constructor, so the device constructor gets it
            // through this().
            UA_Settings += new EventHandler(FormHandsetImage_UA_Settings);
        }

        public FormHandsetImage(Device device)
            : this()
        {
            _device = device;
            // With the parameterless constructor, _device and the view's device are never set.
            _view.Device = device;

            // text label
            Text = CommonWording.HSIMG_DATA_BACKUP;
        }

        #endregion

        #region Event Handler

        private void FormHandsetImage_UA_Settings(object sender, EventArgs e)
        {
            using( var stgsForm = new FormSettings( _device ) )
            {
                // The same page is both selected and marked before the modal dialog opens. The
                // using block disposes the dialog once ShowDialog returns.
                stgsForm.Select (typeof (ViewSettApplication ));
                stgsForm.Mark   (typeof (ViewSettApplication ));
                stgsForm.ShowDialog( this );
            }
        }

        #endregion

        public override string HelpTopic
        {
            get { return "Main_Application-Synchronization-Introduction.htm"; }
        }

    }
}
