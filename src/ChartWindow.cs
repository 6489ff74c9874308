/*
 * Parses one chart-window block of a desktop file and writes it back out as a chart section with
 * params, settings, frame, paint tools, and either one indicator template or a list of timeframes.
 * The constructor reads four leading fields in order (symbol, bounds, a settings line, window
 * type), then pulls the ColorScheme, PaintTools and timeframes sections out by regex. WindowType
 * drives the whole class: when it contains "RangeBars", the settings are parsed in range-bar mode,
 * the chart type becomes "1", the caption shows the type text, and the frame gets a bar size and a
 * single template. Coordinates turns a space-separated bounds line into four integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Globalization;

namespace FtSettingsConverter
{
    public class ChartWindow
    {
        public string Currency { get; set; }

        public Coordinates Coord { get; set; }

        public WindowSettings WindowSettings { get; set; }

        /// <summary>
        /// Text containing "RangeBars" selects range-bar handling in the constructor, the caption,
        /// the chart type and the frame output.
        /// </summary>
        public string WindowType { get; set; }
        public ChartWindowColorScheme ColorScheme { get; set; }
        public List<GraphicTool> PaintTools { get; set; }
        public List<Timeframe> TimeFrames { get; set; }

        /// <summary>
        /// Expects the block body with its tags already stripped. src is passed by reference to
        /// each of the four GetOneEntityBeforeNewLine calls, so their order decides which leading
        /// field lands in which property.
        /// </summary>
        public ChartWindow(string line)
        {
            // Both lists are created before any parsing. They stay empty rather than null when a
            // section is missing, so WriteWindow can loop over them without checks.
            PaintTools = new List<GraphicTool>();
            TimeFrames = new List<Timeframe>();

            string src = line.Trim();
            this.Currency = Helper.GetOneEntityBeforeNewLine(ref src);
            this.Coord = new Coordinates(Helper.GetOneEntityBeforeNewLine(ref src));
            // The settings line is held until WindowType is known, because WindowSettings needs
            // the range-bar flag to parse it.
            string sett = Helper.GetOneEntityBeforeNewLine(ref src);
            this.WindowType = Helper.GetOneEntityBeforeNewLine(ref src);

            bool isRangeBar = this.WindowType.Contains("RangeBars");
            this.WindowSettings = new WindowSettings(sett, isRangeBar);

            // The lazy .*? with Singleline crosses line breaks and stops at the first closing tag,
            // so only the first ColorScheme section is used. ColorScheme stays null when the block
            // has none.
            Match colorScheme = Regex.Match(src, @"(?<=ColorScheme\>).*?(?=\</ColorScheme\>)", RegexOptions.Singleline);
            if (colorScheme.Success)
            {
                string cs = colorScheme.Value.Trim(new char[] { '\r', '\n', ' ' });
                this.ColorScheme = new ChartWindowColorScheme(cs);
            }

            Match paintTools = Regex.Match(src, @"(?<=PaintTools\>).*?(?=\</PaintTools\>)", RegexOptions.Singleline);
            if (paintTools.Success)
            {
                string toolInfo = paintTools.Value.Trim(new char[] { '\r', '\n', ' ' });
                // Each line of the section is offered to Helper.GetGraphicTool, and lines it
                // returns null for are skipped. An unrecognised tool is therefore dropped instead
                // of failing the whole window.
                string[] tools = toolInfo.Split('\n');
                foreach (string t in tools)
                {
                    GraphicTool tl = Helper.GetGraphicTool(t);
                    if (tl != null) PaintTools.Add(tl);
                }
            }

            Match timeframe = Regex.Match(src, @"(?<=timeframes\>).*?(?=\</timeframes\>)", RegexOptions.Singleline);
            if (timeframe.Success)
            {
                string timeframesInfo = timeframe.Value.Trim(new char[] { '\r', '\n', ' ' });
                // The first line of the section is discarded. Only the bodies of the Timeframe tag
                // pairs after it become Timeframe objects, in file order.
                Helper.GetOneEntityBeforeNewLine(ref timeframesInfo);
                MatchCollection timeframes = Regex.Matches(timeframesInfo, @"(?<=\<Timeframe\>).*?(?=\</Timeframe\>)", RegexOptions.Singleline);
                foreach (Match m in timeframes)
                {
                    Timeframe tf = new Timeframe(m.Value);
                    TimeFrames.Add(tf);
                }
            }
        }

        /// <summary>
        /// Writes the whole chart section. maximized and tickPostion are copied into the output as
        /// given, and indicatorsList is passed through to every indicator writer. The line order
        /// here is the output layout, so a new key must be inserted at its place rather than
        /// appended.
        /// </summary>
        public void WriteWindow(StreamWriter sw, string maximized, List<IndicatorParameters> indicatorsList, string tickPostion)
        {
            string c = GetChartType();
            string caption = GetChartCaption();
            sw.WriteLine("    <Chart>");
            sw.WriteLine("      ChartType=" + c);
            sw.WriteLine("      <params>");
            sw.WriteLine("        caption=" + caption);
            // Coord is set in the constructor; the null-conditional only yields an empty bounds
            // value if it was cleared afterwards.
            sw.WriteLine("        bounds=" + this.Coord?.ToString());
            sw.WriteLine("        maximized=" + maximized);
            sw.WriteLine("        child=1");
            sw.WriteLine("      </params>");
            sw.WriteLine("      <Settings>");
            sw.WriteLine("        HorzMagnifier=" + this.WindowSettings.HorizontalBarsScale);
            sw.WriteLine("        VerticalScale=" + this.WindowSettings.VerticalBarsScale);
            // The colour scheme writes its own lines between the scale keys and FixedGrid. It is
            // left out entirely when the block had no ColorScheme section.
            this.ColorScheme?.WriteToFile(sw);

            sw.WriteLine("        FixedGrid=" + this.WindowSettings.FixedGrid);
            sw.WriteLine("        GridSize=" + this.WindowSettings.GridSizePips);
            sw.WriteLine("        Timeframe=" + this.WindowSettings.Timeframe);
            sw.WriteLine("        ChartStyle=" + this.WindowSettings.ChartType);
            sw.WriteLine("        ShowGrid=" + this.WindowSettings.ShowGrid);
            sw.WriteLine("        AutoScroll=" + this.WindowSettings.AutoScroll);
            sw.WriteLine("        RightOffset=" + this.WindowSettings.RightPadding);
            sw.WriteLine("        OffsetPercentage=" + this.WindowSettings.RightPaddingPercent);
            sw.WriteLine("        ShowVolume=" + this.WindowSettings.ShowVolumes);
            sw.WriteLine("        ShowHistory=" + this.WindowSettings.ShowAccountHistory);
            sw.WriteLine("        ShowPeriodSeparators=" + this.WindowSettings.ShowPeriodDelimiters);
            sw.WriteLine("        ChartOnForeground=" + this.WindowSettings.ChartAtTop);
            sw.WriteLine("        ShowBidLevel=" + this.WindowSettings.ShowBid);
            sw.WriteLine("        ShowAskLevel=" + this.WindowSettings.ShowAsk);
            sw.WriteLine("        ShowIndicatorValues=" + this.WindowSettings.ShowIndicatorValues);
            sw.WriteLine("        FixedRange=" + this.WindowSettings.FixedChartBoundaries);
            sw.WriteLine("        FixedTop=" + this.WindowSettings.TopBound);
            sw.WriteLine("        FixedBottom=" + this.WindowSettings.BottomBound);
            // These keys have no counterpart in the parsed window and are written with fixed
            // defaults.
            sw.WriteLine("        FixedScale1x1=0");
            sw.WriteLine("        Ignore5digit=0");
            sw.WriteLine("        Scale1x1BaseLevel=0.000000");
            sw.WriteLine("        Scale1x1Offset=0");
            sw.WriteLine("        ShowBalance=0");
            sw.WriteLine("        ShowMargin=0");
            sw.WriteLine("        ShowDrawdown=0");
            sw.WriteLine("      </Settings>");
            sw.WriteLine("      <frame>");
            sw.WriteLine("        <params>");
            sw.WriteLine("          Symbol=" + Currency);
            sw.WriteLine("          position="+tickPostion);

            if (c == "1")//if RangeCharts
            {
                // For range charts, the bar size is the second space-separated token of
                // WindowType; for example, "RangeBars 10" gives barSize=10. A WindowType with no
                // space throws IndexOutOfRangeException here.
                sw.WriteLine("          barSize=" + this.WindowType.Split(new char[] { ' ' })[1]);
            }

            sw.WriteLine("        </params>");
            sw.WriteLine("        <PaintTools>");
            foreach (var pl in this.PaintTools)
            {
                pl.WriteToolToFile(sw);
            }
            sw.WriteLine("        </PaintTools>");
            if (c == "1")
            {
                // Range charts get one template. It uses the first timeframe that has any
                // indicators, or, when none has, a Timeframe built from the window's timeframe
                // setting, so tf= still gets a value.
                var Tf = this.TimeFrames.Find(t => t.Indicators.Count > 0) ?? new Timeframe(this.WindowSettings.Timeframe);
                sw.WriteLine("        <Template>");
                sw.WriteLine("          tf=" + Tf.MinutesCount);
                sw.WriteLine("          <ChartIndicators>");
                foreach (var ind in Tf.Indicators)
                {
                    ind.WriteIndicatorToFile(sw, indicatorsList);
                }
                sw.WriteLine("          </ChartIndicators>");
                sw.WriteLine("        </Template>");
            }
            else
            {
                // Non-range charts write every parsed timeframe, each with its own indicators, in
                // file order.
                sw.WriteLine("        <TimeFrames>");
                foreach (var tf in this.TimeFrames)
                {
                    tf.WriteToFile(sw, indicatorsList);
                }
                sw.WriteLine("        </TimeFrames>");
            }
            sw.WriteLine("      </frame>");
            sw.WriteLine("    </Chart>");
        }

        /// <summary>
        /// FT2 M15 - FT3 15
        /// </summary>
        /// <returns></returns>
        string GetChartCaption()
        {
            // Builds "SYMBOL, period"; for example, EURUSD with timeframe 240 gives "EURUSD, H4".
            // Range-bar windows use the WindowType text as the period instead.
            StringBuilder sb = new StringBuilder();
            sb.Append(Currency);
            sb.Append(", ");

            if (this.WindowType.Contains("RangeBars"))
            {
                sb.Append(this.WindowType);
            }
            else
            {
                int tfMin;
                // NumberStyles.Any with a null provider parses using the current culture. A
                // timeframe that does not parse adds nothing, leaving "SYMBOL, ".
                if (Int32.TryParse(WindowSettings.Timeframe, NumberStyles.Any, null, out tfMin))
                {
                    if (tfMin < 60)//minutes
                    {
                        sb.Append("M" + tfMin.ToString());
                    }
                    else if (tfMin < 1440)//Hours
                    {
                        // Integer division truncates, so 90 minutes gives H1 and 240 gives H4.
                        int hours = tfMin / 60;
                        sb.Append("H" + hours.ToString());
                    }
                    else if (tfMin == 1440)//daily
                    {
                        sb.Append("daily");
                    }
                    else if (tfMin < 10080) // Days exept daily
                    {
                        // For example, 4320 minutes gives D3; exactly 1440 was already caught
                        // above as daily.
                        int days = tfMin / 1440;
                        sb.Append("D" + days.ToString());
                    }
                    else if (tfMin == 10080) // Weekly
                    {
                        sb.Append("Weekly");
                    }
                    else if (tfMin == 43200) //  Monthly
                    {
                        // Values above 10080 other than 43200, such as 20160, match no branch and
                        // add no period text.
                        sb.Append("Monthly");
                    }
                }
            }

            return sb.ToString();
        }

        string GetChartType()
        {
            // Returns "1" for range-bar windows and "0" otherwise. WriteWindow compares against
            // "1" to decide whether to write a bar size and a single template.
            if (this.WindowType.Contains("RangeBars"))
            {
                return "1";
            }
            else
                return "0";
        }
    }

    /// <summary>
    /// Holds window bounds as four integers parsed from a space-separated line, and keeps the
    /// original text for output.
    /// </summary>
    public class Coordinates
    {
        public Coordinates(string line)
        {
            // The raw text is kept so that ToString can return it unchanged when parsing leaves
            // all four values equal.
            this._sourceCoords = line;
            // Missing or unparsable positions become 0 through GetVal; for example, "10 20" gives
            // 10, 20, 0, 0.
            string[] coords = line.Split(' ');
            this.TopX = GetVal(coords, 0);
            this.TopY = GetVal(coords, 1);
            this.BottomX = GetVal(coords, 2);
            this.BottomY = GetVal(coords, 3);
        }

        string _sourceCoords;

        public int TopX { get; set; }
        public int TopY { get; set; }
        public int BottomX { get; set; }
        public int BottomY { get; set; }
        public override string ToString()
        {
            // When all four values are equal, including the all-zero result of an unparsable line,
            // the source text is returned as read; "a b" gives 0 0 0 0 and is written back as "a
            // b". Otherwise the numbers are re-formatted; for example, 10, 20, 300, 400 gives "10
            // 20 300 400".
            if (TopX == TopY && TopX == BottomY && TopX == BottomX)
                return this._sourceCoords;
            else
                return String.Format("{0} {1} {2} {3}", TopX, TopY, BottomX, BottomY);
        }

        private int GetVal(string[] coords, int index)
        {
            // The length is checked first, so a short line yields 0 instead of throwing.
            if (coords.Length > index)
            {
                int val;

                if (Int32.TryParse(coords[index], NumberStyles.Any, null, out val))
                {
                    return val;
                }
            }
            return 0;
        }
    }
}
