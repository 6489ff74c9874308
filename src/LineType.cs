namespace FtSettingsConverter
{
    /// <summary>
    /// The line type number of a Forex Tester 2 tool line.
    /// </summary>
    public enum LineType
    {
    }
}
