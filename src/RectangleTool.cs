/*
 * Parses rectangle and ellipse definitions and writes them as closed four-point paint tools. The
 * constructor reads the name, timeframes and description from quoted fields, then eleven
 * space-separated values: two opposite corners as date, time and price, plus line color, style,
 * width, fill flag and fill color. GetPointsString expands the two stored corners into all four
 * corners.
 */
using System.IO;

namespace FtSettingsConverter
{
    public class RectangleTool : GraphicTool
    {
        public string Description { get; set; }

        public string Angle1Date { get; set; }

        public string Angle1Price { get; set; }

        public string Angle2Date { get; set; }

        public string Angle2Price { get; set; }

        public string Color { get; set; }

        public string LineStyle { get; set; }

        public string LineWidth { get; set; }

        public string FillInside { get; set; }

        public string FillColor { get; set; }

        public RectangleTool(string line)
        {
            string workLine = line;
            int spaceIndex = workLine.IndexOf(' ');
            string toolTypeStr = workLine.Substring(0, spaceIndex);
            workLine = workLine.Remove(0, spaceIndex + 1);
            // The type word is compared without regard to case. Any word other than rectangle or
            // ellipse gives obj_Unknown.
            ToolType = GetToolType(toolTypeStr);

            // Quoted values sit at even indices (0 name, 2 timeframes, 4 description), as
            // explained on GraphicTool.GetStringsCollection.
            var matchCollection = GetStringsCollection(workLine);

            Name = matchCollection[0].Value;
            Timeframes = matchCollection[2].Value.Replace(" ", ",");
            Description = matchCollection[4].Value;
            // Removes everything through the description's closing quote, so the first remaining
            // token is the first corner's date.
            var indexToRemove = matchCollection[4].Index + matchCollection[4].Length + 1;
            workLine = workLine.Remove(0, indexToRemove).Trim();

            var remainderString = workLine.Split(' ');
            Angle1Date = string.Format("{0} {1}", remainderString[0], remainderString[1]);
            Angle1Price = remainderString[2];
            Angle2Date = string.Format("{0} {1}", remainderString[3], remainderString[4]);
            Angle2Price = remainderString[5];
            Color = remainderString[6];
            LineStyle = remainderString[7];
            LineWidth = remainderString[8];
            FillInside = remainderString[9];
            FillColor = remainderString[10];
        }

        private ToolType GetToolType(string toolTypeSting)
        {
            if (toolTypeSting.ToLower() == "tool_rectangle")
                return ToolType.obj_Rectangle;

            if (toolTypeSting.ToLower() == "tool_ellipse")
                return ToolType.obj_Ellipse;

            return ToolType.obj_Unknown;
        }

        public override void WriteToolToFile(StreamWriter sw)
        {
            base.WriteToolToFile(sw);
            sw.WriteLine("            FillInside=" + FillInside);
            sw.WriteLine("            ScreenCoords=0");
            // The shape is written as a closed polygon, and FillInside carries the parsed fill
            // flag, so the corner list below forms a filled outline.
            sw.WriteLine("            ClosedPolygon=1");
            var color = Helper.GetColor(Color);
            sw.WriteLine("            LineStyle=" + LineStyle + "," + color + "," + LineWidth);
            var fillColor = Helper.GetColor(FillColor);
            sw.WriteLine("            FillStyle=0," + fillColor);
            sw.WriteLine("            FontStyle=Arial,0,9,00FFFFFF");
            sw.WriteLine("            Description=" + Description);
            sw.WriteLine("          </PaintTool>");
        }

        protected override string GetMaxPoints()
        {
            return "4";
        }

        protected override string GetPointsString()
        {
            // The corners are built from the two stored points. For (D1,P1) and (D2,P2), the order
            // is {D1,P1}{D2,P1}{D2,P2}{D1,P2}, which walks around the shape.
            var upLeft = "{" + Angle1Date + "," + Angle1Price + "}";
            var upRight = "{" + Angle2Date + "," + Angle1Price + "}";
            var downRight = "{" + Angle2Date + "," + Angle2Price + "}";
            var downLeft = "{" + Angle1Date + "," + Angle2Price + "}";
            return upLeft + upRight + downRight + downLeft;
        }

    }
}
