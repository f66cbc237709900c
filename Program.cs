/*
 * Starts the application: routes UI-thread exceptions to a warning box, sets up visual styles,
 * creates the main form, opens the file named by the first argument if that file exists, and runs
 * the form's message loop unless the form is already disposed.
 */
using System;
using System.Windows.Forms;

namespace PzlPaint
{
    static class Program
    {
        /// <summary>
        /// Font family that GridTool.CreateSquareNumberFont uses for cell numbers.
        /// </summary>
        public static readonly string BasicFontName = "MS Gothic";

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.ThreadException += OnThreadException;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm f = new MainForm();
            if (args.Length > 0 && System.IO.File.Exists(args[0]))
                f.FilePath = args[0];
            if (!f.IsDisposed)
                Application.Run(f);
        }

        /// <summary>
        /// Receives every UI-thread exception routed by Application.ThreadException and shows its
        /// message.
        /// </summary>
        private static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, PzlPaint.Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
