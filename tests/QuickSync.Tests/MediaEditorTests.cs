/*
 * Exercises the media editors. A picture crop follows a 90-degree rotation and renders the rotated
 * strip. A tone file is rendered to G.722 with fades, and the decoded result is measured.
 * PictureEditorPanel output size follows its target. A text file is refused as a sound.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Melvinor.AudioProcessing;
using Melvinor.AudioProcessing.FileFormats;
using Melvinor.Middleware.PictureEditor;
using Melvinor.Middleware.RingtoneEditor;
using Oblenia.MediaEditor.UI;
using Xunit;

namespace QuickSync.Tests
{
    public class MediaEditorTests
    {
        [Fact]
        public void PictureCroppedThenRotatedRendersTheRotatedCrop()
        {
            // left edge red (x < 20), then blue (20 <= x < 40), the rest green
            var bmp = new Bitmap(200, 100);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Lime);
                g.FillRectangle(Brushes.Red, 0, 0, 20, 100);
                g.FillRectangle(Brushes.Blue, 20, 0, 20, 100);
            }
            var settings = new PictureEditor.Settings { PictureSize = new SizeF(40, 40), StretchMode = PictureEditor.StretchMode.ResizeToFill };
            using (var edit = new PictureEditorControl())
            {
                edit.PictureEditorSettings = settings;
                edit.LockAspect = false;
                edit.Picture = bmp;
                // With a 40 x 40 target on the 200 x 100 picture, the 1:1 selection starts at the
                // top-left corner as a 40 x 40 square.
                edit.Select11();
                Assert.Equal(new RectangleF(0, 0, 40, 40), edit.Area);

                // Rotating clockwise turns 200 x 100 into 100 x 200; the square's x range 0..40
                // becomes y 0..40, and its y range 0..40 becomes x 100 - 40 = 60 to 100.
                edit.RotateFlip(RotateFlipType.Rotate90FlipNone);
                Assert.Equal(new RectangleF(60, 0, 40, 40), edit.Area);

                settings.Area = edit.Area;
                using (Bitmap result = new PictureEditor().Render(edit.Picture, settings))
                {
                    Assert.Equal(new Size(40, 40), result.Size);
                    // After rotation the red columns become the crop's top rows (y < 20) and the
                    // blue ones rows 20..39; the crop equals the target size, so there is no
                    // scaling.
                    Assert.Equal(Color.Red.ToArgb(), result.GetPixel(20, 5).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(20, 34).ToArgb());
                }
            }
        }

        [Fact]
        public void RingtoneEditorRendersATwoSecondSelectionAsTwoSecondsOfG722()
        {
            string wav = AudioPipelineTests.MakeToneWav(4, 22050, 1);
            try
            {
                using (var editor = new RingtoneEditor())
                {
                    editor.FetchDataFromFile(wav);
                    // 4 x 16000 = 64000, the length of four seconds at 16000 per second, whatever
                    // rate the file was written at.
                    Assert.Equal(4 * 16000, editor.DataLength);
                    Assert.Equal(wav, editor.PlayableFilename);

                    // 1.0 to 3.0 selects two seconds; G.722 at 64 kbit/s is 8000 bytes per second,
                    // so 16000 bytes are expected.
                    byte[] g722 = editor.Render722(1.0, 3.0, 0.5, 0.5, 0.7, 0.002);
                    Assert.Equal(2 * 8000, g722.Length);
                    // 0.5 s fades: the first and last 0.1 s are quiet, 0.3-0.5 s from either end louder, none silent
                    byte[] pcm = new WaveFile(new MemoryStream(ConvertionTemplates.GetWavFrom722(g722))).PCM;
                    // Root mean square of 1600 little-endian 16-bit samples, 0.1 s at 16 kHz;
                    // index 4800 is 0.3 s, 24000 is 1.5 s, 30400 is 1.9 s of the 32000 samples.
                    Func<int, double> rms = a => Math.Sqrt(Enumerable.Range(a, 1600).Average(i => Math.Pow((short)(pcm[2 * i] | pcm[2 * i + 1] << 8), 2)));
                    // The first tenth of a second must be audible but under a third of the level
                    // measured 0.3 s in.
                    Assert.True(rms(0) > 0 && rms(0) < rms(4800) / 3, "the fade-in does not rise");
                    Assert.True(rms(30400) > 0 && rms(30400) < rms(24000) / 3, "the fade-out does not fall");
                }
            }
            finally
            {
                File.Delete(wav);
            }
        }

        [Fact]
        public void PictureEditorPanelRendersForTheTargetItWasSetUpFor()
        {
            using (var panel = new Melvinor.UI.PictureEditorPanel())
            {
                panel.Picture = new Bitmap(400, 300);
                // The first size is for the clip picture and the second for the screensaver; the
                // rendered size follows the target passed.
                panel.SelectPictureResolution(new Size(128, 96), new Size(240, 320), Melvinor.UI.PictureEditorPanel.Target.ScreenSaver);
                Assert.Equal(new Size(240, 320), panel.GetResultAsImage().Size);
                panel.SelectPictureResolution(new Size(128, 96), new Size(240, 320), Melvinor.UI.PictureEditorPanel.Target.ClipPicture);
                Assert.Equal(new Size(128, 96), panel.GetResultAsImage().Size);

                // a resolution chosen from the menu leaves the target to the user: each click on it toggles it
                panel.SelectPictureResolution(new Size(128, 96), new Size(240, 320));
                var strip = Ui.Find<System.Windows.Forms.ToolStrip>(panel, "_toolHandset");
                // PerformClick runs the same handler a user's click on the toolbar item would.
                strip.Items["_tsbTgScreen"].PerformClick();
                Assert.Equal(new Size(240, 320), panel.GetResultAsImage().Size);
                strip.Items["_tsbTgClip"].PerformClick();
                Assert.Equal(new Size(128, 96), panel.GetResultAsImage().Size);
            }
        }

        [Fact]
        public void RingtoneEditorRefusesAFileThatIsNoSound()
        {
            // GetTempFileName creates an empty file; the text below replaces its content.
            string fn = Path.GetTempFileName();
            File.WriteAllText(fn, "this is no sound but a long enough line of plain text to look at");
            try
            {
                // ThrowsAny accepts FileFormatException or any subclass; ShallowMatch then
                // requires the generic invalid-format case.
                var ex = Assert.ThrowsAny<FileFormatException>(() => new RingtoneEditor().FetchDataFromFile(fn));
                Assert.True(ex.ShallowMatch(FileFormatException.GenericInvalidFormat));
            }
            finally
            {
                File.Delete(fn);
            }
        }
    }
}
