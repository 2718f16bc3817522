/*
 * Shows a handset's media folders as a tree beside a content pane and runs file transfers between
 * the PC and the handset. Update rebuilds the tree with a device root and three ViewFolder nodes,
 * then refreshes each node inside a ViewDeviceActions.DeviceAction progress run; selecting a node
 * docks its control into the right panel. Folder commands, keys, clipboard and drag-and-drop lead
 * into the download, upload, delete and rename methods. Each runs its device work through
 * DeviceAction, refreshes the folder views and condenses the most important progress message into
 * the dialog status. The shared ViewDeviceActions.CancelByUser flag and CurrentTask coordinate
 * cancellation across these runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Oblenia.Middleware;
using static InternalDB.Conversion;
using static Melvinor.Data.Products;
using static Melvinor.Devices.FileSystem;
using Melvinor.Devices;
using Melvinor.UI;
using InternalDB.Interfaces;
using Melvinor.Protocols;
using Melvinor.Protocols.Obex;
using Melvinor.Protocols.Obex.Druid;
using Melvinor.Diagnostics;
using Melvinor.AudioProcessing;

using ZALRIRO.Structs;
using ZALRIRO.UI.Properties;
using Oblenia.Wording;


namespace ZALRIRO.UI
{
    /// <summary>
    /// The left panel holds the tree and the right panel holds whichever control the selected node
    /// carries in its Tag, so node Tags serve both as content views (ViewFolder) and as device
    /// information (ViewStats).
    /// </summary>
    public class ViewExplorer : UserControl
    {
        /// <summary>
        /// Image-list keys for folder nodes: the closed icon shows normally and the opened icon
        /// shows when the node is selected, as assigned in Update.
        /// </summary>
        private const string IK_FOLDER_OP = "folder_opened";
        private const string IK_FOLDER_CL = "folder_closed";

        private static readonly Logger log = new Logger("ViewExplorer");

        /// <summary>
        /// Device the tree was last built for; Update sets it and every command handler passes it
        /// on, so a command arriving before the first Update works with null.
        /// </summary>
        private Device _device;
        /// <summary>
        /// Hidden from the designer's property grid; the setter only stores the value and does not
        /// rebuild the tree.
        /// </summary>
        [Browsable(false)]
        internal Device Device
        {
            set 
            {
                _device = value;
            }
            get 
            {
                return _device;
            }
        }

        /// <summary>
        /// One-shot text for the folder whose Path equals its key; the next Update applies it and
        /// then clears it.
        /// </summary>
        private CustomMessage _customMessage;
        /// <summary>
        /// Set from the product name prefix in Update; when true, every folder view caps file names
        /// at 15 characters.
        /// </summary>
        private bool isLion;
        /// <summary>
        /// Set from the product name prefix in Update; when true, the upload skips its existence
        /// check on the handset before writing.
        /// </summary>
        private bool isBorneo;
        /// <summary>
        /// Read by the refresh cancel handler, which only reports and resets a cancel while the
        /// task is RefreshContent.
        /// </summary>
        private CurrentViewExplorerTask _currentTask;

        /// <summary>
        /// Registers the three image keys that Update assigns to nodes, and replaces the designer
        /// placeholder text of the Refresh menu item with the localized wording.
        /// </summary>
        public ViewExplorer()
        {
            InitializeComponent();

            _contextMenu.Renderer = new MelvinorToolStripRenderer();

            _iconsList.Images.Add("device", Resources.handset);
            _iconsList.Images.Add(IK_FOLDER_OP, Microsoft.Shell32.FileInfo.GetSmallFolderIcon(false));
            _iconsList.Images.Add(IK_FOLDER_CL, Microsoft.Shell32.FileInfo.GetSmallFolderIcon(true));

            _miRefresh.Text = CommonWording.UI_G_REFRESH;
        }

        /// <summary>
        /// Call before Update: the message is only applied while the next Update builds the folder
        /// nodes, and the folder it matches becomes the selected node.
        /// </summary>
        public void SetCustomMessage(string key, string text)
        {
            _customMessage = new CustomMessage(key, text);
        }

        /// <summary>
        /// Rebuilds the whole tree and then refreshes every content view from the handset. The
        /// order matters: nodes and their Tags must exist before the device action runs, because
        /// the refresh walks the tree and calls Update on each content-view Tag. live is passed
        /// through to those views unchanged.
        /// </summary>
        public void Update(Device d, bool live)
        {
            // Discarding the old nodes also drops their ViewFolder instances; the new ones below
            // are wired to this control's handlers afresh.
            _tv.Nodes.Clear();
            TreeNode nIP = new TreeNode(d.FriendlyName);
            _tv.Nodes.Add(nIP);
            // The root node's Tag is a ViewStats control; the device action later fills it with
            // device information, and selecting the root shows it.
            ViewStats stats = new ViewStats();
            nIP.Tag = stats;
            nIP.ImageKey = "device";
            nIP.SelectedImageKey = "device";
            // Defaults to the root; a folder block replaces it when the pending custom message
            // matches that folder.
            TreeNode selectableNode = nIP;

            // Prefix matches on the product name drive per-model rules: the file name length limit
            // here and the existence check during upload.
            isLion     = d.ProductName.StartsWith("SL910");
            isBorneo   = d.ProductName.StartsWith("S820");

            {//+ Addn screen savers
                // Each folder block repeats the same wiring: folder commands and keys are
                // forwarded to this control, the node is tagged with the view so AfterSelect can
                // dock it, and the content type steers the upload file filter.
                TreeNode n = nIP.Nodes.Add(CommonWording.UI_F_FUQ_B_SS);
                ViewFolder vf = new ViewFolder(FolderPath.ScreenSavers, CommonWording.UI_F_FUQ_B_SS);
                vf.CommandRequested += viewFolder_CommandRequested;
                vf.KeyDown += new KeyEventHandler(ProcessKeyDown);
                vf.Content = ViewFolderContent.Images;
                n.Tag = vf;
                n.ImageKey = IK_FOLDER_CL; n.SelectedImageKey = IK_FOLDER_OP;

                // True only when a pending custom message has a key equal to this folder's Path;
                // the message is then shown in the folder and its node is chosen for selection.
                if (CustomMessage.Update(_customMessage, vf))
                {
                    selectableNode = n;
                }

                if (isLion)
                {
                    vf.MaxFilenameLength = 15;
                }
            }

            {//+ Add Clip pictures
                TreeNode n = nIP.Nodes.Add(CommonWording.UI_F_FUQ_B_CP);
                ViewFolder vf = new ViewFolder(FolderPath.ClipPictures, CommonWording.UI_F_FUQ_B_CP);
                vf.CommandRequested += viewFolder_CommandRequested;
                vf.KeyDown += new KeyEventHandler(ProcessKeyDown);
                vf.Content = ViewFolderContent.Images;
                n.Tag = vf;
                n.ImageKey = IK_FOLDER_CL; n.SelectedImageKey = IK_FOLDER_OP;

                // Clip sync is enabled in the view only when the device capabilities report that
                // feature.
                Melvinor.Data.Products.Caps caps = d.Caps;
                if (caps.HasFeatures(Features.ClipPictureSynch))
                {
                    vf.FeatureClipSync = true;
                }

                if (CustomMessage.Update(_customMessage, vf))
                {
                    selectableNode = n;
                }

                if (isLion)
                {
                    vf.MaxFilenameLength = 15;
                }
            }

            {//+ Add Sounds, usually ringtones
                TreeNode n = nIP.Nodes.Add(CommonWording.UI_F_OFD_RINGTONES);
                ViewFolder vf = new ViewFolder(FolderPath.Ringtones, CommonWording.UI_F_OFD_RINGTONES);
                vf.CommandRequested += viewFolder_CommandRequested;
                vf.KeyDown += new KeyEventHandler(ProcessKeyDown);
                // Audio content makes InitializeUploadToDevice offer the device's sound formats
                // instead of its image formats.
                vf.Content = ViewFolderContent.Audio;
                n.Tag = vf;
                n.ImageKey = IK_FOLDER_CL; n.SelectedImageKey = IK_FOLDER_OP;

                if(CustomMessage.Update(_customMessage, vf))
                {
                    selectableNode = n;
                }

                if (isLion)
                {
                    vf.MaxFilenameLength = 15;
                }
            }

            // Stored before the device action so that command handlers fired during or after the
            // refresh use this device.
            Device = d;
            // The delegate runs with a connected handset and a progress view: it copies the DECT
            // name into d, refreshes the root's stats, reports 50%, refreshes all folder views,
            // then reports 100%. Returning null hands no finish description back to DeviceAction.
            UserHelpContext uhc = ViewDeviceActions.DeviceAction(FindForm(), d, CommonWording.UI_HE_REFRESH_FOLDERS_CONTENT, delegate(Handset h, IProgressView pv)
            {
                {
                    string HandsetSerial = h.Caps.Serial == null ? "" : h.Caps.Serial.ToString();
                    d.DectName = h.Caps.DectName;
                    stats.UpdateDeviceInfo(d);

                }
                pv.Progress.OnProgress(50);

                UpdateContentFromHandsetDirectly(h, pv, live);

                pv.Progress.OnProgress(100);
                pv.Progress.OnMessage(CommonWording.UI_HE_CLOSING, MessageType.Information, UserHelpContext.NoContext);
                return null;
            });

            // Only hosts derived from ObleniaForm react to how the progress run ended; with any
            // other host the returned help context is dropped.
            ObleniaForm obleniaForm = FindForm() as ObleniaForm;
            if (obleniaForm != null)
            {
                obleniaForm.HandleProgressCloseReason(uhc);
            }

            // Expanding and selecting come after the refresh; setting SelectedNode raises
            // AfterSelect, which docks the chosen view into the right panel.
            nIP.ExpandAll();
            _tv.SelectedNode = selectableNode;

            // Clearing here makes the custom message apply to one rebuild only.
            _customMessage = null;

        }

        public CurrentViewExplorerTask CurrentTask
        {
            get
            {
                return _currentTask;
            }
            set
            {
                _currentTask = value;
            }
        }

        /// <summary>
        /// Marks the task as a refresh before walking the tree, so a user cancel during the walk is
        /// reported and reset by the handler in UpdateContentFromHandsetInOperation.
        /// </summary>
        private void UpdateContentFromHandsetDirectly(Handset h, IProgressView pv, bool live)
        {
            _currentTask = CurrentViewExplorerTask.RefreshContent;
            UpdateContentFromHandsetInOperation(h, pv, live);
        }
        
        /// <summary>
        /// Calls Update on every node Tag that implements IHandsetContentView, depth first. Upload,
        /// delete and rename call this directly without changing CurrentTask, so for them the
        /// cancel handler does nothing and CancelByUser stays set for their own final checks.
        /// </summary>
        private void UpdateContentFromHandsetInOperation(Handset h, IProgressView pv, bool live)
        {
            pv.Progress.OnMessage(CommonWording.UI_HE_REFRESHING_FOLDERS_CONTENT, MessageType.Information, UserHelpContext.NoContext);

            ForeachNode(_tv.Nodes, delegate(TreeNode tn)
            {
                // Nodes whose Tag is not a content view are skipped here, but ForeachNode still
                // visits their children.
                IHandsetContentView ihcv = tn.Tag as IHandsetContentView;
                if (ihcv == null)
                {
                    return;
                }

                ihcv.Update(h, live);

            }, delegate
            {
                // The end handler runs whenever ForeachNode finishes a node collection with
                // CancelByUser set; resetting the flag below means only the first such point posts
                // the cancel message.
                if (CurrentTask == CurrentViewExplorerTask.RefreshContent && ViewDeviceActions.CancelByUser == true)
                {
                    pv.Progress.OnMessage(CommonWording.UI_HE_FILE_OPERATION_CANCELLED, MessageType.Warning, UserHelpContext.CommonReturnHelp);

                    // Strips the localized file-N-of-M counter from the most important message
                    // before it becomes the status. The template's {0} and {1} become [0-9]* so
                    // any counter matches; for a template such as "File {0} of {1}", the pattern
                    // removes "File 3 of 5" from "File 3 of 5 Upload failed", and Trim removes the
                    // leftover space.
                    ProgressMessageContainer importantPMC = pv.GetMostImportantMessage();
                    string originalMessage = importantPMC.Message;
                    string finalMessage = CommonWording.UI_HE_FILE_N_OF_M;
                    finalMessage = finalMessage.Replace("{0}", "[0-9]*");
                    finalMessage = finalMessage.Replace("{1}", "[0-9]*");

                    originalMessage = Regex.Replace(importantPMC.Message, finalMessage, "", RegexOptions.IgnoreCase);

                    pv.SetStatus(originalMessage.Trim(), importantPMC.MessageType, importantPMC.UHC);
                    // Reset so that a later action does not start out as canceled.
                    ViewDeviceActions.CancelByUser = false; 
                }
            });
        }

        /// <summary>
        /// Dispatches commands raised by any ViewFolder; the handlers work on _device and on the
        /// folder of the tree's selected node.
        /// </summary>
        private void viewFolder_CommandRequested(object sender, ViewFolder.CommandEventArgs e)
        {
            switch (e.Command)
            {
                // Refresh rebuilds the full tree with live data, not just the folder that asked
                // for it.
                case ViewFolder.Command.Refresh:
                    Update(_device, true);
                    break;
                case ViewFolder.Command.Download:
                    DownloadSelectedResourcesFromDevice(_device);
                    break;
                case ViewFolder.Command.Delete:
                    DeleteSelectedResourcesFromDevice(_device);
                    break;
                case ViewFolder.Command.Rename:
                    {
                        string newName = e.CommandParameter as string;
                        // e.Cancel becomes true when the rename was rejected before reaching the
                        // device or failed on it.
                        e.Cancel = RenameSelectedResourcesFromDevice(_device, newName) == false;
                    }
                    break;
                case ViewFolder.Command.Put:
                    InitializeUploadToDevice(_device);
                    break;
                case ViewFolder.Command.PutFromClipboard:
                    PasteFilesToDevice(_device);
                    break;
                case ViewFolder.Command.PutFromDragDrop:
                    {
                        string[] filenames = e.CommandParameter as string[];
                        ViewFolder targetFolder = sender as ViewFolder;
                        DragDropFilesToDevice(_device, targetFolder, filenames);
                    }
                    break;
                default:
                    // Any command value not listed above is treated as an error rather than
                    // ignored.
                    throw new InvalidEnumArgumentException("Unknown value!");
            }
        }

        /// <summary>
        /// Picks the starting folder for the download dialog by matching the handset path: ringtone
        /// paths use the saved sound folder, clip picture and screen saver paths use the saved
        /// image folder, and anything else starts on the Desktop. The ringtone test runs first, so
        /// a path containing several folder names resolves to the sound folder.
        /// </summary>
        private string GetLastDownloadFolder(string path)
        {
            string lastDownloadFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (path.Contains(FolderPath.Ringtones))
            {
                lastDownloadFolder = ZALRIRO.UI.Properties.Settings.Default.LastDownloadFolderForSound;
            }
            else if (path.Contains(FolderPath.ClipPictures) || path.Contains(FolderPath.ScreenSavers))
            {
                lastDownloadFolder = ZALRIRO.UI.Properties.Settings.Default.LastDownloadFolderForImage;
            }

            return lastDownloadFolder;
        }

        /// <summary>
        /// Mirror of GetLastDownloadFolder: stores the chosen folder under the same sound/image
        /// split, and paths matching neither are not remembered. The settings object is only
        /// assigned here; saving happens elsewhere, if at all.
        /// </summary>
        private void SetLastDownloadFolder(string basePath, string folderToSet)
        {
            if (basePath.Contains(FolderPath.Ringtones))
            {
                ZALRIRO.UI.Properties.Settings.Default.LastDownloadFolderForSound = folderToSet;
            }
            else if (basePath.Contains(FolderPath.ClipPictures) || basePath.Contains(FolderPath.ScreenSavers))
            {
                ZALRIRO.UI.Properties.Settings.Default.LastDownloadFolderForImage = folderToSet;
            }
        }

        /// <summary>
        /// Asks for a local folder, then downloads each entry of path from the handset inside a
        /// device action. The dialog runs before DeviceAction, so canceling it returns without
        /// touching the device. Per file it fetches the bytes, wraps certain formats, writes them
        /// to a unique local name and reports success. An exception ends the whole loop and is
        /// mapped to a DownloadFromDeviceResult, which picks the final message and FinishDesc.
        /// </summary>
        private void DownloadFromDevice(Device d, string path, List<Entry> resources)
        {
            // Set before the dialog, so the task stays Download even when the user cancels the
            // dialog.
            CurrentTask = CurrentViewExplorerTask.Download;
            DownloadFromDeviceResult downloadResult = DownloadFromDeviceResult.AllOK;

            _dlgFolderBrowser.Description = CommonWording.UI_HE_SELECT_FOLDER;
            _dlgFolderBrowser.SelectedPath = GetLastDownloadFolder(path);

            if (_dlgFolderBrowser.ShowDialog(this.FindForm()) != DialogResult.OK)
            {
                return;
            }

            string folder = _dlgFolderBrowser.SelectedPath;

            // Remembered as soon as the user confirms, even if the transfer later fails.
            SetLastDownloadFolder(path, folder);

            UserHelpContext uhc = ViewDeviceActions.DeviceAction(FindForm(), d, CommonWording.UI_HE_DOWNLOAD_FILES, delegate(Handset h, IProgressView pv)
            {
                pv.Progress.OnMessage(CommonWording.UI_HE_DOWNLOAD_STARTING, MessageType.Information, UserHelpContext.NoContext);

                // Declared outside the try so the IOException handler can reach the path of the
                // local file being written.
                string targetDownloadFilepath = string.Empty;
                try
                {
                    int totalCount = resources.Count;
                    int currentFile = 1;

                    // calculation for fair progress indication
                    float sizeTotal = 0; resources.ForEach(delegate(Entry entry) { sizeTotal += entry.Size; });
                    float sizeFinishedDownloads = 0;
                    // Progress is weighted by byte size, not file count: percent = (bytes of
                    // finished files + bytes of the current file so far) * 100 / total bytes.
                    // Files of 300 and 700 bytes give a factor of 0.1, so 350 bytes into the
                    // second file reports (300 + 350) * 0.1 = 65%. A selection whose sizes are all
                    // zero gives factor 0, so progress stays at 0 until the finally block.
                    float sizeToPercentFactor = sizeTotal > 0 ? 100f / sizeTotal : 0;

                    foreach (Entry entry in resources)
                    {
                        // Cancel is checked here, between files; the cancel result then picks the
                        // cancel message and help context at the end.
                        if (ViewDeviceActions.CancelByUser)
                        {
                            downloadResult = DownloadFromDeviceResult.Error_UserCanceled;
                            break;
                        }

                        string UI_HE_FILE_N_OF_M_string = string.Format(CommonWording.UI_HE_FILE_N_OF_M, currentFile, totalCount);
                        string entryName = entry.Name;

                        string message = UI_HE_FILE_N_OF_M_string + " " + string.Format(CommonWording.UI_HE_DOWNLOADING_FILE_NAME, entryName);
                        pv.Progress.OnMessage(message, MessageType.Information, UserHelpContext.NoContext);

                        // Handset paths are joined with '/' rather than Path.Combine, which would
                        // use the PC's directory separator.
                        string handsetEntryPath = path + "/" + entryName;

                        // Last reported percentage; the callback only forwards moves of more than
                        // one point, which limits progress updates.
                        float percentRecent = 0;
                        byte[] buffer = h.FileSystem.GetFile(handsetEntryPath,
                            delegate(int currentCount, int expectedTotal, byte[] data, object param)
                            {
                                float percent = (sizeFinishedDownloads + currentCount) * sizeToPercentFactor;
                                if (Math.Abs(percentRecent - percent) > 1)  // report only changes above 1% (target range is 0-100)
                                {
                                    pv.Progress.OnProgress(percent <= 100 ? percent : 100); // within protocol total and current count may vary a bit, but dialog can get maximum 100% in progress bar
                                    percentRecent = percent;
                                }
                            },
                            null);
                        // Added after the transfer so the next file's callback starts from the
                        // full finished total, even if the protocol's counts differed from
                        // entry.Size.
                        sizeFinishedDownloads += entry.Size;

                        // File names ending in these suffixes, compared without regard to case
                        // through ToUpper, get their bytes wrapped by ConvertionTemplates before
                        // saving; each suffix pair uses its own wrapper.
                        const string GM_AA_COMPATIBSILITY_SUFFIX_722 = ".722";
                        const string GM_AA_COMPATIBSILITY_SUFFIX_L22 = ".L22";
                        if (entryName.ToUpper().EndsWith(GM_AA_COMPATIBSILITY_SUFFIX_722) ||
                            entryName.ToUpper().EndsWith(GM_AA_COMPATIBSILITY_SUFFIX_L22))
                        {
                            buffer = ConvertionTemplates.Wrap722WithGRT1(buffer, entryName);
                        }

                        const string GM_AA_COMPATIBSILITY_SUFFIX_733 = ".733";
                        const string GM_AA_COMPATIBSILITY_SUFFIX_L33 = ".L33";
                        if (entryName.ToUpper().EndsWith(GM_AA_COMPATIBSILITY_SUFFIX_733) ||
                            entryName.ToUpper().EndsWith(GM_AA_COMPATIBSILITY_SUFFIX_L33))
                        {
                            buffer = ConvertionTemplates.Wrap733WithGRT2(buffer, entryName);
                        }

                        // The handset name is used as is; EnsureUniqueFileName adds a counter when
                        // a local file of that name already exists, so an existing file is not
                        // overwritten.
                        string fullname = Path.Combine(folder, entryName);
                        targetDownloadFilepath =  EnsureUniqueFileName(fullname);

                        FileInfo fi = new FileInfo(targetDownloadFilepath);

                        // FileInfo.Create makes a new file at the unique path, and the whole
                        // buffer is written in one call.
                        using (FileStream fs = fi.Create())
                        {
                            fs.Write(buffer, 0, buffer.Length);
                            fs.Close();
                        }

                        string message2 = UI_HE_FILE_N_OF_M_string + " " + string.Format(CommonWording.UI_HE_DONWLOAD_SUCCESS_FILE, entryName);
                        pv.Progress.OnMessage(message2, MessageType.OK, UserHelpContext.NoContext);

                        currentFile++;
                        // Reset after every successful file, so a completed run ends as AllOK; a
                        // cancel or an exception leaves another value, because the loop is left
                        // before this line.
                        downloadResult = DownloadFromDeviceResult.AllOK;
                    }

                }
                catch (IOException myException)
                {
                    // Deletes the file at targetDownloadFilepath, if one exists, before the error
                    // is mapped, so an incomplete local copy from a failed write is not left
                    // behind.
                    if (File.Exists(targetDownloadFilepath))
                    {
                        File.Delete(targetDownloadFilepath);
                    }

                    // The HRESULT tells apart the two target states the user can act on; every
                    // other IO error maps to the generic Error.
                    int hr = Marshal.GetHRForException(myException);
                    switch (hr)
                    {
                        case unchecked((int)0x80070015): // ERROR_NOT_READY
                            downloadResult = DownloadFromDeviceResult.Error_TargetNotReady;
                            break;
                        case unchecked((int)0x80070070): // ERROR_DISK_FULL
                            downloadResult = DownloadFromDeviceResult.Error_NoSpaceOnTarget;
                            break;
                        default:
                            downloadResult = DownloadFromDeviceResult.Error;
                            break;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    downloadResult = DownloadFromDeviceResult.Error_UnauthorizedAccessException;
                }
                catch (Exception)
                {
                    downloadResult = DownloadFromDeviceResult.Error;
                }
                finally
                {
                    // The bar is completed even on failure, so the dialog does not stop part way.
                    pv.Progress.OnProgress(100);
                }

                ViewDeviceActions.FinishDesc fd = null;
                // Generic and access errors get a warning; a full disk and a target that is not
                // ready get a save-failed error; a user cancel gets the cancel help context.
                // Because downloadResult starts as AllOK, an empty resource list also ends as
                // success.
                switch (downloadResult)
                {
                    case DownloadFromDeviceResult.AllOK:
                        pv.Progress.OnMessage(CommonWording.UI_HE_OPERATION_SUCCESS, MessageType.OK, UserHelpContext.NoContext);
                        fd = new ViewDeviceActions.FinishDesc(FinishResult.OK, UserHelpContext.NoContext);
                        break;
                    case DownloadFromDeviceResult.Error:
                    case DownloadFromDeviceResult.Error_UnauthorizedAccessException:
                        pv.Progress.OnMessage(CommonWording.UI_HE_OPERATION_FAILED, MessageType.Warning, UserHelpContext.ERROR_DOWNLOAD);
                        fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.ERROR_DOWNLOAD);
                        break;
                    case DownloadFromDeviceResult.Error_NoSpaceOnTarget:
                        pv.Progress.OnMessage(CommonWording.UI_HE_SAVE_FAILED, MessageType.Error, UserHelpContext.ERROR_DOWNLOAD);
                        fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.ERROR_DOWNLOAD);
                        break;
                    case DownloadFromDeviceResult.Error_TargetNotReady:
                        pv.Progress.OnMessage(CommonWording.UI_HE_SAVE_FAILED, MessageType.Error, UserHelpContext.ERROR_DOWNLOAD);
                        fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.ERROR_DOWNLOAD);
                        break;
                    case DownloadFromDeviceResult.Error_UserCanceled:
                        pv.Progress.OnMessage(CommonWording.HSUPD_DOWNLOADING_FILE_CANCELLED, MessageType.Warning, UserHelpContext.ERROR_DOWNLOAD_CANCEL);
                        fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.ERROR_DOWNLOAD_CANCEL);
                        break;
                }

                // Same counter stripping as in UpdateContentFromHandsetInOperation, so the status
                // shows the bare text of the most important message.
                ProgressMessageContainer importantPMC = pv.GetMostImportantMessage();
                string originalMessage = importantPMC.Message;
                string finalMessage = CommonWording.UI_HE_FILE_N_OF_M;
                finalMessage = finalMessage.Replace("{0}", "[0-9]*");
                finalMessage = finalMessage.Replace("{1}", "[0-9]*");

                originalMessage = Regex.Replace(importantPMC.Message, finalMessage, "", RegexOptions.IgnoreCase);

                pv.SetStatus(originalMessage.Trim(), importantPMC.MessageType, importantPMC.UHC);
                return fd;
            });

            ObleniaForm obleniaForm = FindForm() as ObleniaForm;
            if (obleniaForm != null)
            {
                obleniaForm.HandleProgressCloseReason(uhc);
            }
        }

        /// <summary>
        /// Returns proposedFullName if no file exists there; otherwise it appends (1), (2) and so
        /// on before the extension until an unused name is found. Each candidate is built from the
        /// original name, so counters do not pile up: with C:\dl\song.mid and C:\dl\song(1).mid
        /// both present, the result is C:\dl\song(2).mid.
        /// </summary>
        private string EnsureUniqueFileName(string proposedFullName)
        {
            int i = 0;
            string m = proposedFullName;

            while (File.Exists(m))
            {
                i = i + 1;
                m = Path.GetDirectoryName(proposedFullName) + Path.DirectorySeparatorChar +
                    Path.GetFileNameWithoutExtension(proposedFullName) + "("+i+")" +
                    Path.GetExtension(proposedFullName);
            }

            return m;
        }

        /// <summary>
        /// Builds a copy name with a space before the counter: C:\a\tone.mid with 2 becomes
        /// C:\a\tone (2).mid. FileInfo.FullName is absolute, so a relative fn comes back rooted at
        /// the current directory.
        /// </summary>
        private string ComposeFileName(string fn, int copyCounter)
        {
            FileInfo fi = new FileInfo(fn);
            string ext = fi.Extension;
            string core = fi.FullName.Substring(0, fi.FullName.Length - ext.Length);
            string newFilename = string.Format("{0} ({1}){2}", core, copyCounter, ext);

            return newFilename;
        }

        /// <summary>
        /// Download entry point: downloads the selected entries of the folder shown by the selected
        /// tree node, once ValidateViewFolderSelectedFiles has confirmed there is at least one. The
        /// parameter named _device hides the field of the same name, and the parameter is the one
        /// used.
        /// </summary>
        internal void DownloadSelectedResourcesFromDevice(Device _device)
        {
            ViewFolder vf = _tv.SelectedNode == null ? null : _tv.SelectedNode.Tag as ViewFolder;
            bool b = ValidateViewFolderSelectedFiles(vf);
            if (b == false)
            {
                return;
            }

            DownloadFromDevice(_device, vf.Path, vf.SelectedEntries);
        }

        /// <summary>
        /// Decides the handset folder for each local file. With a folder node selected, every file
        /// goes to that folder's Path. Otherwise bitmaps go to screen savers or clip pictures,
        /// folders are skipped and all other files go to ringtones. Returns null when the question
        /// is closed with anything but Yes or No, which stops the whole upload. Keys are new
        /// FileInfo objects, which compare by reference, so a repeated file name yields two
        /// entries.
        /// </summary>
        private Dictionary<FileInfo, string> GetFilenameToTargetFolderMap(ViewFolder viewFolder, string[] filenames)
        {
            Dictionary<FileInfo, string> filenameToTargetFolderMap = new Dictionary<FileInfo, string>();

            // The query form is shown at most once per call, and its answer applies to every later
            // bitmap in the same call.
            bool answeredForTargetFolder = false;
            string mediaFolder = string.Empty;

            foreach (string filename in filenames)
            {
                if (viewFolder == null)
                {
                    if (FileConvert.TypeDetector.IsBitmap(filename))
                    {
                        if (!answeredForTargetFolder)
                        {
                            FileUploadQueryForm fuqf = new FileUploadQueryForm();
                            switch (fuqf.ShowDialog(FindForm()))
                            {
                                case DialogResult.Yes:
                                    mediaFolder = FolderPath.ScreenSavers;
                                    break;
                                case DialogResult.No:
                                    mediaFolder = FolderPath.ClipPictures;
                                    break;
                                default:
                                    return null;
                            }
                            answeredForTargetFolder = true;
                        }

                        filenameToTargetFolderMap.Add(new FileInfo(filename), mediaFolder);
                    }
                    else if(!FileConvert.TypeDetector.IsFolder(filename))// Skip folders.
                    {
                        // Any non-bitmap that is not a folder is sent to ringtones, whatever its
                        // actual type.
                        filenameToTargetFolderMap.Add(new FileInfo(filename), FolderPath.Ringtones);
                    }
                }
                else
                {
                    filenameToTargetFolderMap.Add(new FileInfo(filename), viewFolder.Path);
                }
            }

            return filenameToTargetFolderMap;
        }

        /// <summary>
        /// Builds the open-file filter from the device's multimedia capabilities: narrowed to image
        /// types for image folders and to audio types for audio folders, with every supported type
        /// for other content or a non-folder node. The dialog allows several files, and a confirmed
        /// selection goes on to the string-array overload.
        /// </summary>
        internal void InitializeUploadToDevice(Device device)
        {
            if (_tv.SelectedNode.Tag != null && _tv.SelectedNode.Tag is ViewFolder)
            {
                ViewFolderContent contentType = ((ViewFolder)_tv.SelectedNode.Tag).Content;
                switch (contentType)
                {
                    case ViewFolderContent.Images:
                        {
                            // The bitwise AND keeps only the image formats the device reports, so
                            // a device without GIF support gets no GIF filter.
                            _openFileDialog.Filter = FileConvert.GetOpenFileDialogFilter(
                                device.Caps.MultimediaType & (MultimediaType.Bitmap |
                                    MultimediaType.Gif | MultimediaType.Jpeg), false);
                        }
                        break;
                    case ViewFolderContent.Audio:
                        {
                            _openFileDialog.Filter = FileConvert.GetOpenFileDialogFilter(
                                device.Caps.MultimediaType & (MultimediaType.PhillipsMidi | MultimediaType.Midi | MultimediaType.G722),
                                false);
                        }
                        break;                        
                    default:
                        _openFileDialog.Filter = FileConvert.GetOpenFileDialogFilter(device.Caps.MultimediaType);
                        break;
                }
            }
            else
            {
                _openFileDialog.Filter = FileConvert.GetOpenFileDialogFilter(device.Caps.MultimediaType);
            }

            // Shown modal to this control; any result but OK returns without uploading.
            DialogResult dlgResult = this._openFileDialog.ShowDialog(this);
            if (dlgResult != DialogResult.OK)
            {
                return;
            }

            string[] filenames = this._openFileDialog.FileNames;

            InitializeUploadToDevice(device, filenames);

        }
        /// <summary>
        /// Uploads the given files to the device without showing the file dialog.
        /// </summary>
        /// <param name="files">full names of file to upload, one to many</param>
        internal void InitializeUploadToDevice(Device device, string[] files)
        {
                // A null array does nothing; an empty array goes on and ends in
                // UploadFilesToDevice once the folder map comes back empty.
                if (files != null)
                {
                    UploadFilesToDevice(device, files);
                }
        }

        /// <summary>
        /// Uploads local files to the folders chosen by GetFilenameToTargetFolderMap from the
        /// tree's selected node. Inside one device action each file is converted by
        /// FileTransferManager, given a name the device accepts, checked for a name clash and
        /// written with PutFile. Failures are reported per file and the loop goes on. Afterwards
        /// the views are refreshed and the outcome becomes one FinishDesc; failure outranks cancel,
        /// and cancel outranks success.
        /// </summary>
        private void UploadFilesToDevice(Device device, string[] filenames)
        {
            // Set before the null check, so even a call with nothing to send marks the task as
            // Upload.
            CurrentTask = CurrentViewExplorerTask.Upload;

            if (filenames == null)
            {
                return;
            }

            ViewFolder viewFolder = _tv.SelectedNode == null ? null : _tv.SelectedNode.Tag as ViewFolder;
            Dictionary<FileInfo, string> filenameToTargetFolderMap = GetFilenameToTargetFolderMap(viewFolder, filenames);

            if (filenameToTargetFolderMap == null || filenameToTargetFolderMap.Count == 0)
            {
                return;
            }

            UserHelpContext uhc = ViewDeviceActions.DeviceAction(FindForm(), _device,
              CommonWording.UI_HE_UPLOAD_FILES, delegate(Handset h, IProgressView pv)
              {
                  bool hasAFailure = false;
                  int operationTotal = filenameToTargetFolderMap.Keys.Count;
                  int operationCurrent = 1;
                  // Uploads fill 0-80% of the bar and the closing refresh fills the rest. Each
                  // file gets an equal share: with 4 files the factor is 20, so the third file,
                  // half sent, reports 2 * 20 + 0.5 * 20 = 50%. Unlike downloads, file sizes play
                  // no part.
                  float operationToPercentFactor = operationTotal > 0 ? 80f / operationTotal : 0;
                  bool userCanceled = false;

                  foreach (FileInfo fi in filenameToTargetFolderMap.Keys)
                  {
                      // Checked between files; breaking here leaves userCanceled false, but the
                      // final branch also reads CancelByUser.
                      if (ViewDeviceActions.CancelByUser == true)
                      {
                          break;
                      }

                      string exceptionMessage = string.Empty;
                      string UI_HE_FILE_N_OF_M_string = string.Format(CommonWording.UI_HE_FILE_N_OF_M, operationCurrent, operationTotal);
                      bool failToFetchContents = false;
                      Exception capturedException = null;
                      string fileTargetName = null;
                      string fileTargetPath = null;
                      ContentResult contentResult = null;

                      // The progress line carries the N-of-M counter prefix and the local file
                      // name.
                      pv.Progress.OnMessage(string.Format(UI_HE_FILE_N_OF_M_string + " "
                          + CommonWording.FUM_FILEINFO, fi.Name), MessageType.Information, UserHelpContext.NoContext);
                      try
                      {
                          string mime;
                          // Produces the bytes to send and their MIME type for the target folder
                          // and the device capabilities. Its ContentResult can report a user
                          // cancel or carry an exception, which is rethrown below so the
                          // FileTransferException handler receives it.
                          contentResult = FileTransferManager.GenerateFileContent(fi,
                              filenameToTargetFolderMap[fi], out mime, this._device.Caps);

                          // A cancel here leaves the whole loop at once, skipping the per-file
                          // failure and success messages.
                          if (contentResult.Result == ContentFetchResult.UserCancel ||
                              ViewDeviceActions.CancelByUser == true)
                          {
                              userCanceled = true;
                              break;
                          }
                          else if (contentResult.ExceptionOccured)
                          {
                              throw contentResult.ExceptionObject;
                          }

                          // Devices whose product name starts with SL910 use the extension-based
                          // naming convention; all others take the extension from the MIME type.
                          NamingConvention fileTargetNamingConvention = NamingConvention.MIME;
                          if (device.ProductName.StartsWith("SL910"))
                          {
                              fileTargetNamingConvention = NamingConvention.Extension;
                          }

                          fileTargetName = FileConvert.FixFileExtension(
                              fi.Name, mime, fileTargetNamingConvention);

                          fileTargetPath = Path.Combine(filenameToTargetFolderMap[fi], fileTargetName);

                          // Culture-aware, case-sensitive comparison: any change, even in letter
                          // case, tells the user the name under which the file is stored.
                          if (string.Compare(fileTargetName, fi.Name) != 0)
                          {
                              pv.Progress.OnMessage(string.Format(UI_HE_FILE_N_OF_M_string + " " +
                              CommonWording.FUM_FILE_UPLOAD_AS_FILE, fi.Name, fileTargetName),
                              MessageType.Information, UserHelpContext.TryOneOf_1303_1804);
                          }
                      }
                      catch (FileTransferException ftEx)
                      {
                          capturedException = ftEx;
                          failToFetchContents = true;
                      }

                      // The name-clash check runs before writing; for isBorneo devices it is
                      // skipped, so an existing file of that name goes on to PutFile.
                      if (!failToFetchContents)
                      {
                          if (isBorneo == false)  //@Borneo supports overwrite when exsit
                          {
                              if (h.FileSystem.ExistsFile(fileTargetPath))
                              {
                                  // exceptionMessage is filled and the error is posted here, so
                                  // the failure block below neither posts it again nor adds the
                                  // generic message.
                                  exceptionMessage = string.Format(UI_HE_FILE_N_OF_M_string + 
                                      " " + CommonWording.FUM_FILE_ALREADY_EXISTS);
                                  pv.Progress.OnMessage(string.Format(UI_HE_FILE_N_OF_M_string + 
                                      " " + CommonWording.FUM_FILE_ALREADY_EXISTS +" "), 
                                      MessageType.Error, UserHelpContext.ERROR_COPY_FIND);
                                  failToFetchContents = true;
                              }
                          }
                      }

                      if (!failToFetchContents)
                      {
                          try
                          {
                              float percentRecent = 0;
                              h.FileSystem.PutFile(fileTargetPath, contentResult.ContentBytes,
                                  delegate(int currentCount, int expectedTotal, byte[] data, object param)
                                  {
                                      // percentComplete is this file's share so far; adding the
                                      // full shares of the files before it gives the overall
                                      // position, which is then clamped at 80.
                                      float percentComplete = ((float)currentCount) / expectedTotal * operationToPercentFactor;
                                      float percentTotal = (operationCurrent - 1) * operationToPercentFactor + percentComplete;
                                      if (Math.Abs(percentRecent - percentTotal) > 1)  // report only changes above 1% (target range is 0-100)
                                      {
                                          pv.Progress.OnProgress(percentTotal <= 80 ? percentTotal : 80); // within protocol total and current count may vary a bit, the upload part of the progress bar ends at 80%
                                          percentRecent = percentTotal;
                                      }
                                  },
                                  null);
                          }
                          catch (ObexException obexEx)
                          {
                              capturedException = obexEx;
                              failToFetchContents = true;
                          }
                      }

                      // Builds one error message per failed file. tmp holds the counter prefix
                      // only when no message exists yet, so a prefix already in exceptionMessage
                      // is not doubled. A FileTransferException uses its help context and matching
                      // hint text; ObexException.DatabaseFull reports lack of space;
                      // ObexException.NotFound reports the already-exists text; any other failure
                      // with no message yet gets the generic upload-failed text.
                      if (failToFetchContents)
                      {
                          string tmp = string.IsNullOrEmpty(exceptionMessage) ? UI_HE_FILE_N_OF_M_string : "";

                          UserHelpContext uhcInternally = UserHelpContext.NoContext;
                          bool noTreatment = false;
                          {
                              if (capturedException != null && capturedException is FileTransferException)
                              {
                                  uhcInternally = ((FileTransferException)capturedException).HelpContext;
                                  UserHint hint = UserHints.GetHint(uhcInternally);
                                  exceptionMessage += hint.Message;
                                  noTreatment = true;
                              }
                              else if (capturedException != null && capturedException is ObexException && capturedException == ObexException.DatabaseFull)
                              {
                                  exceptionMessage += tmp + " " + CommonWording.TRANSPORT_CLIENT_SPACE;
                                  uhcInternally = UserHelpContext.ERROR_COPY_SPACE;
                                  noTreatment = true;
                              }
                              else if (capturedException != null && capturedException is ObexException && capturedException == ObexException.NotFound)
                              {
                                  exceptionMessage = string.Format(UI_HE_FILE_N_OF_M_string + " " + CommonWording.FUM_FILE_ALREADY_EXISTS);
                                  uhcInternally = UserHelpContext.ERROR_COPY_FIND;
                                  noTreatment = true;
                              }
                              else if (string.IsNullOrEmpty(exceptionMessage))
                              {
                                  exceptionMessage += string.Format(tmp + " " + CommonWording.FUM_FILE_UPLOAD_FAILED, fi.Name);
                                  noTreatment = true;
                              }
                          }
                          if (noTreatment)
                          {
                              pv.Progress.OnMessage(exceptionMessage, MessageType.Error, uhcInternally);
                          }
                          // A single failed file marks the whole run as failed, even if the others
                          // succeed.
                          hasAFailure = true;
                      }
                      else
                      {
                          pv.Progress.OnMessage(string.Format(UI_HE_FILE_N_OF_M_string + " " + 
                              CommonWording.FUM_FILE_UPLOAD_SUCCESS, fileTargetName), 
                              MessageType.OK, UserHelpContext.NoContext);
                      }
                      // Advanced for failed files too, so the counter text and the progress share
                      // stay in step with the loop position.
                      operationCurrent++;
                  }

                  // Refreshes the views with live data so uploaded files appear; an exception here
                  // counts as an upload failure.
                  try
                  {
                      pv.Progress.OnProgress(80);
                      UpdateContentFromHandsetInOperation(h, pv, true);
                      pv.Progress.OnProgress(100);
                  }
                  catch (Exception)
                  {
                      hasAFailure = true;
                  }

                  // An upload that both failed and was canceled is reported as failed.
                  ViewDeviceActions.FinishDesc fd = null;
                  if (hasAFailure)
                  {
                      pv.Progress.OnMessage(CommonWording.UI_HE_FILE_OPERATION_FAILED, MessageType.Warning, UserHelpContext.NoContext);
                      fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.NoContext);
                  }
                  else if(userCanceled || ViewDeviceActions.CancelByUser == true)
                  {
                      pv.Progress.OnMessage(CommonWording.FUM_CANCELED, MessageType.Warning, UserHelpContext.ERROR_COPY_CANCEL);
                      fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.ERROR_COPY_CANCEL);
                  }
                  else
                  {
                      pv.Progress.OnMessage(CommonWording.UI_HE_OPERATION_SUCCESS, MessageType.OK, UserHelpContext.NoContext);
                      fd = new ViewDeviceActions.FinishDesc(FinishResult.OK, UserHelpContext.NoContext);
                  }

                  ProgressMessageContainer importantPMC = pv.GetMostImportantMessage();
                  string originalMessage = importantPMC.Message;
                  string finalMessage = CommonWording.UI_HE_FILE_N_OF_M;
                  finalMessage = finalMessage.Replace("{0}", "[0-9]*");
                  finalMessage = finalMessage.Replace("{1}", "[0-9]*");

                  originalMessage = Regex.Replace(importantPMC.Message, finalMessage, "", RegexOptions.IgnoreCase);

                  pv.SetStatus(originalMessage.Trim(), importantPMC.MessageType, importantPMC.UHC);
                  return fd;
              });

            ObleniaForm obleniaForm = FindForm() as ObleniaForm;
            if (obleniaForm != null)
            {
                obleniaForm.HandleProgressCloseReason(uhc);
            }
        }

        /// <summary>
        /// Takes file paths from a FileDrop clipboard entry, as placed there when files are copied
        /// in Windows Explorer, and uploads them to the selected folder; if there are no such
        /// paths, the user gets a warning and nothing is sent.
        /// </summary>
        public void PasteFilesToDevice(Device device)
        {
            string[] ourFileDrops = Clipboard.GetData(DataFormats.FileDrop) as string[];
            if (ourFileDrops == null || ourFileDrops.Length == 0)
            {
                ObleniaMessageBox.Show(this.FindForm(), CommonWording.UI_HE_CANNOT_FIND_FILES_IN_CLIPBOARD,
                    CommonWording.UI_HE_TITLE, ObleniaMessageBox.Buttons.OK, MessageBoxIcon.Warning);
                return;
            }

            UploadFilesToDevice(device, ourFileDrops);
        }

        /// <summary>
        /// Drag-and-drop uploads take the same path as uploads from the open dialog and the
        /// clipboard.
        /// </summary>
        private void DragDropFilesToDevice(Device device, ViewFolder targetFolder, string[] filenames)
        {
            UploadFilesToDevice(device, filenames);
        }

        /// <summary>
        /// The drop lands in the folder of the selected node, which _tv_DragOver keeps equal to the
        /// node under the cursor. A drop with no file paths, or onto a node without a ViewFolder,
        /// does nothing.
        /// </summary>
        private void _tv_DragDrop(object sender, DragEventArgs e)
        {
            ViewFolder vf = _tv.SelectedNode == null ? null : _tv.SelectedNode.Tag as ViewFolder;
            string[] filenames = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (filenames == null || filenames.Length == 0 || vf == null)
            {
                return;
            }

            DragDropFilesToDevice(_device, vf, filenames);
        }

        /// <summary>
        /// Every drag starts with no effect; DragOver then allows it only over folder nodes.
        /// </summary>
        private void _tv_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Converts screen coordinates to tree coordinates, selects the hovered node so the user
        /// sees the target and DragDrop can read it, and allows the drop only when that node's Tag
        /// is a ViewFolder. Selecting also raises AfterSelect, so the right panel changes while
        /// dragging.
        /// </summary>
        private void _tv_DragOver(object sender, DragEventArgs e)
        {
            Point p = _tv.PointToClient(new Point(e.X, e.Y));
            TreeViewHitTestInfo hti = _tv.HitTest(p);
            TreeNode node = hti.Node;
            if (node != null)
            {
                _tv.SelectedNode = node;
                e.Effect = node.Tag is ViewFolder ? DragDropEffects.All : DragDropEffects.None;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Delete entry point: checks that the selected folder has selected entries, then deletes
        /// them from that folder's path.
        /// </summary>
        internal void DeleteSelectedResourcesFromDevice(Device device)
        {
            ViewFolder vf = _tv.SelectedNode == null ? null : _tv.SelectedNode.Tag as ViewFolder;
            bool b = ValidateViewFolderSelectedFiles(vf);
            if (b == false)
            {
                return;
            }

            DeleteFromDevice(_device, vf.Path, vf.SelectedEntries);
        }

        /// <summary>
        /// Asks the user to confirm; a single entry is named, several are given as a count. Only an
        /// explicit No refuses, and a null list returns false without asking.
        /// </summary>
        private bool GetUserPermissionToDelete(List<Entry> files)
        {
            if (files == null)
            {
                return false;
            }

            if (files.Count <= 1)
            {
                DialogResult dlgRes = ObleniaMessageBox.Show(this.FindForm(), string.Format(CommonWording.UI_HE_CONFIRM_FILE_DELETE_SURE,
                    files[0].Name), CommonWording.UI_HE_CONFIRM_FILE_DELETE,
                    ObleniaMessageBox.Buttons.YesNo, MessageBoxIcon.Exclamation);
                if (dlgRes == DialogResult.No)
                {
                    return false;
                }
            }
            else
            {
                DialogResult dlgRes =
                    ObleniaMessageBox.Show(this.FindForm(), string.Format(
                    CommonWording.UI_HE_CONFIRM_FILE_DELETE_MULTI_SURE, files.Count),
                    CommonWording.UI_HE_CONFIRM_FILE_DELETE_MULTI,
                    ObleniaMessageBox.Buttons.YesNo, MessageBoxIcon.Exclamation);
                if (dlgRes == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes the entries one by one inside a device action once the user has confirmed.
        /// Read-only entries are reported as failures without a device call, and any exception from
        /// DelFile is caught and reported, so one failure does not stop the rest. Afterwards the
        /// views are refreshed and the outcome chosen: cancel first, success only if every entry
        /// was deleted, and otherwise a warning that nothing or not everything could be removed.
        /// </summary>
        private void DeleteFromDevice(Device d, string path, List<Entry> resources)
        {
            // Set first, so the refresh at the end of the action leaves CancelByUser untouched for
            // the final check.
            CurrentTask = CurrentViewExplorerTask.Delete;

            if (resources == null)
            {
                return;
            }
            if (GetUserPermissionToDelete(resources) == false)
            {
                return;
            }

            // Captured by the action delegate and set when the loop stops on cancel.
            bool canceled = false;

            UserHelpContext uhc = ViewDeviceActions.DeviceAction(FindForm(), d, CommonWording.UI_HE_DELETE_FILES, delegate(Handset h, IProgressView pv)
            {
                // Stays true only while every entry so far was deleted; each failure clears it,
                // and true at the end means full success.
                bool atLeastOneMessageNotOK = true;

                int totalCount = resources.Count;
                int currentCount = 1;
                // Deleting fills 0-80% evenly by count: with 4 entries each one advances 20
                // points, reaching 80 after the last; the refresh then takes the bar to 100.
                float message2ProgressFactor = 80f / totalCount;
                foreach (Entry _entry in resources)
                {
                    if (ViewDeviceActions.CancelByUser == true)
                    {
                        canceled = true;
                        break;
                    }

                    string operationCurrCount = string.Format(CommonWording.UI_HE_FILE_N_OF_M, currentCount, totalCount);
                    pv.Progress.OnMessage(operationCurrCount +" "+ string.Format(CommonWording.UI_HE_DELETING_FILE_NAME, _entry.Name),
                        MessageType.Information, UserHelpContext.NoContext);
                    if (_entry.IsReadOnly)
                    {
                        pv.Progress.OnMessage(operationCurrCount + " " + CommonWording.UI_HE_FILE_DELETE_FAILED, MessageType.Error, UserHelpContext.ERROR_DELETE);
                        atLeastOneMessageNotOK = false;
                    }
                    else
                    {
                        // Handset path joined with '/', as in downloads.
                        string filepath = path + "/" + _entry.Name;
                        try
                        {
                            h.FileSystem.DelFile(filepath);
                            pv.Progress.OnMessage(operationCurrCount+" "+ string.Format(CommonWording.UI_HE_DELETE_SUCCESS_FILE, _entry.Name), MessageType.OK, UserHelpContext.NoContext);
                        }
                        catch
                        {
                            pv.Progress.OnMessage(operationCurrCount + " " + CommonWording.UI_HE_FILE_DELETE_FAILED, MessageType.Error, UserHelpContext.ERROR_DELETE);
                            atLeastOneMessageNotOK = false;
                        }
                    }

                    pv.Progress.OnProgress(currentCount * message2ProgressFactor);
                    currentCount++;

                }

                pv.Progress.OnProgress(80F);
                UpdateContentFromHandsetInOperation(h, pv, true);
                pv.Progress.OnProgress(100F);

                ViewDeviceActions.FinishDesc fd = null;

                if (canceled || ViewDeviceActions.CancelByUser == true)
                {
                    pv.Progress.OnMessage(CommonWording.UI_HE_FILE_DELETE_CANCELLED, MessageType.Warning, UserHelpContext.ERROR_DELETE_CANCEL);
                    fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.ERROR_DELETE_CANCEL);
                }
                else if (atLeastOneMessageNotOK)
                {
                    pv.Progress.OnMessage(CommonWording.UI_HE_OPERATION_SUCCESS, MessageType.OK, UserHelpContext.NoContext);
                    fd = new ViewDeviceActions.FinishDesc(FinishResult.OK, UserHelpContext.NoContext);

                }
                else
                {
                    pv.Progress.OnMessage(CommonWording.UI_HE_NO_SELECTED_FILES_OR_SELECTED_FILES_CANNOT_BE_REMOVED, MessageType.Warning, UserHelpContext.NoContext);
                    pv.Progress.OnMessage(CommonWording.UI_HE_OPERATION_FAILED, MessageType.Warning, UserHelpContext.NoContext);
                    fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.NoContext);
                }

                ProgressMessageContainer importantPMC = pv.GetMostImportantMessage();
                string originalMessage = importantPMC.Message;
                string finalMessage = CommonWording.UI_HE_FILE_N_OF_M;
                finalMessage = finalMessage.Replace("{0}", "[0-9]*");
                finalMessage = finalMessage.Replace("{1}", "[0-9]*");

                originalMessage = Regex.Replace(importantPMC.Message, finalMessage, "", RegexOptions.IgnoreCase);

                pv.SetStatus(originalMessage.Trim(), importantPMC.MessageType, importantPMC.UHC);
                return fd;
            });

            ObleniaForm obleniaForm = FindForm() as ObleniaForm;
            if (obleniaForm != null)
            {
                obleniaForm.HandleProgressCloseReason(uhc);
            }
        }

        /// <summary>
        /// Renames the focused entry of the selected folder, not its selection; returns false when
        /// no entry has focus.
        /// </summary>
        private bool RenameSelectedResourcesFromDevice(Device _device, string newName)
        {
            ViewFolder vf = _tv.SelectedNode == null ? null : _tv.SelectedNode.Tag as ViewFolder;
            if (vf.FocusedEntry == null)
            {
                return false;
            }

            return RenameResourceFromDevice(_device, vf.Path, vf.FocusedEntry, newName);
        }

        /// <summary>
        /// Rejects a missing entry, an empty name or a read-only entry before any device work. The
        /// action keeps the old extension and normalizes it with FixFileExtension. It checks that
        /// the source exists and the target does not, then moves the file and refreshes the views.
        /// The value returned is the flag recorded inside the action.
        /// </summary>
        private bool RenameResourceFromDevice(Device d, string path, Entry entry, string newName)
        {
            bool isRenamingSuccessfull = true;

            if (entry == null || string.IsNullOrEmpty(newName) || entry.IsReadOnly)
            {
                return false;
            }

            UserHelpContext uhc = ViewDeviceActions.DeviceAction(FindForm(), d, CommonWording.UI_HE_RENAME_FILE, delegate(Handset h, IProgressView pv)
            {
                pv.Progress.OnProgress(25F);
                ViewDeviceActions.FinishDesc fd = null;

                // newName comes without an extension and the original one is appended: renaming
                // tone.mid to bell gives bell.mid. The last dot-separated part of the result, here
                // mid, is what FixFileExtension receives as its type argument; with no extension
                // at all, the whole name is passed.
                string ext = Path.GetExtension(entry.Name);
                string newNameFull = newName + ext;
                string concatFilePath = "";
                string[] newNameArray = newNameFull.Split(new char[] { '.' });
                if (newNameArray.Length > 0)
                {
                    concatFilePath = newNameArray[newNameArray.Length - 1];
                }

                NamingConvention fileTargetNamingConvention = NamingConvention.MIME;

                if (d.ProductName.StartsWith("SL910"))
                {
                    fileTargetNamingConvention = NamingConvention.Extension; 
                }
                newNameFull = FileConvert.FixFileExtension(newNameFull, concatFilePath, fileTargetNamingConvention);

                string dest = Path.Combine(path, newNameFull);
                string source = Path.Combine(path, entry.Name);

                // Rename handles a single file, so the counter is always 1 of 1; this keeps the
                // messages in the format that the counter stripping expects.
                string operationCurrCount = string.Format(CommonWording.UI_HE_FILE_N_OF_M, 1, 1);
                pv.Progress.OnMessage(operationCurrCount + " " + string.Format(CommonWording.UI_HE_RENAMING_FILE_FROM_TO, entry.Name, newNameFull),
                    MessageType.Information, UserHelpContext.NoContext);
                pv.Progress.OnProgress(35F);

                // Both checks ask the handset, so a file removed or added since the last refresh
                // is caught here.
                if (h.FileSystem.ExistsFile(source) == false)
                {
                    pv.Progress.OnMessage(operationCurrCount + " " + CommonWording.FUM_NO_FILE, MessageType.Error, UserHelpContext.TryOneOf_2411_2204);
                    fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.TryOneOf_2411_2204);
                }

                else if (h.FileSystem.ExistsFile(dest))
                {
                    pv.Progress.OnMessage(operationCurrCount + " " + CommonWording.FUM_FILE_ALREADY_EXISTS, MessageType.Error, UserHelpContext.TryOneOf_1732_2204);
                    fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.TryOneOf_1732_2204);
                }
                else
                {
                    try
                    {
                        // Any exception from the move is caught and turned into a failed result.
                        h.FileSystem.MovFile(source, dest);
                        pv.Progress.OnMessage(operationCurrCount + " " + string.Format(CommonWording.UI_HE_NAME_RENAME_SUCCESS, newNameFull), MessageType.OK, UserHelpContext.NoContext);
                    }
                    catch
                    {
                        pv.Progress.OnMessage(operationCurrCount + " " + string.Format(CommonWording.UI_HE_NAME_RENAME_FAILED, entry.Name), MessageType.Error, UserHelpContext.NoContext);
                        fd = new ViewDeviceActions.FinishDesc(FinishResult.Error, UserHelpContext.NoContext);
                    }
                }

                pv.Progress.OnProgress(75F);
                UpdateContentFromHandsetInOperation(h, pv, true);
                pv.Progress.OnProgress(90F);

                // fd stays null only when the move succeeded; in that case the returned FinishDesc
                // falls back to OK.
                if (fd == null)
                {
                    pv.Progress.OnMessage(CommonWording.UI_HE_OPERATION_SUCCESS, MessageType.OK, UserHelpContext.NoContext);
                    isRenamingSuccessfull = true;
                }
                else
                {
                    pv.Progress.OnMessage(CommonWording.UI_HE_OPERATION_FAILED, MessageType.Warning, UserHelpContext.NoContext);
                    isRenamingSuccessfull = false;

                }

                pv.Progress.OnProgress(100);

                ProgressMessageContainer importantPMC = pv.GetMostImportantMessage();
                string originalMessage = importantPMC.Message;
                string finalMessage = CommonWording.UI_HE_FILE_N_OF_M;
                finalMessage = finalMessage.Replace("{0}", "[0-9]*");
                finalMessage = finalMessage.Replace("{1}", "[0-9]*");

                originalMessage = Regex.Replace(importantPMC.Message, finalMessage, "", RegexOptions.IgnoreCase);

                pv.SetStatus(originalMessage.Trim(), importantPMC.MessageType, importantPMC.UHC);
                return fd ?? new ViewDeviceActions.FinishDesc(FinishResult.OK, UserHelpContext.NoContext);
            });

            ObleniaForm obleniaForm = FindForm() as ObleniaForm;
            if (obleniaForm != null)
            {
                obleniaForm.HandleProgressCloseReason(uhc);
            }

            return isRenamingSuccessfull;
        }

        /// <summary>
        /// Shared precondition for download and delete: a folder view must be selected and have at
        /// least one selected entry; otherwise the user is told and the caller returns.
        /// </summary>
        private bool ValidateViewFolderSelectedFiles(ViewFolder viewFolder)
        {
            if (viewFolder == null || viewFolder.SelectedEntries == null || viewFolder.SelectedEntries.Count <= 0)
            {
                ObleniaMessageBox.Show(CommonWording.UI_HE_NO_FILES_SELECTED);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The operation in progress; the cancel handler in UpdateContentFromHandsetInOperation
        /// acts only while this is RefreshContent.
        /// </summary>
        public enum CurrentViewExplorerTask
        {
            Unknown,
            RefreshContent,
            Upload,
            Download,
            Rename,
            Delete,
        }

        /// <summary>
        /// Outcome of a download run; the loop and the catch blocks set it, and it is mapped to the
        /// final message.
        /// </summary>
        private enum DownloadFromDeviceResult
        {
            AllOK, Error, Error_UserCanceled, Error_UnauthorizedAccessException, Error_NoSpaceOnTarget, Error_TargetNotReady
        }

        private delegate void FuncHandler();
        private delegate void NodeHandler(TreeNode tn);
        /// <summary>
        /// Visits nodes depth first: each node, then its subtree, then its next sibling. After
        /// every collection, including the empty child lists of leaves, onProcessingEnd runs if
        /// CancelByUser is set, so the handler can run many times in one walk unless it clears the
        /// flag. A cancel does not stop the walk; every node is still visited.
        /// </summary>
        private static void ForeachNode(TreeNodeCollection nodes, NodeHandler FuncToRunOnNode, FuncHandler onProcessingEnd)
        {
            foreach (TreeNode tn in nodes)
            {
                FuncToRunOnNode(tn);

                ForeachNode(tn.Nodes, FuncToRunOnNode, onProcessingEnd);
            }

            if (ViewDeviceActions.CancelByUser == true)
            {
                onProcessingEnd();
            }
        }

        /// <summary>
        /// Swaps the right panel to the selected node's Tag when that Tag is a control: a
        /// ViewFolder for folders, the ViewStats for the device root. The panel is cleared first,
        /// so a node without a control tag leaves it empty.
        /// </summary>
        private void _tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            _container.Panel2.Controls.Clear();

            TreeNode tn = _tv.SelectedNode;
            if (tn == null)
            {
                return;
            }
            Control c = tn.Tag as Control;
            if (c == null)
            {
                return;
            }

            c.Dock = DockStyle.Fill;
            _container.Panel2.Controls.Add(c);
        }

        /// <summary>
        /// The context-menu Refresh rebuilds the tree with live data, as F5 does.
        /// </summary>
        private void _miRefresh_Click(object sender, EventArgs e)
        {
            Update(_device, true);
        }

        /// <summary>
        /// Carries one message for one folder: Key is compared with ViewFolder.Path, and Text is
        /// shown in that folder.
        /// </summary>
        private class CustomMessage
        {
            public readonly string Key;
            public readonly string Text;

            public CustomMessage(string k, string t)
            {
                Key = k;
                Text = t;
            }

            /// <summary>
            /// Applies the message only when both arguments are present and the paths are equal by
            /// ordinal string comparison; the return value tells Update to select that folder's
            /// node.
            /// </summary>
            public static bool Update(CustomMessage cm, ViewFolder folder)
            {
                if (cm == null || folder == null)
                {
                    return false;
                }
                
                if (folder.Path != cm.Key)
                {
                    return false;
                }

                folder.SetCustomMessage(cm.Text);

                return true;
            }
        }

        /// <summary>
        /// Shared key handler for the tree and every ViewFolder: Ctrl+A selects all files, F2
        /// renames, F5 or Ctrl+R rebuilds, Delete removes the selection and Ctrl+V pastes from the
        /// clipboard. File actions require the selected node to hold a visible ViewFolder. Keys
        /// outside this list are passed on by clearing Handled.
        /// </summary>
        private void ProcessKeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            e.Handled = true;
            ViewFolder vf = _tv.SelectedNode == null ? null : _tv.SelectedNode.Tag as ViewFolder;
            switch (key)
            {
                case Keys.A:
                    {
                        if (e.Control == true && vf != null && vf.Visible)
                        {
                            // Select and Focus move input to the folder view before all its
                            // entries are selected.
                            vf.Select();
                            vf.Focus();
                            vf.SelectAllFiles();
                        }
                        break;
                    }
                case Keys.F2:
                    {
                        if (vf != null && vf.Visible)
                        {
                            vf.RenameSelectedFile();
                        }
                        break;
                    }
                case Keys.F5:
                    {
                        Update(_device, true);
                        break;
                    }
                case Keys.R:
                    {
                        if (e.Control == true)
                        {
                            Update(_device, true);
                        }
                        break;
                    }
                case Keys.Delete:
                    {
                        if (vf != null && vf.Visible)
                        {
                            DeleteSelectedResourcesFromDevice(_device);
                        }
                        break;
                    }
                case Keys.V:
                    {
                        if (e.Control == true && vf != null && vf.Visible)
                        {
                            PasteFilesToDevice(_device);
                        }
                        break;
                    }
                default:
                    e.Handled = false;
                    break;
            }
        }

        /// <summary>
        /// Designer-created controls; components owns the context menu and the image list and is
        /// disposed with this control.
        /// </summary>
        private IContainer components;
        private SplitContainer _container;
        private TreeViewEx _tv;
        private ContextMenuStrip _contextMenu;
        private MelvinorToolStripMenuItem _miRefresh;
        private ImageList _iconsList;
        private FolderBrowserDialog _dlgFolderBrowser;
        private OpenFileDialog _openFileDialog;

        /// <summary>
        /// Disposes the designer container, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the tree sits in the left panel of a split container, keeps a fixed
        /// width when resizing, accepts drops and carries the Refresh context menu. Placeholder
        /// texts here are replaced at runtime: the menu text in the constructor, the folder dialog
        /// description before each download. The file dialog allows several files and restores the
        /// working directory.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._container = new SplitContainer();
            this._tv = new TreeViewEx();
            this._contextMenu = new ContextMenuStrip(this.components);
            this._miRefresh = new MelvinorToolStripMenuItem();
            this._iconsList = new ImageList(this.components);
            this._dlgFolderBrowser = new FolderBrowserDialog();
            this._openFileDialog = new OpenFileDialog();
            this._container.Panel1.SuspendLayout();
            this._container.SuspendLayout();
            this._contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _container
            // 
            this._container.Dock = DockStyle.Fill;
            this._container.FixedPanel = FixedPanel.Panel1;
            this._container.Location = new Point(0, 0);
            this._container.Name = "_container";
            this._container.Panel1.Controls.Add(this._tv);
            this._container.Panel2.Padding = new Padding(0, 0, 5, 0);
            this._container.Size = new Size(668, 538);
            this._container.SplitterDistance = 207;
            this._container.TabIndex = 0;
            // 
            // _tv
            // 
            this._tv.AllowDrop = true;
            this._tv.BackColor = SystemColors.Window;
            this._tv.ContextMenuStrip = this._contextMenu;
            this._tv.Dock = DockStyle.Fill;
            this._tv.ImageIndex = 0;
            this._tv.ImageList = this._iconsList;
            this._tv.Location = new Point(0, 0);
            this._tv.Name = "_tv";
            this._tv.SelectedImageIndex = 0;
            this._tv.Size = new Size(207, 538);
            this._tv.TabIndex = 0;
            this._tv.DragDrop += new DragEventHandler(this._tv_DragDrop);
            this._tv.AfterSelect += new TreeViewEventHandler(this._tv_AfterSelect);
            this._tv.DragEnter += new DragEventHandler(this._tv_DragEnter);
            this._tv.KeyDown += new KeyEventHandler(this.ProcessKeyDown);
            this._tv.DragOver += new DragEventHandler(this._tv_DragOver);
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new ToolStripItem[] { this._miRefresh });
            this._contextMenu.Name = "_contextMenu";
            this._contextMenu.Size = new Size(138, 28);
            // 
            // _miRefresh
            // 
            this._miRefresh.Image = Resources.HSE_TB_Refresh_default;
            this._miRefresh.ImageActive = Resources.HSE_TB_Refresh_active;
            this._miRefresh.ImageHover = Resources.HSE_TB_Refresh_hover;
            this._miRefresh.ImageScaling = ToolStripItemImageScaling.None;
            this._miRefresh.Name = "_miRefresh";
            this._miRefresh.Size = new Size(137, 24);
            this._miRefresh.Text = "?Refresh";
            this._miRefresh.Click += new EventHandler(this._miRefresh_Click);
            // 
            // _iconsList
            // 
            this._iconsList.ColorDepth = ColorDepth.Depth32Bit;
            this._iconsList.ImageSize = new Size(16, 16);
            this._iconsList.TransparentColor = Color.Transparent;
            // 
            // _dlgFolderBrowser
            // 
            this._dlgFolderBrowser.Description = "?Select Folder where You want me to store files from Handset";
            // 
            // _openFileDialog
            // 
            this._openFileDialog.Multiselect = true;
            this._openFileDialog.RestoreDirectory = true;
            // 
            // ViewExplorer
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this._container);
            this.Name = "ViewExplorer";
            this.Size = new Size(668, 538);
            this._container.Panel1.ResumeLayout(false);
            this._container.ResumeLayout(false);
            this._contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
