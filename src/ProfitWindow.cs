/*
 * Parses a profit-window block and writes it as a chart section of type 3 showing the PROFIT
 * symbol. Only the bounds and an optional colour scheme come from the source block. Every other
 * setting, the empty paint tools and the one-minute template are fixed text.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;

namespace FtSettingsConverter
{
    public class ProfitWindow
    {
        /// <summary>
        /// Kept as the raw first line and written back verbatim as bounds, without numeric parsing.
        /// </summary>
        public string Coord { get; set; }

        public ProfitWindowColorScheme ProfitWindowColorScheme { get; set; }

        public ProfitWindow(string line)
        {
            string wndSettings = line;

            this.Coord = Helper.GetOneEntityBeforeNewLine(ref wndSettings);
            // Uses the same first-match ColorScheme extraction as chart windows; the property
            // stays null when the block has none.
            Match colorScheme = Regex.Match(wndSettings, @"(?<=ColorScheme\>).*?(?=\</ColorScheme\>)", RegexOptions.Singleline);
            if (colorScheme.Success)
            {
                this.ProfitWindowColorScheme = new ProfitWindowColorScheme(colorScheme.Value.Trim(new char[] { '\r', '\n', ' ' }));
            }
        }

        /// <summary>
        /// The settings keys follow the same order as in ChartWindow.WriteWindow. Here, though, the
        /// colour scheme is written as a single ColorScheme= line built from its ToString.
        /// </summary>
        public void WriteWindow(StreamWriter sw)
        {
            sw.WriteLine("    <Chart>");
            sw.WriteLine("      ChartType=3");
            sw.WriteLine("      <params>");
            sw.WriteLine("        caption=Profit");
            sw.WriteLine("        bounds=" + this.Coord);
            sw.WriteLine("        maximized=" + "0");
            sw.WriteLine("        child=1");
            sw.WriteLine("      </params>");
            sw.WriteLine("      <Settings>");
            sw.WriteLine("        HorzMagnifier=8");
            sw.WriteLine("        VerticalScale=1.00");
            // Left out when the source block had no colour scheme.
            if (this.ProfitWindowColorScheme != null)
                sw.WriteLine("        ColorScheme=" + this.ProfitWindowColorScheme.ToString());
            sw.WriteLine("        FixedGrid=" + "0");
            sw.WriteLine("        GridSize=" + "20");
            sw.WriteLine("        Timeframe=" + "1");
            sw.WriteLine("        ChartStyle=" + "2");
            sw.WriteLine("        ShowGrid=" + "1");
            sw.WriteLine("        AutoScroll=" + "1");
            sw.WriteLine("        RightOffset=" + "1");
            sw.WriteLine("        OffsetPercentage=" + "0.20");
            sw.WriteLine("        ShowVolume=" + "0");
            sw.WriteLine("        ShowHistory=" + "0");
            sw.WriteLine("        ShowPeriodSeparators=" + "1");
            sw.WriteLine("        ChartOnForeground=" + "0");
            sw.WriteLine("        ShowBidLevel=" + "0");
            sw.WriteLine("        ShowAskLevel=" + "0");
            sw.WriteLine("        ShowIndicatorValues=" + "0");
            sw.WriteLine("        FixedRange=" + "0");
            sw.WriteLine("        FixedTop=" + "0.000000");
            sw.WriteLine("        FixedBottom=" + "0.000000");
            sw.WriteLine("        FixedScale1x1=" + "0");
            sw.WriteLine("        Ignore5digit=" + "0");
            sw.WriteLine("        Scale1x1BaseLevel=" + "0.000000");
            sw.WriteLine("        Scale1x1Offset=" + "0");
            sw.WriteLine("        ShowBalance=" + "0");
            sw.WriteLine("        ShowMargin=" + "0");
            sw.WriteLine("        ShowDrawdown=" + "0");
            sw.WriteLine("      </Settings>");
            sw.WriteLine("      <frame>");
            sw.WriteLine("        <params>");
            sw.WriteLine("          Symbol=PROFIT");
            sw.WriteLine("        </params>");
            sw.WriteLine("        <PaintTools>");
            sw.WriteLine("        </PaintTools>");
            // Unlike the range-chart template in ChartWindow, this template also writes an empty
            // OscWindows section.
            sw.WriteLine("        <Template>");
            sw.WriteLine("            tf=1");
            sw.WriteLine("          <ChartIndicators>");
            sw.WriteLine("          </ChartIndicators>");
            sw.WriteLine("          <OscWindows>");
            sw.WriteLine("          </OscWindows>");
            sw.WriteLine("        </Template>");
            sw.WriteLine("      </frame>");
            sw.WriteLine("    </Chart>");
        }
    }
}
