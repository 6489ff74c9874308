namespace FtSettingsConverter {
    internal static class Utils {
        public static string Ft4Path { get; set; }

        public delegate void MessageDelegate(string message);

        public delegate void EmptyDelegate();

    }
}
