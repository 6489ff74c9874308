/*
 * Models a chart drawing object that is written out as a "PaintTool" block. WriteToolToFile first
 * normalizes Name, then writes the header fields shared by all tools, taking the point list and
 * point count from the GetPointsString and GetMaxPoints hooks. Subclasses override those hooks and
 * extend WriteToolToFile with their own fields and the closing tag.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace FtSettingsConverter
{
    public class GraphicTool
    {
        public ToolType ToolType { get; set; }

        public string Name { get; set; }

        public string Timeframes { get; set; }

        public virtual void WriteToolToFile(StreamWriter sw)
        {
            ConvertName();
            sw.WriteLine("          <PaintTool>");
            sw.WriteLine("            ToolName=" + Name);
            int index = Name.LastIndexOf(" ");
            var shortName = index == -1 ? Name : Name.Remove(index).Trim();
            sw.WriteLine("            ShortName=" + shortName);
            sw.WriteLine("            ToolType=" + ((int)ToolType));
            var points = GetPointsString();
            sw.WriteLine("            Points=" + points);
            var maxPoints = GetMaxPoints();
            sw.WriteLine("            MaxPoints=" + maxPoints);
            sw.WriteLine("            TimeFrames=" + Timeframes);
        }

        private void ConvertName()
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(Name.Trim()))
            {
                // A blank name is replaced by the tool type's name, with any "tool_" removed, plus
                // a random number, so a name is always written.
                Name = ToolType.ToString().Replace("tool_","") + " " + new System.Random().Next();
            }

            var workName = Name.Split(' ');
            foreach (var part in workName)
            {
                if (part.Length == 0)
                    continue;
                // Upper-cases the first letter of each word and rejoins the words with single
                // spaces. Empty parts from repeated spaces are skipped, so "my  trend line"
                // becomes "My Trend Line".
                sb.Append(char.ToUpper(part[0]) + part.Substring(1, part.Length - 1) + " ");
            }
            Name = sb.ToString().Trim();
        }

        protected virtual string GetMaxPoints()
        {
            return "";
        }

        protected virtual string GetPointsString()
        {
            return "";
        }

        protected MatchCollection GetStringsCollection(string line)
        {
            // Matches the text between every pair of adjacent quote characters, including the gaps
            // between quoted values. For "a" "b" the matches are a, a single space, and b. Quoted
            // values therefore land at even indices and the unquoted text between them at odd
            // indices.
            return Regex.Matches(line, "(?<=\\\").*?(?=\\\")");
        }
    }
}
