using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PzlPaint.Tests
{
    /// <summary>
    /// Starts the program's main window as Program.Main does, answering the registration dialog
    /// with OK (the program then runs unregistered), and reaches its private handlers.
    /// </summary>
    static class Program
    {
        public static MainForm Start()
        {
            // Also closes any message box, so that a broken job fails its test instead of hanging.
            var ok = new Timer { Interval = 50 };
            ok.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f is RegForm) ((Button)f.AcceptButton).PerformClick();
                    else if (f.GetType().DeclaringType == typeof(MessageBox)) f.Close();
                }
            };
            ok.Start();
            var main = new MainForm();
            main.Disposed += delegate { ok.Dispose(); };
            main.Show();
            WaitIdle(main);
            return main;
        }

        /// <summary>Pumps messages until every puzzle window has rebuilt its grid.</summary>
        public static void WaitIdle(MainForm main)
        {
            for (int i = 0; i < 200; i++)
            {
                Application.DoEvents();
                bool busy = false;
                foreach (Form f in main.MdiChildren)
                    busy |= f is PuzzleForm && ((PuzzleForm)f).IsBusy;
                if (!busy && i > 5) return;
                System.Threading.Thread.Sleep(10);
            }
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
