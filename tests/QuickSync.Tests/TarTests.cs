/*
 * Builds a tar archive in memory with TarDumbWriter and reads it back through TarDumbStream and
 * ImageCache. The cache returns a stored image by its entry name and, for a name the archive
 * lacks, a 32 by 32 error image. SeparateStream gives one entry's bytes as a stream of their own.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Melvinor.IO;
using Oblenia.Middleware;
using Xunit;

namespace QuickSync.Tests
{
    public class TarTests
    {
        [Fact]
        public void ProductPicturesComeFromATarAndAMissingOneShowsTheErrorImage()
        {
            var tar = new MemoryStream();
            using (var w = new TarDumbWriter(tar))
            using (var bmp = new Bitmap(40, 30))
            using (var png = new MemoryStream())
            {
                bmp.Save(png, ImageFormat.Png);
                w.Put("SL400H.th.jpg", png.ToArray());
                w.Put("notes.txt", new byte[] { 1, 2, 3 });
            }
            // Rewinds the stream so the reader starts at the archive's first entry.
            tar.Position = 0;

            var cache = new ImageCache(new TarDumbStream(tar));
            Assert.True(cache.Tar.Exists("SL400H.th.jpg"));
            Assert.False(cache.Tar.Exists("SL910H.th.jpg"));
            Assert.Equal(new Size(40, 30), cache["SL400H.th.jpg"].Size);
            Assert.Equal(new Size(32, 32), cache["SL910H.th.jpg"].Size);
            using (var s = cache.Tar.SeparateStream("notes.txt"))
                Assert.Equal(3, s.Length);
        }
    }
}
