/*
 * Runs DataConverter directly against the sample Forex Tester 2 folder and checks what lands in a
 * new Forex Tester 3 folder. With the two-argument constructor the tests expect minute data only:
 * bars copied byte for byte, symbol info written, no ticks and progress at 100. With ticks alone
 * they expect only ticks.dat and a single status message. Bad folders must be refused in the
 * constructor with a plain Exception whose message names the problem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace FtSettingsConverter.Tests
{
    public class DataConverterTests
    {
        private static string Ft2File(string name)
        {
            return Path.Combine(TestFiles.Ft2, "data", "EditMode", "EURUSD", name);
        }

        [Fact]
        public void MinuteDataIsCopiedAndSymbolInfoWritten()
        {
            var ft3 = TestFiles.NewFt3();
            var statuses = new List<string>();
            var converter = new DataConverter(TestFiles.Ft2, ft3);
            // Status messages are collected through the event so their text and count can be
            // checked after the run.
            converter.OnChangeStatus += statuses.Add;

            converter.ConvertAllData();

            var history = Path.Combine(ft3, "data", "History", "EURUSD");
            Assert.Equal(File.ReadAllBytes(Ft2File(Path.Combine("1", "bars.dat"))), File.ReadAllBytes(Path.Combine(history, "bars.dat")));
            Assert.False(File.Exists(Path.Combine(history, "ticks.dat")));
            TestFiles.AssertHasLines(File.ReadAllLines(Path.Combine(history, "info.dat")),
                "name=EURUSD", "decimals=4", "Broker=Broker1", "CreditShoulder=100", "UseCreditShoulder=1");
            Assert.Contains("1-minute data converting: EURUSD", statuses);
            Assert.Equal(100, converter.ProgressState);
        }

        [Fact]
        public void TickDataIsConvertedThroughTickCnv()
        {
            var ft3 = TestFiles.NewFt3();
            var statuses = new List<string>();
            var converter = new DataConverter(TestFiles.Ft2, ft3, false, true);
            converter.OnChangeStatus += statuses.Add;

            converter.ConvertAllData();

            var history = Path.Combine(ft3, "data", "History", "EURUSD");
            Assert.Equal(File.ReadAllBytes(Ft2File("ticks.dat")), File.ReadAllBytes(Path.Combine(history, "ticks.dat")));
            Assert.False(File.Exists(Path.Combine(history, "bars.dat")));
            Assert.Equal(new[] { "Tick data converting: EURUSD" }, statuses);
        }

        [Theory]
        [InlineData("", "ft3", "Forex Tester 2 folder is not set")]
        [InlineData("ft2", "", "Forex Tester 3 folder is not set")]
        [InlineData("no-such-ft2", "ft3", "Could not found symbols information")]
        public void MissingFoldersAreRefused(string ft2, string ft3, string message)
        {
            // Assert.Throws requires the exact Exception type, not a subclass.
            var e = Assert.Throws<Exception>(() => new DataConverter(ft2, ft3));
            Assert.Equal(message, e.Message);
        }
    }
}
