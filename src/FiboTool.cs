/*
 * Shared base for the two-point Fibonacci tools: it parses the common front part of a line and
 * writes the common PaintTool keys. A subclass drops the leading token, calls ParseString, then
 * reads its own trailing values from the same workLine. Its WriteToolToFile writes the shared keys
 * but no closing tag, so each subclass must write its extra keys and then close the tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FtSettingsConverter
{
    public class FiboTool : GraphicTool
    {
        /// <summary>
        /// Taken from the second quoted text in the line and written unchanged as Description=.
        /// </summary>
        public string Description { get; set; }
        public string Point1Date { get; set; }
        public string Point1Price { get; set; }
        public string Point2Date { get; set; }
        public string Point2Price { get; set; }

        public string LineColor { get; set; }
        public string LineStyle { get; set; }
        public string LineWidth { get; set; }
        /// <summary>
        /// Read in ParseString just before the level count.
        /// </summary>
        public string InvertedEnds { get; set; }
        public string FiboLevelsNumber { get; set; }
        public List<FiboLevel> FiboLevels { get; set; }

        /// <summary>
        /// The list is created here so that ParseString can add levels to it.
        /// </summary>
        public FiboTool()
        {
            this.FiboLevels = new List<FiboLevel>();
        }

        /// <summary>
        /// Reads name, description, two points, colour, style, width, InvertedEnds, the level count
        /// and the levels in that order, and leaves workLine at whatever follows for the subclass.
        /// The value between colour and style and the three after width are read and discarded.
        /// </summary>
        protected void ParseString(ref string workLine)
        {
            var nameEndIndex = workLine.IndexOf('"');
            Name = workLine.Substring(0, nameEndIndex);
            ///Remove name and 'not visible' string
            workLine = workLine.Remove(0, nameEndIndex + 3);
            var lastInd = workLine.IndexOf('"');
            Description = workLine.Substring(0, lastInd);
            // Removes the description, its closing quote and one separator, leaving workLine at
            // the first point.
            workLine = workLine.Remove(0, lastInd + 2);

            Point1Date = Helper.GetDateTime(ref workLine);
            Point1Price = Helper.GetOneEntity(ref workLine);
            Point2Date = Helper.GetDateTime(ref workLine);
            Point2Price = Helper.GetOneEntity(ref workLine);

            LineColor = Helper.GetOneEntity(ref workLine);
            Helper.GetOneEntity(ref workLine);
            LineStyle = Helper.GetOneEntity(ref workLine);
            LineWidth = Helper.GetOneEntity(ref workLine);

            Helper.GetOneEntity(ref workLine);
            Helper.GetOneEntity(ref workLine);
            Helper.GetOneEntity(ref workLine);

            InvertedEnds = Helper.GetOneEntity(ref workLine);
            FiboLevelsNumber = Helper.GetOneEntity(ref workLine);

            int levelsNum = 0;
            // A count that does not parse reads no levels and leaves the level text at the front
            // of workLine for the subclass. Zero or a negative count reads nothing.
            if (Int32.TryParse(FiboLevelsNumber, System.Globalization.NumberStyles.Any, null, out levelsNum))
            {
                for (int i = 0; i < levelsNum; i++)
                {
                    var fiboLevel = Helper.GetFiboLevel(ref workLine);
                    this.FiboLevels.Add(fiboLevel);
                }
            }
        }

        /// <summary>
        /// Writes the shared keys after base.WriteToolToFile and leaves the tag open; callers add
        /// their own keys and the closing line.
        /// </summary>
        public override void WriteToolToFile(StreamWriter sw)
        {
            base.WriteToolToFile(sw);

            sw.WriteLine("            ScreenCoords=0");
            sw.WriteLine("            ClosedPolygon=0");
            sw.WriteLine("            FillInside=1");
            var color = Helper.GetColor(LineColor);
            sw.WriteLine("            LineStyle=" + LineStyle + "," + color + "," + LineWidth);
            sw.WriteLine("            FillStyle=0,00FF0000");
            sw.WriteLine("            FontStyle=Arial,0,9,00FFFFFF");
            sw.WriteLine("            Description=" + Description);
            sw.WriteLine("            Levels={" + GetFiboLevelsString() + "}");

        
        }

        /// <summary>
        /// Builds "{value text colour style width}" for each level with no separator; only the
        /// colour goes through Helper.GetColor.
        /// </summary>
        private string GetFiboLevelsString()
        {
            var builder = new StringBuilder();
            foreach (var fiboLvl in this.FiboLevels)
            {
                builder.Append("{");
                var color = Helper.GetColor(fiboLvl.Color);
                builder.AppendFormat("{0} {1} {2} {3} {4}",
                    fiboLvl.LevelValue, fiboLvl.LevelText, 
                    color,
                    fiboLvl.LineStyle, fiboLvl.LineWidth
                );
                builder.Append("}");
            }
            return builder.ToString();
        }

        #region Overrides

        /// <summary>
        /// Two points, matching the two groups in GetPointsString.
        /// </summary>
        protected override string GetMaxPoints()
        {
            return "2";
        }

        protected override string GetPointsString()
        {
            return "{" + Point1Date + "," + Point1Price + "}" +
                "{" + Point2Date + "," + Point2Price + "}";
        }

        #endregion
    }
}
