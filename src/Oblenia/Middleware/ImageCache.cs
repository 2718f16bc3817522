/*
 * Loads images by relative path from a tar stream when one was given, otherwise from files under
 * root. One decoded copy per path is kept, and each get returns a new Bitmap copy. A failed load
 * returns a shared 32×32 red placeholder that is not cached, so the load is retried on the next
 * request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using Melvinor.IO;

namespace Oblenia.Middleware
{
  public class ImageCache
  {
    private static Bitmap _error;

    static ImageCache()
    {
      _error = new Bitmap(32, 32);
      using (Graphics g = Graphics.FromImage(_error))
      {
        g.Clear(Color.Red);
      }
    }

    private Dictionary<string, Image> cache = new Dictionary<string, Image>();
    private readonly string root;
    public TarDumbStream Tar
    {
      get { return tar; }
    }
    private readonly TarDumbStream tar;

    public ImageCache(string root)
    {
      this.root = root;
    }

    public ImageCache(TarDumbStream tar)
    {
      this.tar = tar;
    }

    public Image this[string path]
    {
      get
      {
        lock (this)
        {
          Image image = null;
          if (!cache.TryGetValue(path, out image))
          {
            try
            {
              if (tar != null)
              {
                using (Stream tarStream = tar.SeparateStream(path))
                {
                  using (Bitmap loaded = new Bitmap(tarStream))
                  {
                    // The copy detaches the image from the stream, which is disposed right after.
                    image = new Bitmap(loaded);
                  }
                }
              }
              else
              {
                using (FileStream file = File.Open(Path.Combine(root, path), FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                  using (Bitmap loaded = new Bitmap(file))
                  {
                    image = new Bitmap(loaded);
                  }
                }
              }

              cache.Add(path, image);
            }
            catch (Exception)
            {
              return _error;
            }
          }
          return new Bitmap(image);
        }
      }

      set
      {
        lock (this)
        {
          // Add throws ArgumentException if the path is already cached.
          cache.Add(path, value);
        }
      }
    }
  }
}
