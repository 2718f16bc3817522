using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QuickSync.Tests
{
    /// <summary>Windows Forms tests run one after another, on the thread that creates their forms.</summary>
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsCollection
    {
    }

    internal static class Ui
    {
        /// <summary>The first control of type T below root, with the name if one is given.</summary>
        public static T Find<T>(Control root, string name = null) where T : Control
        {
            // Depth first: a child's subtree is searched before its later siblings. root itself is
            // never matched.
            foreach (Control c in root.Controls)
            {
                if (c is T && (name == null || c.Name == name))
                    return (T)c;
                T found = Find<T>(c, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Runs the message loop until the condition holds or the time is up.</summary>
        public static bool PumpUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            // Measured by wall clock, so the timeout also covers the time conditions spend
            // running.
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Once the modal dialog of type T is up, hands it to act (which closes it); onTop: only once it is the top
        /// window, through its start (a window opened over it, such as a progress window, has gone).
        /// </summary>
        public static void WhenShown<T>(Action<T> act, bool onTop = false) where T : Form
        {
            EventHandler idle = null;
            // The handler unhooks itself before act, so act runs once even if it pumps messages
            // itself.
            idle = delegate
            {
                // With onTop, the last visible open form is taken. If that form is not a T,
                // nothing happens on this round.
                T dialog = onTop ? Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible) as T
                    : Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                Application.Idle -= idle;
                act(dialog);
            };
            Application.Idle += idle;
        }
    }
}
