/*
 * Maps English captions to a fixed Russian table through one shared instance whose LanguageId
 * picks the language.
 */
using System.Collections.Generic;

namespace FtSettingsConverter.Common
{
    /// <summary>
    /// The main window's captions and messages in the language that Program.Main sets (0 English, 1 Russian).
    /// </summary>
    public class Translate
    {
        private static readonly Translate _instance = new Translate();

        /// <summary>
        /// Keys must match the English text exactly, since the lookup is case-sensitive; any other
        /// text falls back to English.
        /// </summary>
        private static readonly Dictionary<string, string> Russian = new Dictionary<string, string>
        {
            { "Forex Tester Settings Converter", "Конвертер настроек Forex Tester" },
            { "Forex Tester 2 folder:", "Папка Forex Tester 2:" },
            { "Forex Tester 3 folder:", "Папка Forex Tester 3:" },
            { "Convert 1-minute data", "Конвертировать минутные данные" },
            { "Convert tick data", "Конвертировать тиковые данные" },
            { "Convert", "Конвертировать" },
            { "Conversion is complete", "Конвертация завершена" }
        };

        public static Translate Instance
        {
            get { return _instance; }
        }

        public int LanguageId { get; set; }

        public string this[string text]
        {
            get
            {
                string translated;
                // Any LanguageId other than 1, or text missing from the table, returns the input
                // unchanged; null text throws only when LanguageId is 1.
                if (LanguageId == 1 && Russian.TryGetValue(text, out translated))
                    return translated;
                return text;
            }
        }
    }
}
