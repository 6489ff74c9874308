/*
 * Parses a Fibonacci fan line entirely through FiboTool.ParseString, then reads the quoted
 * timeframes that follow. When writing, it adds nothing beyond the shared FiboTool keys except the
 * closing tag.
 */
namespace FtSettingsConverter
{
    public class FiboFan : FiboTool
    {
        public FiboFan(string line)
            : base()
        {
            ToolType = ToolType.obj_TrendLine;
            var workLine = line.Remove(0, line.IndexOf(' ') + 2);
            ParseString(ref workLine);
            // Assumes workLine starts with a quote; the text up to the next quote becomes the
            // comma-separated timeframes.
            Timeframes = workLine.Substring(1, workLine.IndexOf('"', 1) - 1).Replace(" ", ",");
        }

        public override void WriteToolToFile(System.IO.StreamWriter sw)
        {
            base.WriteToolToFile(sw);

            /*
 <PaintTool>
  Name=FFF
  FontStyle=Arial,0,9,00FFFFFF
  Description=Fibo Fan
  Levels={
    {38.2 0 66CCFF 1 1}
    {50 0 000080 1 1}
    {61.8 0 6633FF 1 1}
    {100 0 000000 1 1}
    {161.8 0 AA0066 1 1}
    {200 0 0000FF 1 1}
    {261.8 261.8 6633FF 1 1}
    {423.6 423.6 6633FF 1 1}
  }
  Points={{2014-01-02,12,43,50},156.87200000000001}{2014-01-03,12,43,50},158.375}
  ScreenCoords=0
  ClosedPolygon=0
  FillInside=0
  LineStyle=3,008000,1
  FillStyle=0,00FF0000
</PaintTool>             
             */
            sw.WriteLine("          </PaintTool>");
        }
    }
}
