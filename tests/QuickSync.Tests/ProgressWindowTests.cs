/*
 * Drives FormProgress through the IProgressNotification of its view, as a worker would, and checks
 * its log, status text, finish result and closing. Success with no warning and the close setting
 * on closes the window with OK. A warning or the setting off leaves it open. A Fail finish after
 * this mix of messages is shown as Partial. The error's hint link closes the window with Cancel
 * and records its help context.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using InternalDB.Interfaces;
using Melvinor.Threading;
using Xunit;
using ZALRIRO.UI;
using AppSettings = ZALRIRO.UI.Properties.Settings;

namespace QuickSync.Tests
{
    [Collection("WinForms")]
    public class ProgressWindowTests
    {
        /// <summary>Shows a progress window, lets the worker report through its IProgressNotification, pumps a while.</summary>
        private static FormProgress Run(bool closeOnSuccess, Action<IProgressNotification> worker)
        {
            Oblenia.Wording.Settings.ForceConfiguration("en");
            AppSettings.Default.CloseProgressWindowOnSuccess = closeOnSuccess;
            var form = new FormProgress(null, "job");
            form.Show();
            // The handle must exist before the worker reports, so Run waits for Created.
            Assert.True(Ui.PumpUntil(() => form.Created));
            worker(form.ProgressView.Progress);
            Ui.PumpUntil(() => form.IsDisposed, 500);
            return form;
        }

        private static string[] Log(Control root)
        {
            // Texts of the items of the first LogListView below root, in list order.
            return Ui.Find<LogListView>(root).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void SuccessWithoutWarningsIsLoggedAndClosesTheWindowWhenTheSettingIsOn()
        {
            // Set for this test only and reset to null in finally, so the next test does not
            // inherit it.
            ThreadUtils.SynchronizationContext = new WindowsFormsSynchronizationContext();
            try
            {
                string[] log = null;
                string status = null;
                FormProgress form = Run(true, p =>
                {
                    p.OnMessage("reading", MessageType.Info, UserHelpContext.None);
                    p.OnContactTransfer(3, 10, InternalDB.Contact.ContactOperationType.Read);
                    p.OnContactTransfer(10, 10, InternalDB.Contact.ContactOperationType.Read);
                    p.OnMessage("done", MessageType.Success, UserHelpContext.None);
                    log = Log((Control)p);
                    // The status text is the first plain Label, not a LinkLabel, found three
                    // levels of child controls below StatusLink.
                    status = Ui.Find<StatusLink>((Control)p).Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>())
                        .SelectMany(c => c.Controls.Cast<Control>()).OfType<Label>().First(l => !(l is LinkLabel)).Text;
                    p.OnFinish(FinishResult.Success, UserHelpContext.None);
                });

                // The log has three lines, not four: the 3-of-10 transfer line does not remain
                // beside the 10-of-10 one.
                string transfer = string.Format(Oblenia.Wording.CommonWording.UI_SYNC_CONTACTS, 10, 10);
                Assert.Equal(new[] { "reading", transfer, "done" }, log);
                Assert.Equal(transfer, status);
                Assert.True(form.IsDisposed);
                Assert.Equal(DialogResult.OK, form.DialogResult);
                // When the window closes by itself, Unknown is recorded as the help context.
                Assert.Equal(UserHelpContext.Unknown, form.CloseReasonUserHelpContext);
            }
            finally
            {
                ThreadUtils.SynchronizationContext = null;
            }
        }

        /// <summary>
        /// Case one: the setting is on but a warning was logged. Case two: only an info line, with
        /// the setting off.
        /// </summary>
        [Theory]
        [InlineData(true, MessageType.Warning)]
        [InlineData(false, MessageType.Info)]
        public void AWarningOrTheSettingOffKeepsTheWindowOpenAfterSuccess(bool closeOnSuccess, MessageType logged)
        {
            ThreadUtils.SynchronizationContext = new WindowsFormsSynchronizationContext();
            try
            {
                FormProgress form = Run(closeOnSuccess, p =>
                {
                    p.OnMessage("line", logged, UserHelpContext.None);
                    p.OnFinish(FinishResult.Success, UserHelpContext.None);
                });

                Assert.False(form.IsDisposed);
                Assert.Equal(FinishResult.Success, ((ViewProgress)form.ProgressView).FinishResult);
                // Closing by hand after a success still yields OK.
                form.Close();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            finally
            {
                ThreadUtils.SynchronizationContext = null;
            }
        }

        [Fact]
        public void AFailureWithAContextIsPartialAndItsLinkClosesTheWindowWithTheContext()
        {
            FormProgress form = Run(true, p =>
            {
                p.OnMessage("info", MessageType.Info, UserHelpContext.None);
                p.OnMessage("warning", MessageType.Warning, UserHelpContext.None);
                p.OnMessage("error", MessageType.Error, UserHelpContext.CONNECTIVITY_CONNECTING_EXCEPTION);
                p.OnMessage("success", MessageType.Success, UserHelpContext.None);
                p.OnFinish(FinishResult.Fail, UserHelpContext.CONNECTIVITY_CONNECTING_EXCEPTION);
            });
            var view = (ViewProgress)form.ProgressView;

            // Every message stays in the log in the order sent, whatever its type.
            Assert.Equal(new[] { "info", "warning", "error", "success" }, Log(form));
            Assert.Equal(FinishResult.Partial, view.FinishResult);
            // The error outranks the success message sent after it.
            Assert.Equal("error", view.GetMostImportantMessage().Message);
            Assert.False(form.IsDisposed);

            // Acts as a click on the error line's hint link with that line's help context.
            Ui.Find<LogListView>(form).HandleClickHint(UserHelpContext.CONNECTIVITY_CONNECTING_EXCEPTION);

            Assert.Equal(UserHelpContext.CONNECTIVITY_CONNECTING_EXCEPTION, form.CloseReasonUserHelpContext);
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            // The window is hidden with Cancel rather than disposed, so its properties can still
            // be read.
            Assert.False(form.Visible);
        }
    }
}
