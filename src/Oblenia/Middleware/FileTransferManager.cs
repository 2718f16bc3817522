/*
 * Turns a PC file into bytes and a handset file extension for a target folder, adapting the
 * content to the device's capabilities and the user's settings. GenerateFileContent picks a
 * generator from the folder. Each generator chooses a format from deviceCaps.MultimediaType,
 * converts through FileConvert, and records the outcome in a ContentResult rather than throwing. A
 * conversion error becomes ExceptionOccured with the exception attached, a user abort in an editor
 * becomes UserCancel, and a result left at Unknown becomes AllOk. An unrecognised folder throws
 * BadFileFormat.
 */
using System;
using ZALRIRO.UI.Properties;

using static ZALRIRO.UI.SettingsSupport;
using Melvinor.Protocols.Obex.Druid;
using Melvinor.UI;
using Melvinor.Exceptions;
using System.IO;
using Melvinor.Contacts;
using static Melvinor.Data.Products;
using Melvinor.Devices;
namespace Oblenia.Middleware
{
    public class FileTransferManager
    {
        #region File content generation

        /// <summary>
        /// Folders are matched by substring in a fixed order, so a path containing both the
        /// clip-picture and ringtone names counts as a clip picture. hsExtension comes from the
        /// chosen generator and can be null when no format fits.
        /// </summary>
        public static ContentResult GenerateFileContent(FileInfo file, string targetFolder, out string hsExtension, Caps deviceCaps)
        {
            ContentResult ret = null;
            if (targetFolder.Contains(FolderPath.ClipPictures))
            {
                ret = GenerateContentForClipPicture(file, out hsExtension, deviceCaps);
            }
            else if (targetFolder.Contains(FolderPath.ScreenSavers))
            {
                ret = GenerateContentForScreensaver(file, out hsExtension, deviceCaps);
            }
            else if (targetFolder.Contains(FolderPath.Ringtones))
            {
                ret = GenerateContentForRingtone(file, out hsExtension, deviceCaps);
            }
            else
            {
                throw FileTransferException.BadFileFormat;
            }
            return ret;
        }

