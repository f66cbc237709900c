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
            var ok = AnswerDialogs();
            var main = new MainForm();
            main.Disposed += delegate { ok.Dispose(); };
            main.Show();
            WaitIdle(main);
            return main;
        }

        /// <summary>
        /// Answers the registration dialog with OK and closes any message box, so that a broken
        /// job fails its test instead of hanging; dispose the timer to stop.
        /// </summary>
        public static Timer AnswerDialogs()
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f is RegForm) ((Button)f.AcceptButton).PerformClick();
                    else if (f.GetType().DeclaringType == typeof(MessageBox)) f.Close();
                }
            };
            timer.Start();
            return timer;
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
