/*
 * Test helpers that run the real FormMain window from test code. FormDriver shows the form, reads
 * and writes its private fields and calls its handlers by reflection, and keeps the message loop
 * turning so that background work and modal dialogs can progress. Folder makes a throwaway temp
 * directory filled with generated files. Scan ties these together: it fills the project file box
 * and the scan path grid, clicks OnScan while Answer waits to press Save, and then pumps messages
 * until the job bit of _status clears. The assembly attribute runs test collections one after
 * another, so only one form pumps messages at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALRAREX.DeDuplicator.Tests
{
    /// <summary>
    /// Drives a FormMain shown on the test's display as a user would: its own handlers, its dialogs answered.
    /// </summary>
    sealed class FormDriver : IDisposable
    {
        /// <summary>
        /// Covers instance and static, public and non-public members, so private fields, private
        /// handlers and static helpers can all be found by name.
        /// </summary>
        const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Created together with the driver, so each driver owns one FormMain, which Dispose
        /// closes.
        /// </summary>
        public readonly FormMain Form = new FormMain();

        public FormDriver()
        {
            Form.Show();
            // With no condition, Pump makes a single pass of DoEvents, so the messages raised by
            // Show are handled before the test touches the form.
            Pump();
        }

        /// <summary>
        /// Looks the field up by name on FormMain and casts its value to T; the cast throws if the
        /// field holds another type.
        /// </summary>
        public T Get<T>(string field) => (T)typeof(FormMain).GetField(field, MEMBERS).GetValue(Form);

        public void Set(string field, object value) => typeof(FormMain).GetField(field, MEMBERS).SetValue(Form, value);

        public object Call(string method, params object[] args)
        {
            // Overloads are told apart by parameter count only; First takes whichever same-arity
            // method reflection lists first.
            var candidates = typeof(FormMain).GetMethods(MEMBERS).Where(m => m.Name == method && m.GetParameters().Length == args.Length);
            return candidates.First().Invoke(Form, args);
        }

        /// <summary>
        /// Passes a null sender and EventArgs.Empty, so this suits handlers that do not use their
        /// sender.
        /// </summary>
        public void Click(string handler) => Call(handler, null, EventArgs.Empty);

        /// <summary>answers the next modal dialog by its button (the file name preset in the dialog's field); gives its title, null when none came</summary>
        public string Answer(string button, Action action)
        {
            string answered = null;
            // A WinForms timer ticks on the UI thread while messages are pumped, and a modal
            // dialog's own message loop keeps pumping while action is blocked inside it.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Only modal forms are searched, so a button with the same text on the main
                    // window, shown modeless, is never pressed.
                    var target = form.Modal ? FindButton(form, button) : null;
                    if (target != null)
                    {
                        // The timer is stopped before the click so the dialog is answered once,
                        // and the title is read first because the click closes the form.
                        timer.Stop();
                        answered = form.Text;
                        target.PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposing also stops the timer when no dialog came, in which case answered is
                // still null.
                timer.Dispose();
            }
            return answered;
        }

        static Button FindButton(Control parent, string text)
        {
            foreach (Control c in parent.Controls)
            {
                // The ampersand is stripped because it marks a mnemonic, so "&Save" matches
                // "Save"; the search is depth-first, and the first visible match wins.
                if (c is Button b && b.Visible && b.Text.Replace("&", "") == text)
                    return b;
                var found = FindButton(c, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>processes the UI messages until the condition holds</summary>
        public void Pump(Func<bool> until = null, int seconds = 60)
        {
            // The deadline is in UTC, so it is unaffected by local clock changes during the wait.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            do
            {
                Application.DoEvents();
                // The short sleep keeps the loop from spinning a core between message passes.
                System.Threading.Thread.Sleep(10);
            }
            while (until != null && !until() && DateTime.UtcNow < end);
            // The condition is tested once more after the loop, so a state reached right at the
            // deadline still passes; with no condition the assertion always holds.
            Assert.True(until == null || until(), "the form did not get there in time");
        }

        /// <summary>
        /// Waits up to 120 seconds until the bit of value 2 in _status is clear.
        /// </summary>
        public void WaitForJob() => Pump(() => (Get<int>("_status") & 2) == 0, 120);

        /// <summary>scans a directory into a new database as "Scan and compare" does</summary>
        public ScanStorage Scan(string database, string directory)
        {
            Get<TextBox>("_textBoxProjectFile").Text = database;
            Get<DataGridView>("_gridScanPaths").Rows.Add(directory);
            // Answer presses Save in the modal file dialog that OnScan opens, and it returns once
            // the handler returns.
            Answer("Save", () => Click("OnScan"));
            WaitForJob();
            // Returns whatever storage the form holds after the job, read fresh from the field.
            return Get<ScanStorage>("_storage");
        }

        public void Dispose()
        {
            // Close comes before Dispose so the form's closing handlers run.
            Form.Close();
            Form.Dispose();
        }
    }

    /// <summary>
    /// A folder of files the test makes, removed afterwards.
    /// </summary>
    sealed class Folder : IDisposable
    {
        /// <summary>
        /// The Guid in N format, 32 hex digits, gives each Folder its own directory under the temp
        /// path.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "beldato-" + Guid.NewGuid().ToString("N"));

        public Folder() => Directory.CreateDirectory(Root);

        public string File(string relative, byte[] content)
        {
            var path = Path.Combine(Root, relative);
            // Creates any missing parent directories, so "data/sub/fifty_deep.bin" also makes
            // data/sub.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllBytes(path, content);
            return path;
        }

        public static byte[] Random(int length, int seed)
        {
            var bytes = new byte[length];
            // The same seed and length give the same bytes, so content is repeatable from run to
            // run, and different seeds give different content of equal length.
            new Random(seed).NextBytes(bytes);
            return bytes;
        }

        public void Dispose()
        {
            // Only IOException is swallowed, so a directory still in use is left behind instead of
            // failing the test's teardown.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
