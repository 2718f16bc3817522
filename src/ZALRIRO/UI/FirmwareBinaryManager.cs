/*
 * Fetches firmware header or binary bytes through a FirmwareDescriptor, choosing which header
 * sources to try, and turns every failure into a FirmwareUpdateException. Both public methods send
 * caught exceptions to HandleNetworkException, which always throws, so after a caught failure
 * neither method returns.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;
using Melvinor.Diagnostics;
using System.Runtime.CompilerServices;
using Melvinor.Threading;
using Oblenia.Firmware;

namespace ZALRIRO.UI {
	class FirmwareBinaryManager {
		private static Logger log = new Logger("FW-BMGR");

		/// <summary>
		/// Existing FirmwareUpdateExceptions are rethrown unchanged. InvalidDataException becomes
		/// the CRC error. Every other exception type, network-related or not, becomes the
		/// internet-connection error.
		/// </summary>
		private void HandleNetworkException(Exception e) {
			if( e is FirmwareUpdateException ) {
				throw e;
			} else if( e is System.IO.InvalidDataException ) {
				throw FirmwareUpdateException.ErrorCrcException;
			} else if( e is System.Net.WebException || e is UriFormatException
				|| e is System.IO.IOException || e is System.Security.SecurityException || e is UnauthorizedAccessException ) {
				throw FirmwareUpdateException.InternetConnectionException;
			}

			throw FirmwareUpdateException.InternetConnectionException;
		}

		public byte[] GetFirmwareHeader(string url, bool live) {
			var fd = new FirmwareDescriptor(url);
			byte[] b = null;
			try {
				// With live set, only the URL is asked for the header; otherwise the two local
				// sources are asked instead.
				b = fd.GetHeader(live ? new[] { HeaderBinarySource.Url } : new[] { HeaderBinarySource.Local, HeaderBinarySource.LocalFirmware });
			} catch( Exception e ) {
				HandleNetworkException(e);
			} 
			return b;
		}


		public byte[] GetFirmwareBinary(string url, bool emergency, FirmwareDownloader.ITransferProgressListener progress) {
			var fd = new FirmwareDescriptor(url);
			// Emergency mode tries the URL and then both local sources; normal mode uses the URL
			// only.
			var req = emergency ? new[] { HeaderBinarySource.Url, HeaderBinarySource.Local, HeaderBinarySource.LocalFirmware } : new[] { HeaderBinarySource.Url };
			byte[] binary = null;
			try { 
				if(!emergency) {
					binary = fd.GetBinaryByHeader(fd.GetHeader(req), progress);
				} else {
					binary = fd.GetBinaryByHeaderSource(req, progress); // may be null
					// In emergency mode a null result is not returned; it is reported as a
					// connection failure.
					if( binary == null ) {
						throw FirmwareUpdateException.InternetConnectionException;
					}
				}
			} catch( Exception e ) {
				HandleNetworkException(e);
			}
			return binary;
		}
	}
}