        /// <summary>
        /// G1/G2 ringer files go through their own extractor, MIDI files are read raw or converted
        /// for Philips, and everything else is treated as WAVE and converted to the best supported
        /// sound format.
        /// </summary>
        private static ContentResult GenerateContentForRingtone(FileInfo file, out string hsExtension, Caps deviceCaps)
        {
            byte[] content = null;
            ContentResult contentFetchResult = new ContentResult();
            hsExtension = null;

            bool isG1Ringer = FileConvert.TypeDetector.IsGRT1(file.FullName);
            bool isG2Ringer = FileConvert.TypeDetector.IsGRT2(file.FullName);
            if (isG1Ringer || isG2Ringer) //G1/G2 ringer
            {
                // The match ignores case and the result has no leading dot; for example, ring.l33
                // gives L33, and any other extension gives 722.
                hsExtension = file.Extension.ToUpper();
                switch (hsExtension)
                {
                    case ".L22":
                        hsExtension = "L22";
                        break;
                    case ".722":
                        hsExtension = "722";
                        break;
                    case ".L33":
                        hsExtension = "L33";
                        break;
                    case ".733":
                        hsExtension = "733";
                        break;
                    default:
                        hsExtension = "722";
                        break;
                }

                try
                {
                    content = isG1Ringer ? FileConvert.GetDataFromGRT1(file.FullName) : FileConvert.GetDataFromGRT2(file.FullName);
                }
                catch (Exception ex)
                {
                    contentFetchResult.Result = ContentFetchResult.ExceptionOccured;
                    contentFetchResult.ExceptionObject = ex;
                }
            }
            else if (FileConvert.TypeDetector.IsMidi(file.FullName)) //MIDI
            {
                // A device with neither MIDI flag gets FileNotSupported, but the method does not
                // return here. Neither branch below runs, so the result has null bytes and the
                // extension mid.
                if ((deviceCaps.MultimediaType & MultimediaType.Midi) != MultimediaType.Midi && (deviceCaps.MultimediaType & MultimediaType.PhillipsMidi) != MultimediaType.PhillipsMidi)
                {
                    contentFetchResult.Result = ContentFetchResult.ExceptionOccured;
                    contentFetchResult.ExceptionObject = FileTransferException.FileNotSupported;
                }

                hsExtension = "mid";
                // The Philips flag wins when both flags are set.
                if ((deviceCaps.MultimediaType & MultimediaType.PhillipsMidi) == MultimediaType.PhillipsMidi)
                {
                    try
                    {
                        content = FileConvert.GetDataFromMidiForPhilips(file.FullName);
                    }
                    catch (Exception ex)
                    {
                        contentFetchResult.Result = ContentFetchResult.ExceptionOccured;
                        contentFetchResult.ExceptionObject = ex;
                    }
                }
                else if ((deviceCaps.MultimediaType & MultimediaType.Midi) == MultimediaType.Midi)
                {
                    try
                    {
                        content = FileConvert.GetDataFromFile(file.FullName);
                    }
                    catch (Exception ex)
                    {
                        contentFetchResult.Result = ContentFetchResult.ExceptionOccured;
                        contentFetchResult.ExceptionObject = ex;
                    }
                }
            }
            else //WAVE
            {
                // A null format means no listed sound format fits the device; the else branch
                // reports FileNotSupported.
                FileConvert.SoundFormat format = GetBestSoundFormat(deviceCaps.MultimediaType);
                if (format != null)
                {
                    format.Gain = Ringtones.GetGain(deviceCaps);
                    format.HPCF = Ringtones.GetHPCF(deviceCaps);
                    decimal limit = Settings.Default.LimitRealsoundRingtonLength;
                    limit = Math.Min(limit, new decimal(60));
                    // The setting is in seconds and capped at 60. A negative value becomes -1;
                    // otherwise it is converted to milliseconds. For example, 90 gives 60000, 12.5
                    // gives 12500 and -5 gives -1.
                    limit = limit < new decimal(0) ? -1 : limit * new decimal(1000); //in milliseconds
                    // With manual editing on, the file goes through the editor, where
                    // UserAbortException marks a user cancel.
                    if (Settings.Default.RealsoundManualEdit)
                    {
                        try
                        {
                            content = FileConvert.GetEditedDataFromWave(file.FullName, (int)limit, null, format);
                        }
                        catch (UserAbortException) { contentFetchResult.Result = ContentFetchResult.UserCancel; return contentFetchResult; }
                        catch (Exception ex) { contentFetchResult.Result = ContentFetchResult.ExceptionOccured; contentFetchResult.ExceptionObject = ex; return contentFetchResult; }
                    }
                    else
                    {
                        try
                        {
                            content = FileConvert.GetDataFromWave(file.FullName, (int)limit, format);
                        }
                        catch (Exception ex)
                        {
                            contentFetchResult.ExceptionObject = ex;
                            contentFetchResult.Result = ContentFetchResult.ExceptionOccured;
                            return contentFetchResult; 
                        }
                    }
                    // The extension is set only after a successful conversion; every failure above
                    // has already returned.
                    hsExtension = format.GetFileExtension();
                }
                else
                {
                    contentFetchResult.Result = ContentFetchResult.ExceptionOccured;
                    contentFetchResult.ExceptionObject = FileTransferException.FileNotSupported;
                }
            }

           
            contentFetchResult.ContentBytes = content;

            // A result still at Unknown here means no step recorded a failure, so it becomes
            // AllOk; ContentBytes may still be null.
            if (contentFetchResult.Result == ContentFetchResult.Unknown)
                contentFetchResult.Result = ContentFetchResult.AllOk;

            return contentFetchResult;
        }

        /// <summary>
        /// Uses the screensaver resolution and file length from deviceCaps. With no usable image
        /// format, the result still becomes AllOk, but with null bytes and a null extension.
        /// </summary>
        private static ContentResult GenerateContentForScreensaver(FileInfo fileOnPC, out string hsExtension, Caps deviceCaps)
        {
            FileConvert.ImageFormat imgFormat = GetBestImageFormat(deviceCaps.MultimediaType);
            byte[] content = null;
            ContentResult contentFetchResult = new ContentResult();
            hsExtension = null;

            if (imgFormat != null)
            {
                imgFormat.Quality = 80;
                // The device's screensaver file length also goes to GetDataFromImage below as its
                // size limit.
                imgFormat.MaxSize = deviceCaps.FileLengthScreen;
                try
                {

                    // The setting is stored as a string, so ResizeEdit is compared by its enum
                    // name. It opens the picture editor; any other mode uses the STRETCH resize
                    // style.
                    if (Settings.Default.PictureResizeMode == PictureResizeModeEnum.ResizeEdit.ToString())
                    {
                        content = FileConvert.GetEditedDataFromImage(
                            fileOnPC.FullName, deviceCaps, PictureEditorPanel.Target.ScreenSaver, imgFormat, null);
                    }
                    else
                    {
                        content = FileConvert.GetDataFromImage(
                            fileOnPC.FullName, deviceCaps.PictureResolutionScreen,
                            deviceCaps.PixelAspect, deviceCaps.FileLengthScreen,
                            FileConvert.ResizeStyle.STRETCH, imgFormat);
                    }
                }
                catch (UserAbortException) { contentFetchResult.Result = ContentFetchResult.UserCancel; return contentFetchResult; }
                catch (Exception ex) { contentFetchResult.Result = ContentFetchResult.ExceptionOccured; contentFetchResult.ExceptionObject = ex; return contentFetchResult; }

                hsExtension = imgFormat.GetFileExtension();
            }

            if (contentFetchResult.Result == ContentFetchResult.Unknown)
                contentFetchResult.Result = ContentFetchResult.AllOk;

            contentFetchResult.ContentBytes = content;

            return contentFetchResult;
        }

