/*
 * Parses a text label and writes it as a one-point paint tool with font, alignment and text
 * fields. The constructor splits the definition into quoted and unquoted pieces. Quoted pieces
 * give the name, text, font and timeframes. The unquoted gaps between them carry the anchor point
 * with its alignments, and the color, size, style flags and linking style. GetFontStyleId folds
 * the three style flags into one number for FontStyle.
 */
using System.IO;

namespace FtSettingsConverter
{
    public class TextTool : GraphicTool
    {
        public string Text { get; set; }

        public string LinkingDate { get; set; }

        public string LinkingPrice { get; set; }

        public string VerticalAlignment { get; set; }

        public string HorizontalAlignment { get; set; }

        public string SelectedText { get; set; }

        public string Font { get; set; }

        public string Color { get; set; }

        public string FontSize { get; set; }

        public string Bold { get; set; }

        public string Italic { get; set; }

        public string Underline { get; set; }

        public string LinkingStyle { get; set; }

        public TextTool(string line)
        {
            ToolType = ToolType.obj_Text;
            // Cuts the text off at the first quote instead of just after it, so the first match is
            // the name.
            string workLine = line.Remove(0, line.IndexOf('"'));

            var matchCollection = GetStringsCollection(workLine);

            // Index 3 and index 5 are the unquoted gaps between quoted values, as explained on
            // GraphicTool.GetStringsCollection. They hold the link data and the attribute data.
            Name = matchCollection[0].Value.Replace("label ","");
            Text = matchCollection[2].Value;
            Font = matchCollection[4].Value;
            Timeframes = matchCollection[6].Value.Replace(" ", ",");

            // The link gap reads "date time price valign halign".
            var linkStrings = matchCollection[3].Value.Trim().Split(' ');
            LinkingDate = linkStrings[0] +" "+ linkStrings[1];
            LinkingPrice = linkStrings[2];
            VerticalAlignment = linkStrings[3];
            HorizontalAlignment = linkStrings[4];
            SelectedText = "0";

            // The attribute gap reads "color size bold italic underline linkingStyle".
            var attrString = matchCollection[5].Value.Trim().Split(' ');
            Color = attrString[0];
            FontSize = attrString[1];
            Bold = attrString[2];
            Italic = attrString[3];
            Underline = attrString[4];
            LinkingStyle = attrString[5];
        }

        /// <summary>
        /// Works as a bit sum where bold adds 1, italic adds 2 and underline adds 4. For example,
        /// bold with underline gives 5, and all three give 7. Any flag value other than "0" counts
        /// as set.
        /// </summary>
        private int GetFontStyleId()
        {
            if (Bold == "0")
            {
				if (Italic == "0")
                {
					if (Underline == "0")
					{
						return 0;
					}
					return 4;
				}
				if (Underline == "0")
				{
					return 2;
				}
				return 6;
			}
			if (Italic == "0")
			{
			    if (Underline == "0")
			    {
			        return 1;
			    }
			    return 5;
			}
			if (Underline == "0")
			{
			    return 3;
			}
			return 7;
		}

        protected override string GetMaxPoints()
        {
            return "1";
        }

        protected override string GetPointsString()
        {
            return "{" + LinkingDate.Trim() + "," + LinkingPrice + "}";
        }

        public override void WriteToolToFile(StreamWriter sw)
        {
            base.WriteToolToFile(sw);
            sw.WriteLine("            FillInside=0");
            // The parsed linking style is written as ScreenCoords.
            sw.WriteLine("            ScreenCoords=" + LinkingStyle);
            sw.WriteLine("            ClosedPolygon=0");
            sw.WriteLine("            LineStyle=0,000000FF,1");
            sw.WriteLine("            FillStyle=0,00FF0000");

            var styleId = GetFontStyleId();
            var bgrColor = Helper.GetColor(Color);
            sw.WriteLine("            FontStyle=" + Font + "," + styleId + "," + FontSize + "," + bgrColor);
            sw.WriteLine("            Description=");
            sw.WriteLine("            Text={" + Text + "}");

            sw.WriteLine("            VAlignment=" + VerticalAlignment);
            sw.WriteLine("            HAlignment=" + HorizontalAlignment);
            sw.WriteLine("            ScrVAlignment=0");
            sw.WriteLine("            ScrHAlignment=0");
            sw.WriteLine("            TextAlignment=0");
            sw.WriteLine("          </PaintTool>");
        }


    }
}
