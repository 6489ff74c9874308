namespace FtSettingsConverter
{
    /// <summary>
    /// Forex Tester's own object types: the number is written as ToolType= into its files.
    /// </summary>
    public enum ToolType
    {
        /// <summary>
        /// Existing files store these numbers, so members must keep their values.
        /// </summary>
        obj_Unknown = -1,
        obj_AnyObject = 0,
        obj_HLine = 2,
        obj_TrendLine = 3,
        obj_Ray = 4,
        obj_PolyLine = 5,
        obj_AndrewsPitchfork = 10,
        obj_Text = 11,
        obj_Rectangle = 13,
        obj_Ellipse = 14
    }
}
