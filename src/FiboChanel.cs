/*
 * Parses a three-point Fibonacci channel line into points, a line style, a list of levels and a
 * trailing rays value, then writes them as PaintTool keys. The constructor reads workLine from the
 * front in a fixed order: name, timeframes, one discarded value, three points, line style, two
 * discarded values, level count, that many levels, and then the rest. WriteToolToFile runs
 * base.WriteToolToFile first, then adds the channel keys and closes the tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FtSettingsConverter.Common;

namespace FtSettingsConverter
{
    public class FiboChanel : GraphicTool
    {
        public string Date1 { get; set; }
        public string Price1 { get; set; }
        public string Date2 { get; set; }
        public string Price2 { get; set; }
        public string Date3 { get; set; }
        public string Price3 { get; set; }

        public string LineColor { get; set; }
        public string LineStyle { get; set; }
        public string LineWidth { get; set; }

        /// <summary>
        /// Kept as raw text; only its parsed integer value decides how many levels are read.
        /// </summary>
        public string FiboLevelsCount { get; set; }
        public List<FiboLevel> FiboLevels { get; set; }

        /// <summary>
        /// Whatever text is left after the levels, trimmed, and written unchanged as Rays=.
        /// </summary>
        public string LineAsRay { get; set; }

        public FiboChanel(string line)
        {
            FiboLevels = new List<FiboLevel>();
            ToolType = ToolType.obj_TrendLine;
            // Drops the leading token, its space and the character after it, so workLine starts at
            // the name.
            var workLine = line.Remove(0, line.IndexOf(' ') + 2);
            var nameEndIndex = workLine.IndexOf('"');
            Name = workLine.Substring(0, nameEndIndex);
            ///Remove name and 'not visible' string
            workLine = workLine.Remove(0, nameEndIndex + 3);
            var lastInd = workLine.IndexOf('"');
            // In this layout the first quoted text after the name is the timeframe list, not a
            // description.
            Timeframes = workLine.Substring(0, lastInd).Replace(" ", ",");
            workLine = workLine.Remove(0, lastInd + 2);

            // A value between the timeframes and the first point that is read and discarded.
            Helper.GetOneEntity(ref workLine);

            Date1 = Helper.GetDateTime(ref workLine);
            Price1 = Helper.GetOneEntity(ref workLine);
            Date2 = Helper.GetDateTime(ref workLine);
            Price2 = Helper.GetOneEntity(ref workLine);
            Date3 = Helper.GetDateTime(ref workLine);
            Price3 = Helper.GetOneEntity(ref workLine);

            // Colour, style and width follow each other directly here, with no discarded value
            // between colour and style.
            LineColor = Helper.GetOneEntity(ref workLine);
            LineStyle = Helper.GetOneEntity(ref workLine);
            LineWidth = Helper.GetOneEntity(ref workLine);

            Helper.GetOneEntity(ref workLine);
            Helper.GetOneEntity(ref workLine);

            FiboLevelsCount = Helper.GetOneEntity(ref workLine);

            int levels;
            // If the count does not parse, no levels are read and the level text stays in
            // workLine, where it ends up inside LineAsRay. A count of zero or below gives an empty
            // Levels={} line.
            if (Int32.TryParse(FiboLevelsCount, System.Globalization.NumberStyles.Any, null, out levels))
            {
                for (int i = 0; i < levels; i++)
                {
                    // Each call passes workLine by ref and the levels are read one after another,
                    // so their order matches the input.
                    var fiboLevel = Helper.GetFiboLevel(ref workLine);
                    this.FiboLevels.Add(fiboLevel);
                }
            }


            LineAsRay = workLine.Trim();
        }

        public override void WriteToolToFile(StreamWriter sw)
        {
            base.WriteToolToFile(sw);

            /* TEMPLATE
<PaintTool>
  Name=FCF
  FontStyle=Arial,0,9,00FFFFFF
  Description=Fibo Chanel
  Levels={
    {161.8 0 0080FF 1 1}
  }
  Rays=0,0
  Points={{2014-01-02,12,45,50},156.87200000000001}{2014-01-03,12,45,50},158.28100000000001}{2014-01-03,12,45,50},158.28100000000001}
  ScreenCoords=0
  ClosedPolygon=0
  FillInside=1
  LineStyle=3,008000,1
  FillStyle=0,00FF0000
</PaintTool>             
             */

            sw.WriteLine("            ScreenCoords=0");
            sw.WriteLine("            ClosedPolygon=0");
            sw.WriteLine("            FillInside=1");
            sw.WriteLine("            LineStyle=" + LineStyle + "," + Helper.GetColor(LineColor) + "," + LineWidth);
            sw.WriteLine("            FillStyle=0,00FF0000");
            sw.WriteLine("            FontStyle=Arial,0,9,00FFFFFF");
            // Always written empty; nothing parsed here supplies a description.
            sw.WriteLine("            Description=");
            // Produces e.g. Levels={{161.8 0 <colour> 1 1}} for a single level.
            sw.WriteLine("            Levels={" + GetFiboLevelsString() + "}");
            sw.WriteLine("            Rays=" + LineAsRay);
            sw.WriteLine("          </PaintTool>");
        }

        #region Overrides

        protected override string GetMaxPoints()
        {
            return "3";
        }

        /// <summary>
        /// Three "{date,price}" groups in point order with no separator, matching GetMaxPoints.
        /// </summary>
        protected override string GetPointsString()
        {
            return "{" + Date1 + "," + Price1 + "}" +
                "{" + Date2 + "," + Price2 + "}" +
                "{" + Date3 + "," + Price3 + "}";
        }

        #endregion

        /// <summary>
        /// Each level becomes "{value text colour style width}" with the colour passed through
        /// Helper.GetColor; groups are joined with no separator, and no levels give an empty
        /// string.
        /// </summary>
        private string GetFiboLevelsString()
        {
            var builder = new StringBuilder();
            foreach (var fiboLvl in this.FiboLevels)
            {
                builder.Append("{");
                builder.AppendFormat("{0} {1} {2} {3} {4}",
                    fiboLvl.LevelValue, fiboLvl.LevelText,
                    Helper.GetColor(fiboLvl.Color),
                    fiboLvl.LineStyle, fiboLvl.LineWidth
                );
                builder.Append("}");
            }
            return builder.ToString();
        }
    }
}
