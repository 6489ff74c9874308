/*
 * Starts the converter's Windows Forms UI: stores the startup folder in Utils.Ft3Path, reads an
 * optional first argument of the form "language=N" into the shared Translate instance's
 * LanguageId, then runs the main form.
 */
using System;
using System.Windows.Forms;
using FtSettingsConverter.Common;

namespace FtSettingsConverter
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {

            Utils.Ft3Path = Application.StartupPath;

            var language = 0;
            if (args.Length > 0)
            {
                var langParams = args[0].Split('=');

                // For example, "Language=2" splits into "Language" and "2", so the language is 2.
                // A missing value or a value that is not a number leaves it at 0.
                if (langParams[0].ToLower() == "language" && langParams.Length > 1)
                {
                    if (!int.TryParse(langParams[1], out language))
                        language = 0;
                }
            }
            FtSettingsConverter.Common.Translate.Instance.LanguageId = language;


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FtSettingsConverterForm());
        }
    }
}
