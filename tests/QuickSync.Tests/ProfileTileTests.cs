/*
 * Checks that a TileItem counts as chosen only while the pointer is over it and its own window is
 * in front. The test moves the real cursor onto and off the tile and shows a second form, counting
 * NtItemSelected and Click events after each step.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALRIRO.UI;

namespace QuickSync.Tests
{
    [Collection("WinForms")]
    public class ProfileTileTests
    {
        [Fact]
        public void TileIsChosenOnlyUnderThePointerInTheWindowInFront()
        {
            using (var profiles = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) })
            {
                var tile = new TileItem { Size = new Size(120, 110), Location = new Point(10, 10) };
                int chosen = 0;
                tile.NtItemSelected += delegate { chosen++; };
                profiles.Controls.Add(tile);
                profiles.Show();
                Ui.PumpUntil(() => false, 300);

                // (60, 55) is the middle of the 120 by 110 tile, in the tile's own coordinates.
                Cursor.Position = tile.PointToScreen(new Point(60, 55));
                Ui.PumpUntil(() => tile.IsMouseOver);
                tile.RiseItemSelected();
                Assert.Equal(1, chosen);

                // a click straight on the tile (on no child) is one click: at the press, not again at the release
                int clicks = 0;
                tile.Click += delegate { clicks++; };
                // 0x0201 and 0x0202 are the Win32 left button down and up messages, sent straight
                // to the protected WndProc; wParam 1 marks the left button, and lParam holds y in
                // the high word and x in the low, so (55 << 16) | 60 is the point (60, 55).
                foreach (int msg in new[] { 0x0201, 0x0202 })
                    typeof(TileItem).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(tile, new object[] { Message.Create(tile.Handle, msg, (IntPtr)1, (IntPtr)((55 << 16) | 60)) });
                Assert.Equal(1, clicks);

                // another window in front (a dialog over the profiles): the tile is not the user's
                using (var dialog = new Form())
                {
                    dialog.StartPosition = FormStartPosition.Manual;
                    // The dialog sits beside the profiles form, not over the tile, so only its
                    // being in front can make IsMouseOver go false.
                    dialog.Location = new Point(profiles.Right + 10, 0);
                    dialog.Show();
                    Ui.PumpUntil(() => !tile.IsMouseOver);
                    tile.RiseItemSelected();
                    Assert.Equal(1, chosen);
                }

                // This point is 20 pixels past the tile's bottom right corner, so the pointer is
                // off the tile and a selection must not count.
                Cursor.Position = profiles.PointToScreen(new Point(tile.Right + 20, tile.Bottom + 20));
                Ui.PumpUntil(() => false, 300);
                tile.RiseItemSelected();
                Assert.Equal(1, chosen);
            }
        }
    }
}
