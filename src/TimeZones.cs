namespace FtSettingsConverter
{
    /// <summary>
    /// Time-zone form of FiboTool; the quoted timeframes follow the shared fields directly.
    /// </summary>
    public class TimeZones : FiboTool
    {
        public TimeZones(string line) :base()
        {
            ToolType = ToolType.obj_TrendLine;
            var workLine = line.Remove(0, line.IndexOf(' ') + 2);
            ParseString(ref workLine);
            // Skips the opening quote and ends before the closing one; spaces become commas.
            Timeframes = workLine.Substring(1, workLine.IndexOf('"', 1) - 1).Replace(" ", ",");
        }


        public override void WriteToolToFile(System.IO.StreamWriter sw)
        {
            base.WriteToolToFile(sw);
            /*  TEMPLATE
 
             <PaintTool>
  Name=PT1
  FontStyle=Arial,0,9,00FFFFFF
  Description=Fibo retracemend
  ScreenCoords=0
  ClosedPolygon=0
  FillInside=1
  LineStyle=0,008000,1
  FillStyle=0,00FF0000
</PaintTool>
             */
            sw.WriteLine("          </PaintTool>");
        }
    }
}
