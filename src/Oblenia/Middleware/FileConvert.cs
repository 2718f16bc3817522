/*
 * Turns user-chosen files into byte arrays for upload to a device. Images are decoded with GDI+,
 * then resized or edited and re-encoded. Sounds go through a conversion chain or an editing
 * dialog, and GRT1, GRT2 and MIDI files are handed to ConvertionTemplates. Format classes tagged
 * with MediaFileFormatMultimediaTypeAttribute tie a multimedia-type bit mask to an encoder and a
 * file extension, and FindBest picks one from a caller's preference list. Read, decode and
 * conversion failures become shared FileTransferException instances carrying a UserHelpContext,
 * while a cancel in an editing dialog surfaces as UserAbortException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using ZALRIRO.UI;
using System.Windows.Forms;
using ZALRIRO.UI.Properties;
using Melvinor.UI;
using Melvinor.Threading;
using static Melvinor.Data.Products;
using Melvinor.Diagnostics;
using InternalDB;
using InternalDB.Interfaces;
using Melvinor.AudioProcessing;
using Melvinor.Exceptions;
using Melvinor.AudioProcessing.Core;
using Melvinor.AudioProcessing.FileFormats;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions.WAV;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions.GRT1;
using static Melvinor.AudioProcessing.Codecs.CodecActions;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions.HS_722;
using static Melvinor.AudioProcessing.IO.IOActions;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions.DirectShow;
using static Melvinor.AudioProcessing.FileFormats.FileFormatActions.MIDI.ConvertForPhillips;
using Melvinor.AudioProcessing.UI;
using Oblenia.Wording;
using Oblenia.Middleware;

namespace Oblenia.Middleware
{
	/// <summary>
	/// Carries a UserHelpContext and a FinishResult rather than a message text; the static fields
	/// are single shared instances, one per failure kind, which the methods below throw directly
	/// instead of creating new ones.
	/// </summary>
	class FileTransferException : Exception
	{
		string _msg;
		UserHelpContext _helpContext;
		/// <summary>
		/// Stays ERRORED unless the three-argument constructor supplies another result.
		/// </summary>
		FinishResult _finishResult = FinishResult.ERRORED;

		public static FileTransferException NoFiles = new FileTransferException(UserHelpContext.CONTACT_NEW_AUDIOFILE_MISSING);
		public static FileTransferException FileNotSupported = new FileTransferException(UserHelpContext.CONTACT_NEW_AUDIOFILE_INVALID);
		public static FileTransferException BadFileFormat = new FileTransferException(UserHelpContext.CONTACT_NEW_AUDIOFILE_CORRUPT);
		public static FileTransferException CannotReadFile = new FileTransferException(UserHelpContext.CONTACT_NEW_AUDIOFILE_READFAIL);
		public static FileTransferException InternalError = new FileTransferException(UserHelpContext.CONTACT_NEW_AUDIOFILE_INTERNAL);
		public static FileTransferException FileAlreadyExists = new FileTransferException(UserHelpContext.CONTACT_NEW_AUDIOFILE_ALREADYEXISTS);
		public static FileTransferException MediaFileTooBig = new FileTransferException(UserHelpContext.CONTACT_NEW_AUDIOFILE_TOOLARGE);
		public static FileTransferException TransportFailed = new FileTransferException(UserHelpContext.BASE_NEW_AUDIOFILE_FAIL);

		public FileTransferException(UserHelpContext uhc)
		{
			this._helpContext = uhc;
		}

		public FileTransferException(string msg, FinishResult finishResult, UserHelpContext uhc) : this(uhc)
		{
			// Msg stays null for instances built with the help-context-only constructor, which
			// includes every static instance above.
			this._msg = msg;
			this._finishResult = finishResult;
		}

		public string Msg
		{ get { return _msg; } }
		public FinishResult FinishRes
		{ get { return _finishResult; } }
		public UserHelpContext HelpContext
		{ get { return _helpContext; } }
	}

	public class FileConvert
	{
		static Logger log = new Logger("FileConv");

		public enum ResizeStyle { CROP, STRETCH };

		public const int MAX_JPEG_QUALITY = 80;
		/// <summary>
		/// Sounds and Images group the sound and picture bits so a MultimediaType can be tested
		/// against them with a bitwise AND.
		/// </summary>
		public const Melvinor.Data.Products.MultimediaType Sounds = MultimediaType.PhillipsMidi | MultimediaType.Midi | MultimediaType.G722;
        public const Melvinor.Data.Products.MultimediaType Images = MultimediaType.Bitmap | MultimediaType.Gif | MultimediaType.Jpeg;
		public const PixelFormat BITMAP_PIXEL_FORMAT = PixelFormat.Format24bppRgb;
        public const Melvinor.Data.Products.MultimediaType RingtoneRealsound = MultimediaType.G722;
		public const Melvinor.Data.Products.MultimediaType RingtoneMidi = MultimediaType.PhillipsMidi | MultimediaType.Midi;

		/// <summary>
		/// Replaces the extension with newExt only when the old one is a known media extension;
		/// otherwise the old one is kept in front of the new one. Example with newExt "722":
		/// "song.MP3" splits into "song" and "MP3", "*.mp3" from the wave filter matches ignoring
		/// case, so the name becomes "song.722"; "notes.xyz" becomes "notes.xyz.722"; "a.b.wav"
		/// becomes "a.b.722". The name is then passed through Conversion.PCFileNameToHSFileName
		/// with the given naming convention.
		/// </summary>
		public static string FixFileExtension(string fileName, string newExt, Conversion.NamingConvention NameConvention)
		{
			string fn = fileName;
			string fext = "." + newExt;

			string[] items = fn.Split('.');
			string newName = fn + fext;

			switch (items.Length)
			{
				case 0:					// <empty>
					newName = "_" + fext;
					break;
				case 1:					// "file"
					newName = items[0] + fext;
					break;
				default:				// "file.txt"
					// Rejoins every part except the last, so dots inside the base name survive.
					newName = items[0];
					for (int i = 1; i < items.Length - 1; i++)
					{
						newName += "." + items[i];
					}
					string extension = items[items.Length - 1];

					// all known supported file extensions:
					string supExt = GetAllFilesExtensionFilter() + "*.ogg;*.m4a;*.aac;";
					string[] supExtLst = supExt.Split(new char[] { (char)';' }, StringSplitOptions.RemoveEmptyEntries);
					bool isExtSupported = (null != Array.Find<string>(supExtLst, delegate(string str)
					{
						// Substring(2) drops the leading "*." of each pattern; a pattern shorter
						// than two characters throws, is caught and counts as no match.
						try { return (0 == String.Compare(str.Substring(2), extension, true)); }
						catch { }
						return false;
					}));
					if (!isExtSupported)
						// unknown file extension is kept:
						newName += "." + extension;
					newName += fext;
					break;
			}

			return Conversion.PCFileNameToHSFileName(newName, NameConvention);
		}

		/// <summary>
		/// Appends each installed GDI+ decoder's extension list followed by a lower-case copy, so
		/// dialogs and FixFileExtension see both cases; the result ends with ';' so it can be
		/// concatenated with the other filters.
		/// </summary>
		public static string GetImageFilesExtensionFilter()
		{
			ImageCodecInfo[] decoders = ImageCodecInfo.GetImageDecoders();
			StringBuilder sb = new StringBuilder();
			foreach (ImageCodecInfo info in decoders)
			{
				sb.Append(info.FilenameExtension + ";" + info.FilenameExtension.ToLowerInvariant());
				sb.Append(";");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Ends with ';' like the other filter strings, so they can be joined by plain
		/// concatenation.
		/// </summary>
		public static string GetMidiFilesExtensionFilter()
		{
			return "*.mid;*.midi;";
		}

		public static string GetWaveFilesExtensionFilter()
		{
			return "*.mp3;*.wav;*.wma;*.722;*.L22;";
		}

		public static string GetAllFilesExtensionFilter()
		{
			return GetImageFilesExtensionFilter() + GetMidiFilesExtensionFilter() + GetWaveFilesExtensionFilter();
		}

		public static string GetAllSupportedFilesExtensionFilter(MultimediaType mmt)
		{
			return GetSupportedSoundFilesExtensionFilter(mmt) + GetSupportedImageFilesExtensionFilter(mmt);
		}

		/// <summary>
		/// Tests for any shared bit: either MIDI bit adds the MIDI patterns and the G722 bit adds
		/// the wave patterns, so a mask with both yields both lists, while other sound bits such as
		/// G733 add nothing.
		/// </summary>
		public static string GetSupportedSoundFilesExtensionFilter(MultimediaType mmt)
		{
			StringBuilder sb = new StringBuilder();
			

			if ((int)(mmt & (MultimediaType.PhillipsMidi | MultimediaType.Midi)) > 0)
			{
				sb.Append(GetMidiFilesExtensionFilter());
			}
			if ((int)(mmt & (MultimediaType.G722)) > 0)
			{
				sb.Append(GetWaveFilesExtensionFilter());
			}

			return sb.ToString();
		}

		public static string GetSupportedImageFilesExtensionFilter(MultimediaType mmt)
		{
			// Any one of the three picture bits enables the full decoder list; there is no
			// narrowing per picture format.
			if ((int)(mmt & (MultimediaType.Bitmap | MultimediaType.Jpeg | MultimediaType.Gif)) > 0)
			{
				return GetImageFilesExtensionFilter();
			}

			return String.Empty;
		}

		public static string GetOpenFileDialogFilter(MultimediaType mmt)
		{
			return GetOpenFileDialogFilter(mmt, true);
		}

		/// <summary>
		/// Produces the "label|pattern|label|pattern" string for a Windows Forms file dialog, in
		/// the order all media, ringtones, pictures, all files, skipping empty groups and always
		/// ending with "*.*". Example: for a mask with only Midi and useAll true, the all-media and
		/// ringtone entries both hold "*.mid;*.midi;", no picture entry follows, then the all-files
		/// entry.
		/// </summary>
		public static string GetOpenFileDialogFilter(MultimediaType mmt, bool useAll)
		{
			string allFiles = GetAllSupportedFilesExtensionFilter(mmt);
			string imgFiles = GetSupportedImageFilesExtensionFilter(mmt);
			string soundFiles = GetSupportedSoundFilesExtensionFilter(mmt);

			const string filterFormatStr = "{0}|{1}";
			StringBuilder sb = new StringBuilder();

			if (useAll)
			{
				if (sb.Length > 0) sb.Append("|");
				sb.Append(String.Format(filterFormatStr, CommonWording.UI_F_OFD_ALLMEDIAFILES, allFiles));
			}

			if (!String.IsNullOrEmpty(soundFiles))
			{
				if (sb.Length > 0) sb.Append("|");
				sb.Append(String.Format(filterFormatStr, CommonWording.UI_F_OFD_RINGTONES, soundFiles));
			}

			if (!String.IsNullOrEmpty(imgFiles))
			{
				if (sb.Length > 0) sb.Append("|");
				sb.Append(String.Format(filterFormatStr, CommonWording.UI_F_OFD_PICTUREFILES, imgFiles));
			}

			if (sb.Length > 0) sb.Append("|");
			sb.Append(String.Format(filterFormatStr, CommonWording.UI_F_OFD_ALLFILES, "*.*"));

			return sb.ToString();
		}

		/// <summary>
		/// Content-based checks, except IsFolder, which tests for an existing directory; the MIDI
		/// and GRT checks are delegated to ConvertionTemplates.
		/// </summary>
		public class TypeDetector
		{
			public static bool IsFolder(string fn)
			{
				return Directory.Exists(fn);
			}

			/// <summary>
			/// Decides by trying to load the file with GDI+: a successful load or an
			/// ExternalException gives true, while an ArgumentException or any other exception
			/// gives false. GCHelper.SweapUp runs on every exit.
			/// </summary>
			public static bool IsBitmap(string fn)
			{
				try
				{
					using (Bitmap bm = new Bitmap(fn))
					{
						return true;
					}
				}
				catch (ExternalException)
				{
					return true;
				}
				catch (ArgumentException)
				{
					return false;
				}
				catch (Exception)
				{
					return false;
				}
				finally
				{
					GCHelper.SweapUp();
				}
			}

			public static bool IsMidi(string fn)
			{
				return ConvertionTemplates.IsMidi(fn);
			}

			public static bool IsGRT1(string fn)
			{
				return ConvertionTemplates.IsGRT1(fn);
			}

			public static bool IsGRT2(string fn)
			{
				return ConvertionTemplates.IsGRT2(fn);
			}
		}

		/// <summary>
		/// Reads the whole file into memory. I/O errors (a missing file included, since
		/// FileNotFoundException derives from IOException), security errors and access denial map
		/// to CannotReadFile; anything else, such as an invalid path argument, maps to
		/// InternalError.
		/// </summary>
		public static byte[] GetDataFromFile(string fileName)
		{
			try
			{
				return File.ReadAllBytes(fileName);
			}
			catch (IOException)
			{
				throw FileTransferException.CannotReadFile;
			}
			catch (System.Security.SecurityException)
			{
				throw FileTransferException.CannotReadFile;
			}
			catch (UnauthorizedAccessException)
			{
				throw FileTransferException.CannotReadFile;
			}
			catch (Exception)
			{
				throw FileTransferException.InternalError;
			}
		}

		/// <summary>
		/// Stretches one axis by the pixel aspect ratio: a ratio above 1 lengthens the height,
		/// below 1 widens the width, exactly 1 keeps the size. Example: 100x80 with 1.5 gives
		/// 100x120, with 0.5 gives 200x80. Sizes are truncated to int and the result is a new
		/// 24-bit bitmap.
		/// </summary>
		private static Image ApplyPixelAspectRatio(Image img, float pixelAspectRatio)
		{
			float newW = img.Width;
			float newH = img.Height;
			if (pixelAspectRatio > 1.0)
			{
				newH *= pixelAspectRatio;
			}
			if (pixelAspectRatio < 1.0)
			{
				newW /= pixelAspectRatio;
			}

			const PixelFormat FMT = PixelFormat.Format24bppRgb;

			int w = (int)newW;
			int h = (int)newH;

			Bitmap img2 = new Bitmap(w, h, FMT);
			Graphics g2 = Graphics.FromImage(img2);
			g2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			// The white fill covers the whole new bitmap before the scaled picture is drawn over
			// it.
			g2.FillRectangle(Brushes.White, 0, 0, w + 1, h + 1);
			g2.DrawImage(img, 0, 0, w, h);
			return img2;
		}

		/// <summary>
		/// Shows FormEditPicture through ThreadUtils.InvokeContextSync; the outcome is kept in the
		/// outer locals and thrown only after that call returns, so the caller sees
		/// UserAbortException on cancel or BadFileFormat when loading, setting up or showing the
		/// picture fails. On OK the edited image is encoded with the given ImageFormat.
		/// </summary>
		public static byte[] GetEditedDataFromImage(string fileName, Melvinor.Data.Products.Caps deviceCaps, PictureEditorPanel.Target target, ImageFormat format, System.ComponentModel.CancelEventHandler ping)
		{
			Exception realException = null;
			byte[] result = null;

			ThreadUtils.InvokeContextSync(delegate()
			{
				try
				{
					using (FormEditPicture formEditPicture = new FormEditPicture())
					{
						try
						{
							formEditPicture.PictureFilename = fileName;

							formEditPicture.SetupUsage(deviceCaps.PictureResolutionClip, deviceCaps.PictureResolutionScreen, target);
							formEditPicture.Ping += ping;

							if (DialogResult.OK == formEditPicture.ShowDialog())
							{
								// Encoding happens inside the inner try, so an encoder failure is
								// also reported as BadFileFormat.
								result = format.GetImageContent(formEditPicture.GetResultAsImage());
							}
							else
							{
								realException = new UserAbortException();
							}
						}
						catch (Exception)
						{
							realException = FileTransferException.BadFileFormat;
						}
					}
				}
				catch (Exception e)
				{
					throw e;
				}
				finally
				{
					GCHelper.SweapUp();
				}
			});
			
			if (realException != null)
				throw realException;

			return result;
		}

		/// <summary>
		/// Loads the picture and fits it to resolution. CROP draws it unscaled at the top-left of a
		/// canvas no larger than the picture, cutting off anything past the target width or height.
		/// STRETCH scales it to the full target, or, when the PictureResizeMode setting is
		/// ResizeToFit, to the largest size inside the target that keeps its proportions. Any
		/// failure is reported as BadFileFormat.
		/// </summary>
		public static byte[] GetDataFromImage(string fileName, Size resolution, float aspectRatio, int maxFileSize, ResizeStyle style, ImageFormat format)
		{
			try
			{
				int w = resolution.Width;
				int h = resolution.Height;
				Image img = new Bitmap(fileName);

				// check if resizing resulted in original picture size
				// this is quietly true for snapshot images
				bool sizesMatch = (img.Width == w && img.Height == h);

				// size of archieve picture must keep the size of original for Melvinor E150|E150,because the RSSI Gauge and Battery icons will hit each other otherwise
				if (sizesMatch && aspectRatio == 1.0f)
				{
					// Encodes the loaded bitmap directly, without copying it into
					// BITMAP_PIXEL_FORMAT.
					return format.GetImageContent(img);
				}
				
				bool useResizeToFit  = ZALRIRO.UI.Properties.Settings.Default.PictureResizeMode == SettingsSupport.PictureResizeModeEnum.ResizeToFit.ToString();
				
				if(useResizeToFit || style == ResizeStyle.CROP)
				{
					// Plain STRETCH without ResizeToFit does not apply the pixel aspect ratio; the
					// image is stretched to the target whatever its shape.
					img = ApplyPixelAspectRatio(img, aspectRatio);
				}

				switch (style)
				{
					case ResizeStyle.CROP:

						// CROP shrinks the canvas to the picture where the picture is smaller.
						// Example: a 100x300 picture for a 128x160 target gives a 100x160 canvas.
						if (img.Width < w)
						{
							w = img.Width;
						}
						if (img.Height < h)
						{
							h = img.Height;
						}
						break;

					case ResizeStyle.STRETCH:
                        if (useResizeToFit)
                        {
                            // calculate picture size according to target size
                            // while keeping the aspect ratio and keeping the original picture inside the picture size
                            float zoom_w = ((float)w / (float)img.Width);
                            float zoom_h = ((float)h / (float)img.Height);
                            // Example: target 128x160 and a 400x200 image give zoom_w 0.32 and
                            // zoom_h 0.8; the smaller, 0.32, wins, so the result is 128x64.
                            // Results are truncated to int.
                            float zoom = zoom_w > zoom_h ? zoom_h : zoom_w;
                            w = (int)((float)img.Width * zoom);
                            h = (int)((float)img.Height * zoom);
                        }
						break;
				}

				// Bitmaps smaller than size 2x2 cause exceptions
				w = Math.Max(w, 2);
				h = Math.Max(h, 2);

                // Cool stuff avoiding the resizing of bitmap with white borders
                
                Bitmap img24 = new Bitmap(w, h, BITMAP_PIXEL_FORMAT);
                Graphics g24 = Graphics.FromImage(img24);
                g24.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g24.Clear(Color.White); 

				switch (style)
				{
					case ResizeStyle.CROP:
                        g24.DrawImage(img, 0, 0);
						break;
					case ResizeStyle.STRETCH:
				        {  
                            try
                            {
                                // extend original image by white pixels on each side
                                // otherwise the resizing shows black (or saves black) instead of white pixels
                                Bitmap sourceW1 = new Bitmap(img.Width + 2, img.Height + 2);						
                                Graphics sourceGraph = Graphics.FromImage(sourceW1);
                                sourceGraph.Clear(Color.White);
                                sourceGraph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                                sourceGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;                        
                                sourceGraph.DrawImage(img,
                                    0,
                                    0,
                                    sourceW1.Width,
                                    sourceW1.Height);                               
                                sourceGraph.DrawImage(img,
                                     1,
                                     0,
                                     sourceW1.Width - 2,
                                     sourceW1.Height);
                                sourceGraph.DrawImage(img,
                                     0,
                                     1,
                                     sourceW1.Width,
                                     sourceW1.Height - 2);
                                sourceGraph.DrawImage(img,
                                      1,
                                      1,
                                      img.Width,
                                      img.Height);                              

                                g24.Clear(Color.White);     
                                g24.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                // to avoid blurry composed pictures 
                                g24.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                                // Only the source rectangle (1,1,width,height), which is the image
                                // itself, is scaled into the w x h target; the frame is read only
                                // by the interpolation at the edges.
                                g24.DrawImage(
                                    sourceW1,
                                    new Rectangle(0, 0, w, h),
                                    1, 1, img.Width, img.Height, GraphicsUnit.Pixel);                                
                            }
                            catch
                            {                               
                                // If building the framed copy fails, the image is stretched
                                // directly without the frame.
                                g24.DrawImage(img, 0, 0, w, h);
                            }
                        }
						break;
				}
                
				// The 24-bit canvas is what gets encoded, not the loaded image.
				return format.GetImageContent(img24);
			}
			catch (Exception)
			{
				throw FileTransferException.BadFileFormat;
			}
			finally
			{
				GCHelper.SweapUp();
			}
		}

		/// <summary>
		/// Holds encoder settings: Quality, plus MinSize and MaxSize, both defaulting to
		/// UNLIMITED_SIZE (-1).
		/// </summary>
		public abstract class MediaFileFormat
		{
			public const int UNLIMITED_SIZE = -1;

			private int _quality;
			private int _maxSize = UNLIMITED_SIZE;
			private int _minSize = UNLIMITED_SIZE;

			public int Quality
			{
				get { return _quality; }
				set { _quality = value; }
			}
			public int MinSize
			{
				get { return _minSize; }
				set { _minSize = value; }
			}
			public int MaxSize
			{
				get { return _maxSize; }
				set { _maxSize = value; }
			}

			/// <summary>
			/// Walks preferred in order and instantiates the first type with an attribute whose
			/// bits are all contained in mmt, so list order sets priority. Example: with mmt
			/// Jpeg|Bitmap and preferred [BitmapImageFormat, JpegImageFormat], BitmapImageFormat is
			/// chosen. Returns null when nothing matches; each type needs a public parameterless
			/// constructor for Activator.CreateInstance.
			/// </summary>
			public static MediaFileFormat FindBest(MultimediaType mmt, Type[] preferred)
			{
				foreach (Type tp in preferred)
				{
					MediaFileFormatMultimediaTypeAttribute[] attribs = (MediaFileFormatMultimediaTypeAttribute[])
						(tp.GetCustomAttributes(typeof(MediaFileFormatMultimediaTypeAttribute), true));

					foreach (MediaFileFormatMultimediaTypeAttribute att in attribs)
					{
						if ((mmt & att.MultimediaType) == att.MultimediaType)
						{
							return (MediaFileFormat)Activator.CreateInstance(tp);
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Reads the first attribute, inherited ones included, so LimitSizeJpegImageFormat
			/// reports CustomJpegImageFormat's "jpg"; a type with no attribute yields an empty
			/// string.
			/// </summary>
			public string GetFileExtension()
			{
				Type t = GetType();
				MediaFileFormatMultimediaTypeAttribute[] attribs = (MediaFileFormatMultimediaTypeAttribute[])
					(t.GetCustomAttributes(typeof(MediaFileFormatMultimediaTypeAttribute), true));
				if((attribs == null) || (attribs.Length == 0))
				{
					return "";
				}
				else
				{
					return attribs[0].FileExtension;
				}
			}
		}

		[MediaFileFormatMultimediaType(MultimediaType._None, "null")]
		public class NullFormat : MediaFileFormat
		{
		}

		/// <summary>
		/// Links a format class to the MultimediaType bits it produces and to its file extension
		/// without a leading dot; FindBest, GetFileExtension and GetEditedDataFromWave read it by
		/// reflection.
		/// </summary>
		public class MediaFileFormatMultimediaTypeAttribute : System.Attribute
		{
			MultimediaType mmt;
			string ext;
			public MediaFileFormatMultimediaTypeAttribute(MultimediaType mmt, string ext)
			{
				this.mmt = mmt;
				this.ext = ext;
			}

			public MultimediaType MultimediaType
			{
				get { return mmt; }
			}

			public string FileExtension
			{
				get { return ext; }
			}
		}

		public abstract class ImageFormat : MediaFileFormat
		{
			public abstract byte[] GetImageContent(System.Drawing.Image img);
		}

		[MediaFileFormatMultimediaTypeAttribute(MultimediaType.Bitmap, "bmp")]
		public class BitmapImageFormat : ImageFormat
		{
			public override byte[] GetImageContent(Image img)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
					return ms.ToArray();
				}
			}
		}

		/// <summary>
		/// Saves with the GDI+ default JPEG settings; CustomJpegImageFormat below passes Quality
		/// instead.
		/// </summary>
		[MediaFileFormatMultimediaTypeAttribute(MultimediaType.Jpeg, "jpg")]
		public class JpegImageFormat : ImageFormat
		{
			public override byte[] GetImageContent(Image img)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
					return ms.ToArray();
				}
			}
		}

		[MediaFileFormatMultimediaTypeAttribute(MultimediaType.Jpeg, "jpg")]
		public class CustomJpegImageFormat : ImageFormat
		{
			public override byte[] GetImageContent(Image img)
			{
				// Quality is whatever the caller set; as an int field it is 0 until assigned.
				return GetJpegContent(img, Quality);
			}

			/// <summary>
			/// Returns the first installed GDI+ encoder with the given MIME type, or null when none
			/// matches.
			/// </summary>
			private static ImageCodecInfo GetEncoderInfo(String mimeType)
			{
				int j;
				ImageCodecInfo[] encoders;
				encoders = ImageCodecInfo.GetImageEncoders();
				for (j = 0; j < encoders.Length; ++j)
				{
					if (encoders[j].MimeType == mimeType)
						return encoders[j];
				}
				return null;
			}

			/// <summary>
			/// Encodes with a single GDI+ Quality encoder parameter; MAX_JPEG_QUALITY is not
			/// applied here.
			/// </summary>
			public static byte[] GetJpegContent(Image img, long quality)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					ImageCodecInfo jpgEncoder = GetEncoderInfo("image/jpeg");

					System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
					EncoderParameters myEncoderParameters = new EncoderParameters(1);

					// Save the bitmap as a JPEG file with quality level.
					EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
					myEncoderParameters.Param[0] = myEncoderParameter;
					img.Save(ms, jpgEncoder, myEncoderParameters);

					return ms.ToArray();
				}
			}
		}

		public class LimitSizeJpegImageFormat : CustomJpegImageFormat
		{
			/// <summary>
			/// Re-encodes with quality lowered by 5 until the bytes fit MaxSize, stopping once
			/// quality is at or below 10 and returning that last result even if still too large.
			/// Example: Quality 80 with an unmet limit tries 80, 75 and so on down to 10; Quality
			/// 12 tries 12 then 7. With MaxSize UNLIMITED_SIZE the first encoding is returned.
			/// </summary>
			public override byte[] GetImageContent(Image img)
			{
				long q = Quality;
				while (true)
				{
					byte[] result = CustomJpegImageFormat.GetJpegContent(img, q);
					if (MaxSize == UNLIMITED_SIZE)
					{
						return result;
					}
					else if (result.Length <= MaxSize)
					{
						return result;
					}
					else if (q <= 10)
					{
						return result;
					}
					q -= 5;
				}
			}
		}

		/// <summary>
		/// Describes the target WaveFormDesc and the actions appended after decoding;
		/// GetDataFromWave passes Gain and HPCF to UnwrapSmart.
		/// </summary>
		public abstract class SoundFormat : MediaFileFormat
		{
			public const float DefaultGain = 0.7f;
			public const double DefaultHPCF = 0.002f; /*(Ca89:134) 150Hz low pass, default was 1Hz = 0.001*/
			public const int RingtoneMaxLength = 60; /*(Ca89:134) limit ringtones to 60s*/

			protected SoundFormat() { }
            /// <summary>
            /// Public fields, so each caller can adjust gain and filter on its own instance before
            /// conversion.
            /// </summary>
            public float Gain = DefaultGain;
			public double HPCF = DefaultHPCF;
			public abstract IAction[] FormatActions { get; }
			public abstract WaveFormDesc Format { get; }
		}

		[MediaFileFormatMultimediaTypeAttribute(MultimediaType.G722, "722")]
		public class G722Format : SoundFormat
		{
			public override WaveFormDesc Format
			{
				get { return G722.Format16; }
			}

			/// <summary>
			/// A new array of new actions is built on every read, so each conversion chain gets its
			/// own instances; the encoder runs before HS_722.Wrap.
			/// </summary>
			public override IAction[] FormatActions
			{
				get { return new IAction[]
                {
                    new G722.ExternalEncoder(),
                    new Melvinor.AudioProcessing.FileFormats.FileFormatActions.HS_722.Wrap()
                }; }
			}
		}

		[MediaFileFormatMultimediaTypeAttribute(MultimediaType.G733, "733")]
		public class G733Format : SoundFormat
		{
			public override  WaveFormDesc Format
			{
				// Uses G722.Format32 and RealSoundPro with the ringtone config instead of the G722
				// encoder, but ends with the same HS_722.Wrap step.
				get { return G722.Format32; }
			}

			public override IAction[] FormatActions
			{
				get { return new IAction[]
                {
                    new RealSoundPro(RealSoundProConfigSet.RingtoneConfig, false),
                    new Melvinor.AudioProcessing.FileFormats.FileFormatActions.HS_722.Wrap()
                }; }
			}
		}


		/// <summary>
		/// Never returns normally: FileTooBig is tested first with DeepMatch, then broken binaries,
		/// invalid format and file access with ShallowMatch, and any other CoreException becomes
		/// BadFileFormat. Callers never reach their own return after calling it.
		/// </summary>
		public static void HandleGAPACoreException(CoreException ce)
		{
			if (ce.DeepMatch(PhillipsException.FileTooBig))
			{
				throw FileTransferException.MediaFileTooBig;
			}
			else if (ce.ShallowMatch(CoreException.BrokenBinaries))
			{
				throw FileTransferException.InternalError;
			}
			else if (ce.ShallowMatch(FileFormatException.GenericInvalidFormat))
			{
				throw FileTransferException.BadFileFormat;
			}
			else if (ce.ShallowMatch(CoreException.FileAccessError))
			{
				throw FileTransferException.CannotReadFile;
			}
			else
			{
				throw FileTransferException.BadFileFormat;
			}
		}


		/// <summary>
		/// Runs FormEditSound inside ThreadUtils.InvokeContextSync and throws the captured outcome
		/// afterwards. The dialog's encoding comes from the first
		/// MediaFileFormatMultimediaTypeAttribute on bestSoundFormat's type: G722 or G733,
		/// otherwise None.
		/// </summary>
		public static byte[] GetEditedDataFromWave(string fileName, int limitLength, System.ComponentModel.CancelEventHandler ping, SoundFormat bestSoundFormat)
		{
			Exception realException = null;
			byte[] result = null;

			ThreadUtils.InvokeContextSync(delegate()
			{
				try
				{
					// Indexing [0] requires the type to carry the attribute; a type without one
					// throws here, inside the delegate.
					MediaFileFormatMultimediaTypeAttribute attrib = 
						(MediaFileFormatMultimediaTypeAttribute)(
						bestSoundFormat.GetType().GetCustomAttributes(typeof(MediaFileFormatMultimediaTypeAttribute), true))[0];

					FormEditSound.SoundEncoding encoding = FormEditSound.SoundEncoding.None;

					switch (attrib.MultimediaType)
					{
						case MultimediaType.G722: encoding = FormEditSound.SoundEncoding.G722; break;
						case MultimediaType.G733: encoding = FormEditSound.SoundEncoding.G733; break;
					}

					using (FormEditSound formEditSound = new FormEditSound(fileName, encoding, bestSoundFormat))
					{
						formEditSound.Ping += ping;
						DialogResult dr = formEditSound.ShowDialog();
						switch (dr)
						{
							case DialogResult.OK:
								{
									result = formEditSound.GetEncodedResult();
								}
								break;

							case DialogResult.Cancel:
								{
									realException = new UserAbortException();
								}
								break;

							// Ignore takes the exception stored on the form as the outcome.
							case DialogResult.Ignore:
								{
									realException = formEditSound.RingtoneFilenameException;
								}
								break;
							default:
								realException = FileTransferException.InternalError;
								break;
						}
					}
				}
				catch (Exception e)
				{
					throw e;
				}
				finally
				{
					GCHelper.SweapUp();
				}
			});

			// The else belongs to the inner if: a CoreException is translated by
			// HandleGAPACoreException, any other captured exception is thrown unchanged, and null
			// lets result be returned.
			if (realException != null)
			if (realException is CoreException)
				HandleGAPACoreException(realException as CoreException);
			else
				throw realException;

			return result;
		}

        /// <summary>
        /// Builds one ActionChain: convert the input to a WAV file on disk, read it, unwrap it to
        /// sf.Format with sf.Gain and sf.HPCF, run sf.FormatActions, then collect bytes in
        /// MemoryDest, added last so it receives the final output. A limitLength of 0 or less means
        /// no limit: the converter gets 0.0 and UnwrapSmart -1. Otherwise the converter gets
        /// limitLength times 0.001, e.g. 30000 becomes 30.0.
        /// </summary>
        public static byte[] GetDataFromWave(string fileName, int limitLength, SoundFormat sf)
        {
            byte[] result = null;
            try
            {
                MemoryDest md = new MemoryDest();

                ActionChain ac = new ActionChain(new List<IAction>(new IAction[]{
					new ConvertToWavFileOnDisk(fileName, limitLength > 0 ? limitLength * 0.001 : 0.0),
					new FileSource(),
					new UnwrapSmart(sf.Format, sf.Gain, sf.HPCF, limitLength > 0 ? 0 : -1, limitLength, 500, 500),
				}));

                ac.AddRange(sf.FormatActions);

                ac.Add(md);

                ActionProcessor.Run(ac);

                result = md.Data;

                GCHelper.SweapUp();
            }
            catch (CoreException e)
            {
                HandleGAPACoreException(e);
            }
            catch (Exception)
            {
                // Non-core failures, from the chain or elsewhere in the try, all become
                // InternalError.
                throw FileTransferException.InternalError;
            }
            return result;
        }

		/// <summary>
		/// Delegates to ConvertionTemplates; CoreExceptions are mapped by HandleGAPACoreException
		/// and every other exception becomes InternalError.
		/// </summary>
		public static byte[] GetDataFromGRT1(string fileName)
		{
			byte[] result = null;
			try
			{
				result = ConvertionTemplates.Unwrap722fromGRT1(fileName);
			}
			catch (CoreException e)
			{
				HandleGAPACoreException(e);
			}
			catch (Exception)
			{
				throw FileTransferException.InternalError;
			}
			return result;
		}

		/// <summary>
		/// Same error mapping as GetDataFromGRT1, for the GRT2 unwrap.
		/// </summary>
		public static byte[] GetDataFromGRT2(string fileName)
		{
			byte[] result = null;
			try
			{
				result = ConvertionTemplates.Unwrap733fromGRT2(fileName);
			}
			catch (CoreException e)
			{
				HandleGAPACoreException(e);
			}
			catch (Exception)
			{
				throw FileTransferException.InternalError;
			}
			return result;
		}

		/// <summary>
		/// Same error mapping as GetDataFromGRT1, for the MIDI conversion.
		/// </summary>
		public static byte[] GetDataFromMidiForPhilips(string fileName)
		{
			byte[] result = null;
			try
			{
				result = ConvertionTemplates.GetPhMidiFromFile(fileName);
			}
			catch (CoreException e)
			{
				HandleGAPACoreException(e);
			}
			catch (Exception)
			{
				throw FileTransferException.InternalError;
			}
			return result;
		}
	}
}
