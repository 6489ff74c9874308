/*
 * Parses a triangle line into a name, timeframes, three points, a line style and a fill, and
 * writes them as PaintTool keys. Unlike the other tools, after the quoted texts it splits the rest
 * on single spaces and picks values by position. WriteToolToFile runs base.WriteToolToFile first,
 * then adds the triangle keys and closes the tag.
 */
namespace FtSettingsConverter
{
    public class Triangle : GraphicTool
    {
        public string Point1Date { get; set; }
        public string Point1Price { get; set; }
        public string Point2Date { get; set; }
        public string Point2Price { get; set; }
        public string Point3Date { get; set; }
        public string Point3Price { get; set; }

        public string LineColor { get; set; }
        public string LineStyle { get; set; }
        public string LineWidth { get; set; }
        public string FillInside { get; set; }
        public string FillColor { get; set; }

        public Triangle(string line)
        {
            var workLine = line;
            var spaceIndex = workLine.IndexOf(' ');
            // Only the leading token and its one space are removed here, unlike the two-character
            // cut used elsewhere.
            workLine = workLine.Remove(0, spaceIndex + 1);

            ToolType = ToolType.obj_AndrewsPitchfork;
            // Matches 0 and 2 are used as name and timeframes; their Index and Length also fix
            // where the point values begin.
            var reg = GetStringsCollection(workLine);

            this.Name = reg[0].Value;
            this.Timeframes = reg[2].Value.Replace(" ", ",");

            // Skips through the end of match 2 plus two more characters, so workLine starts at the
            // first point's date.
            var commonLength = reg[2].Index + reg[2].Length + 2;
            workLine = workLine.Remove(0, commonLength);
            // Split on single spaces needs at least 14 values; a shorter line throws when indexing
            // below, and a double space shifts every later value.
            var valuesArr = workLine.Split(' ');

            // A date is two tokens joined by a space, e.g. values 0 and 1; the price follows, so
            // the points sit at indexes 0–2, 3–5 and 6–8.
            Point1Date = string.Format("{0} {1}", valuesArr[0], valuesArr[1]);
            Point1Price = valuesArr[2];
            Point2Date = string.Format("{0} {1}", valuesArr[3], valuesArr[4]);
            Point2Price = valuesArr[5];
            Point3Date = string.Format("{0} {1}", valuesArr[6], valuesArr[7]);
            Point3Price = valuesArr[8];

            // Indexes 9 to 13 hold colour, style, width, the fill flag and the fill colour in that
            // order.
            LineColor = valuesArr[9];
            LineStyle = valuesArr[10];
            LineWidth = valuesArr[11];
            FillInside = valuesArr[12];
            FillColor = valuesArr[13];
        }

        /// <summary>
        /// Writes FillInside from the input and the fill colour through Helper.GetColor, sets
        /// ClosedPolygon=1, and closes the tag itself.
        /// </summary>
        public override void WriteToolToFile(System.IO.StreamWriter sw)
        {
            base.WriteToolToFile(sw);

            sw.WriteLine("            FillInside=" + FillInside);
            sw.WriteLine("            ScreenCoords=0");
            sw.WriteLine("            ClosedPolygon=1");
            var color = Helper.GetColor(LineColor);
            var fillColor = Helper.GetColor(FillColor);
            sw.WriteLine("            LineStyle=" + LineStyle + "," + color + "," + LineWidth);
            sw.WriteLine("            FillStyle=0," + fillColor);
            sw.WriteLine("            FontStyle=Arial,0,9,00FFFFFF");
            sw.WriteLine("            Description=");
            sw.WriteLine("          </PaintTool>");
        }

        #region Overrides

        protected override string GetMaxPoints()
        {
            return "3";
        }

        /// <summary>
        /// Three "{date,price}" groups in point order, matching the count of 3 from GetMaxPoints.
        /// </summary>
        protected override string GetPointsString()
        {
            return "{" + Point1Date + "," + Point1Price + "}" +
                "{" + Point2Date + "," + Point2Price + "}" +
                "{" + Point3Date + "," + Point3Price + "}";
        }

        #endregion
    }
}
