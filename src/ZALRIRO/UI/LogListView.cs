/*
 * Shows job messages in one headerless column, each with an icon chosen by using its MessageType
 * name as the image key. ReportDetail appends a line whose Tag holds its help context.
 * UpdateDetail keeps a map from key to line, so a progress line can be rewritten in place. Mouse
 * moves and clicks find the line under the pointer and treat any Tag other than None as a link,
 * which raises NtLinkClicked and opens the hint's help topic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using InternalDB.Interfaces;
using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI
{
    /// <summary>
    /// Log of a job: one line per message with the icon of its kind. A line with a help context is a link: clicking
    /// it reports the context (NtLinkClicked) and opens the help topic of its hint.
    /// </summary>
    public class LogListView : ListView
    {
        public class ClickLinkEventArgs : EventArgs
        {
            public readonly UserHelpContext UserHelpContext;

            public ClickLinkEventArgs(UserHelpContext context)
            {
                UserHelpContext = context;
            }
        }

        #region fields

        private readonly ColumnHeader _column = new ColumnHeader();
        /// <summary>
        /// Holds the lines made by UpdateDetail, under the key the caller gave; Clear empties it.
        /// </summary>
        private readonly Dictionary<object, ListViewItem> _keyed = new Dictionary<object, ListViewItem>();

        #endregion

        public LogListView()
        {
            View = View.Details;
            HeaderStyle = ColumnHeaderStyle.None;
            FullRowSelect = true;
            MultiSelect = false;
            Columns.Add(_column);

            SmallImageList = new ImageList();
            SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            SmallImageList.ImageSize = new Size(16, 16);
            // The image keys are the MessageType names, the same strings ReportDetail and
            // UpdateDetail pass when creating items.
            SmallImageList.Images.Add(MessageType.Info.ToString(), Resources.detail_ico_info);
            SmallImageList.Images.Add(MessageType.Warning.ToString(), Resources.detail_ico_warning);
            SmallImageList.Images.Add(MessageType.Error.ToString(), Resources.detail_ico_error);
            SmallImageList.Images.Add(MessageType.Success.ToString(), Resources.detail_ico_ok);
        }

        /// <summary>
        /// The event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event EventHandler<ClickLinkEventArgs> NtLinkClicked = delegate { };

        #region public interface

        /// <summary>Adds a line; with a context other than None the line is a link to its hint.</summary>
        public void ReportDetail(string message, MessageType type, UserHelpContext context)
        {
            ListViewItem item = new ListViewItem(message, type.ToString());
            item.Tag = context;
            if (context != UserHelpContext.None)
            {
                item.ForeColor = Color.DarkBlue;
                item.Font = new Font(Font, FontStyle.Underline);
            }
            Items.Add(item);
            item.EnsureVisible();
        }

        /// <summary>Replaces the text of the line added for the key, or adds it.</summary>
        public void UpdateDetail(object key, string message, MessageType type)
        {
            ListViewItem item;
            // A line removed from the list by some route other than Clear no longer has a
            // ListView. In that case a new line is added and the key is mapped to it.
            if (_keyed.TryGetValue(key, out item) && item.ListView == this)
            {
                item.Text = message;
                item.ImageKey = type.ToString();
                return;
            }
            item = new ListViewItem(message, type.ToString());
            // Keyed lines get None, so they never act as links for the mouse handlers.
            item.Tag = UserHelpContext.None;
            _keyed[key] = item;
            Items.Add(item);
            item.EnsureVisible();
        }

        /// <summary>Reports the context and shows the help topic of its hint.</summary>
        public void HandleClickHint(UserHelpContext context)
        {
            if (context == UserHelpContext.None)
                return;
            // The event is raised before the hint lookup, so listeners hear of every link click,
            // even when the hint has no help topic.
            NtLinkClicked(this, new ClickLinkEventArgs(context));
            UserHint hint = UserHints.GetHint(context);
            if (hint != null && !string.IsNullOrEmpty(hint.HelpTopic))
                HelpFileContext.Show(this, HelpFileContext.HelpFile, hint.HelpTopic);
        }

        public void Clear()
        {
            // Only the items are removed; the single column stays. The key map is emptied so that
            // later updates add fresh lines.
            Items.Clear();
            _keyed.Clear();
        }

        #endregion

        #region event handlers

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ListViewItem item = GetItemAt(e.X, e.Y);
            if (item != null && item.Tag is UserHelpContext)
                HandleClickHint((UserHelpContext)item.Tag);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ListViewItem item = GetItemAt(e.X, e.Y);
            bool link = item != null && item.Tag is UserHelpContext && (UserHelpContext)item.Tag != UserHelpContext.None;
            Cursor = link ? Cursors.Hand : Cursors.Default;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Leaves a small margin inside the client area and never goes below 50: a width of 300
            // gives 296, and a width of 40 gives 50.
            _column.Width = Math.Max(50, ClientSize.Width - 4);
        }

        #endregion
    }
}
