/*
 * Builds a small window where the user picks the Forex Tester 2 and 3 folders and the kinds of
 * history data to convert, then runs the whole conversion on Convert. The click handler first
 * converts history through DataConverter. It then builds the indicator list from the Forex Tester
 * 3 folder and uses that list to rewrite templates and the desktop file. Everything runs on the UI
 * thread, so the status label is repainted by hand after each message. Any exception stops the
 * remaining steps, is logged, and its message is shown in the status label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FtSettingsConverter.Common;

namespace FtSettingsConverter
{
    public class FtSettingsConverterForm : Form
    {
        /// <summary>
        /// Internal so tests can fill the folders, click Convert and read the status.
        /// </summary>
        internal readonly TextBox _ft2FolderTextBox;
        internal readonly TextBox _ft3FolderTextBox;
        internal readonly CheckBox _minutesCheckBox;
        internal readonly CheckBox _ticksCheckBox;
        internal readonly Button _convertButton;
        internal readonly Label _statusLabel;
        internal readonly ProgressBar _progressBar;

        public FtSettingsConverterForm()
        {
            var t = Translate.Instance;
            Text = t["Forex Tester Settings Converter"];
            ClientSize = new Size(520, 220);

            // The Forex Tester 2 box starts empty while the Forex Tester 3 box is prefilled from
            // Utils.Ft3Path; the rows are 50 pixels apart.
            _ft2FolderTextBox = AddFolderRow(t["Forex Tester 2 folder:"], 12, "");
            _ft3FolderTextBox = AddFolderRow(t["Forex Tester 3 folder:"], 62, Utils.Ft3Path);
            _minutesCheckBox = new CheckBox { Text = t["Convert 1-minute data"], Checked = true, Location = new Point(12, 110), AutoSize = true };
            _ticksCheckBox = new CheckBox { Text = t["Convert tick data"], Location = new Point(270, 110), AutoSize = true };
            _convertButton = new Button { Text = t["Convert"], Location = new Point(12, 140), Width = 150 };
            _convertButton.Click += ConvertButtonClick;
            _statusLabel = new Label { Location = new Point(170, 145), Width = 340 };
            _progressBar = new ProgressBar { Minimum = 0, Maximum = 100, Location = new Point(12, 180), Width = 496 };
            Controls.AddRange(new Control[] { _minutesCheckBox, _ticksCheckBox, _convertButton, _statusLabel, _progressBar });
        }

        /// <summary>
        /// Adds a caption, a text box 20 pixels below it and a browse button. The dialog opens at
        /// the folder currently typed and overwrites the box only when confirmed with OK.
        /// </summary>
        private TextBox AddFolderRow(string caption, int top, string folder)
        {
            var textBox = new TextBox { Text = folder, Location = new Point(12, top + 20), Width = 460 };
            var browseButton = new Button { Text = "...", Location = new Point(478, top + 18), Width = 30 };
            browseButton.Click += (sender, e) =>
            {
                using (var dialog = new FolderBrowserDialog { SelectedPath = textBox.Text })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        textBox.Text = dialog.SelectedPath;
                }
            };
            Controls.AddRange(new Control[] { new Label { Text = caption, Location = new Point(12, top), Width = 460 }, textBox, browseButton });
            return textBox;
        }

        private void ShowStatus(string message)
        {
            _statusLabel.Text = message;
            // Refresh repaints at once, because the conversion blocks the UI thread and the label
            // would otherwise update only at the end.
            _statusLabel.Refresh();
        }

        private void ConvertButtonClick(object sender, EventArgs e)
        {
            try
            {
                var ft2Folder = _ft2FolderTextBox.Text;
                var ft3Folder = _ft3FolderTextBox.Text;
                _progressBar.Value = 0;

                var dataConverter = new DataConverter(ft2Folder, ft3Folder, _minutesCheckBox.Checked, _ticksCheckBox.Checked);
                dataConverter.OnChangeStatus += message =>
                {
                    // ProgressBar.Value throws if set above Maximum, so the reported progress is
                    // capped at 100.
                    _progressBar.Value = Math.Min(dataConverter.ProgressState, _progressBar.Maximum);
                    ShowStatus(message);
                };
                dataConverter.ConvertAllData();
                _progressBar.Value = Math.Min(dataConverter.ProgressState, _progressBar.Maximum);

                // Indicators are read from the Forex Tester 3 folder after data conversion, and
                // templates and desktop both use this one list to decide which indicators carry
                // over.
                var indicators = new IndicatorWorker(ft3Folder).IndicatorsList;
                ConvertTemplates(ft2Folder, ft3Folder, indicators);
                ConvertDesktop(ft2Folder, ft3Folder, indicators);

                ShowStatus(Translate.Instance["Conversion is complete"]);
            }
            catch (Exception ex)
            {
                // Errors raised by the DataConverter constructor, such as an unset folder, end up
                // as the status text.
                Logger.Logger.Instance.LogException(ex, "");
                ShowStatus(ex.Message);
            }
        }

        /// <summary>
        /// A missing Forex Tester 2 templates folder means there is nothing to do; otherwise each
        /// .tpl file is rewritten under the same name, replacing any file already in the target.
        /// </summary>
        private static void ConvertTemplates(string ft2Folder, string ft3Folder, List<IndicatorParameters> indicators)
        {
            var ft2Templates = Path.Combine(ft2Folder, "templates");
            if (!Directory.Exists(ft2Templates))
                return;

            var ft3Templates = Path.Combine(ft3Folder, "templates");
            Directory.CreateDirectory(ft3Templates);
            foreach (var templateFile in Directory.GetFiles(ft2Templates, "*.tpl"))
            {
                var template = new Template(templateFile);
                using (var sw = new StreamWriter(Path.Combine(ft3Templates, Path.GetFileName(templateFile))))
                {
                    template.WriteToFile(sw, indicators);
                }
            }
        }

        private static void ConvertDesktop(string ft2Folder, string ft3Folder, List<IndicatorParameters> indicators)
        {
            // Without a Forex Tester 2 desktop file this step is skipped.
            var desktopFile = Path.Combine(ft2Folder, @"data\desktop.dat");
            if (!File.Exists(desktopFile))
                return;

            var desktop = new DesktopDat(desktopFile);
            var lastState = new LastStateDat(Path.Combine(ft2Folder, @"data\LastState.dat"));
            Directory.CreateDirectory(Path.Combine(ft3Folder, "data"));
            using (var sw = new StreamWriter(Path.Combine(ft3Folder, @"data\desktop.dat")))
            {
                sw.WriteLine("<Desktop>");
                sw.WriteLine("  Timeframes=" + desktop.GetTimeFramesString());
                sw.WriteLine("  ActiveChart=" + desktop.Settings.Index);
                sw.WriteLine("  <Charts>");
                foreach (var chartWindow in desktop.ChartWindows)
                {
                    // A chart whose currency is missing from LastState gets position 0; otherwise
                    // it takes that currency's LastTickArrayPos.
                    var currency = lastState.Currencies.Find(c => c.Name == chartWindow.Currency);
                    var position = currency == null ? "0" : currency.LastTickArrayPos;
                    chartWindow.WriteWindow(sw, desktop.Settings.MainFormMaximized, indicators, position);
                }
                // Profit windows are written after all chart windows, inside the same Charts
                // element.
                foreach (var profitWindow in desktop.ProfitWindows)
                {
                    profitWindow.WriteWindow(sw);
                }
                sw.WriteLine("  </Charts>");
                sw.WriteLine("</Desktop>");
            }
        }
    }
}
