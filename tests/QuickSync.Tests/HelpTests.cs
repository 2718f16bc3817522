/*
 * Checks F1Filter's F1 handling through PreFilterMessage. An F1 key-down on a text box inside an
 * IHelpContext panel asks that panel for a hint. On a handle foreign to the program the panel is
 * not asked, yet the message is still consumed.
 */
using System;
using System.Windows.Forms;
using Xunit;
using ZALRIRO;

namespace QuickSync.Tests
{
    [Collection("WinForms")]
    public class HelpTests
    {
        private class HelpPanel : Panel, IHelpContext
        {
            /// <summary>
            /// Counts GiveHint calls, so the test can tell whether the filter reached this panel.
            /// </summary>
            public int Asked;

            public void GiveHint()
            {
                Asked++;
            }
        }

        private static bool PressF1(IntPtr window)
        {
            // 0x100 is WM_KEYDOWN and 0x70 is the virtual key code of F1; true from the filter
            // means the message was consumed.
            Message m = Message.Create(window, 0x100, (IntPtr)0x70, IntPtr.Zero);
            return ((IMessageFilter)new F1Filter()).PreFilterMessage(ref m);
        }

        [Fact]
        public void F1AsksTheNearestHelpContextElseOpensTheDefaultTopic()
        {
            Oblenia.Wording.Settings.ForceConfiguration("en");
            using (var form = new Form())
            {
                var panel = new HelpPanel();
                var box = new TextBox();
                panel.Controls.Add(box);
                form.Controls.Add(panel);
                form.Show();

                Assert.True(PressF1(box.Handle));
                Assert.Equal(1, panel.Asked);

                // a window that is none of the program's: the walk up ends at no parent, the default topic opens
                Assert.True(PressF1((IntPtr)0x7fff0001));
                Assert.Equal(1, panel.Asked);
            }
        }
    }
}
