/*
 * Loads a desktop settings file into chart windows, profit windows, global settings, and the list
 * of timeframes it mentions. The file is read twice with the system default encoding. The first
 * pass collects the distinct timeframe values; the second cuts out each ChartWindow and
 * ProfitWindow block and the Settings block by regex and hands their bodies to the matching
 * classes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace FtSettingsConverter
{
    public class DesktopDat
    {
        public List<string> Timeframes { get; set; }
        public List<ChartWindow> ChartWindows { get; set; }
        public List<ProfitWindow> ProfitWindows { get; set; }
        public DesktopSettings Settings { get; set; }

        public DesktopDat(string fileName)
        {
            ChartWindows = new List<ChartWindow>();
            ProfitWindows = new List<ProfitWindow>();
            Timeframes = new List<string>();
            FillTimeframesFromFile(fileName);
            FillData(fileName);
        }

        void FillData(string fileName)
        {
            using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
            {
                string fileContent = sr.ReadToEnd();
                // The lookahead stops at "</ChartWindow" without needing the closing '>'. Lazy
                // matching with Singleline yields one match per block even across lines, and each
                // body is trimmed of surrounding CR, LF and spaces before parsing.
                MatchCollection chartWindowMatches = Regex.Matches(fileContent, @"(?<=\<ChartWindow\>).*?(?=\</ChartWindow)", RegexOptions.Singleline);
                foreach (Match m in chartWindowMatches)
                {
                    string line = m.Value.Trim(new char[] { '\r', '\n', ' ' });
                    ChartWindow cw = new ChartWindow(line);
                    ChartWindows.Add(cw);
                }

                MatchCollection profitWindowMatches = Regex.Matches(fileContent, @"(?<=\<ProfitWindow\>).*?(?=\</ProfitWindow)", RegexOptions.Singleline);
                foreach (Match m in profitWindowMatches)
                {
                    string line = m.Value.Trim(new char[] { '\r', '\n', ' ' });
                    ProfitWindow pw = new ProfitWindow(line);
                    ProfitWindows.Add(pw);
                }

                // Only the first Settings section in the file is used; Settings stays null when
                // there is none.
                Match settings = Regex.Match(fileContent, @"(?<=Settings\>).*?(?=\</Settings)", RegexOptions.Singleline);
                if (settings.Success)
                {
                    string line = settings.Value.Trim(new char[] { '\r', '\n', ' ' });
                    Settings = new DesktopSettings(line);
                }
            }
        }

        /// <summary>
        /// Joins the timeframes with commas; for example, 15, 60 and 240 give "15,60,240". An empty
        /// list gives an empty string.
        /// </summary>
        public string GetTimeFramesString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.Timeframes.Count - 1; i++)
            {
                sb.Append(this.Timeframes[i] + ",");
            }
            if (this.Timeframes.Count > 0)
                sb.Append(this.Timeframes[this.Timeframes.Count - 1]);
            return sb.ToString();
        }

        void FillTimeframesFromFile(string fileName)
        {
            using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
            {
                string fileContent = sr.ReadToEnd();
                // Takes the text after any "Timeframe>" up to the next '<', which also catches the
                // gap after each closing tag. Gaps holding only whitespace become empty after Trim
                // and are skipped, and a repeated value keeps only its first position.
                MatchCollection matches = Regex.Matches(fileContent, @"(?<=Timeframe\>).*?(?=\<)", RegexOptions.Singleline);
                foreach (Match m in matches)
                {
                    string tf = m.Value.Trim();
                    if (string.IsNullOrEmpty(tf)) continue;
                    if (Timeframes.Contains(tf)) continue;
                    Timeframes.Add(tf);
                }
            }
        }
    }
}
