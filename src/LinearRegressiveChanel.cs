/*
 * Parses a linear regression channel line into name, timeframes, description, two points, a line
 * style and a trailing rays value, and writes them as PaintTool keys. The constructor cuts each
 * piece off the front of workLine in a fixed order, so the removal lengths must match the input
 * layout exactly. WriteToolToFile runs base.WriteToolToFile first, then adds the channel keys and
 * closes the tag.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FtSettingsConverter
{
    public class LinearRegressiveChanel : GraphicTool
    {
        /// <summary>
        /// The third quoted text in the line, written unchanged as Description=.
        /// </summary>
        public string Description { get; set; }
        public string StartDate { get; set; }
        public string StartPrice { get; set; }
        public string EndDate { get; set; }
        public string EndPrice { get; set; }

        public string LineColor { get; set; }
        public string LineStyle { get; set; }
        public string LineWidth { get; set; }

        /// <summary>
        /// All text left after the two discarded values, trimmed, and written as Rays=.
        /// </summary>
        public string LineAsRay { get; set; }

        public LinearRegressiveChanel(string line)
        {
            ToolType = ToolType.obj_TrendLine;

            // Drops the leading token, its space and the next character, so workLine starts at the
            // name.
            var workLine = line.Remove(0, line.IndexOf(' ') + 2);
            var nameEndIndex = workLine.IndexOf('"');
            Name = workLine.Substring(0, nameEndIndex);
            ///Remove name and 'not visible' string
            workLine = workLine.Remove(0, nameEndIndex + 3);
            var lastInd = workLine.IndexOf('"');
            // The first quoted text after the name holds the timeframes; inner spaces become
            // commas.
            Timeframes = workLine.Substring(0, lastInd).Replace(" ", ",");
            // Removes lastInd + 3 characters, one more than the other cuts, which takes the
            // closing quote and the two characters before the description.
            workLine = workLine.Remove(0, lastInd + 3);
            var descrEnd = workLine.IndexOf('"');
            Description = workLine.Substring(0, descrEnd);
            workLine = workLine.Remove(0, descrEnd + 2);
            StartDate = Helper.GetDateTime(ref workLine);
            StartPrice = Helper.GetOneEntity(ref workLine);
            EndDate = Helper.GetDateTime(ref workLine);
            EndPrice = Helper.GetOneEntity(ref workLine);
            LineColor = Helper.GetOneEntity(ref workLine);
            LineStyle = Helper.GetOneEntity(ref workLine);
            LineWidth = Helper.GetOneEntity(ref workLine);

            // Two values after the line width are read and discarded; the rest is kept whole as
            // LineAsRay.
            Helper.GetOneEntity(ref workLine);
            Helper.GetOneEntity(ref workLine);

            LineAsRay = workLine.Trim();
        }



        /// <summary>
        /// Adds the channel keys after the base output and writes the closing tag itself.
        /// </summary>
        public override void WriteToolToFile(StreamWriter sw)
        {
            base.WriteToolToFile(sw);

            /* TEMPLATE
<PaintTool>
  Name=XCL
  FontStyle=Arial,0,9,00FFFFFF
  Description=XOO - CAD - Linear Regressive Chanel
  Rays=0,0
  Points={{2013-12-04,02,12,36},96.311899999999994}{2013-12-04,02,21,33},96.974599999999995}
  ScreenCoords=0
  ClosedPolygon=0
  FillInside=1
  LineStyle=0,0000FF,1
  FillStyle=0,00FF0000
  ExtraColor=0000FF
  ShowPrice=1
  ClosedEnds=1
  ExtraPixels=25
</PaintTool>             
             */

            sw.WriteLine("            ScreenCoords=0");
            sw.WriteLine("            ClosedPolygon=0");
            sw.WriteLine("            FillInside=1");
            sw.WriteLine("            LineStyle=" + LineStyle + "," + Helper.GetColor(LineColor) + "," + LineWidth);
            sw.WriteLine("            FillStyle=0,00FF0000");
            sw.WriteLine("            FontStyle=Arial,0,9,00FFFFFF");
            sw.WriteLine("            Description=" + Description);
            sw.WriteLine("            Rays=" + LineAsRay);
            sw.WriteLine("          </PaintTool>");

        }

        #region Overrides

        protected override string GetMaxPoints()
        {
            return "2";
        }

        /// <summary>
        /// Two "{date,price}" groups, start then end, matching the count of 2 from GetMaxPoints.
        /// </summary>
        protected override string GetPointsString()
        {
            return "{" + StartDate + "," + StartPrice + "}" +
                "{" + EndDate + "," + EndPrice + "}";
        }

        #endregion

    }

    
}
