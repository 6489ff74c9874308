/*
 * Loads a chart template from a text file and rewrites it as a <Chart> block. The constructor
 * consumes the file text from front to back. Header values come one at a time through
 * Helper.GetOneEntityBeforeNewLine, which gets the text by ref so each call can shrink it. Next
 * come the color scheme text before </ColorScheme>, the paint-tool lines before </PaintTools>, and
 * finally every <Timeframe> body. WriteToFile reads the parsed fields back, hands the color
 * scheme, each graphic tool and each timeframe to their own writers, and passes the indicator list
 * on to every timeframe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FtSettingsConverter {
	public class Template {
		public string Currency { get; set; }
		public string Coord { get; set; }
		public WindowSettings WindowSettings { get; set; }
		public string WindowType { get; set; }
		public ChartWindowColorScheme ColorScheme { get; set; }
		public List<GraphicTool> GraphicTools { get; set; }
		public List<Timeframe> Timeframes { get; set; }

		public Template(string fileName) {
			GraphicTools = new List<GraphicTool>();
			Timeframes = new List<Timeframe>();
			// Encoding.Default means the file is decoded with the platform's default encoding
			// rather than one detected from the file.
			using (var sr = new StreamReader(fileName, Encoding.Default)) {
				var allText = sr.ReadToEnd();
				// The first four header entries are read in a fixed order. Currency later becomes
				// Symbol, and Coord later becomes bounds.
				Currency = Helper.GetOneEntityBeforeNewLine(ref allText);
				Coord = Helper.GetOneEntityBeforeNewLine(ref allText);
				var windowSettingsRaw = Helper.GetOneEntityBeforeNewLine(ref allText);
				WindowSettings = new WindowSettings(windowSettingsRaw, false);
				WindowType = Helper.GetOneEntityBeforeNewLine(ref allText);
				// The fifth header entry is read and discarded.
				Helper.GetOneEntityBeforeNewLine(ref allText);

				// If the closing tag is missing, IndexOf returns -1 and Substring throws
				// ArgumentOutOfRangeException. The tag itself is not part of colorSchemeRaw.
				var colorSchemeEndId = allText.IndexOf("</ColorScheme>", StringComparison.Ordinal);
				var colorSchemeRaw = allText.Substring(0, colorSchemeEndId);
				ColorScheme = new ChartWindowColorScheme(colorSchemeRaw);
				// Remove cuts only up to the tag, so </ColorScheme> stays at the front of allText.
				// The two discarded reads below step past it and the entry before the tools block.
				allText = allText.Remove(0, colorSchemeEndId);


				Helper.GetOneEntityBeforeNewLine(ref allText);
				Helper.GetOneEntityBeforeNewLine(ref allText);

				// This uses the same slicing as the color scheme: the tools text ends just before
				// </PaintTools>, and the tag is left for the discarded read that follows.
				var graphicToolsEndId = allText.IndexOf("</PaintTools>", StringComparison.Ordinal);
				var graphicsToolsText = allText.Substring(0, graphicToolsEndId);
				allText = allText.Remove(0, graphicToolsEndId);

				Helper.GetOneEntityBeforeNewLine(ref allText);

				// The text is split on '\n' only, so a trailing '\r' from CRLF files stays on each
				// line passed to Helper.GetGraphicTool. Lines for which it returns null are
				// dropped.
				var separators = new[] {'\n'};
				var graphicToolsLines = graphicsToolsText.Split(separators);
				foreach (var line in graphicToolsLines) {
					var graphicTool = Helper.GetGraphicTool(line);
					if (graphicTool != null) {
						GraphicTools.Add(graphicTool);
					}
				}
				// The lookbehind and lookahead keep the tags out of match.Value. The lazy .*?
				// stops at the first closing tag, so each pair yields its own match, and
				// Singleline lets a body span lines. Only the text after the tools block is
				// searched.
				var regexTimeFrames = Regex.Matches(allText, @"(?<=\<Timeframe\>).*?(?=\</Timeframe\>)", RegexOptions.Singleline);
				foreach (Match match in regexTimeFrames) {
					var timeframe = new Timeframe(match.Value);
					Timeframes.Add(timeframe);
				}										
			}
		}

		/// <summary>
		/// Output order is fixed: chart params, then settings with the color scheme lines embedded,
		/// then the frame with symbol, tools and timeframes. Settings the template doesn't carry
		/// are written as constants.
		/// </summary>
		public void WriteToFile(StreamWriter sw, List<IndicatorParameters> indicatorsList) {
		    var chartType = GetChartType();
		    var chartCaption = GetChartCaption();
		    sw.WriteLine("    <Chart>");
			sw.WriteLine("      ChartType=" + chartType);
			sw.WriteLine("      <params>");
			sw.WriteLine("        caption=" + chartCaption);
            // Coord is written exactly as it was read from the second header entry.
            sw.WriteLine("        bounds=" + Coord);
			sw.WriteLine("        maximized=0");
			sw.WriteLine("        child=1");
			sw.WriteLine("      </params>");
			sw.WriteLine("      <Settings>");
            sw.WriteLine("        HorzMagnifier=" + WindowSettings.HorizontalBarsScale);
            sw.WriteLine("        VerticalScale=" + WindowSettings.VerticalBarsScale);

			ColorScheme.WriteToFile(sw);

            sw.WriteLine("        FixedGrid=" + WindowSettings.FixedGrid);
            sw.WriteLine("        GridSize=" + WindowSettings.GridSizePips);
            sw.WriteLine("        Timeframe=" + WindowSettings.Timeframe);
            sw.WriteLine("        ChartStyle=" + WindowSettings.ChartType);
            sw.WriteLine("        ShowGrid=" + WindowSettings.ShowGrid);
            sw.WriteLine("        AutoScroll=" + WindowSettings.AutoScroll);
            sw.WriteLine("        RightOffset=" + WindowSettings.RightPadding);
            sw.WriteLine("        OffsetPercentage=" + WindowSettings.RightPaddingPercent);
            sw.WriteLine("        ShowVolume=" + WindowSettings.ShowVolumes);
            sw.WriteLine("        ShowHistory=" + WindowSettings.ShowAccountHistory);
            sw.WriteLine("        ShowPeriodSeparators=" + WindowSettings.ShowPeriodDelimiters);
            sw.WriteLine("        ChartOnForeground=" + WindowSettings.ChartAtTop);
            sw.WriteLine("        ShowBidLevel=" + WindowSettings.ShowBid);
            sw.WriteLine("        ShowAskLevel=" + WindowSettings.ShowAsk);
            sw.WriteLine("        ShowIndicatorValues=" + WindowSettings.ShowIndicatorValues);
            sw.WriteLine("        FixedRange=" + WindowSettings.FixedChartBoundaries);
            sw.WriteLine("        FixedTop=" + WindowSettings.TopBound);
            sw.WriteLine("        FixedBottom=" + WindowSettings.BottomBound);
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
			sw.WriteLine("        </params>");
			sw.WriteLine("        <PaintTools>");
			foreach (var graphicTool in GraphicTools) {
				graphicTool.WriteToolToFile(sw);
			}
			sw.WriteLine("        </PaintTools>");
			sw.WriteLine("        <TimeFrames>");
			foreach (var timeframe in Timeframes) {
				timeframe.WriteToFile(sw, indicatorsList);
			}
			sw.WriteLine("        </TimeFrames>");
			sw.WriteLine("      </frame>");
			sw.WriteLine("    </Chart>");
		}

	    /// <summary>
	    /// The timeframe is treated as minutes. With Currency "X" and Timeframe "240", 240 is under
	    /// 1440 and 240/60=4, giving "X, H4". Division truncates, so 90 gives "H1" and 2880 gives
	    /// "D2". A value above 10080 other than 43200, or a failed parse, appends nothing, so the
	    /// caption ends in ", ".
	    /// </summary>
	    private string GetChartCaption() {
            var sb = new StringBuilder();
            sb.Append(Currency);
	        sb.Append(", ");
            int tf;
            // NumberStyles.Any with a null provider uses the current culture and accepts a sign,
            // so "-5" parses and yields "M-5".
            if (Int32.TryParse(WindowSettings.Timeframe, NumberStyles.Any, null, out tf)) {
                if (tf < 60) {
                    sb.Append("M" + tf.ToString());
                }
                else if (tf < 1440) {
                    var h = tf / 60;
                    sb.Append("H" + h.ToString());
                }
                else if (tf == 1440) {
                    sb.Append("daily");
                }
                else if (tf < 10080) {
                    var d = tf / 1440;
                    sb.Append("D" + d.ToString());
                }
                else if (tf == 10080) {
                    sb.Append("Weekly");
                }
                else if (tf == 43200) {
                    sb.Append("Monthly");
                }
            }
            return sb.ToString();
	    }

	    /// <summary>
	    /// Contains is case-sensitive: any WindowType containing "RangeBars" maps to "1", and
	    /// everything else maps to "0".
	    /// </summary>
	    private string GetChartType() {
	        if (WindowType.Contains("RangeBars")) {
	            return "1";
	        }
	        return "0";
	    }
	}
}
