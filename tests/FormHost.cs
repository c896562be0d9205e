/*
 * Each test builds one host. The constructor writes Config.XML into a new current directory and
 * waits for the form's Load. Run, Raise, Drop and Menu marshal work onto the UI thread while the
 * test thread polls, and WaitFor dismisses dialogs during every poll. Dispose waits for those
 * dialogs to go before closing the form and letting the thread end.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Runs the program's form on its own UI thread, with Config.XML read from a fresh folder,
    /// raises its controls' events as a user would, and closes every MessageBox it shows.
    /// </summary>
    sealed class FormHost : IDisposable
    {
        /// <summary>
        /// The form tests look for the form's LOG and Template folders under this path.
        /// </summary>
        public static readonly string StartupPath = Application.StartupPath;
        public SwitchBMP.SwitchBMP Form { get; private set; }
        readonly Thread ui;

        public FormHost(string toolsFile, string saveDirectory, string headFile = "HeadFile")
        {
            // The current directory is process-wide, so the form reads the Config.XML written
            // here; ParamFo gives the format names in the order the tests' combo indices assume.
            Environment.CurrentDirectory = NewDir();
            System.IO.File.WriteAllText("Config.XML", "<Config><ToolsFile>" + toolsFile + "</ToolsFile><SaveDirectory>" + saveDirectory
                + "</SaveDirectory><HeadFile>" + headFile + "</HeadFile><ParamFo>RGB565,ARGB4444,ARGB1555,RGB888,ARGB8888</ParamFo></Config>");
            var ready = new ManualResetEvent(false);
            ui = new Thread(() =>
            {
                Form = new SwitchBMP.SwitchBMP();
                Form.Load += (s, e) => ready.Set();
                Application.Run(Form);
            });
            // WinForms needs a single-threaded apartment; Load is awaited so that Form is assigned
            // and has a handle before the test thread invokes on it.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.WaitOne();
        }

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "switchbmp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void Png(string path, int width, int height)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var image = new System.Drawing.Bitmap(width, height))
            {
                image.SetPixel(0, 0, System.Drawing.Color.FromArgb(255, 255, 0, 0));
                image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        public T Control<T>(string name) where T : class
        {
            // Searches child controls recursively and takes the first match; it throws when no
            // control has the name and yields null when the match isn't a T.
            return Form.Controls.Find(name, true)[0] as T;
        }

        public object Field(string name)
        {
            object value = null;
            // Reads a private instance field on the UI thread and waits for the result.
            Form.Invoke(new Action(() => value = Form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form)));
            return value;
        }

        /// <summary>Runs the action on the UI thread and waits for it, closing any MessageBox it opens.</summary>
        public void Run(Action action)
        {
            // BeginInvoke plus polling leaves the test thread free to close a modal box the action
            // opens, which a blocking Invoke would not; EndInvoke then rethrows any exception from
            // the action.
            IAsyncResult done = Form.BeginInvoke(action);
            WaitFor(() => done.IsCompleted);
            Form.EndInvoke(done);
        }

        /// <summary>Raises a control's event through its protected On&lt;Event&gt; method.</summary>
        public void Raise(Control control, string eventName, EventArgs args)
        {
            Run(() => control.GetType().GetMethod("On" + eventName, BindingFlags.NonPublic | BindingFlags.Instance,
                null, new[] { args.GetType() }, null).Invoke(control, new object[] { args }));
        }

        public void Drop(Control control, params string[] paths)
        {
            Raise(control, "DragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.All, DragDropEffects.Link));
        }

        public void Menu(string name)
        {
            Run(() => Control<MenuStrip>("menuStrip1").Items[name].PerformClick());
        }

        public void WaitFor(Func<bool> condition)
        {
            // Polls every 50 ms for at most 60 seconds, closing open dialogs each round, and
            // throws TimeoutException when time runs out.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException();
                CloseDialogs();
                Thread.Sleep(50);
            }
        }

        void CloseDialogs()
        {
            // Posted rather than invoked, so a modal dialog's own message loop still runs it; the
            // list is copied first because closing a form changes OpenForms.
            Form.BeginInvoke(new Action(() =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                    dialog.Close();
            }));
        }

        public void Dispose()
        {
            // Waits until only the main form is left, so message boxes from background jobs are
            // gone first; the thread ends once Application.Run returns after the close.
            WaitFor(() => (int)Form.Invoke(new Func<int>(() => Application.OpenForms.Count)) == 1);
            Form.BeginInvoke(new Action(() => Form.Close()));
            WaitFor(() => !ui.IsAlive);
        }
    }
}
