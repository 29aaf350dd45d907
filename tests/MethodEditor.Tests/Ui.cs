using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MethodEditor.Tests
{
    /// <summary>
    /// Runs a UI test on an STA thread of its own, as the program runs its window.
    /// </summary>
    internal static class Ui
    {
        public static void Run(Action test)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try { test(); }
                catch (Exception ex) { failure = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        /// <summary>
        /// Runs a test on the program's main window with a new method set; no dialog may open.
        /// </summary>
        public static void WithMainWindow(Action<FormMain, string> test)
        {
            Run(() =>
            {
                using (var form = new FormMain())
                {
                    form.Show();
                    var dialogs = CollectDialogs(form);
                    test(form, form.NewMethodSet());
                    Assert.Empty(dialogs);
                }
            });
        }

        /// <summary>
        /// Closes every dialog that opens while the test runs and collects its texts, so a message
        /// box fails the test instead of waiting for a click.
        /// </summary>
        public static System.Collections.Generic.List<string> CollectDialogs(Form main)
        {
            var texts = new System.Collections.Generic.List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Modal).ToList())
                {
                    texts.Add(form.Text + ": " + string.Join(" ", Texts(form)));
                    form.Close();
                }
            };
            timer.Start();
            main.Disposed += (sender, e) => timer.Dispose();
            return texts;
        }

        private static System.Collections.Generic.IEnumerable<string> Texts(Control control)
        {
            return new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(Texts)).Where(t => !string.IsNullOrEmpty(t));
        }

        public static T Field<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }
    }
}
