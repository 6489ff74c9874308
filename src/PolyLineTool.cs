/*
 * Parses a polyline whose definition carries a name, timeframes and a description, followed by
 * '|'-separated segments. Each segment uses the same twelve-value layout as LineTool and is stored
 * as a LineTool. On output, the segments are flattened into one point list that skips endpoints
 * already seen, and the style and color of the first segment stand for the whole line.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FtSettingsConverter
{
    public class PolyLineTool : GraphicTool
    {
        public List<LineTool> Lines { get; set; }

        public PolyLineTool(string line)
        {
            Lines = new List<LineTool>();
            ToolType = ToolType.obj_PolyLine;

            // The name is the text inside the first pair of quotes.
            string workLine = line.Remove(0, line.IndexOf('"') + 1);
            int lastIndexSymbol = workLine.IndexOf('"');
            Name = workLine.Substring(0, lastIndexSymbol).Replace("Poly line", "Polyline");
            // Removes the closing quote of the name and the two characters after it, so the text
            // starts directly at the timeframes value.
            workLine = workLine.Remove(0, lastIndexSymbol + 3);
            var timeframesEndIndex = workLine.IndexOf('"');
            Timeframes = workLine.Substring(0, timeframesEndIndex).Replace(" ", ",");
            // The search for the description's closing quote starts three characters past the end
            // of the timeframes. This skips the timeframes' closing quote and the description's
            // opening quote, so an empty description is also handled.
            var descriptionEndIndex = workLine.IndexOf("\"", timeframesEndIndex + 3, System.StringComparison.Ordinal);

            workLine = workLine.Remove(0, descriptionEndIndex + 1).TrimStart();
            var linesArray = workLine.Split('|');
            foreach (var currLine in linesArray)
            {
                // Quotes and spaces around each segment are trimmed, and empty pieces, such as the
                // one after a trailing '|', are skipped.
                var currStr = currLine.Trim('"', ' ');
                if (currStr == string.Empty)
                {
                    continue;
                }

                string[] currLineParams = currStr.Split(' ');
                var currLineTool = new LineTool()
                {
                    Point1Date = currLineParams[0] + " " + currLineParams[1],
                    Point1Price = currLineParams[2],
                    Point2Date = currLineParams[3] + " " + currLineParams[4],
                    Point2Price = currLineParams[5],
                    Color = currLineParams[6],
                    LineType = Helper.GetLineTypeByText(currLineParams[7]),
                    Style = currLineParams[8],
                    Width = currLineParams[9],
                    Tag = currLineParams[10],
                    Visible = currLineParams[11],
                    Text = string.Empty
                };

                Lines.Add(currLineTool);
            }
        }

        public override void WriteToolToFile(StreamWriter sw)
        {
            base.WriteToolToFile(sw);
            // At least one segment is required, because Lines[0] supplies the style, width and
            // color of the whole polyline.
            var style = Lines[0].Style;
            var width = Lines[0].Width;
            var bgrColor = Helper.GetColor(Lines[0].Color);
            sw.WriteLine("            ScreenCoords=0");
            sw.WriteLine("            FillInside=0");
            sw.WriteLine("            LineStyle=" + style + "," + bgrColor + "," + width);
            sw.WriteLine("            FillStyle=0,00FF0000");
            sw.WriteLine("            FontStyle=Arial,0,9,00FFFFFF");
            sw.WriteLine("            Description=");
            sw.WriteLine("            ClosedPolygon=0");
            sw.WriteLine("          </PaintTool>");
        }

        protected override string GetMaxPoints()
        {
            return "1000";
        }


        protected override string GetPointsString()
        {
            var sb = new StringBuilder();
            var points = new List<Point>();
            foreach (var line in Lines)
            {
                var point1 = new Point() { Date = line.Point1Date, Price = line.Point1Price };
                var point2 = new Point() { Date = line.Point2Date, Price = line.Point2Price };
                // Adjacent segments share endpoints, so each point is emitted only the first time
                // it appears. For segments A-B and B-C, the output is {A}{B}{C}. Comparison uses
                // Point.Equals, which compares the date and price strings.
                if (points.LastIndexOf(point1) == -1)
                {
                    points.Add(point1);
                    sb.Append("{");
                    sb.AppendFormat("{0},{1}", point1.Date, point1.Price);
                    sb.Append("}");
                }

                if (points.LastIndexOf(point2) == -1)
                {
                    points.Add(point2);
                    points.Add(point1);
                    sb.Append("{");
                    sb.AppendFormat("{0},{1}", point2.Date, point2.Price);
                    sb.Append("}");
                }
            }

            return sb.ToString();
        }

        public class Point
        {
            public string Date { get; set; }
            public string Price { get; set; }

            /// <summary>
            /// Equality is by value on both strings, which is what lets the List lookups above find
            /// repeated points.
            /// </summary>
            public override bool Equals(object obj)
            {
                var point = obj as Point;
                if (point == null) return false;
                return point.Date == Date && point.Price == Price;
            }

            public override int GetHashCode()
            {
                // Combines the two string hashes consistently with Equals. unchecked lets the
                // multiplication wrap instead of throwing.
                unchecked
                {
                    return ((Date != null ? Date.GetHashCode() : 0) * 397) ^ (Price != null ? Price.GetHashCode() : 0);
                }
            }
        }
    }
}
