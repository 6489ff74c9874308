using System;
using System.IO;
using System.Linq;
using Xunit;

namespace FtSettingsConverter.Tests
{
    public class PaintToolTests
    {
        /// <summary>
        /// The tool's full output, split into trimmed lines.
        /// </summary>
        private static string[] Write(GraphicTool tool)
        {
            return TestFiles.Lines(tool.WriteToolToFile);
        }

        /// <summary>
        /// Each row holds the expected class, the source line, and the expected output lines joined
        /// by '|'. The test splits on '|', so no expected line may contain one.
        /// </summary>
        [Theory]
        [InlineData(typeof(LineTool), "tool_TrendLine \"1\" \"d\" 2014.01.02 10:00 1.3600 2014.01.03 10:00 1.3660 0000FF 0 0 2 0 1 \"60\"",
            "ToolName=1|ToolType=3|Points={2014.01.02 10:00,1.3600}{2014.01.03 10:00,1.3660}|MaxPoints=2|TimeFrames=60|Description=d")]
        [InlineData(typeof(LineTool), "tool_HLine \"level\" \"\" 2014.01.02 10:00 1.3550 2014.01.02 10:00 1.3550 FF 1 2 1 0 1 \"60\"",
            "ToolType=2|Points={2014.01.02 10:00,1.3550}|MaxPoints=1|TimeFrames=60|LineStyle=2,000000FF,1")]
        [InlineData(typeof(LineTool), "tool_VLine \"vert\" \"v\" 2014.01.02 10:00 1.3550 2014.01.02 10:00 1.3550 00FF00 0 0 1 0 1 \"60\"",
            "ToolType=0|Points={2014.01.02 10:00,1.3550}|MaxPoints=1|TimeFrames=60")]
        [InlineData(typeof(LineTool), "tool_Ray \"ray one\" \"r\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 0000FF 0 0 2 0 1 \"1\"",
            "ToolName=Ray One|ToolType=4|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}|MaxPoints=2|TimeFrames=1")]
        [InlineData(typeof(PolyLineTool), "tool_PolyLine \"Poly line 1\" \"1 5\" \"\" \"2014.01.02 10:00 1.35 2014.01.02 11:00 1.36 00FF00 0 0 1 0 1\"|\"2014.01.02 11:00 1.36 2014.01.02 12:00 1.34 00FF00 0 0 1 0 1\"|",
            "ToolName=Polyline 1|ToolType=5|Points={2014.01.02 10:00,1.35}{2014.01.02 11:00,1.36}{2014.01.02 12:00,1.34}|MaxPoints=1000|TimeFrames=1,5")]
        [InlineData(typeof(TextTool), "tool_TextLabel \"label Note\" \"Hello world\" 2014.01.02 10:00 1.3500 0 1 \"Arial\" 0000FF 10 1 0 1 0 \"1 5 15\"",
            "ToolName=Note|ToolType=11|Points={2014.01.02 10:00,1.3500}|MaxPoints=1|TimeFrames=1,5,15|FontStyle=Arial,5,10,0000FF|Text={Hello world}")]
        [InlineData(typeof(RectangleTool), "tool_Rectangle \"box\" \"1 5\" \"box desc\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.34 FF0000 0 1 1 00FF00",
            "ToolType=13|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.35}{2014.01.03 10:00,1.34}{2014.01.02 10:00,1.34}|MaxPoints=4|TimeFrames=1,5|Description=box desc")]
        [InlineData(typeof(RectangleTool), "tool_Ellipse \"oval\" \"60\" \"e\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.34 FF0000 0 1 0 00FF00",
            "ToolType=14|MaxPoints=4|TimeFrames=60|FillInside=0")]
        [InlineData(typeof(Triangle), "tool_Triangle \"tri\" \"1 5\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.34 2014.01.04 10:00 1.36 FF0000 0 1 1 00FF00",
            "ToolType=10|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.34}{2014.01.04 10:00,1.36}|MaxPoints=3|TimeFrames=1,5")]
        [InlineData(typeof(FiboRetracement), "tool_FiboRetracement \"fibo r\" \"retr\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 0000FF 0 0 1 0 0 0 0 2 0 0 0000FF 0 1 61.8 61.8 FF0000 0 1 1 100 1 \"1 5\"",
            "ToolType=3|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}|MaxPoints=2|TimeFrames=1,5|Levels={{0 0 0000FF 0 1}{61.8 61.8 FF0000 0 1}}|ExtraPixels=100")]
        [InlineData(typeof(TimeZones), "tool_FiboTimeZones \"zones\" \"tz\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 008000 0 0 1 0 0 0 0 1 1 1 008000 0 1 \"15\"",
            "ToolType=3|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}|MaxPoints=2|TimeFrames=15")]
        [InlineData(typeof(FiboArc), "tool_FiboArc \"arc\" \"fa\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 008000 0 3 1 0 0 0 0 1 38.2 0 66CCFF 1 1 0 0 \"60\"",
            "ToolType=3|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}|MaxPoints=2|TimeFrames=60|ClosedEllipse=0")]
        [InlineData(typeof(FiboFan), "tool_FiboFan \"fan\" \"ff\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 008000 0 3 1 0 0 0 0 1 50 0 000080 1 1 \"60\"",
            "ToolType=3|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}|MaxPoints=2|TimeFrames=60")]
        [InlineData(typeof(FiboExtension), "tool_FiboExtension \"ext\" \"1 5\" \"\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 2014.01.04 10:00 1.355 0000FF 0 1 0 0 2 0 0 FF 0 1 1 1 FF0000 0 1 1 100 0",
            "ToolType=3|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}{2014.01.04 10:00,1.355}|MaxPoints=3|TimeFrames=1,5|Levels={{0 0 000000FF 0 1}{1 1 FF0000 0 1}}|ExtraPixels=100")]
        [InlineData(typeof(FiboChanel), "tool_FiboChannel \"chan\" \"1 5\" \"\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 2014.01.04 10:00 1.355 008000 3 1 0 0 2 161.8 0 0080FF 1 1 100 0 0080FF 1 1 0 0",
            "ToolType=3|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}{2014.01.04 10:00,1.355}|MaxPoints=3|TimeFrames=1,5|Levels={{161.8 0 0080FF 1 1}{100 0 0080FF 1 1}}|Rays=0 0")]
        [InlineData(typeof(LinearRegressiveChanel), "tool_RegressionChannel \"reg\" \"1 5\" \"reg desc\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 0000FF 0 1 0 0 1 0",
            "ToolType=3|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}|MaxPoints=2|TimeFrames=1,5|Description=reg desc|LineStyle=0,0000FF,1|Rays=1 0")]
        [InlineData(typeof(AndrewsPitchfork), "tool_AndrewsPitchfork \"pf\" \"pitch\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 FF8000 0 0 1 0 0 0 2014.01.03 10:00 1.36 2014.01.04 10:00 1.37 FF8000 0 0 1 0 0 0 2014.01.04 10:00 1.34 2014.01.05 10:00 1.33 FF8000 0 0 1 0 0 0 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 FF8000 0 0 1 0 0 0 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 00FF00 0 0 1 0 0 0 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 FF8000 0 2 3 0 0 0 \"1 5\"",
            "ToolType=10|Points={2014.01.02 10:00,1.35}{2014.01.03 10:00,1.36}{2014.01.04 10:00,1.34}|MaxPoints=3|TimeFrames=1,5|RayStyle1=0,00FF00,1|RayStyle2=2,FF8000,3")]
        public void EachToolKindIsWrittenWithItsPoints(Type toolClass, string line, string expected)
        {
            // The tool class is chosen from the line's leading tool_ keyword.
            var tool = Helper.GetGraphicTool(line);

            Assert.IsType(toolClass, tool);
            TestFiles.AssertHasLines(Write(tool), expected.Split('|'));
        }

        [Fact]
        public void ToolWithoutNameGetsOne()
        {
            // The empty name here is what triggers the generated name.
            var lines = Write(Helper.GetGraphicTool("tool_TrendLine \"\" \"\" 2014.01.02 10:00 1.35 2014.01.03 10:00 1.36 0000FF 0 0 2 0 1 \"60\""));

            // The name is on the second output line, followed by a generated number, so the test
            // matches a pattern rather than a fixed value.
            Assert.Matches(@"^ToolName=Obj_TrendLine \d+$", lines[1]);
        }

        [Fact]
        public void MalformedToolLineIsLoggedAndSkipped()
        {
            // The log lives beside the test assembly and grows across runs. Only text appended
            // after this point is checked, which relies on tests running one at a time.
            var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FtSettingsConverter.log");
            var logged = File.Exists(log) ? File.ReadAllText(log).Length : 0;

            // A line too short for a triangle yields null rather than throwing.
            Assert.Null(Helper.GetGraphicTool("tool_Triangle \"x\""));

            var added = File.ReadAllText(log).Substring(logged);
            Assert.Contains("Exception", added);
            // The logged text names the tool class that failed to parse.
            Assert.Contains("FtSettingsConverter.Triangle", added);
        }
    }
}
