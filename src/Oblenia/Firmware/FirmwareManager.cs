/*
 * Caches firmware headers and binaries on disk in a per-product Firmware folder under local
 * application data, naming each file by the MD5 hex digest of its source URL with a ".hdr" or
 * ".bin" extension. Every stored file gets a companion ".date" file holding its write time.
 * GetHeader reads a header from the cached header file, from the first 512 bytes of the cached
 * binary, or from a download, and checks its CRC. A cached file that fails the check is deleted
 * before FileNotFoundException is thrown. GetRemoteBinary downloads and validates an image before
 * storing it, and GetLocalBinary reads and revalidates the stored copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using Melvinor;
using Melvinor.Diagnostics;
using System.Reflection;

namespace Oblenia.Firmware
{
  public class FirmwareManager
  {
    private static Logger log = new Logger("FW-MNGR");
    /// <summary>
    /// The single instance is created when the type initializes, and the private constructor keeps
    /// it the only one.
    /// </summary>
    private static FirmwareManager _instance = new FirmwareManager();

    public static FirmwareManager Instance
    {
      get { return _instance; }
    }

    /// <summary>
    /// This is the minimum length a header must have to pass IsHeaderValid, and also how many
    /// leading bytes of a cached binary are read as its header.
    /// </summary>
    public const int HeaderBlockSize = 512;

    private FirmwareCollection fw = new FirmwareCollection();

    private FirmwareManager() { }

    /// <summary>
    /// The ASCII bytes of the URL give a 16-byte MD5 digest, written as 32 lowercase hex
    /// characters, so the same URL always maps to the same file name.
    /// </summary>
    private static string UrlToHeaderPath(string url)
    {
      MD5 md5 = MD5.Create();
      byte[] urlHash = md5.ComputeHash(Encoding.ASCII.GetBytes(url));
      StringBuilder sBuilder = new StringBuilder();
      foreach (byte t in urlHash)
      {
        sBuilder.Append(t.ToString("x2"));
      }
      string file = sBuilder.ToString() + ".hdr";
      return PathFirmware + file;
    }

    /// <summary>
    /// This uses the same digest as UrlToHeaderPath, so a URL's header and binary files differ only
    /// by extension.
    /// </summary>
    private static string UrlToBinaryPath(string url)
    {
      MD5 md5 = MD5.Create();
      byte[] urlHash = md5.ComputeHash(Encoding.ASCII.GetBytes(url));
      StringBuilder sBuilder = new StringBuilder();
      foreach (byte t in urlHash)
      {
        sBuilder.Append(t.ToString("x2"));
      }
      string file = sBuilder.ToString() + ".bin";
      return PathFirmware + file;
    }

    public static string PathFirmware
    {
      get
      {
        // The path is built on first access and then reused. It has the form LocalApplicationData,
        // separator, Product, separator, "Firmware", separator, and the trailing separator lets
        // callers append a bare file name.
        if (_pathFirmware == null)
        {
          // The entry assembly must carry an AssemblyProductAttribute for this cast to yield a
          // product name.
          string product = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyProductAttribute))).Product;
          _pathFirmware = String.Format("{1}{0}{2}{0}{3}{0}", Path.DirectorySeparatorChar, System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), product, "Firmware");
          if (!Directory.Exists(_pathFirmware))
          {
            Directory.CreateDirectory(_pathFirmware);
          }
        }
        return _pathFirmware;
      }
    }

    private static string _pathFirmware = null;

    /// <summary>
    /// Deletes a file and then its ".date" companion, each in its own try, so a failure on one does
    /// not stop the other. A missing file is simply skipped.
    /// </summary>
    public void SweapOut(string fn)
    {
      try
      {
        if (File.Exists(fn))
        {
          File.Delete(fn);
        }
      }
      catch (Exception ex)
      {
      }

      try
      {
        //cleanup old metadata
        if (File.Exists(fn + ".date"))
        {
          File.Delete(fn + ".date");
        }
      }
      catch (Exception ex)
      {
      }
    }

    private void SweapOutHeader(string url)
    {
      SweapOut(UrlToHeaderPath(url));
    }
    /// <summary>
    /// The en-US culture and fixed pattern with seven fractional digits keep the stored text the
    /// same on any machine, for GetHeaderDate to parse.
    /// </summary>
    private string TimeStamp
    {
      get
      {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff", new CultureInfo("en-us"));
      }
    }

    public void StoreHeader(string url, byte[] data)
    {
      lock (this)
      {
        try
        {
          //Store header data
          string fn = UrlToHeaderPath(url);
          // The old file and its date are removed first, so the date written below always belongs
          // to this content.
          SweapOut(fn);
          File.WriteAllBytes(fn, data);
          //Store update date
          string fnd = fn + ".date";
          File.WriteAllBytes(fnd, Encoding.ASCII.GetBytes(TimeStamp));
        }
        catch (Exception ex)
        {
        }
      }
    }

    //add or update header if its content differs
    public void StoreHeaderIfDifferent(string url, byte[] data)
    {
      // The header is rewritten only when the stored file is missing, its length differs, or a
      // byte differs. Identical content keeps the old ".date", which therefore records the last
      // change, not the last check.
      lock (this)
      {
        try
        {
          string fn = UrlToHeaderPath(url);
          if (File.Exists(fn))
          {
            byte[] miau = File.ReadAllBytes(fn);
            bool isDifferent = true;
            // A length mismatch counts as different without comparing bytes.
            if (miau.Length == data.Length)
            {
              isDifferent = false;
              for (int i = 0; i < miau.Length; ++i)
              {
                if (miau[i] != data[i])
                {
                  isDifferent = true;
                  break;
                }
              }
            }
            if (!isDifferent)
              return;
          }
          //Store header data
          File.WriteAllBytes(fn, data);
          //Store update date
          string fnd = fn + ".date";
          File.WriteAllBytes(fnd, Encoding.ASCII.GetBytes(TimeStamp));
        }
        catch (Exception ex)
        {
        }
      }
    }

    private void SweapOutBinary(string url)
    {
      SweapOut(UrlToBinaryPath(url));
    }

    private void StoreBinary(string url, byte[] data)
    {
      try
      {
        string fn = UrlToBinaryPath(url);
        SweapOut(fn);
        //Store binary data
        File.WriteAllBytes(fn, data);
        //Store update date
        string fnd = fn + ".date";
        File.WriteAllBytes(fnd, Encoding.ASCII.GetBytes(TimeStamp));
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// BinaryReader reads little-endian, so bytes 0–1 are the stored CRC and bytes 2–3 the count.
    /// The checksum covers cnt-2 bytes starting at offset 2, which includes the count field. For
    /// example, with cnt 512 it runs over bytes 2 to 511.
    /// </summary>
    private bool IsHeaderValid(byte[] data)
    {
      if (data == null || data.Length < FirmwareManager.HeaderBlockSize) { return false; }
      MemoryStream fs = new MemoryStream(data);
      BinaryReader br = new BinaryReader(fs);
      ushort crc1 = br.ReadUInt16();                                                               // 2 Bytes - CRC - ubsDownloadDatenCombined[0] + ubsDownloadDatenCombined[1] << 8
      ushort cnt = br.ReadUInt16();                                                               // 2 Bytes - Zaehler - ubsDownloadDatenCombined[2] + ubsDownloadDatenCombined[3] << 8
      Boolean res = false;
      // A count reaching beyond the buffer fails validation instead of reading out of range.
      if (cnt <= (data.Length - 2))
      {
        ushort crc2 = Crc16.ComputeChecksum(0x55AA, data, 2, cnt - 2);                          // Let's do CRC - the whole header starting from the 3rd byte
        res = crc2 == crc1;                                                                     // Compare the check sums
      }
      return res;
    }

    /// <summary>
    /// The last two bytes hold the little-endian CRC of all preceding bytes, computed with the same
    /// seed. For example, in a 1000-byte image bytes 0–997 are checksummed and compared with byte
    /// 998 plus byte 999 shifted left by 8. This needs data non-null and at least two bytes long.
    /// </summary>
    private bool IsBinaryValid(byte[] data)
    {
      ushort crc2 = Crc16.ComputeChecksum(0x55AA, data, 0, data.Length - 2);
      ushort crc1 = (ushort) (data[data.Length - 2] | (data[data.Length - 1]<<8));
      Boolean res = (crc2 == crc1);
      return res;
    }

    /// <summary>
    /// Reads exactly size bytes. A shorter file raises FileLoadException rather than
    /// FileNotFoundException, so GetHeader does not delete the binary in that case.
    /// </summary>
    private static byte[] ReadSomeBytes(string path, int size)
    {
      using (FileStream fs = File.OpenRead(path))
      {
        List<byte> l = new List<byte>();
        for (int i = 0; i < size; ++i)
        {
          int v = fs.ReadByte();
          if (v == -1)
            throw new FileLoadException("Unexpected end of file!");
          l.Add((byte)v);
        }
        return l.ToArray();
      }
    }
    
    /// <summary>
    /// The same FileNotFoundException is thrown for an absent file and for a corrupt one, and a
    /// corrupt file is deleted first, so callers can treat both as having no cached copy.
    /// </summary>
    public byte[] GetLocalBinary(string url)
    {
      string fn = UrlToBinaryPath(url);
      if (!File.Exists(fn))
      {
        throw new FileNotFoundException();
      }
      byte[] data = File.ReadAllBytes(fn);
      if (!IsBinaryValid(data))
      {
        SweapOutBinary(url);
        throw new FileNotFoundException();
      }
      return data;
    }

    /// <summary>
    /// The asynchronous download is made blocking with WaitForFinish. The listener's Cancel is
    /// unhooked afterwards so it no longer reaches the finished downloader.
    /// </summary>
    public byte[] GetRemoteBinary(string url, FirmwareDownloader.ITransferProgressListener transferListener)
    {
      string fn = UrlToBinaryPath(url);
      FirmwareBinaryDownloader downloader = new FirmwareBinaryDownloader();
      if (transferListener != null)
      {
        downloader.TransferProgress = transferListener.Progress;
        transferListener.Cancel += downloader.CancelAsync;
      }
      downloader.DownloadDataAsync(url);
      downloader.WaitForFinish();
      if (transferListener != null)
      {
        transferListener.Cancel -= downloader.CancelAsync;
      }
      downloader.TransferProgress = null;
      if (downloader.IsAsyncCancelled)
      {
        throw FirmwareUpdateException.DownloadCanceledException;
      }
      byte[] data = downloader.Data;
      // The image must start with a valid header block and end with a valid whole-image CRC, and
      // failing either throws before anything is stored.
      if (!IsHeaderValid(data)) // header shouldn't be bad, not to mention binary optional header
      {
        throw FirmwareUpdateException.ErrorCrcException;
      }
      if (!IsBinaryValid(data))
      {
        throw FirmwareUpdateException.ErrorCrcException;
      }
      StoreBinary(url, data);
      return data;
    }

    private FirmwareDownloader.TransferProgressHandler fe;
    public event FirmwareDownloader.TransferProgressHandler PassTransferProgress
    {
      add { lock(this) { fe += value; } }
      remove { lock(this) { fe -= value; } }
    }
    /// <summary>
    /// Forwards progress counts to subscribers. Exceptions thrown by a subscriber are caught here
    /// so they do not reach the caller. fe is null when nobody is subscribed.
    /// </summary>
    private void TransferProgress(long num, long total)
    {
      if (fe != null)
      {
        try
        {
          fe.Invoke(num, total);
        }
        catch (Exception ex)
        {
        }
      }
    }

    /// <summary>
    /// Parses the ".date" text with the current culture. A missing or unparsable file returns
    /// DateTime.MinValue.
    /// </summary>
    public DateTime GetHeaderDate(string url)
    {
      string fn = UrlToHeaderPath(url) + ".date";
      try
      {
        string str = Encoding.ASCII.GetString(File.ReadAllBytes(fn));
        DateTime ts = DateTime.Parse(str);
        return ts;
      }
      catch (Exception ex)
      {
      }
      return new DateTime();
    }

    /// <summary>
    /// Each case validates before returning, and a source matched by no case returns null.
    /// </summary>
    public byte[] GetHeader(string url, HeaderBinarySource source)
    {
      String fn = url;
      byte[] data = null;
      switch (source)
      {
        case HeaderBinarySource.Local:
          fn = UrlToHeaderPath(url);
          if (!File.Exists(fn))
          {
            throw new FileNotFoundException();
          }
          data = File.ReadAllBytes(fn);
          // A bad CRC deletes the header and its date, so the next Local request finds no file.
          data = IsHeaderValid(data) ? data : null;
          if (data == null)
          {                                 // bad crc = bad file = sweap out :)
            SweapOutHeader(url);
            throw new FileNotFoundException("LocalHeader bad crc or not found!", fn);
          }
          break;
        case HeaderBinarySource.LocalFirmware:
          fn = UrlToBinaryPath(url);
          if (!File.Exists(fn))
          {
            throw new FileNotFoundException();
          }
          // The header is taken from the first HeaderBlockSize bytes of the cached binary. A bad
          // CRC deletes the whole binary.
          data = ReadSomeBytes(fn, HeaderBlockSize);
          data = IsHeaderValid(data) ? data : null;
          if (data == null)
          {                                 // bad crc = bad file = sweap out :)
            SweapOutBinary(url);
            throw new FileNotFoundException("LocalFirmware.Header bad crc or not found!", fn);
          }
          break;
        case HeaderBinarySource.Url:
          FirmwareDownloader downloader = new FirmwareHeaderDownloader();
          downloader.DownloadDataAsync(url);
          downloader.WaitForFinish();
          if (downloader.IsAsyncCancelled)
          {
            throw FirmwareUpdateException.DownloadCanceledException;
          }
          data = downloader.Data;
          // Null data with no cancellation is treated as a connection failure.
          if (data == null)
          {
            throw FirmwareUpdateException.InternetConnectionException;
          }
          data = IsHeaderValid(data) ? data : null;
          if (data == null)
          {
            throw FirmwareUpdateException.ErrorCrcException;
          }
          // Storing only on change keeps the ".date" as the time the published header last
          // changed.
          StoreHeaderIfDifferent(url, data);
          break;
      }
      return data;
    }
  }
}
