/*
 * Parses a single straight line, ray, horizontal or vertical line from a tool definition and
 * writes it as a paint tool with one or two points. The constructor takes the name and description
 * from the quoted fields and the timeframes from the last quoted field. It then reads twelve
 * space-separated values: two date-time-price points, color, line type, style, width, tag and
 * visibility. The parameterless constructor lets PolyLineTool fill segments directly.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace FtSettingsConverter
{
    public class LineTool : GraphicTool
    {
        public string Description { get; set; }

        public string Point1Date { get; set; }

        public string Point1Price { get; set; }

        public string Point2Date { get; set; }

        public string Point2Price { get; set; }

        public string Color { get; set; }

        public LineType LineType { get; set; }

        public string Style { get; set; }

        public string Width { get; set; }

        public string Tag { get; set; }

        public string Visible { get; set; }

		public string Text { get; set; }

        public LineTool()
        {

        }

        public LineTool(string line)
        {
            string workLine = line;
            var indexSpace = workLine.IndexOf(" ");
            var toolTypeString = workLine.Substring(0, indexSpace);
            ToolType = Helper.GetToolTypeByString(toolTypeString);

            workLine = workLine.Remove(0, indexSpace + 1);

            // Matches come from the quote-splitting pattern described on
            // GraphicTool.GetStringsCollection: index 0 is the name, index 2 is the description,
            // and the odd indices are the gaps between quotes.
            MatchCollection matchCollection = Regex.Matches(workLine, "(?<=\\\").*?(?=\\\")");
            if (matchCollection.Count > 0)
            {
                Name = matchCollection[0].Value;
                Description = matchCollection[2].Value;
                // Everything up to and including the closing quote of the description is dropped,
                // so the point values come first in the remaining text.
                workLine = workLine.Remove(0, matchCollection[2].Index + matchCollection[2].Length + 1);
				Text = "";

				Timeframes = matchCollection[matchCollection.Count - 1].Value.Replace(" ", ",");
				// Removing the remaining quotes and doubled spaces lets a plain split on ' ' give
				// consecutive tokens. Tokens after the twelfth, such as the timeframes, are not
				// read.
				workLine = workLine.Replace("\"", "");
				workLine = workLine.Replace("  ", " ");
			}

            string[] currLineParams = workLine.Trim().Split(' ');
            Point1Date = currLineParams[0] + " " + currLineParams[1];
            Point1Price = currLineParams[2];
            Point2Date = currLineParams[3] + " " + currLineParams[4];
            Point2Price = currLineParams[5];
            Color = currLineParams[6];
            LineType = Helper.GetLineTypeByText(currLineParams[7]);
            Style = currLineParams[8];
            Width = currLineParams[9];
            Tag = currLineParams[10];
            Visible = currLineParams[11];
        }

        protected override string GetMaxPoints()
        {
            // Horizontal lines and tool_VLine lines, which map to obj_AnyObject, are anchored by
            // one point. All other line types use two, and GetPointsString emits the same count.
            return (ToolType == ToolType.obj_AnyObject || ToolType == ToolType.obj_HLine) ? "1" : "2";
        }

        public override void WriteToolToFile(StreamWriter sw)
        {
            base.WriteToolToFile(sw);
            sw.WriteLine("            ScreenCoords=0");
            sw.WriteLine("            FillInside=0");

            // The color goes through Helper.GetColor, so a two-character value is widened to eight
            // before it is written into LineStyle.
            var color = Helper.GetColor(Color);
            sw.WriteLine("            LineStyle=" + Style + "," + color + "," + Width);

            sw.WriteLine("            FillStyle=0,00FF0000");
            sw.WriteLine("            FontStyle=Arial,0,9,00FFFFFF");
            sw.WriteLine("            Description=" + Description);
            sw.WriteLine("            ClosedPolygon=0");
            sw.WriteLine("          </PaintTool>");
        }

        protected override string GetPointsString()
        {
            if (ToolType == ToolType.obj_AnyObject || ToolType == ToolType.obj_HLine)
            {
                return "{" + Point1Date + "," + Point1Price + "}";
            }

            return "{" + Point1Date + "," + Point1Price + "}" + "{" + Point2Date + "," + Point2Price + "}";
        }


    }
}
