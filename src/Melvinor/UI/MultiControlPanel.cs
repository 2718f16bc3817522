using System.ComponentModel;
using System.Windows.Forms;

namespace Melvinor.UI
{
    /// <summary>
    /// Panel of stacked pages (MultiControlItem) of which only the selected one is visible.
    /// </summary>
    public class MultiControlPanel : Panel
    {
        private string _selectedPage;
        private bool _applying;

        /// <summary>Name of the visible page; null shows none.</summary>
        [DefaultValue(null)]
        public string SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                _selectedPage = value;
                ShowSelected();
            }
        }

        public void SelectPage(MultiControlItem page)
        {
            SelectedPage = page == null ? null : page.Name;
        }

        // pages get their names after they are added: the layout that follows shows the selected one
        protected override void OnLayout(LayoutEventArgs levent)
        {
            ShowSelected();
            base.OnLayout(levent);
        }

        private void ShowSelected()
        {
            if (_applying)
                return;
            _applying = true;
            try
            {
                foreach (Control c in Controls)
                    c.Visible = c.Name == _selectedPage;
            }
            finally
            {
                _applying = false;
            }
        }
    }

    /// <summary>A page of a MultiControlPanel.</summary>
    public class MultiControlItem : Panel
    {
    }
}