        /// <summary>
        /// Same steps as the screensaver path, using the clip resolution and file length. The
        /// extension starts as raw and stays raw when no image format fits.
        /// </summary>
        private static ContentResult GenerateContentForClipPicture(FileInfo fileOnPC, out string hsExtension, Caps deviceCaps)
        {
            hsExtension = "raw";
            byte[] content = null;
            ContentResult contentFetchResult = new ContentResult();
            FileConvert.ImageFormat imgFormat = GetBestImageFormat(deviceCaps.MultimediaType);

            if (imgFormat != null)
            {
                imgFormat.Quality = 80;
                imgFormat.MaxSize = deviceCaps.FileLengthClip;
                try
                {
                    if (Settings.Default.PictureResizeMode == PictureResizeModeEnum.ResizeEdit.ToString())
                    {
                        content = FileConvert.GetEditedDataFromImage(
                            fileOnPC.FullName, deviceCaps, PictureEditorPanel.Target.ClipPicture, imgFormat, null);
                    }
                    else
                    {
                        content = FileConvert.GetDataFromImage(
                            fileOnPC.FullName, deviceCaps.PictureResolutionClip,
                            deviceCaps.PixelAspect, deviceCaps.FileLengthClip,
                            FileConvert.ResizeStyle.STRETCH, imgFormat);
                    }
                }
                catch (UserAbortException) { contentFetchResult.Result = ContentFetchResult.UserCancel; return contentFetchResult; }
                catch (Exception ex) { contentFetchResult.Result = ContentFetchResult.ExceptionOccured; contentFetchResult.ExceptionObject = ex; return contentFetchResult; }

                hsExtension = imgFormat.GetFileExtension();
            }

            if (contentFetchResult.Result == ContentFetchResult.Unknown)
                contentFetchResult.Result = ContentFetchResult.AllOk;

            contentFetchResult.ContentBytes = content;

            return contentFetchResult;
        }

        /// <summary>
        /// FindBest chooses between the JPEG and bitmap candidates using the device's media types.
        /// The as-cast gives null when nothing is found or the result is not an ImageFormat, and
        /// callers treat null as unsupported.
        /// </summary>
        private static FileConvert.ImageFormat GetBestImageFormat(MultimediaType mediaTypes)
        {
            Type[] formatList = { typeof(FileConvert.LimitSizeJpegImageFormat), typeof(FileConvert.BitmapImageFormat) };
            FileConvert.MediaFileFormat mfmt = FileConvert.MediaFileFormat.FindBest(mediaTypes, formatList);
            FileConvert.ImageFormat mediaFileFormat = mfmt as FileConvert.ImageFormat;

            return mediaFileFormat;
        }

        /// <summary>
        /// G722Format is the sole candidate, so WAVE ringtones are produced in that format or
        /// reported as unsupported.
        /// </summary>
        private static FileConvert.SoundFormat GetBestSoundFormat(MultimediaType mmt)
        {
            Type[] formatPriorityList = { typeof(FileConvert.G722Format) };
            FileConvert.MediaFileFormat mfmt = FileConvert.MediaFileFormat.FindBest(mmt, formatPriorityList);
            FileConvert.SoundFormat ret = mfmt as FileConvert.SoundFormat;

            return ret;
        }

        #endregion
    }

    /// <summary>
    /// Holds the outcome of one content generation. ExceptionOccured is true when an exception is
    /// attached or when the status says an exception occurred, so either alone signals failure.
    /// </summary>
    public class ContentResult
    {
        private byte[] _contentBytes;
        private Exception _exception;
        private ContentFetchResult _dataFetchResult;

        public byte[] ContentBytes
        {
            get { return _contentBytes; }
            set { _contentBytes = value; }
        }

        public Exception ExceptionObject
        {
            get { return _exception; }
            set { _exception = value; }
        }

        public ContentFetchResult Result
        {
            get { return _dataFetchResult; }
            set { _dataFetchResult = value; }
        }

        public bool ExceptionOccured
        {
            get { return _exception != null || _dataFetchResult == ContentFetchResult.ExceptionOccured; }
        }

        public bool HasBytes
        {
            // An empty array counts as having no bytes.
            get { return _contentBytes != null && _contentBytes.Length > 0; }
        }
    }

}
