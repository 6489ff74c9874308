/*
 * Turns one text line describing a pitchfork into a name, a description, six point-and-style
 * records and a timeframe list, then writes them as indented PaintTool key/value lines. The
 * constructor reads strictly left to right, and every step cuts its piece off the front of
 * workLine, so the order of steps fixes which text lands in which field. Records 0–2 supply the
 * three anchor points and records 3–5 supply the three ray styles. WriteToolToFile lets
 * base.WriteToolToFile run first, then adds the pitchfork keys and the closing tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FtSettingsConverter.Common;

namespace FtSettingsConverter
{
    public class AndrewsPitchfork : GraphicTool
    {
        /// <summary>
        /// Taken from between the second pair of quotes and written out unchanged as Description=.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// The constructor always adds exactly six entries; the writer indexes 3 to 5 and
        /// GetPointsString indexes 0 to 2, so a shorter list would throw there.
        /// </summary>
        public List<AndrewsPitchforkLine> Lines { get; set; }

        public AndrewsPitchfork(string line)
        {

            ToolType = ToolType.obj_AndrewsPitchfork;

            Lines = new List<AndrewsPitchforkLine>();
            // Drops the leading token, its space and one more character, so workLine starts at the
            // first character of the name.
            var workLine = line.Remove(0, line.IndexOf(' ') + 2);
            var nameEndIndex = workLine.IndexOf('"');
            Name = workLine.Substring(0, nameEndIndex);
            ///Remove name and 'not visible' string
            workLine = workLine.Remove(0, nameEndIndex + 3);
            var lastInd = workLine.IndexOf('"');
            Description = workLine.Substring(0, lastInd);
            // Cuts the description, its closing quote and one separator, leaving workLine at the
            // first record.
            workLine = workLine.Remove(0, lastInd + 2);

            //Lines
            for (int i = 0; i < 6; i++)
            {
                // Each call removes one record from the front of workLine, so after six calls only
                // the timeframe text is left.
                var ap = GetAndrewsPitchforkLine(ref workLine);
                this.Lines.Add(ap);
            }

            //Timeframe
            Timeframes = workLine.Trim(new char[] { '"', ' ' }).Replace(" ", ",");
        }


        public override void WriteToolToFile(StreamWriter sw)
        {
            base.WriteToolToFile(sw);

            /* TEMPLATE
    <PaintTool>
  Name=P1
  FontStyle=Arial,0,9,00FFFFFF
  Description=Pitchfork test
  RayStyle0=0,FF8000,1
  RayStyle1=0,00FF00,1
  RayStyle2=0,FF8000,1
  Points={{2014-04-29,02,34,24},157.024}{2014-04-28,02,34,24},155.95699999999999}{2014-04-30,02,34,24},156.875}
  ScreenCoords=0
  ClosedPolygon=0
  FillInside=1
  LineStyle=0,0000FF,1
  FillStyle=0,00FF0000
</PaintTool>             
             */


            sw.WriteLine("            ScreenCoords=0");
            sw.WriteLine("            ClosedPolygon=1");
            sw.WriteLine("            FillInside=0");
            sw.WriteLine("            LineStyle=0,000000FF,1");
            sw.WriteLine("            FillStyle=0,00FF0000");
            sw.WriteLine("            FontStyle=Arial,0,9,00FFFFFF");
            sw.WriteLine("            Description=" + Description);
            // Only records 3, 4 and 5 have their colours converted; the colours of records 0–2 are
            // never written.
            var c1 = Helper.GetColor(Lines[3].LineColor);
            var c2 = Helper.GetColor(Lines[4].LineColor);
            var c3 = Helper.GetColor(Lines[5].LineColor);
            // Each ray uses the same style,colour,width order as the LineStyle key.
            sw.WriteLine("            RayStyle0=" + Lines[3].LineStyle + "," + c1 + "," + Lines[3].LineWidth);
            sw.WriteLine("            RayStyle1=" + Lines[4].LineStyle + "," + c2 + "," + Lines[4].LineWidth);
            sw.WriteLine("            RayStyle2=" + Lines[5].LineStyle + "," + c3 + "," + Lines[5].LineWidth);

            // This method writes the closing tag itself, so any further key must be written before
            // this line.
            sw.WriteLine("          </PaintTool>");
        }

        #region Overrides

        /// <summary>
        /// Three points, matching the three braces GetPointsString emits.
        /// </summary>
        protected override string GetMaxPoints()
        {
            return "3";
        }

        /// <summary>
        /// Emits "{date,price}" for the start of records 0, 1 and 2 with no separator between
        /// groups; a start price of 157.024 gives a group ending ",157.024}". End dates and end
        /// prices are not used.
        /// </summary>
        protected override string GetPointsString()
        {
            var builder = new StringBuilder();

            for (int i = 0; i < 3; i++)
            {
                var line = Lines[i];
                builder.Append("{");
                builder.AppendFormat("{0},{1}",
                    line.StartDate, line.StartPrice);

                builder.Append("}");
            }
            return builder.ToString();
        }

        #endregion

        /// <summary>
        /// The text before the position Helper.GetIndexOfNth returns for the 13th space becomes one
        /// record; because workLine is passed by ref, the caller's string is shortened past that
        /// record.
        /// </summary>
        private AndrewsPitchforkLine GetAndrewsPitchforkLine(ref string workLine)
        {
            var lineEndIndex = Helper.GetIndexOfNth(workLine, ' ', 13);
            var lineText = workLine.Substring(0, lineEndIndex);
            workLine = workLine.Remove(0, lineEndIndex);
            // When the cut lands on a space, IndexOf returns 0 here and only that one separator is
            // removed.
            workLine = workLine.Remove(0, workLine.IndexOf(' ') + 1);

            return new AndrewsPitchforkLine(ref lineText);
        }
    }

    /// <summary>
    /// One pitchfork record held as raw strings: start and end point, colour and line style.
    /// </summary>
    public class AndrewsPitchforkLine
    {
        public string StartDate { get; set; }
        public string StartPrice { get; set; }
        public string EndDate { get; set; }
        public string EndPrice { get; set; }
        public string LineColor { get; set; }
        public string LineStyle { get; set; }
        public string LineWidth { get; set; }

        /// <summary>
        /// Fields are read in fixed order from the trimmed record; the value between colour and
        /// style is read and discarded. Afterwards the caller's string is set to empty, so no
        /// leftover text carries over.
        /// </summary>
        public AndrewsPitchforkLine(ref string line)
        {
            line = line.Trim();
            StartDate = Helper.GetDateTime(ref line);
            StartPrice = Helper.GetOneEntity(ref line);
            EndDate = Helper.GetDateTime(ref line);
            EndPrice = Helper.GetOneEntity(ref line);
            LineColor = Helper.GetOneEntity(ref line);
            Helper.GetOneEntity(ref line);
            LineStyle = Helper.GetOneEntity(ref line);
            LineWidth = Helper.GetOneEntity(ref line);
            line = string.Empty;
        }

    }

}
