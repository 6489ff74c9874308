/*
 * Parses a Fibonacci retracement line through FiboTool.ParseString, then reads three options and
 * the quoted timeframes. The option values are written under different key names after the shared
 * FiboTool keys, and this method closes the tag.
 */
namespace FtSettingsConverter
{
    public class FiboRetracement : FiboTool
    {
        public string ClosedLineEnd { get; set; }
        public string ProlongLinePixels { get; set; }
        public string ShowPrices { get; set; }

        public FiboRetracement(string line) :base()
        {
            ToolType = ToolType.obj_TrendLine;
            var workLine = line.Remove(0, line.IndexOf(' ') + 2);
            ParseString(ref workLine);

            // These three values sit directly after the levels, so they rely on ParseString having
            // consumed exactly the level list.
            ClosedLineEnd = Helper.GetOneEntity(ref workLine);
            ProlongLinePixels = Helper.GetOneEntity(ref workLine);
            ShowPrices = Helper.GetOneEntity(ref workLine);

            // Text between the leading quote and the next one; inner spaces become commas.
            Timeframes = workLine.Substring(1, workLine.IndexOf('"', 1) - 1).Replace(" ", ",");
        }

        public override void WriteToolToFile(System.IO.StreamWriter sw)
        {
            base.WriteToolToFile(sw);
            /*
<PaintTool>
  Name=FRF
  FontStyle=Arial,0,9,00FFFFFF
  Description=Fibo Retracement
  Levels={
    {0 0 0000FF 1 1}
    {38.2 0 FF0000 1 1}
    {50 0 FF0000 1 1}
    {61.8 0 FF0000 1 1}
    {100 0 0000FF 1 1}
    {138.2 138.2 0000FF 1 1}
    {161.8 161.8 0000FF 1 1}
    {200 200 0000FF 1 1}
    {261.8 261.8 0000FF 1 1}
    {    423.6 423.6 0000FF 1 1}
    {-161.8 -161.8 0000FF 1 1}
    {-138.2 -138.2 0000FF 1 1}
    {-100 -100 0000FF 1 1}
    {-61.8 -61.8 0000FF 1 1}
    {-50 0 FF0000 1 1}
    {-38.2 0 FF0000 1 1}
  }
  ClosedEnds=1
  ExtraPixels=100
  ShowPrice=1
  Points={{2013-12-04,02,14,17},96.660700000000006}{2013-12-05,02,48,21},100.8724}
  ScreenCoords=0
  ClosedPolygon=0
  FillInside=1
  LineStyle=0,0000FF,1
  FillStyle=0,00FF0000
</PaintTool>
             */
            sw.WriteLine("            ClosedEnds=" + ClosedLineEnd);
            // ProlongLinePixels is written as ExtraPixels and ShowPrices as ShowPrice;
            // ClosedLineEnd above is written as ClosedEnds.
            sw.WriteLine("            ExtraPixels=" + ProlongLinePixels);
            sw.WriteLine("            ShowPrice=" + ShowPrices);
            sw.WriteLine("          </PaintTool>");

        }
    }
}
