/*
 * Provides a background monitor named "FW" and a static check, made through FirmwareDescriptor,
 * for whether a URL has newly published firmware.
 */
using Oblenia.Middleware;

namespace Oblenia.Firmware
{
  public class FirmwareWebChecker : BackgroundMonitor
  {
    public FirmwareWebChecker() : base("FW") { }

    public static bool CheckIfNewFirmwarePublished(string url)
    {
      FirmwareDescriptor fwf = new FirmwareDescriptor(url);
      return fwf.IsNewFirmwarePublished;
    }
  }
}
