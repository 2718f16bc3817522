/*
 * Hosts settings pages in a split view: AddPage stacks one button per ISettingsPage on the left,
 * and SelectPage docks the chosen page's control on the right, calling OnLeave on the page it
 * replaces and OnEnter on the new one. The right panel's first child is the selection state that
 * GetSelectedPage reads, and a request made before creation waits in _deferredSelect until OnLoad.
 */
using System;
using System.Windows.Forms;
using Melvinor.UI;
using System.Drawing;

namespace ZALRIRO.UI
{
    public partial class ViewSettings : UserControl
    {
        private Control _deferredSelect;

        public ViewSettings()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_deferredSelect != null)
            {
                SelectPage(_deferredSelect);
            }
        }

        public static Image CreateIcon(string name)
        {
            // For example, the name icon_talk looks up Media/Icons/icon_talk.png, and each call
            // returns a new 35x35 thumbnail.
            return (Image)Program.ImageCache["Media/Icons/" + name + ".png"]
                .GetThumbnailImage(35, 35, null, IntPtr.Zero);
        }

        public void AddPage(ISettingsPage sp)
        {
            ButtonSettingsPage btn = new ButtonSettingsPage();
            btn.Tag = sp;
            btn.Button.Text = "  " + sp.Label;
            btn.Button.Image = sp.Icon;
            btn.Dock = DockStyle.Top;

            btn.Button.Click += (a, b) =>
            {
                SelectPage(btn);
            };

            _stack.Controls.Add(btn);
            // Moving each new button to index 0 makes docking place it below the earlier ones, so
            // buttons appear in the order added and the first-added button sits at the highest
            // index.
            _stack.Controls.SetChildIndex(btn, 0);
        }

        private Control FindPage(Type tp)
        {
            foreach (Control c in _stack.Controls)
            {
                ISettingsPage sp = c.Tag as ISettingsPage;
                if (sp == null)
                {
                    continue;
                }

                Type t1 = sp.GetType();
                // Matches the page's exact type or a subclass of it; the first match in collection
                // order wins, which is the most recently added page.
                if (t1 != tp && ( ! t1.IsSubclassOf(tp)) )
                {
                    continue;
                }

                return c;
            }

            return null;
        }

        public void MarkPage(Type tp)
        {
            Control ctl = FindPage(tp);
            if (ctl == null)
            {
                return;
            }

            ((ButtonSettingsPage)ctl).Button.Font = new Font(((ButtonSettingsPage)ctl).Button.Font, FontStyle.Bold);
        }

        public void SelectPage(Type tp)
        {
            Control ctl = FindPage(tp);
            if (ctl == null)
            {
                return;
            }

            SelectPage(ctl);
        }

        public void ParentShown()
        {
            // With pages A, B and C added, the collection holds C, B, A, so index Count-1 picks A,
            // the top button.
            if (GetSelectedPage() == null && _stack.Controls.Count > 0)
            {
                SelectPage(_stack.Controls[_stack.Controls.Count-1]);
            }
        }

        public ISettingsPage GetSelectedPage()
        {
            if (_container.Panel2.Controls.Count > 0
                && _container.Panel2.Controls[0] is ISettingsPage)
            {
                return (ISettingsPage)_container.Panel2.Controls[0];
            }

            return null;
        }

        private void SelectPage(Control tn)
        {
            if (!Created)
            {
                _deferredSelect = tn;
                return;
            }
            _deferredSelect = null;

            if (_container.Panel2.Controls.Count > 0)
            {
                foreach (Control c in _stack.Controls)
                {
                    ISettingsPage cur = c.Tag as ISettingsPage;
                    // The shown page is found by matching its control to Panel2's first child, so
                    // OnLeave goes to the page being replaced.
                    if (cur != null && cur.Control == _container.Panel2.Controls[0])
                    {
                        UnselectPage(c);
                        break;
                    }
                }
            }

            // Clear removes the page control but does not dispose it, so it can be docked again
            // later.
            _container.Panel2.Controls.Clear();

            foreach (Control c in _stack.Controls)
            {
                c.BackColor = Color.Transparent;
            }

            // A null request falls back to the most recently added button.
            if (tn == null && _stack.Controls.Count>0) tn = _stack.Controls[0];
            if (tn == null) return;

            tn.BackColor = Color.White;
            ISettingsPage sp = tn.Tag as ISettingsPage;
            if (sp == null) return;
            Control info = sp.Control;
            if (info == null) return;

            info.Dock = DockStyle.Fill;
            _container.Panel2.Controls.Add(info);

            // Called after the page is in Panel2, so GetSelectedPage already returns it.
            sp.OnEnter();
        }

        private void UnselectPage(Control tn)
        {
            if (tn == null)
            {
                return;
            }

            ISettingsPage sp = tn.Tag as ISettingsPage;
            if (sp == null)
            {
                return;
            }

            sp.OnLeave();
        }
    }
}
