using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Windows Forms, the settings and the clipboard are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralnotec.Desktop.Tests.Support
{
    /// <summary>
    /// Answers the modal dialogs a test opens: a Windows Forms timer, which keeps ticking inside a
    /// dialog's message loop, waits for a matching form to show and hands it to the answer. When
    /// no such form shows within the time limit, the answer is not run.
    /// </summary>
    internal static class FormDriver
    {
        static FormDriver()
        {
            // Mono's file dialogs open on the desktop folder and stop at a message box when it
            // does not exist, as on a new machine.
            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify);
            if (desktop != "")
            {
                System.IO.Directory.CreateDirectory(desktop);
            }
        }

        public static void WhenShown<T>(Action<T> answer) where T : Form
        {
            WhenShown(f => f is T, f => answer((T)f));
        }

        /// <summary>
        /// Closes the next message box (a Mono MessageBoxForm) and hands its text to seen.
        /// </summary>
        public static void CloseMessageBox(Action<string> seen = null)
        {
            WhenShown(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                var field = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                seen?.Invoke(field == null ? f.Text : (string)field.GetValue(f));
                f.Close();
            });
        }

        /// <summary>
        /// Clicks the named buttons, one in each of the message boxes that show in turn. A box
        /// without the wanted button is left to the test.
        /// </summary>
        public static void ClickInMessageBoxes(params string[] buttons)
        {
            ClickInMessageBoxes(new System.Collections.Generic.Queue<string>(buttons));
        }

        private static void ClickInMessageBoxes(System.Collections.Generic.Queue<string> buttons)
        {
            string button = buttons.Dequeue();
            Func<Form, Button> find = f => f.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
            WhenShown(f => f.GetType().Name == "MessageBoxForm" && find(f) != null, f =>
            {
                if (buttons.Count > 0)
                {
                    ClickInMessageBoxes(buttons);
                }
                find(f).PerformClick();
            });
        }

        public static void WhenShown(Func<Form, bool> match, Action<Form> answer)
        {
            var timer = new Timer { Interval = 50 };
            var giveUpAt = DateTime.Now.AddSeconds(30);
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null && DateTime.Now < giveUpAt)
                {
                    return;
                }
                timer.Stop();
                timer.Dispose();
                if (form != null)
                {
                    answer(form);
                }
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static ToolStripMenuItem MenuItem(Form form, string name)
        {
            return MenuItems(form.MainMenuStrip.Items).Single(i => i.Name == name);
        }

        private static System.Collections.Generic.IEnumerable<ToolStripMenuItem> MenuItems(ToolStripItemCollection items)
        {
            foreach (var item in items.OfType<ToolStripMenuItem>())
            {
                yield return item;
                foreach (var child in MenuItems(item.DropDownItems))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Answers the next frmOpenDatabase as a user opening the existing database at path.
        /// </summary>
        public static void AnswerOpenDatabase(string path)
        {
            WhenShown<DatabaseHelpers.frmOpenDatabase>(open =>
            {
                Find<RadioButton>(open, "rdoExisting").Checked = true;
                Find<TextBox>(open, "txtOpenDatabaseName").Text = path;
                Find<Button>(open, "btnOpen").PerformClick();
            });
        }

        /// <summary>
        /// Opens the existing database at path through the main window's File > Open Database.
        /// </summary>
        public static void OpenDatabase(Form main, string path)
        {
            AnswerOpenDatabase(path);
            MenuItem(main, "mniOpenDatabase").PerformClick();
        }

        /// <summary>
        /// Closes every form the test left open, then the main window.
        /// </summary>
        public static void CloseAll(Form main)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != main).ToList())
            {
                form.Close();
            }
            main.Close();
            main.Dispose();
        }

        /// <summary>
        /// How many pixels of the image have exactly the colour.
        /// </summary>
        public static int CountPixels(System.Drawing.Bitmap image, System.Drawing.Color color)
        {
            int count = 0;
            for (int x = 0; x < image.Width; x++)
            {
                for (int y = 0; y < image.Height; y++)
                {
                    if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Lets the forms process their pending messages.
        /// </summary>
        public static void Pump(int times = 5)
        {
            for (int i = 0; i < times; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
