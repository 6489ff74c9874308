/*
 * Holds the shared text-parsing steps used by the tool and state-file readers. The GetX(ref
 * workLine) methods consume a space-separated line from the front: each returns the next field and
 * removes it, plus its separator, from workLine. Callers chain these calls to read fields in
 * order. GetGraphicTool reads the first word of a tool definition line and picks the GraphicTool
 * subclass that parses the rest.
 */
using System;

namespace FtSettingsConverter
{
    public static class Helper
    {
        public static LineType GetLineTypeByText(string type)
        {
            // The text must be a plain integer, which is cast directly to the LineType value.
            return (LineType)int.Parse(type);
        }

        public static ToolType GetToolTypeByString(string type)
        {
            // Only the four simple line tool names are recognized here. tool_VLine maps to
            // obj_AnyObject, and every other string gives obj_Unknown.
            type = type.Trim();
            switch (type)
            {
                case ("tool_VLine"):
                    return ToolType.obj_AnyObject;
                case ("tool_HLine"):
                    return ToolType.obj_HLine;
                case ("tool_Ray"):
                    return ToolType.obj_Ray;
                case ("tool_TrendLine"):
                    return ToolType.obj_TrendLine;
                default:
                    return ToolType.obj_Unknown;
            }
        }

        public static string GetDateTime(ref string workLine)
        {
            // Takes everything before the second space, that is, a date and a time token. For
            // "2012.11.12 00:00 buy 0.10", it returns "2012.11.12 00:00" and leaves "buy 0.10".
            // The line is expected to contain at least two spaces.
            var index = workLine.IndexOf(' ');
            index = workLine.IndexOf(' ', index + 1);
            var result = workLine.Substring(0, index);
            workLine = workLine.Remove(0, index + 1);

            return result;
        }

        public static string GetOneEntity(ref string workLine)
        {
            // With no space left, the whole remainder is the last field, and workLine becomes
            // empty.
            var index = workLine.IndexOf(' ');
            var result = string.Empty;
            int toRemoveLength;
            if (index == -1)
            {
                result = workLine;
                toRemoveLength = workLine.Length; 
            }
            else
            {
                result = workLine.Substring(0, index);
                toRemoveLength = index + 1;
            }
            
            workLine = workLine.Remove(0, toRemoveLength);

            return result;
        }

        public static FiboLevel GetFiboLevel(ref string workLine)
        {
            // A Fibonacci level spans five space-separated tokens, so the cut is made at the fifth
            // space. The text before it goes to FiboLevel, and the text after it stays in
            // workLine.
            var index = Helper.GetIndexOfNth(workLine, ' ', 5);
            var levelstr = workLine.Substring(0, index);
            var result = new FiboLevel(levelstr);
            workLine = workLine.Remove(0, index + 1);
            return result;
        }

        /// <summary>
        /// Walks forward one occurrence at a time. For "a b c d" with ' ' and num 3, the index goes
        /// 1, 3, 5, and 5 is returned. num is counted from 1.
        /// </summary>
        public static int GetIndexOfNth(string line, char symbol, int num)
        {
            var current = 1;
            var index = line.IndexOf(symbol);
            while (current != num)
            {
                current++;
                index = line.IndexOf(symbol, index + 1);
            }
            return index;
        }

        public static string GetOneEntityBeforeNewLine(ref string workLine)
        {
            // Leading and trailing whitespace is removed first, so blank lines before the next
            // entry are skipped. Text with no CRLF is returned whole, and workLine becomes empty.
            workLine = workLine.Trim();
            var index = workLine.IndexOf("\r\n", StringComparison.Ordinal);
            var result = workLine;
            if (index == -1)
            {
                workLine = string.Empty;
                return result;
            }

            result = workLine.Substring(0, index);
            var toRemoveLength = index + 2;
            if (workLine.Length - 1 < toRemoveLength)
            {
                toRemoveLength = workLine.Length - 1;
            }
            workLine = workLine.Remove(0, toRemoveLength);

            return result;
        }

        public static string GetColor(string color)
        {
            var result = color.Trim();
            // A two-character value is padded to eight characters, so "FF" becomes "000000FF".
            // Values of any other length pass through trimmed.
            if (result.Length == 2)
                result = "000000" + result;
            return result;
        }

        public static GraphicTool GetGraphicTool(string tool)
        {
            try
            {
                GraphicTool currLine = null;
                var str = tool.Trim('\r', ' ');
                var spaceIndex = str.IndexOf(' ');
                // A line with no space has no tool type followed by data, so it yields no tool.
                if (spaceIndex == -1)
                {
                    return null;
                }
                
                var toolType = str.Substring(0, spaceIndex);
                // Each subclass constructor receives the whole trimmed line, including the type
                // word, and parses it itself. Type names not listed leave currLine null.
                switch (toolType)
                {
                    case ("tool_VLine"):
                    case ("tool_HLine"):
                    case ("tool_TrendLine"):
                    case ("tool_Ray"):
                        currLine = new LineTool(str);
                        break;
                    case ("tool_PolyLine"):
                        currLine = new PolyLineTool(str);
                        break;
                    case ("tool_TextLabel"):
                        currLine = new TextTool(str);
                        break;
                    case ("tool_Rectangle"):
                    case ("tool_Ellipse"):
                        currLine = new RectangleTool(str);
                        break;
                    case ("tool_Triangle"):
                        currLine = new Triangle(str);
                        break;
                    case ("tool_FiboRetracement"):
                        currLine = new FiboRetracement(str);
                        break;
                    case ("tool_FiboTimeZones"):
                        currLine = new TimeZones(str);
                        break;
                    case ("tool_FiboArc"):
                        currLine = new FiboArc(str);
                        break;
                    case ("tool_FiboFan"):
                        currLine = new FiboFan(str);
                        break;
                    case ("tool_FiboExtension"):
                        currLine = new FiboExtension(str);
                        break;
                    case ("tool_AndrewsPitchfork"):
                        currLine = new AndrewsPitchfork(str);
                        break;
                    case ("tool_FiboChannel"):
                        currLine = new FiboChanel(str);
                        break;
                    case ("tool_RegressionChannel"):
                        currLine = new LinearRegressiveChanel(str);
                        break;
                }
                return currLine;
            }
            catch (Exception e)
            {
                // A constructor that fails on malformed input is logged, and the line is treated
                // as having no tool, so one bad line does not stop the caller.
                Logger.Logger.Instance.LogException(e, "");
                return null;
            }
        }
    }
}
