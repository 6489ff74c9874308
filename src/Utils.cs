/*
 * Holds a global settable path and two callback delegate types.
 */
namespace FtSettingsConverter {
    internal static class Utils {
        public static string Ft3Path { get; set; }

        public delegate void MessageDelegate(string message);

        public delegate void EmptyDelegate();

    }
}
