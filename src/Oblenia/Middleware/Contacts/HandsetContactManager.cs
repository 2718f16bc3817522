/*
 * Synchronizes a handset's phone book with the application's contact model: GetContacts reads
 * every vCard into contacts, and SetContacts writes the requested deletions, modifications and
 * additions back. The constructor derives the vCard format, code page, manager ID and whether
 * caller pictures are synced through a ClipCache. GetContacts records which picture file ids the
 * device contacts use, and SetContacts relies on that list, or on one inherited from an ancestor
 * manager, to delete files no surviving contact references. Each written contact is re-read so its
 * result matches what the device stored. Contacts whose re-read fails are reconciled by one full
 * read at the end. Cancel raises a flag that is checked between steps, and HandleException turns
 * the resulting abort into a canceled finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Melvinor.Collections;
using Melvinor.Data;
using static Melvinor.Data.Format.Versit;
using static Melvinor.Data.Products;
using Melvinor.Devices;
using Melvinor.Devices.PhoneBook;
using Melvinor.Diagnostics;
using Melvinor.Exceptions;
using Melvinor.Middleware;
using Melvinor.Middleware.Utils;
using Melvinor.Protocols;
using Melvinor.Protocols.Obex;
using InternalDB;
using InternalDB.Interfaces;
using Wrd = Oblenia.Wording.CommonWording;
using ProductCaps = Melvinor.Data.Products.Caps;
using PhoneBookCaps = Melvinor.Devices.PhoneBook.Caps;

namespace Oblenia.Middleware.Contacts {

    /// <summary>
    /// Keeps per-handset state between calls: the chosen vCard format, picture settings, the last
    /// result collection and the picture ids read from the device.
    /// </summary>
    public class HandsetContactManager : IContactsManager {
        private Handset _handset;
        private ContactsManagerID _mid;
        /// <summary>
        /// Set by Cancel and checked between transfer steps. GetContacts and SetContacts reset it
        /// to false on every exit, so a cancel only affects the run in progress.
        /// </summary>
        private bool _cancel = false;
        /// <summary>
        /// Replaced at the start of each GetContacts or SetContacts call. GetResults returns it,
        /// including the entries of a run that ended with an exception.
        /// </summary>
        private ContactCollection _lastResults;
        private VersitHelper.VCardFormat _format;
        /// <summary>
        /// True for MelvinorCL and MelvinorUniversal handsets. For them, a modification is refused
        /// with PbFull while the phone book reports it is at capacity.
        /// </summary>
        private bool _fullPbModIssue;
        /// <summary>
        /// Set from the ClipPictureSynch product feature. It gates all picture handling, and
        /// _clipCache is created only when it is true.
        /// </summary>
        private bool _xClipSync;
        /// <summary>
        /// Stays 1x1 unless clip sync is enabled, in which case the constructor replaces it with
        /// the device's clip resolution.
        /// </summary>
        private Size _clipResolution = new Size(1, 1);
        private ClipCache _clipCache;
        private Conversion.NamingConvention _namingConvention;
        /// <summary>
        /// Picture file ids referenced by the contacts last read from the device. SetContacts
        /// deletes ids in this list that no surviving contact still uses.
        /// </summary>
        private UniqueList<string> _fidUsed;

        private static Logger log = new Logger("HsContacts");

        public ClipCache ClipCache { get { return _clipCache; } }

        #region prejob
        /// <summary>
        /// Two contacts match when every field in Contact.StringFields compares equal under
        /// Conversion.StringsEquals. The loop stops at the first difference. SetContacts uses this
        /// to find delayed additions in a fresh read.
        /// </summary>
        public static bool CompareByStringFields(Contact a, Contact b) {
            foreach (Contact.Fields f in Contact.StringFields) {
                if (!Conversion.StringsEquals(a, b, f)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the encoding's BodyName to a handset code page; any unlisted name gives UNK. Most
        /// ISO-8859 parts map to the matching Windows code page, for example iso-8859-5 to CP_1251,
        /// while iso-8859-1 keeps its own value. The encoding must not be null, since BodyName is
        /// read directly.
        /// </summary>
        public static HSCodePage GetCPFromEncoding(Encoding enc) {
            switch (enc.BodyName) {
                case "iso-8859-1":
                    return HSCodePage.CP_8859_1;
                case "iso-8859-2":
                    return HSCodePage.CP_1250;
                case "iso-8859-5":
                    return HSCodePage.CP_1251;
                case "iso-8859-6":
                    return HSCodePage.CP_1256;
                case "iso-8859-7":
                    return HSCodePage.CP_1253;
                case "iso-8859-8":
                    return HSCodePage.CP_1255;
                case "iso-8859-9":
                    return HSCodePage.CP_1254;
                case "us-ascii":
                    return HSCodePage.IRA5;
                case "utf-8":
                    return HSCodePage.UTF8;
                default:
                    return HSCodePage.UNK;
            }
        }
        #endregion

        #region clip image
        /// <summary>
        /// Letterboxes the bitmap into an ex by ey canvas: it scales by the larger of the two
        /// shrink ratios, centers the result and leaves black bars. For example, 200x100 into
        /// 100x100 gives ratios 2 and 1, a 100x50 image and offsets (0,25).
        /// </summary>
        private static Bitmap AdjustImageResolution(Bitmap bmp, int ex, int ey) {
            Bitmap ret = new Bitmap(ex, ey, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            using (Graphics g = Graphics.FromImage(ret)) {

                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                g.Clear(Color.Black);

                Rectangle src = new Rectangle(0, 0, bmp.Width, bmp.Height);
                float ratioX = (float) bmp.Width / (float) ex;
                float ratioY = (float) bmp.Height / (float) ey;
                // Taking the larger ratio makes the scaled image fit in both dimensions while
                // keeping its aspect ratio.
                float maxRatio = ratioX > ratioY ? ratioX : ratioY;
                float reducedX = ((float) bmp.Width) / maxRatio;
                float reducedY = ((float) bmp.Height) / maxRatio;
                Int32 nX = (int) reducedX;
                Int32 nY = (int) reducedY;
                // Integer halving puts any odd leftover pixel on the right or bottom edge.
                Int32 offsetX = ((int) ret.Width - nX) / 2;
                Int32 offsetY = ((int) ret.Height - nY) / 2;
                Rectangle dst = new Rectangle(offsetX, offsetY, nX, nY);

                g.DrawImage(bmp, dst, src, GraphicsUnit.Pixel);
            }
            return ret;
        }

        /// <summary>
        /// Searches the installed GDI+ encoders linearly for an exact MIME type match, and returns
        /// null when none is found.
        /// </summary>
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType) {
            int j;
            System.Drawing.Imaging.ImageCodecInfo[] encoders;
            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; j++) {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Encodes the image as JPEG with one Quality parameter, where quality is the usual 0 to
        /// 100 scale, and returns the bytes from the memory stream.
        /// </summary>
        public static byte[] GetJpegContent(System.Drawing.Image img, long quality) {
            using (MemoryStream ms = new MemoryStream()) {
                // Encoder parameter for image quality 
                System.Drawing.Imaging.EncoderParameter qualityParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

                // Jpeg image codec 
                System.Drawing.Imaging.ImageCodecInfo codec = GetEncoderInfo("image/jpeg");

                System.Drawing.Imaging.EncoderParameters encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
                encoderParams.Param[0] = qualityParam;
                img.Save(ms, codec, encoderParams);

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns the input unchanged when it is null or empty, when it already has the target
        /// size, or when decoding or encoding throws. Any other image is letterboxed to width by
        /// height and re-encoded as JPEG at quality 85.
        /// </summary>
        public static byte[] FormatClipPicture(byte[] data, Int32 width, Int32 height) {

            if (data == null || data.Length == 0) {
                return data;
            }

            try {
                using (MemoryStream ms = new MemoryStream(data)) {
                    using (Bitmap fromFile = new Bitmap(ms)) {
                        if (fromFile.Width == width && fromFile.Height == height) {
                            return data;
                        } else {
                            using (Bitmap bmp = AdjustImageResolution(fromFile, width, height)) {
                                return GetJpegContent(bmp, 85);
                            }
                        }
                    }
                }
            } catch (Exception) {
                return data;
            }
        }

        /// <summary>
        /// Uses the device's clip resolution, which is 1x1 when clip sync is off.
        /// </summary>
        public byte[] FormatClipPicture(byte[] data) {
            return FormatClipPicture(data, _clipResolution.Width, _clipResolution.Height);
        }
        #endregion

        /// <summary>
        /// Conditional on TRACE, so calls to it are removed from builds without that symbol. The
        /// dump folder then stays null and DumpVCard does nothing.
        /// </summary>
        [System.Diagnostics.Conditional("TRACE")]
        public static void Set_vCardDumpFolder(string path) {
            vCardDumpFolder = path;
        }
        static string vCardDumpFolder = null;

        /// <summary>
        /// Builds everything from the handset caps. The vCard format is chosen by priority:
        /// ContactMultiFieldsWithEmail, then ContactMultiFields, then ExtendedContactFields, with
        /// Legacy as the fallback.
        /// </summary>
        public HandsetContactManager(Handset h, string pathDataRoot, HandsetContactManager ancestor) {
            _handset = h;
            string serial = h.Caps.Serial.ToString();
            Encoding enc = h.Caps.Charset.Value as Encoding;
            // A charset that is not an Encoding yields null here, which GetCPFromEncoding cannot
            // handle.
            HSCodePage cp = GetCPFromEncoding(enc);
            string devicetype = h.Caps.ProductName.ToString();
            HandsetType hsType = KnownHandset.GetHSTypeByDeviceType(devicetype);
            _fullPbModIssue = hsType == HandsetType.MelvinorCL || hsType == HandsetType.MelvinorUniversal;

            string firmware = h.Caps.FirmwareVersion.ToString();
            string imageService = h.Caps.Multimedia.LiveValue;

            ProductCaps devCaps = new ProductCaps(devicetype, firmware);

            // default format 
            _format = VersitHelper.VCardFormat.Legacy;

            if (devCaps != null) {
                // phone numbers and email are separated 
                if (devCaps.HasFeatures(Features.ContactMultiFieldsWithEmail)) {
                    _format = VersitHelper.VCardFormat.ContactMultiFieldsWithEmail;
                }
                // multiple phone fields, emails merged with the phone numbers 
                else if (devCaps.HasFeatures(Features.ContactMultiFields)) {
                    _format = VersitHelper.VCardFormat.ContactMultiFields;
                }
                else if (devCaps.HasFeatures(Features.ExtendedContactFields)) {
                    _format = VersitHelper.VCardFormat.ExtendedContactFields;
                }
                _xClipSync = devCaps.HasFeatures(Features.ClipPictureSynch);
            }

            // The manager ID combines the serial, the code page and three format flags. At most
            // one flag is true, because _format holds a single value.
            _mid = ContactsManagerID.Brussel(serial, cp, 
                _format == VersitHelper.VCardFormat.ContactMultiFields, 
                _format == VersitHelper.VCardFormat.ExtendedContactFields,
                _format == VersitHelper.VCardFormat.ContactMultiFieldsWithEmail);
            // The naming convention only affects the picture file names generated when new
            // pictures are uploaded.
            if (hsType == HandsetType.MelvinorCLNew) {
                _namingConvention = Conversion.NamingConvention.nm_cl;
            } else {
                _namingConvention = Conversion.NamingConvention.longName;
            }

            // When the caps report "$LV" for the clip size, the real value is queried from the
            // device with an AT command and stored back into devCaps. A null reply becomes an
            // empty string.
            if (devCaps.SizeClip == "$LV") {
                // update caps 
                // 400^20 400^CLIP
                object obj = h.Driver.InvokeAT("AT^WPPS CLIP");
                devCaps.SizeClip = obj == null ? String.Empty : obj.ToString();
            }

            // The cache is keyed by the serial and stored under the cache/clip folder of the data
            // root.
            if (_xClipSync) {
                _clipResolution = devCaps.PictureResolutionClip;
                _clipCache = new ClipCache(serial, h, Path.Combine(pathDataRoot, "cache/clip"));
            }

            // Shares the ancestor's list object rather than copying it, so a new manager can run
            // SetContacts without reading first. Without an ancestor the list stays null until
            // GetContacts runs.
            _fidUsed = ancestor != null ? ancestor._fidUsed : null;
        }

        #region IContactsManager Members

        public ContactsFolders GetFolders() {
            // not supported
            return null;
        }

        public bool SetCurrentFolderID(string ManagerFolderID) {
            // not supported
            return false;
        }

        /// <summary>
        /// Intentionally a no-op; this manager does no special-date mapping.
        /// </summary>
        public void SetSpecialDateMapping(MapSpecialDate msd) {
        }

        /// <summary>
        /// Rethrows the exception inside a try so the catch clauses can dispatch on its type, after
        /// forcing progress to 100. An OBEX entry error reports idle mode, a user abort finishes
        /// silently, and anything else reports that the handset cannot be read. Every path finishes
        /// as Canceled.
        /// </summary>
        private void HandleException(IProgressNotification progressNotification, Exception ex) {
            try {
                progressNotification.OnProgress(100);
                throw ex;
            } catch (ObexEntryException) {
                progressNotification.OnMessage(Wrd.TRANSPORT_IDLE_MODE, MessageType.Warning, UserHelpContext.Initialization);
                progressNotification.OnFinish(FinishResult.Canceled, UserHelpContext.Initialization);
            } catch (UserAbortException) {
                progressNotification.OnFinish(FinishResult.Canceled, UserHelpContext.None);
            } catch (Exception) {
                progressNotification.OnMessage(Wrd.UI_TEXT_CANNOTREADHS, MessageType.Error, UserHelpContext.ReadWriteOperation);
                progressNotification.OnFinish(FinishResult.Canceled, UserHelpContext.ReadWriteOperation);
            }
        }

        /// <summary>
        /// A null notifier is replaced by DummyProgress. The result and _fidUsed are reset before
        /// the try, so a failed read returns an empty collection and leaves an empty id list.
        /// </summary>
        public ContactCollection GetContacts(IProgressNotification progressNotification) {

            if (progressNotification == null) {
                progressNotification = new DummyProgress();
            }
            progressNotification.OnProgress(0);
            _lastResults = new ContactCollection();
            _fidUsed = new UniqueList<string>();
            try {

                if (_cancel) {
                    throw new UserAbortException();
                }

                PhoneBookCaps caps = _handset.PhoneBook.GetCaps();
                int cnt = 0;
                vCardCollection fresh = _handset.PhoneBook.GetAllContactsWithProgress(
                    delegate() {
                        cnt++;
                        if (cnt > 0) {
                            progressNotification.OnContactTransfer(
                                cnt,
                                caps.TotalRecords,
                                Contact.ContactOperationType.Read
                                );
                        }
                        // increment a bit to see the progress even if no contact 
                        // ok for stateless protocols 

                        if (cnt > 0) {
                            progressNotification.OnProgress(Math.Min(100, cnt * 100 / (caps.TotalRecords + 1)));
                        }

                        // Throwing inside the callback stops the transfer; the outer catch then
                        // reports the cancel.
                        if (_cancel) {
                            throw new UserAbortException();
                        }
                    }
                    );

                // convert from tels to fields 
                _lastResults = VersitHelper.MakeContactsFromVCards(fresh, GetID(), _format, null);

                // Each contact's ManagerContactID is used as the luid to find its source vCard.
                // When clip sync is on, the vCard's picture file id is recorded in _fidUsed and
                // the picture is loaded from the cache under that id.
                foreach (Contact contact in (List<Contact>) _lastResults) {
                    vCard source = fresh.FindByLuid(contact.ManagerContactID);
                    if (source != null && _xClipSync) {
                        string fid = source.PictureFileId;
                        if (!string.IsNullOrEmpty(fid)) {
                            _fidUsed.Add(fid);
                            contact.Picture = _clipCache[fid];
                        }
                    }
                }

                progressNotification.OnProgress(100);

                progressNotification.OnFinish(
                    FinishResult.Success, 
                    UserHelpContext.None
                    );
            } catch (Exception ex) {
                HandleException(progressNotification, ex);
            }
            // Reached after both success and failure, since HandleException does not rethrow.
            _cancel = false;
            return _lastResults;
        }

        /// <returns>the clone</returns>
        private Contact CloneForSet(Contact c, ContactCollection cs) {
            // The clone starts as InternalError, so any contact the run never reaches still
            // reports a failure. It is stamped with this manager's ID and added to the results
            // right away, which keeps the results in input order and leaves the caller's objects
            // untouched.
            Contact nc = c.Clone() as Contact;
            nc.Result = Contact.OperationResult.InternalError;
            nc.ManagerID = GetID();
            cs.Add(nc);
            return nc;
        }

        /// <summary>
        /// Uses the same wrapper pattern as GetContacts. If an exception stops the run, the
        /// already-added clones keep whatever result they had reached, and all later ones keep
        /// InternalError.
        /// </summary>
        public ContactCollection SetContacts(IProgressNotification progressNotification, ContactCollection contactsToChange) {

            if (progressNotification == null) {
                progressNotification = new DummyProgress();
            }
            progressNotification.OnProgress(0);
            _lastResults = new ContactCollection();

            try {

                if (_cancel) {
                    throw new UserAbortException();
                }

                InternalSetContacts(progressNotification, contactsToChange);

                progressNotification.OnFinish(FinishResult.Success, UserHelpContext.None);

            } catch (Exception ex) {
                HandleException(progressNotification, ex);
            }
            _cancel = false;
            return _lastResults;

        }

        /// <summary>
        /// Works in a fixed order: classify the requests, prepare pictures and delete obsolete
        /// picture files, then apply deletions, modifications and additions. Finally, one full read
        /// reconciles contacts whose write could not be verified.
        /// </summary>
        private void InternalSetContacts(IProgressNotification progressNotification, ContactCollection contactsToChange) {
            
            UniqueList<string> fidNew = new UniqueList<string>();
            UniqueList<string> fidObsolete = new UniqueList<string>();

            List<Contact> addList = new List<Contact>();
            List<Contact> delList = new List<Contact>();
            List<Contact> modList = new List<Contact>();
            List<Contact> ignList = new List<Contact>();

            // A Mod request puts a clone in modList and the original in ignList, so its picture is
            // also counted as still in use. Ignore and AlreadyResolved requests get no clone and
            // do not appear in the results.
            foreach (Contact c in (List<Contact>) contactsToChange) {
                switch (c.OperationType) {
                    case Contact.ContactOperationType.Del:
                        delList.Add(CloneForSet(c, _lastResults));
                        break;
                    case Contact.ContactOperationType.Add:
                        addList.Add(CloneForSet(c, _lastResults));
                        break;
                    case Contact.ContactOperationType.Mod:
                        modList.Add(CloneForSet(c, _lastResults));
                        ignList.Add(c);
                        break;
                    case Contact.ContactOperationType.Ignore:
                        ignList.Add(c);
                        break;
                    case Contact.ContactOperationType.AlreadyResolved:
                        // should not happen at this level (ui code) 
                        break;
                }
            }

            int contactTransferCount = addList.Count + delList.Count + modList.Count;

            // With only Ignore requests nothing is written, and SetContacts still finishes with
            // Success after this info message.
            if (contactTransferCount == 0) {
                progressNotification.OnMessage(Wrd.TRANSPORT_CONTACTS_NOT_MODIFIED, MessageType.Info, UserHelpContext.None);
                return;
            }

            int transferCount = 0;

            // save clip cache picture 
            Hashtable newFileMap = new Hashtable();
            // Maps keyed by contact. newFileMap holds resized JPEG bytes to upload, sameFileMap
            // holds the id of an identical file already cached, and dropfileMap marks contacts
            // that have no picture.
            Hashtable sameFileMap = new Hashtable();
            Hashtable dropfileMap = new Hashtable();
            // Picture planning covers ignored, modified and added contacts. A deleted contact's
            // file therefore becomes obsolete unless another contact carries the same image data.
            if (_xClipSync) {
                List<Contact> picChanges = new List<Contact>();
                picChanges.AddRange(ignList);
                picChanges.AddRange(modList);
                picChanges.AddRange(addList);

                // save new file, mark to delete 
                foreach (Contact c in picChanges) {
                    byte[] data = c.Picture;
                    if (data == null || data.Length == 0) {
                        dropfileMap[c] = "remove";
                    } else {
                        // The lookup compares the raw picture bytes with the cache, so an
                        // unchanged picture reuses its file instead of being uploaded again.
                        string existingCachedFile = _clipCache.FindFileByData(data);
                        if (existingCachedFile != null) {
                            fidNew.Add(existingCachedFile);
                            sameFileMap[c] = existingCachedFile;
                        } else {
                            // change resolution only if saving -> $CLIP capacity may be different
                            newFileMap[c] = FormatClipPicture(data);
                        }
                    }
                }

                // Any id read by the last GetContacts that no planned contact reuses is removed
                // from both the cache and the device, before any phone book writes. For example,
                // with _fidUsed {A,B} and only A reused, B is removed.
                UniqueList<string> fidToDel = new UniqueList<string>();
                foreach (string fid in _fidUsed) {
                    if (!fidNew.Contains(fid)) {
                        fidToDel.Add(fid);
                    }
                }

                foreach (string fid in fidToDel) {
                    _clipCache.RemoveFromCacheAndDevice(fid);
                }

            }

            // Deletions run first, which can free room before the additions. Progress is the
            // running count over all transfers, so the third of four gives 75. A throwing
            // DelContact aborts the whole run.
            foreach (Contact c in delList) {
                if (_cancel) {
                    throw new UserAbortException();
                }

                progressNotification.OnProgress(Math.Min(100, Math.Max(0, (++transferCount) * 100 / contactTransferCount)));
                progressNotification.OnContactTransfer(
                    transferCount, 
                    contactTransferCount, 
                    Contact.ContactOperationType.Del);

                _handset.PhoneBook.DelContact(c.ManagerContactID);
                c.Result = Contact.OperationResult.Succeeded;
            }

            // The caps are read after the deletions; both the modifications and the additions use
            // these record counts.
            PhoneBookCaps caps = _handset.PhoneBook.GetCaps();

            List<Contact> delayedModList = new List<Contact>();
            List<Contact> delayedAddList = new List<Contact>();

            foreach (Contact c in modList) {
                if (_cancel) {
                    throw new UserAbortException();
                }

                
                progressNotification.OnProgress(Math.Min(100, Math.Max(0, (++transferCount) * 100 / contactTransferCount)));
                progressNotification.OnContactTransfer(
                    transferCount, 
                    contactTransferCount, 
                    Contact.ContactOperationType.Mod);

                // For these handset types, a modification is refused while TotalRecords has
                // reached MaximumRecords.
                if (_fullPbModIssue && caps.TotalRecords >= caps.MaximumRecords) {
                    c.Result = Contact.OperationResult.PbFull;
                    continue;
                }

                vCard vc = VersitHelper.MakeVCardFromContact(c, _format, null);

                bool ok = true;
                // An empty id clears the picture. A new image is uploaded under a name unique
                // among the cache's handset names, and an empty returned id downgrades the result
                // to SucceededWithError. Otherwise the cached id is reused. A contact found in
                // none of the maps keeps the id MakeVCardFromContact produced.
                if (_xClipSync) {
                    if (dropfileMap[c] != null) {
                        vc.PictureFileId = "";
                    } else {
                        byte[] newJpeg = newFileMap[c] as byte[];
                        if (newJpeg != null) {
                            string name = Conversion.GenerateUniqueCallerPictureHSFileName(c, "jpg", _namingConvention, _clipCache.HsNames);
                            string fid = _clipCache.CreateFile(name, newJpeg);
                            ok = !string.IsNullOrEmpty(fid);
                            vc.PictureFileId = fid;
                        } else {
                            string fid = sameFileMap[c] as string;
                            if (!string.IsNullOrEmpty(fid)) {
                                vc.PictureFileId = fid;
                            }
                        }
                    }
                }

                string luid = c.ManagerContactID;
                // The vCard is serialized in the charset the phone book caps report.
                _handset.PhoneBook.ModContact(luid, vc.ToString(caps.CharsetAsEncoding));

                // Any failure while re-reading defers the contact to the final reconciliation, and
                // its result stays InternalError until then.
                try {
                    // phone applies some encoding/filtering to the VCard 
                    // thus we have to re-read them and update the file logic with real device state
                    
                    byte[] bb = _handset.PhoneBook.GetRawContact(luid);
                    vCard rvc = VersitHelper.vCardFromBytes(bb);
                    VersitHelper.MergeContactWithVCard(c, rvc, _format, null);

                    if (_xClipSync) {
                        string fid = rvc.PictureFileId;
                        // The picture is reloaded from the cache using the id the device actually
                        // stored.
                        c.Picture = _clipCache[fid];
                    }

                    c.Result = ok ? Contact.OperationResult.Succeeded : Contact.OperationResult.SucceededWithError;
                } catch (Exception) {
                    delayedModList.Add(c);
                }
            }

            // currentTotal starts at the reported count and grows after each attempt, including
            // failed ones. With Total 98, Max 100 and three additions, the first two are tried and
            // the third becomes PbFull without a device call.
            int currentTotal = caps.TotalRecords;
            bool full = false;
            foreach (Contact c in addList) {
                if (_cancel) {
                    throw new UserAbortException();
                }

                progressNotification.OnProgress(Math.Min(100, Math.Max(0, (++transferCount) * 100 / contactTransferCount)));
                progressNotification.OnContactTransfer(
                    transferCount, 
                    contactTransferCount, 
                    Contact.ContactOperationType.Add);

                // Once the book is known to be full, every remaining addition is marked PbFull.
                if (full) {
                    c.Result = Contact.OperationResult.PbFull;
                    continue;
                }

                if (currentTotal >= caps.MaximumRecords) {
                    c.Result = Contact.OperationResult.PbFull;
                    full = true;
                } else {
                    vCard vc = VersitHelper.MakeVCardFromContact(c, _format, null);

                    try {
                        bool ok = true;
                        if (_xClipSync) {
                            if (dropfileMap[c] != null) {
                                vc.PictureFileId = "";
                            } else {
                                byte[] newJpeg = newFileMap[c] as byte[];
                                if (newJpeg != null) {
                                    string name = Conversion.GenerateUniqueCallerPictureHSFileName(c, "jpg", _namingConvention, _clipCache.HsNames);
                                    string fid = _clipCache.CreateFile(name, newJpeg);
                                    ok = !string.IsNullOrEmpty(fid);
                                    vc.PictureFileId = fid;
                                } else {
                                    string fid = sameFileMap[c] as string;
                                    if (!string.IsNullOrEmpty(fid)) {
                                        vc.PictureFileId = fid;
                                    }
                                }
                            }
                        }

                        // A null, empty or "0" luid means the device returned no usable id. The
                        // contact is then deferred and later matched by content.
                        string luid = _handset.PhoneBook.PutContact(vc.ToString(caps.CharsetAsEncoding));

                        if (String.IsNullOrEmpty(luid) || luid == "0") {
                            delayedAddList.Add(c);
                        } else {
                            c.ManagerContactID = luid;

                            // phone applies some encoding/filtering to the VCard 
                            // thus we have to re-read them and update the file logic with real device state

                            try {
                                byte[] bb = _handset.PhoneBook.GetRawContact(luid);
                                // An empty re-read is deferred to the modification pass, which
                                // matches by the luid just assigned.
                                if (bb != null && bb.Length > 0) {
                                    vCard rvc = VersitHelper.vCardFromBytes(bb);
                                    VersitHelper.MergeContactWithVCard(c, rvc, _format, null);

                                    if (_xClipSync) {
                                        string fid = rvc.PictureFileId;
                                        c.Picture = _clipCache[fid];
                                    }
                                    c.Result = ok ? Contact.OperationResult.Succeeded : Contact.OperationResult.SucceededWithError;
                                } else {
                                    delayedModList.Add(c);
                                }
                            } catch (Exception) {
                                delayedModList.Add(c);
                            }
                        }

                    } catch (ObexException ex) {
                        if (ex.Message == ObexException.DatabaseFull.Message) {
                            c.Result = Contact.OperationResult.PbFull;
                            full = true;
                        } else {
                            c.Result = Contact.OperationResult.Failed;
                        }
                    }
                }
                currentTotal++;
            }

            // The phone book is read a second time only when some write could not be verified.
            if ((delayedModList.Count > 0 || delayedAddList.Count > 0)) {
                int ccount = 0;
                vCardCollection vcards = _handset.PhoneBook.GetAllContactsWithProgress(
                    delegate() {
                        if (ccount > 0) {
                            // Progress here is the count read so far divided by the estimated
                            // record total currentTotal.
                            progressNotification.OnProgress(ccount * 100 / currentTotal);
                        }
                        ccount++;
                        if (_cancel) {
                            throw new UserAbortException();
                        }
                    }
                    );

                List<Contact> remainingMod = new List<Contact>();

                // Delayed modifications are matched by luid. Each matched vCard is removed so a
                // delayed addition cannot claim it.
                foreach (Contact c in delayedModList) {
                    if (_cancel) {
                        throw new UserAbortException();
                    }

                    vCard vc = vcards.FindByLuid(c.ManagerContactID);
                    if (vc != null) {
                        vcards.Remove(vc);
                        VersitHelper.MergeContactWithVCard(c, vc, _format, null);
                        c.Result = Contact.OperationResult.Succeeded;
                    } else {
                        remainingMod.Add(c);
                    }
                }

                // Removes the vCards of untouched and modified contacts so that delayed additions
                // are compared only against unclaimed entries.
                foreach (Contact c in ignList) {
                    vCard vc = vcards.FindByLuid(c.ManagerContactID);
                    if (vc != null) {
                        vcards.Remove(vc);
                    }
                }

                // Each delayed addition is compared by string fields with every remaining vCard.
                // Only a single match is accepted and removed; zero or several matches leave the
                // contact Unverified.
                List<Contact> remainingAdd = new List<Contact>();
                foreach (Contact c in delayedAddList) {
                    vCard foundMatch = null;
                    Contact foundMatchOrigin = null;
                    int matchCount = 0;

                    foreach (vCard vc in vcards) {
                        Contact nc = VersitHelper.MakeContactFromVCard(vc, _format, null);
                        if (CompareByStringFields(c, nc)) {
                            matchCount++;
                            foundMatch = vc;
                            foundMatchOrigin = c;
                        }
                    }

                    switch (matchCount) {
                        case 0:
                            remainingAdd.Add(c);
                            break;
                        case 1:
                            VersitHelper.MergeContactWithVCard(foundMatchOrigin, foundMatch, _format, null);
                            foundMatchOrigin.Result = Contact.OperationResult.Succeeded;
                            vcards.Remove(foundMatch);
                            break;
                        default:
                            remainingAdd.Add(c);
                            break;
                    }
                }

                // These writes may have happened, but no device entry could be tied to them.
                foreach (Contact c in remainingMod)
                {
                    c.Result = Contact.OperationResult.Unverified;
                }

                foreach (Contact c in remainingAdd)
                {
                    c.Result = Contact.OperationResult.Unverified;
                }

            }
            
        }
        

        /// <summary>
        /// Only active under TRACE and with a dump folder set. The folder string is joined to a
        /// date and time stamp without adding a separator, with colons replaced by underscores. Any
        /// I/O error is ignored.
        /// </summary>
        [System.Diagnostics.Conditional("TRACE")]
        private static void DumpVCard(string vCard, string fileNameSuffix) {
            try {
                string tis = vCardDumpFolder;
                if (string.IsNullOrEmpty(tis)) {
                    return;
                }
                
                Directory.CreateDirectory(tis);
                string fileFullPath = tis + DateTime.Now.Date.ToShortDateString() + "_"
                    + DateTime.Now.TimeOfDay.ToString().Replace(':', '_') 
                    + "_" + fileNameSuffix + ".vcf";
                File.WriteAllText(fileFullPath, vCard);
            } catch {
                // dump folder does not exist or file cannot be written 
            }
        }
        
        /// <summary>
        /// Only raises the flag. A device call already in progress finishes, and the abort happens
        /// at the next check.
        /// </summary>
        public void Cancel() {
            _cancel = true;
        }

        /// <summary>
        /// Returns the collection from the latest GetContacts or SetContacts call, including
        /// entries left as InternalError or Unverified.
        /// </summary>
        public ContactCollection GetResults() {
            return _lastResults;
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool IsValid() {
            // since we register the handset and have a driver, it should be valid 
            return true;
        }

        /// <summary>
        /// The same ID is stamped on every result clone and passed to vCard conversion in
        /// GetContacts.
        /// </summary>
        public ContactsManagerID GetID() {
            return _mid;
        }
        #endregion
    }

}
