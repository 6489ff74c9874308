/*
 * Holds the pieces parsed from a Forex Tester 2 desktop or template text and writes them out in
 * the tagged Forex Tester 3 layout. Each constructor takes a raw text block and peels entries off
 * a local copy with Helper calls, so the order of those calls mirrors the field order of the
 * input. Timeframe finds indicator and OscWindow blocks by regex and hands each body to Indicator
 * or OscWindow, which may parse further nested blocks. On output, Timeframe.WriteToFile calls down
 * through OscWindow and Indicator and passes the same IndicatorParameters list to each. That list
 * decides which indicators are written and under which option names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FtSettingsConverter
{
    /// <summary>
    /// Seven colors of a profit chart, read from consecutive entries of one text block and written
    /// back as a 20-field comma list.
    /// </summary>
    public class ProfitWindowColorScheme
    {
        public ProfitWindowColorScheme(string line)
        {
            // Working copy that the Helper calls advance through ref, so the seven assignments
            // below must stay in input order or every color lands in the wrong property.
            string str = line;

            this.BackgroundColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.FrameAndTextColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.GridColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.BalanceColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.EquityColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.MarginColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.DrawdownColor = Helper.GetOneEntityBeforeNewLine(ref str);
        }

        public string BackgroundColor { get; set; }

        public string FrameAndTextColor { get; set; }

        public string GridColor { get; set; }

        public string BalanceColor { get; set; }

        public string EquityColor { get; set; }

        public string MarginColor { get; set; }

        public string DrawdownColor { get; set; }

        public override string ToString()
        {
            // Produces 20 comma-separated fields: the first three colors, eleven fixed values,
            // balance and equity, two fixed values, then margin and drawdown. The fixed values are
            // the same for every scheme, so only the seven parsed colors carry over from the
            // input.
            return string.Format("{0},{1},{2},0000FF00,0000FF00,00000000,00FFFFFF,0032CD32,00008000,000000FF,0000FFFF,000000FF,000000FF,0000FFFF,{3},{4},008B3D48,008B3D48,{5},{6}",
                this.BackgroundColor,
                this.FrameAndTextColor,
                this.GridColor,
                this.BalanceColor,
                this.EquityColor,
                this.MarginColor,
                this.DrawdownColor);
        }
    }

    /// <summary>
    /// Sixteen chart colors read in input order from one block; WriteToFile emits them as a single
    /// ColorScheme line of 20 fields.
    /// </summary>
    public class ChartWindowColorScheme
    {
        public ChartWindowColorScheme(string line)
        {
            // Same consume-in-order pattern as ProfitWindowColorScheme: reordering these
            // assignments shifts colors into the wrong properties.
            string str = line;

            this.BackgroundColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.FrameAndTextColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.GridColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.CandleUpColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.CandleDownColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.CandleUpFillerColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.CandleDownFillerColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.VolumeColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.OrderLevelColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.StopLossTakeProfitColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.ProfitTransactionColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.LossTransactionColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.BuyMarkerColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.SellMarkerColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.PeriodSeparatorsColor = Helper.GetOneEntityBeforeNewLine(ref str);
            this.PriceLevelColor = Helper.GetOneEntityBeforeNewLine(ref str);
        }

        public void WriteToFile(StreamWriter sw)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("        ColorScheme=");
            sb.Append(this.BackgroundColor + ",");
            sb.Append(this.FrameAndTextColor + ",");
            sb.Append(this.GridColor + ",");
            sb.Append(this.CandleUpColor + ",");
            sb.Append(this.CandleDownColor + ",");
            sb.Append(this.CandleUpFillerColor + ",");
            sb.Append(this.CandleDownFillerColor + ",");
            sb.Append(this.VolumeColor + ",");
            sb.Append(this.OrderLevelColor + ",");
            sb.Append(this.StopLossTakeProfitColor + ",");
            sb.Append(this.ProfitTransactionColor + ",");
            sb.Append(this.LossTransactionColor + ",");
            sb.Append(this.BuyMarkerColor + ",");
            sb.Append(this.SellMarkerColor + ",");
            // Two fixed values go between SellMarkerColor and PeriodSeparatorsColor, and two more
            // close the list, so output fields 15, 16, 19 and 20 never come from the input.
            sb.Append("0000FF00,");
            sb.Append("00FF0000,");
            sb.Append(this.PeriodSeparatorsColor + ",");
            sb.Append(this.PriceLevelColor + ",");
            sb.Append("00808080,");
            sb.Append("00000080");

            sw.WriteLine(sb.ToString());
        }

        public string BackgroundColor { get; set; }

        public string FrameAndTextColor { get; set; }

        public string GridColor { get; set; }

        public string CandleUpColor { get; set; }

        public string CandleDownColor { get; set; }

        public string CandleUpFillerColor { get; set; }

        public string CandleDownFillerColor { get; set; }

        public string VolumeColor { get; set; }

        public string OrderLevelColor { get; set; }

        public string StopLossTakeProfitColor { get; set; }
        
        public string ProfitTransactionColor { get; set; }

        public string LossTransactionColor { get; set; }

        public string BuyMarkerColor { get; set; }

        public string SellMarkerColor { get; set; }

        public string PeriodSeparatorsColor { get; set; }

        public string PriceLevelColor { get; set; }
    }

    /// <summary>
    /// Chart window display settings taken from one space-separated line of exactly 20 fields; any
    /// other field count leaves every property null.
    /// </summary>
    public class WindowSettings
    {
        /// <summary>
        /// Each member's numeric value, 0 to 19, is the position of that field in the split line,
        /// so the member order here must match the input order.
        /// </summary>
        private enum WindowSettingsIndex
        {
            HorizontalBarsScale,
            VerticalBarsScale,
            FixedGrid,
            GridSizePips,
            Timeframe,
            ChartType,
            ShowGrid,
            AutoScroll,
            RightPadding,
            RightPaddingPercent,
            ShowVolumes,
            ShowPeriodDelimiters,
            ChartAtTop,
            ShowIndicatorValues,
            ShowBid,
            ShowAsk,
            ShowAccountHistory,
            FixedChartBoundaries,
            TopBound,
            BottomBound
        }       

        public WindowSettings(string line, bool isRangeBars = false)
        {           
            var settingsList = line.Split(' ');

            // A line with more or fewer than 20 fields is ignored entirely rather than partly
            // read.
            if (settingsList.Length == 20)
            {
                int horScale;                
                // NumberStyles.Any with a null provider parses using the current culture; text
                // that fails to parse falls back to scale 2 and skips the adjustment below.
                if (!int.TryParse(settingsList[(int)WindowSettingsIndex.HorizontalBarsScale], System.Globalization.NumberStyles.Any, null, out horScale))
                {
                    horScale = 2;
                }
                else
                {
                    // Range-bar charts map 0 to 1 and 1 to 2 and double anything else, so 3
                    // becomes 6; other charts add one, so 5 becomes 6, except 16, which is kept as
                    // is.
                    if (isRangeBars)
                    {
                        if (horScale == 0 || horScale == 1)
                        {
                            ++horScale;                 
                        }
                        else
                        { 
                            horScale *= 2;
                        }
                    }                    
                    else
                    {
                        if (horScale != 16)
                        {
                            ++horScale;
                        }
                    }
                }
                    
                // Only the horizontal scale is transformed; the other 19 fields are copied as raw
                // strings.
                this.HorizontalBarsScale = horScale.ToString();
                this.VerticalBarsScale = settingsList[(int)WindowSettingsIndex.VerticalBarsScale];
                this.FixedGrid = settingsList[(int)WindowSettingsIndex.FixedGrid];
                this.GridSizePips = settingsList[(int)WindowSettingsIndex.GridSizePips];
                this.Timeframe = settingsList[(int)WindowSettingsIndex.Timeframe];
                this.ChartType = settingsList[(int)WindowSettingsIndex.ChartType];
                this.ShowGrid = settingsList[(int)WindowSettingsIndex.ShowGrid];
                this.AutoScroll = settingsList[(int)WindowSettingsIndex.AutoScroll];
                this.RightPadding = settingsList[(int)WindowSettingsIndex.RightPadding];
                this.RightPaddingPercent = settingsList[(int)WindowSettingsIndex.RightPaddingPercent];
                this.ShowVolumes = settingsList[(int)WindowSettingsIndex.ShowVolumes];
                this.ShowPeriodDelimiters = settingsList[(int)WindowSettingsIndex.ShowPeriodDelimiters];
                this.ChartAtTop = settingsList[(int)WindowSettingsIndex.ChartAtTop];
                this.ShowIndicatorValues = settingsList[(int)WindowSettingsIndex.ShowIndicatorValues];
                this.ShowBid = settingsList[(int)WindowSettingsIndex.ShowBid];
                this.ShowAsk = settingsList[(int)WindowSettingsIndex.ShowAsk];
                this.ShowAccountHistory = settingsList[(int)WindowSettingsIndex.ShowAccountHistory];
                this.FixedChartBoundaries = settingsList[(int)WindowSettingsIndex.FixedChartBoundaries];
                this.TopBound = settingsList[(int)WindowSettingsIndex.TopBound];
                this.BottomBound = settingsList[(int)WindowSettingsIndex.BottomBound];
            }
        }

        public string HorizontalBarsScale { get; set; }

        public string VerticalBarsScale { get; set; }

        public string FixedGrid { get; set; }

        public string GridSizePips { get; set; }

        public string Timeframe { get; set; }

        public string ChartType { get; set; }

        public string ShowGrid { get; set; }

        public string AutoScroll { get; set; }

        public string RightPadding { get; set; }

        public string RightPaddingPercent { get; set; }

        public string ShowVolumes { get; set; }

        public string ShowPeriodDelimiters { get; set; }

        public string ChartAtTop { get; set; }

        public string ShowIndicatorValues { get; set; }

        public string ShowBid { get; set; }

        public string ShowAsk { get; set; }

        public string ShowAccountHistory { get; set; }

        public string FixedChartBoundaries { get; set; }

        public string TopBound { get; set; }

        public string BottomBound { get; set; }
    }

    /// <summary>
    /// Top-level desktop state: the maximized flag, the current window name, the tab names and the
    /// zero-based position of the current window among them.
    /// </summary>
    public class DesktopSettings
    {
        public DesktopSettings(string line)
        {
            string str = line;

            this.MainFormMaximized = Helper.GetOneEntityBeforeNewLine(ref str);
            // Quotes are stripped so the name can be compared with the unquoted tab names below.
            this.CurrentWindow = Helper.GetOneEntityBeforeNewLine(ref str).Replace("\"", "");

            string tabsText = Helper.GetOneEntityBeforeNewLine(ref str).Replace("Tabs = ", "");

            this.Tabs = new List<string>();

            // The lookarounds match the text between any two neighbouring quotes, including the
            // gap between tabs: for "EURUSD" "GBPUSD" the matches are EURUSD, a single space and
            // GBPUSD.
            var tabsMatch = Regex.Matches(tabsText, "(?<=\").*?(?=\")");
            foreach (Match m in tabsMatch)
            {
                string tabName = m.Value.Trim();
                // Drops the blank gaps between quoted names, leaving EURUSD and GBPUSD in the
                // example above.
                if (tabName != string.Empty)
                {
                    this.Tabs.Add(tabName);
                }
            }

            // FindIndex gives -1 when the current window is not among the tabs, so Index becomes
            // "-1"; with CurrentWindow GBPUSD in the example above it is "1".
            this.Index = this.Tabs.FindIndex(w => w == this.CurrentWindow).ToString();
        }

        public string MainFormMaximized { get; set; }

        public string CurrentWindow { get; set; }

        public List<string> Tabs { get; set; }

        public string Index { get; set; }
    }

    /// <summary>
    /// Indicator and oscillator window layout for one timeframe, identified by its minutes count.
    /// </summary>
    public class Timeframe
    {
        public Timeframe(string line)
        {
            this.Indicators = new List<Indicator>();
            this.OscWindows = new List<OscWindow>();

            // Trimming CR, LF and spaces at both ends first makes the first entry start at the
            // text's first non-blank character.
            string printableLine = line.Trim(new char[] { '\r', '\n', ' ' });

            this.MinutesCount = Helper.GetOneEntityBeforeNewLine(ref printableLine);

            // A body is taken only if <ChartIndicators> occurs somewhere before it and
            // </ChartIndicators> somewhere after it. Singleline lets the dot cross newlines, and
            // the lazy .*? ends each body at its first </Indicator>, so several indicators give
            // several matches.
            var indicators = Regex.Matches(printableLine,
                @"(?<=\<ChartIndicators\>.*\<Indicator\>).*?(?=\</Indicator\>.*</ChartIndicators\>)",
                RegexOptions.Singleline);

            foreach (Match indicator in indicators)
            {
                Indicator chartIndicator = new Indicator(indicator.Value);
                this.Indicators.Add(chartIndicator);
            }

            // Each OscWindow body is handed whole to OscWindow, which parses its own indicators
            // and paint tools.
            var osc_windows = Regex.Matches(printableLine,
                @"(?<=\<OscWindow\>).*?(?=\</OscWindow\>)",
                RegexOptions.Singleline);

            foreach (Match win in osc_windows)
            {
                OscWindow osc_window = new OscWindow(win.Value);
                this.OscWindows.Add(osc_window);
            }
        }

        public string MinutesCount { get; set; }

        public List<Indicator> Indicators { get; set; }

        public List<OscWindow> OscWindows { get; set; }

        /// <summary>
        /// Writes chart indicators first, then oscillator windows; indicatorList is passed down
        /// unchanged and decides which indicators appear.
        /// </summary>
        public void WriteToFile(StreamWriter sw, List<IndicatorParameters> indicatorList)
        {
            sw.WriteLine("          <TimeFrame>");
            sw.WriteLine("            tf=" + this.MinutesCount);

            sw.WriteLine("            <ChartIndicators>");
            foreach (Indicator indicator in this.Indicators)
            {
                indicator.WriteIndicatorToFile(sw, indicatorList);
            }
            sw.WriteLine("            </ChartIndicators>");

            sw.WriteLine("            <OscWindows>");
            foreach (OscWindow win in this.OscWindows)
            {
                win.WriteWindowToFile(sw, indicatorList);
            }
            sw.WriteLine("            </OscWindows>");

            sw.WriteLine("          </TimeFrame>");
        }
    }

    /// <summary>
    /// One oscillator sub-window: its height, its indicators and the graphic tools drawn in it.
    /// </summary>
    public class OscWindow
    {
        public OscWindow(string line)
        {
            this.Indicators = new List<Indicator>();
            this.GraphicTools = new List<GraphicTool>();

            string printableLine = line.Trim(new char[] { '\r', '\n', ' ' });

            this.HeightPercent = Helper.GetOneEntityBeforeNewLine(ref printableLine);

            // Unlike Timeframe, this takes any <Indicator> body within the window text.
            var indicators = Regex.Matches(printableLine, @"(?<=\<Indicator\>).*?(?=\</Indicator\>)", RegexOptions.Singleline);
            foreach (Match indicator in indicators)
            {
                Indicator window_indicator = new Indicator(indicator.Value);
                this.Indicators.Add(window_indicator);
            }
            
            // Only the first PaintTools block is read; without one, GraphicTools stays empty.
            var toolsMatch = Regex.Match(printableLine, @"(?<=\<PaintTools\>).*?(?=\</PaintTools\>)", RegexOptions.Singleline);
            if (toolsMatch.Success)
            {
                string toolsText = toolsMatch.Value.Trim(new char[] { '\r', '\n', ' ' });

                // Each line of the block is offered to Helper.GetGraphicTool, and lines for which
                // it returns null are dropped.
                string[] toolsOptions = toolsText.Split('\n');

                foreach (string option in toolsOptions)
                {
                    var tool = Helper.GetGraphicTool(option);
                    if (tool != null)
                        this.GraphicTools.Add(tool);
                }
            }
        }

        public string HeightPercent { get; set; }

        public List<Indicator> Indicators { get; set; }

        public List<GraphicTool> GraphicTools { get; set; }

        /// <summary>
        /// Writes PaintTools before Indicators, and still writes both tag pairs when a list is
        /// empty.
        /// </summary>
        public void WriteWindowToFile(StreamWriter sw, List<IndicatorParameters> indicatorsList)
        {
            sw.WriteLine("              <Oscillator>");
            sw.WriteLine("                WinHeight=" + this.HeightPercent);

            sw.WriteLine("                <PaintTools>");

            foreach (GraphicTool tool in this.GraphicTools)
            {
                tool.WriteToolToFile(sw);
            }

            sw.WriteLine("                </PaintTools>");

            sw.WriteLine("                <Indicators>");
            foreach (Indicator indicator in this.Indicators)
            {
                indicator.WriteIndicatorToFile(sw, indicatorsList);
            }
            sw.WriteLine("                </Indicators>");

            sw.WriteLine("              </Oscillator>");
        }
    }

    /// <summary>
    /// One indicator entry with library and display names, parameters, levels and per-line options,
    /// written as an &lt;Indicator&gt; block only when the indicator is known.
    /// </summary>
    public class Indicator
    {
        public Indicator(string line)
        {            
            this.Options = new List<string>();

            string printableLine = line.Trim(new char[] { '\r', '\n', ' ' });
            // The first line holds the library name, the quoted short library name and the options
            // count. The second holds the indicator name and parameters, then come one line each
            // for oscillator height and levels, and every remaining line is an option.
            string infoLine = Helper.GetOneEntityBeforeNewLine(ref printableLine);

            this.LibName = Helper.GetOneEntity(ref infoLine);

            int separatorIndex = infoLine.IndexOf("\"", 1); // 0-е вхождение, которые могут встречаться – оно для пакета. Имеет следующий вид: ":Examples/MACD.ex4". Поэтому будем искать начиная со второго символа.
            // ShortLibName keeps its surrounding quotes here, and WriteIndicatorToFile strips them
            // before lookup. Remove drops one character more than Substring took, the separator
            // after the closing quote, leaving the options count.
            string shortLibName = infoLine.Substring(0, separatorIndex + 1);
            infoLine = infoLine.Remove(0, separatorIndex + 2);

            this.ShortLibName = shortLibName;
            this.OptionsCount = infoLine.Trim();

            string nameAndParametersLine = Helper.GetOneEntityBeforeNewLine(ref printableLine);
            string shortIndicatorName = Helper.GetOneEntity(ref nameAndParametersLine);

            // Quotes and spaces are trimmed from both ends of the name; the rest of the line,
            // trimmed, becomes Params.
            this.ShortIndicatorName = shortIndicatorName.Trim(new char[] { '"', ' ' });

            this.Params = nameAndParametersLine.Trim();

            this.OscWindowHeight = Helper.GetOneEntityBeforeNewLine(ref printableLine);
            this.Levels = Helper.GetOneEntityBeforeNewLine(ref printableLine);

            // Reads options until the remaining text is used up.
            while (!string.IsNullOrEmpty(printableLine))
            {
                string option = Helper.GetOneEntityBeforeNewLine(ref printableLine).Trim();

                // Options ending in eight hex digits, a digit and one to five digits, separated by
                // spaces, are rewritten with commas, so AABBCCDD 0 1 becomes AABBCCDD,0,1; other
                // options are kept unchanged.
                bool oldColorType = Regex.IsMatch(option, @"([a-fA-F]|[0-9]){8}\s\d\s\d{1,5}$");
                if (oldColorType)
                {
                    option = option.Replace(' ', ',');
                }

                this.Options.Add(option);
            }
        }

        public string LibName { get; set; }

        public string ShortLibName { get; set; }

        public string OptionsCount { get; set; }

        public string ShortIndicatorName { get; set; }

        public string Params { get; set; }

        public string OscWindowHeight { get; set; }

        public string Levels { get; set; }

        public List<string> Options { get; set; }

        public void WriteIndicatorToFile(StreamWriter sw, List<IndicatorParameters> indicatorsList)
        {
            // Strips the quotes kept by the constructor so ShortLibName can equal an
            // IndicatorParameters.Name. This changes the stored value, and repeating it has no
            // further effect.
            this.ShortLibName = this.ShortLibName.Trim(new char[] { '"' });

            IndicatorParameters param = indicatorsList.Find(n => n.Name == this.ShortLibName);
            // An indicator with no matching entry in indicatorsList is left out of the output
            // entirely.
            if (param != null)
            {
                sw.WriteLine("                  <Indicator>");
                sw.WriteLine("                    <Info>");
                sw.WriteLine("                      LibName=" + this.LibName);
                sw.WriteLine("                      ShortName=" + this.ShortLibName);
                sw.WriteLine("                      NameAndParams=" + this.ShortIndicatorName + " " + this.Params);
                sw.WriteLine("                    </Info>");
                sw.WriteLine("                    <Options>");
                sw.WriteLine("                      Levels=" + this.GetLevelsString());

                // Options are written only when their count equals parameters plus buffers. For 3
                // parameters and 2 buffers, exactly 5 options are needed: Options[0..2] go under
                // the parameter names and Options[3..4] under the buffer names. On any mismatch
                // the Options block holds only Levels.
                if (this.Options.Count == param.ParametersList.Count + param.BufferNames.Count)
                {
                    for (int i = 0; i < param.ParametersList.Count; i++)
                    {
                        string pName = param.ParametersList[i];
                        sw.WriteLine("                      " + pName + "=" + this.Options[i]);
                    }

                    for (int i = 0; i < param.BufferNames.Count; i++)
                    {
                        int optIndex = param.ParametersList.Count + i;
                        sw.WriteLine("                      " + param.BufferNames[i] + "=" + this.Options[optIndex]);
                    }
                }

                sw.WriteLine("                    </Options>");
                sw.WriteLine("                  </Indicator>");
            }
        }
        
        /// <summary>
        /// Turns Levels into one {…} group per level, with spaces replaced by commas; if the first
        /// token is not an integer the result is empty.
        /// </summary>
        private string GetLevelsString()
        {
            StringBuilder sb = new StringBuilder();

            string printLevels = this.Levels;
            // The first token gives the number of levels that follow; a count of 0 skips the loop
            // and gives an empty string.
            string firstItem = Helper.GetOneEntity(ref printLevels);
            int levelsCount;
            string singleLevel = "";

            if (int.TryParse(firstItem, System.Globalization.NumberStyles.Any, null, out levelsCount))
            {                
                for (int i = 0; i < levelsCount; i++)
                {                    
                    // Drops leading spaces left at the front by the previous token or the previous
                    // Remove.
                    printLevels = printLevels.Trim();

                    if (i < levelsCount - 1)
                    {                                                
                        // Every level but the last is cut at the position GetIndexOfNth returns
                        // for the fifth space, and that text is removed before the next pass.
                        int spaceCount = Helper.GetIndexOfNth(printLevels, ' ', 5);                        

                        singleLevel = printLevels.Substring(0, spaceCount);
                        singleLevel = singleLevel.Replace(' ', ',');
                        printLevels = printLevels.Remove(0, spaceCount);
                    }
                    else
                    {
                        // last item
                        singleLevel = printLevels.Replace(' ', ',');
                    }                    

                    sb.Append("{");
                    sb.Append(singleLevel);
                    sb.Append("}");
                }
            }            

            return sb.ToString();
        }
    }
}
