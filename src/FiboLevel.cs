/*
 * Holds one Fibonacci level as five raw strings read from a single level text.
 */
namespace FtSettingsConverter
{
    public class FiboLevel
    {
        public string LevelValue {get;set;}
        public string LevelText { get; set; }
        public string Color {get;set;}
        public string LineStyle {get;set;}
        public string LineWidth {get;set;}

        /// <summary>
        /// Reads value, label, colour, style and width in that order from a local copy, so the
        /// caller's string is left unchanged.
        /// </summary>
        public FiboLevel(string line)
        {
            string workLine= line;
            LevelValue = Helper.GetOneEntity(ref workLine);
            LevelText = Helper.GetOneEntity(ref workLine);
            Color = Helper.GetOneEntity(ref workLine);
            LineStyle = Helper.GetOneEntity(ref workLine);
            LineWidth = Helper.GetOneEntity(ref workLine);            
        }
    }
}
