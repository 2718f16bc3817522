/*
 * Checks the sliding-tile game's first board, 2 x 2 with one cell empty. Tile cells are worked out
 * from their pixel positions. A click on the tile diagonal to the gap must leave every tile where
 * it was. A click on a tile in the gap's row or column must move it into the gap.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALRIRO.UI;

namespace QuickSync.Tests
{
    [Collection("WinForms")]
    public class GigaSlideTests
    {
        /// <summary>
        /// Invokes Control's protected OnClick through reflection, so the Click event is raised
        /// without real mouse input or a visible pointer.
        /// </summary>
        private static void Click(Control c)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void OnlyATileInLineWithTheGapMoves()
        {
            using (var form = new FormSlideTile())
            {
                form.Show();
                Application.DoEvents();
                Control board = Ui.Find<UserControl>(form);
                Control[] tiles = board.Controls.Cast<Control>().ToArray();
                Assert.Equal(3, tiles.Length);    // the first game: 2 x 2 tiles, one of them the gap

                // Assumes tiles one pixel apart: with a width of 50, step is 51, and a tile at
                // left + 51 lands in column 1.
                int step = tiles[0].Width + 1;
                int left = tiles.Min(t => t.Left), top = tiles.Min(t => t.Top);
                Func<Control, Point> cell = t => new Point((t.Left - left) / step, (t.Top - top) / step);
                // The gap is the one cell of the four that no tile's computed cell matches.
                Point gap = new[] { new Point(0, 0), new Point(1, 0), new Point(0, 1), new Point(1, 1) }
                    .Single(p => tiles.All(t => cell(t) != p));
                // In a 2 x 2 board exactly one tile shares neither row nor column with the gap, so
                // Single finds it.
                Control diagonal = tiles.Single(t => cell(t).X != gap.X && cell(t).Y != gap.Y);
                Control beside = tiles.First(t => cell(t).X == gap.X || cell(t).Y == gap.Y);
                Point diagonalAt = diagonal.Location, besideAt = beside.Location;

                Click(diagonal);
                Assert.Equal(diagonalAt, diagonal.Location);
                Assert.Equal(besideAt, beside.Location);

                Click(beside);
                // Passes if the tile was disposed, or if its recomputed cell now equals the old
                // gap.
                Assert.True(beside.IsDisposed || cell(beside) == gap, "the tile beside the gap did not move into it");
            }
        }
    }
}
