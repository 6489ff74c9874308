/*
 * Checks that the desktop and template readers parse the ft2 sample or hand-built text, and that
 * each window writes the expected key=value lines. Output is captured with TestFiles.Lines and
 * matched with TestFiles.AssertHasLines, which checks that each line is present but not their
 * order. Indicator lists come from a fresh folder that holds only MACD.dll and RSI.dll.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace FtSettingsConverter.Tests
{
    public class DesktopTests
    {
        /// <summary>
        /// Read once, when the class is first used, and shared by the tests that read it; if its
        /// constructor throws, each of those tests fails.
        /// </summary>
        private static readonly DesktopDat Desktop = new DesktopDat(Path.Combine(TestFiles.Ft2, "data", "desktop.dat"));

        /// <summary>
        /// Each call makes a new temp folder, so no indicator list is shared between tests.
        /// </summary>
        private static List<IndicatorParameters> Indicators()
        {
            return new IndicatorWorker(TestFiles.NewFt3()).IndicatorsList;
        }

        [Fact]
        public void DesktopDatReadsItsWindowsAndSettings()
        {
            Assert.Equal(new[] { "EURUSD", "GBPUSD" }, Desktop.ChartWindows.ConvertAll(w => w.Currency));
            Assert.Single(Desktop.ProfitWindows);
            Assert.Equal("60,15,1", Desktop.GetTimeFramesString());
            Assert.Equal("1", Desktop.Settings.Index);
            Assert.Equal("1", Desktop.Settings.MainFormMaximized);
        }

        [Fact]
        public void ChartWindowIsWrittenWithItsTimeFrames()
        {
            // The last argument comes out as position=1234, the value LastState.dat gives EURUSD.
            // This standard chart must list tf=60 and tf=15 in a TimeFrames block.
            var lines = TestFiles.Lines(sw => Desktop.ChartWindows[0].WriteWindow(sw, "1", Indicators(), "1234"));

            TestFiles.AssertHasLines(lines, "ChartType=0", "caption=EURUSD, H1", "bounds=0 0 800 600", "maximized=1",
                "HorzMagnifier=5", "Timeframe=60", "ShowHistory=1", "ShowBidLevel=1", "Symbol=EURUSD", "position=1234",
                "ToolName=Ray One", "<TimeFrames>", "tf=60", "tf=15", "ShortName=MACD", "Levels={30,0,FF,0,1}{70,0,FF,0,1}",
                "WinHeight=25", "ShortName=RSI");
        }

        [Fact]
        public void RangeChartIsWrittenWithBarSizeAndTemplate()
        {
            // A range-bar chart writes barSize and a Template block with tf=1 instead of
            // TimeFrames, and its caption names the bar size.
            var lines = TestFiles.Lines(sw => Desktop.ChartWindows[1].WriteWindow(sw, "0", Indicators(), "77"));

            TestFiles.AssertHasLines(lines, "ChartType=1", "caption=GBPUSD, RangeBars 10", "HorzMagnifier=6", "barSize=10",
                "<Template>", "tf=1", "ShortName=MACD");
            Assert.DoesNotContain("<TimeFrames>", lines);
        }

        [Fact]
        public void ProfitWindowIsWrittenWithItsColors()
        {
            var lines = TestFiles.Lines(Desktop.ProfitWindows[0].WriteWindow);

            TestFiles.AssertHasLines(lines, "bounds=0 0 300 200", "ColorScheme=00FFFFFF,00000000,00C0C0C0,0000FF00,0000FF00,00000000,00FFFFFF,0032CD32,00008000,000000FF,0000FFFF,000000FF,000000FF,0000FFFF,0000FF00,000000FF,008B3D48,008B3D48,00FF0000,00808080");
        }

        [Fact]
        public void WindowsWithoutColorsOrIndicatorsAreWritten()
        {
            var file = Path.GetTempFileName();
            // The chart window has empty tool and indicator blocks and no ColorScheme. The first
            // profit window has seven colours and the second has none.
            File.WriteAllText(file, string.Join("\r\n", "<ChartWindow>", "GBPUSD", "10 10 500 400", "3 1.00 0 20 1 2 1 1 1 0.20 0 1 0 1 1 0 1 0 0 0",
                "RangeBars 10", "<PaintTools>", "</PaintTools>", "<timeframes>", "Default", "<Timeframe>", "1", "<ChartIndicators>", "</ChartIndicators>",
                "</Timeframe>", "</timeframes>", "</ChartWindow>", "<ProfitWindow>", "0 0 300 200", "<ColorScheme>", "1", "2", "3", "4", "5", "6", "7",
                "</ColorScheme>", "</ProfitWindow>", "<ProfitWindow>", "300 0 600 200", "</ProfitWindow>"));
            var desktop = new DesktopDat(file);

            var lines = TestFiles.Lines(sw =>
            {
                desktop.ChartWindows[0].WriteWindow(sw, "0", Indicators(), "0");
                desktop.ProfitWindows.ForEach(w => w.WriteWindow(sw));
            });

            Assert.Equal(new[] { "0 0 300 200", "300 0 600 200" }, desktop.ProfitWindows.ConvertAll(w => w.Coord));
            TestFiles.AssertHasLines(lines, "<Template>", "tf=1", "bounds=300 0 600 200");
            // Only one window has colours, so a window without a ColorScheme block must write no
            // ColorScheme line.
            Assert.Single(lines, l => l.StartsWith("ColorScheme="));
        }

        /// <summary>
        /// Each row gives the first settings field, the range-bars flag and the expected magnifier.
        /// On a standard chart 4 becomes 5 and 16 stays 16. On range bars 0, 1 and 3 become 1, 2
        /// and 6. A non-numeric field gives 2.
        /// </summary>
        [Theory]
        [InlineData("4", false, "5")]
        [InlineData("16", false, "16")]
        [InlineData("0", true, "1")]
        [InlineData("1", true, "2")]
        [InlineData("3", true, "6")]
        [InlineData("x", false, "2")]
        public void HorzMagnifierFollowsTheChartKind(string scale, bool isRangeBars, string magnifier)
        {
            var settings = new WindowSettings(scale + " 1.00 0 20 60 2 1 1 1 0.20 0 1 0 1 1 0 1 0 0.000000 0.000000", isRangeBars);

            Assert.Equal(magnifier, settings.HorizontalBarsScale);
        }

        [Theory]
        [InlineData("5", "M5")]
        [InlineData("240", "H4")]
        [InlineData("1440", "daily")]
        [InlineData("2880", "D2")]
        [InlineData("10080", "Weekly")]
        [InlineData("43200", "Monthly")]
        public void CaptionNamesTheTimeFrame(string minutes, string caption)
        {
            // The minutes sit in the fifth settings field; 240 must caption as H4 and 2880 as D2.
            var window = new ChartWindow("EURUSD\r\n0 0 1 1\r\n4 1.00 0 20 " + minutes + " 2 1 1 1 0.20 0 1 0 1 1 0 1 0 0 0\r\nStandard\r\n<ColorScheme>\r\n00FFFFFF\r\n</ColorScheme>");

            TestFiles.AssertHasLines(TestFiles.Lines(sw => window.WriteWindow(sw, "0", Indicators(), "0")), "caption=EURUSD, " + caption);
        }

        /// <summary>
        /// When the four coordinates differ, a fifth field is dropped. When all four are equal, the
        /// whole source text comes back, extra word included.
        /// </summary>
        [Theory]
        [InlineData("10 20 300 400 9", "10 20 300 400")]
        [InlineData("7 7 7 7 extra", "7 7 7 7 extra")]
        public void CoordinatesKeepTheSourceWhenAllFourAreEqual(string source, string bounds)
        {
            Assert.Equal(bounds, new Coordinates(source).ToString());
        }

        [Theory]
        [InlineData(new[] { "Fast", "Slow" }, true)]
        [InlineData(new[] { "Fast" }, false)]
        public void IndicatorOptionsAreNamedWhenTheCountsMatch(string[] parameters, bool named)
        {
            // Its last body line, 0000FF00 0 1, is expected in Options[2] with commas in place of
            // the spaces.
            var indicator = new Indicator("MACD.dll \"MACD\" 3\r\n\"MACD\" 12;26;9\r\n50\r\n0\r\n12\r\n26\r\n0000FF00 0 1");
            var macd = new IndicatorParameters("MACD.dll");
            // If any of these field names changes, GetField returns null and SetValue throws a
            // NullReferenceException.
            var fields = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(IndicatorParameters).GetField("_name", fields).SetValue(macd, "MACD");
            typeof(IndicatorParameters).GetField("_parametersList", fields).SetValue(macd, new List<string>(parameters));
            typeof(IndicatorParameters).GetField("_bufferNames", fields).SetValue(macd, new List<string> { "Signal" });

            var lines = TestFiles.Lines(sw => indicator.WriteIndicatorToFile(sw, new List<IndicatorParameters> { macd }));

            Assert.Equal("0000FF00,0,1", indicator.Options[2]);
            // With two parameter names the values are labelled, as Fast=12, and the buffer name
            // labels the colour entry. With one name, neither labelled line appears.
            Assert.Equal(named, lines.Contains("Fast=12"));
            Assert.Equal(named, lines.Contains("Signal=0000FF00,0,1"));
        }

        [Fact]
        public void TemplateIsReadAndWritten()
        {
            // The sample template holds two graphic tools, My Trend and Box, on an H4 EURUSD
            // chart.
            var template = new Template(Path.Combine(TestFiles.Ft2, "templates", "trend.tpl"));

            var lines = TestFiles.Lines(sw => template.WriteToFile(sw, Indicators()));

            Assert.Equal(2, template.GraphicTools.Count);
            TestFiles.AssertHasLines(lines, "caption=EURUSD, H4", "bounds=0 0 640 480", "HorzMagnifier=5", "ToolName=My Trend",
                "ToolName=Box", "tf=240", "ShortName=MACD");
        }
    }
}
