/*
 * Starts the webcam program on its own STA thread for each test, as Program.Main would. An Autofac
 * module added before the run hooks the container build and keeps the built container and main
 * form for tests to use. Static helpers poll for conditions and modal dialogs from the test
 * thread, read their texts and answer them. Instance helpers run code on the UI thread through the
 * main form. Tests run one at a time, so the process-wide environment variables and the settings
 * they change belong to one program at a time. Dispose closes the main form, waits for the thread
 * and disposes the container.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Autofac;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.Wdm;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The C# compiler recognises this attribute by its full name, so declaring it here lets
    /// [ModuleInitializer] work where the framework does not provide the type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Mars.inPhoto.Tests
{
    /// <summary>The webcam program started as Program.Main starts it, on its own UI thread, with its container at hand.</summary>
    public sealed class TestProgram : IDisposable
    {
        /// <summary>
        /// Each test run gets a fresh temporary folder, so files from earlier runs are never
        /// reused.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "inPhotoTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The folder five levels above the test output directory, which holds the pictures that
        /// Cameras copies.
        /// </summary>
        public static readonly string Shared = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/cameras"));

        /// <summary>
        /// Runs once when the test assembly loads, before any test, and points XDG_DATA_HOME into
        /// Root.
        /// </summary>
        [ModuleInitializer]
        internal static void Isolate()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
        }

        private readonly Thread thread;
        private readonly ManualResetEventSlim ready = new ManualResetEventSlim();
        /// <summary>
        /// Written on the program thread. It is read only after WaitUntil has seen the thread end
        /// or the UI come up.
        /// </summary>
        private Exception failure;

        public TestProgram(string cameras, params string[] args)
        {
            // Set for the whole process before the thread starts, so the program reads the folder
            // given to this instance.
            Environment.SetEnvironmentVariable("INPHOTO_CAMERAS", cameras);
            thread = new Thread(() =>
            {
                try
                {
                    var application = new WdmApplication();
                    // The spy module is added before Run, so its build callback fills in Container
                    // and Form.
                    application.AddModule(new ContainerSpy(this));
                    application.Run<Bootstrapper>(args);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                ready.Set();
            });
            // Windows Forms needs a single-threaded apartment for its UI thread.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the test process alive if the program hangs.
            thread.IsBackground = true;
            thread.Start();
            // Start-up counts as done when the program has ended, shown a modal dialog (such as a
            // command-line error) or created the main window's handle.
            WaitUntil(() => Ended || OpenDialogs().Any() || (Form != null && Form.IsHandleCreated));
            if (failure != null)
            {
                throw new InvalidOperationException("the program failed to start", failure);
            }
        }

        public IContainer Container { get; private set; }
        public MainForm Form { get; private set; }
        public T Resolve<T>() { return Container.Resolve<T>(); }
        public bool Ended { get { return !thread.IsAlive; } }

        /// <summary>A folder of stand-in cameras: copies of the named pictures of stubs/cameras.</summary>
        public static string Cameras(params string[] pictures)
        {
            // Each call makes a new folder, so camera sets from different tests never mix. With no
            // pictures the folder is empty.
            var folder = Path.Combine(Root, "cameras-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var picture in pictures)
            {
                File.Copy(Path.Combine(Shared, picture), Path.Combine(folder, picture));
            }
            return folder;
        }

        public T Ui<T>(Func<T> action)
        {
            // Form.Invoke runs the delegate on the UI thread and blocks until it returns, so the
            // result can be used right away. Form must already be set.
            return (T)Form.Invoke(action);
        }

        public void Ui(Action action)
        {
            Form.Invoke(action);
        }

        public static void WaitUntil(Func<bool> condition, int seconds = 20)
        {
            // The condition is polled on the calling thread every 50 ms, and TimeoutException ends
            // the wait after the given number of seconds.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("condition not met in " + seconds + " s");
                }
                Thread.Sleep(50);
            }
        }

        public string Status
        {
            // The status is the text of the first item of the window's only StatusStrip.
            get { return Ui(() => Form.Controls.OfType<StatusStrip>().Single().Items[0].Text); }
        }

        public ToolStripMenuItem Menu(params string[] path)
        {
            return Ui(() =>
            {
                var items = Form.MainMenu.Items;
                ToolStripMenuItem item = null;
                foreach (var text in path)
                {
                    // Single fails when a level has no item or more than one item with that text.
                    // An empty path returns null.
                    item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                    items = item.DropDownItems;
                }
                return item;
            });
        }

        /// <summary>Waits for a window other than the main one (a dialog or a message box) and returns it.</summary>
        public static Form WaitForDialog(Func<Form, bool> match = null, int seconds = 20)
        {
            Form found = null;
            // The assignment inside the condition keeps the dialog that ended the wait.
            WaitUntil(() => (found = OpenDialogs().FirstOrDefault(f => match == null || match(f))) != null, seconds);
            return found;
        }

        public static Form[] OpenDialogs()
        {
            try
            {
                // Another thread can change OpenForms while it is enumerated, which throws. The
                // result then counts as no dialogs, and the next poll tries again.
                return Application.OpenForms.Cast<Form>().Where(f => !(f is MainForm) && f.Visible && f.Modal).ToArray();
            }
            catch (InvalidOperationException)
            {
                return new Form[0];
            }
        }

        /// <summary>The dialog's caption and texts, a message box's message included.</summary>
        public static string TextOf(Form dialog)
        {
            // The message text is read from a private field named msgbox_text when the dialog's
            // type has one. Otherwise only the caption and the control texts are used.
            var message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return (string)dialog.Invoke(new Func<string>(() => string.Join("\n", new[] { dialog.Text, message == null ? null : (string)message.GetValue(dialog) }
                .Concat(dialog.Controls.Cast<Control>().Select(c => c.Text)).Where(t => !string.IsNullOrEmpty(t)))));
        }

        /// <summary>Answers the dialog as its button would.</summary>
        public static void Answer(Form dialog, DialogResult result)
        {
            // Setting DialogResult on a modal form closes it and returns that result to the code
            // that showed it.
            dialog.Invoke(new Action(() => dialog.DialogResult = result));
        }

        public void Dispose()
        {
            if (!Ended && Form != null)
            {
                // The close is posted because the form belongs to the program thread. The catch
                // covers a form whose handle is already gone.
                try { Form.BeginInvoke(new Action(() => Form.Close())); } catch (InvalidOperationException) { }
            }
            // Waits at most 10 seconds, then disposes the container even if the thread is still
            // running.
            thread.Join(10000);
            if (Container != null)
            {
                Container.Dispose();
            }
        }

        /// <summary>
        /// Hooks the container build to capture the built container and the main window that tests
        /// work with.
        /// </summary>
        private class ContainerSpy : Autofac.Module
        {
            private readonly TestProgram program;

            public ContainerSpy(TestProgram program)
            {
                this.program = program;
            }

            protected override void Load(ContainerBuilder builder)
            {
                builder.RegisterBuildCallback(c =>
                {
                    // The build callback runs once the container is built, so Container and Form
                    // are set before the main window can be shown.
                    program.Container = (IContainer)c;
                    program.Form = (MainForm)c.Resolve<IMainForm>();
                });
            }
        }
    }
}
