/*
 * Helpers shared by the tests: NewFt3 builds a throwaway indicator folder, and Lines and
 * AssertHasLines capture a writer's output and check it. The attribute runs test collections one
 * at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FtSettingsConverter.Tests
{
    static class TestFiles
    {
        // A copy of ../shared/ft2-sample, beside the test assembly
        public static readonly string Ft2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ft2");

        public static string NewFt3()
        {
            var ft3 = Path.Combine(Path.GetTempPath(), "ft3-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(ft3, "Indicators"));
            File.WriteAllText(Path.Combine(ft3, "Indicators", "MACD.dll"), "");
            File.WriteAllText(Path.Combine(ft3, "Indicators", "RSI.dll"), "");
            return ft3;
        }

        // What a writer gives, one trimmed line each
        public static string[] Lines(Action<StreamWriter> write)
        {
            var stream = new MemoryStream();
            // Disposing the writer flushes it into the stream, and ToArray still works once the
            // stream is closed.
            using (var sw = new StreamWriter(stream))
            {
                write(sw);
            }
            // Splitting on \n and trimming drops the \r of CRLF line ends. A final newline leaves
            // an empty last entry.
            return Encoding.UTF8.GetString(stream.ToArray()).Split('\n').Select(l => l.Trim()).ToArray();
        }

        public static void AssertHasLines(string[] lines, params string[] expected)
        {
            // The lines are trimmed again so that untrimmed arrays can be passed.
            var trimmed = lines.Select(l => l.Trim()).ToArray();
            foreach (var line in expected)
                Assert.Contains(line, trimmed);
        }
    }
}
