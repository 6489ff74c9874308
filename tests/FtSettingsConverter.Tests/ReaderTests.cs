/*
 * Checks the readers for LastState.dat, TrailingStops.dat and SymbolInfo.dat in the ft2 sample,
 * plus the indicator folder scan. Two tests cover edge cases. One reads a hand-written position
 * line that has no comment or magic number. The other reads a file that does not exist, which must
 * yield empty lists rather than throw.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace FtSettingsConverter.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void LastStateGivesAccountCurrenciesAndPositions()
        {
            var state = new LastStateDat(Path.Combine(TestFiles.Ft2, "data", "LastState.dat"));

            Assert.Equal("3", state.LastTicket);
            Assert.Equal("10140", state.Balance);
            Assert.Equal(new[] { "EURUSD 1234", "GBPUSD 77" }, state.Currencies.ConvertAll(c => c.Name + " " + c.LastTickArrayPos));
            var history = Assert.Single(state.HistoryList);
            // OrderType keeps its trailing space, as in buy and sell limit. The open position's
            // comment reads as an empty string and its magic number as 0.
            Assert.Equal(new[] { "1", "buy ", "EURUSD", "2012.11.13 05:57", "first trade", "7" },
                new[] { history.OrderID, history.OrderType, history.Currency, history.CloseTime, history.Comment, history.MagicNumber });
            var open = Assert.Single(state.OpenPosList);
            Assert.Equal(new[] { "2", "sell limit ", "GBPUSD", "0.20", "", "0" },
                new[] { open.OrderID, open.OrderType, open.Currency, open.Lot, open.Comment, open.MagicNumber });
        }

        [Fact]
        public void PositionWithoutCommentIsRead()
        {
            var file = Path.GetTempFileName();
            // Ten filler lines come before the position line, and the reader must take that line
            // as the only history entry.
            File.WriteAllLines(file, Enumerable.Repeat("x=0", 10).Concat(new[] { "#1 2012.11.12 00:00 buy 0.10 EURUSD 1.3702 1.3602 1.3802 2012.11.13 05:57 1.3800 -15.16 140.0 98.0 1.0000 10200 10100" }));

            var history = Assert.Single(new LastStateDat(file).HistoryList);
            // The last number, 10100, is read as MinEquity, and the absent comment and magic
            // number come back empty.
            Assert.Equal(new[] { "10100", "", "" }, new[] { history.MinEquity, history.Comment, history.MagicNumber });
        }

        [Fact]
        public void MissingLastStateGivesEmptyLists()
        {
            var state = new LastStateDat(Path.Combine(TestFiles.Ft2, "data", "NoSuch.dat"));

            Assert.Empty(state.Currencies);
            Assert.Empty(state.HistoryList);
            Assert.Empty(state.OpenPosList);
        }

        [Fact]
        public void TrailingStopsAreRead()
        {
            var stops = new TrailingStops(Path.Combine(TestFiles.Ft2, "data", "TrailingStops.dat")).List;

            Assert.Equal(2, stops.Count);
            Assert.Equal(new[] { "2", "1", "0", "20", "15", "5", "1.5930", "0.0001" },
                new[] { stops[0].OrderID, stops[0].Enabled, stops[0].Type, stops[0].AtProfit, stops[0].StopPoints, stops[0].StepPoints, stops[0].LastValue, stops[0].MinCurrencyPoint });
            // A seven-field line, one short of the eight-field rows read from the file, leaves
            // OrderID null.
            Assert.Null(new TrailingStop("2 1 0 20 15 5 1.5930").OrderID);
        }

        [Fact]
        public void SymbolInfoIsRead()
        {
            var info = new SymbolInfo(Path.Combine(TestFiles.Ft2, "data", "SymbolInfo.dat"));

            Assert.Equal("2", info.CurrencyNumber);
            Assert.Equal(new[] { "EURUSD 2012.11.01 2012.12.01", "GBPUSD 2012.10.01 2012.12.01" },
                info.Currencies.ConvertAll(c => c.Name + " " + c.FromDate + " " + c.EndDate));
        }

        [Fact]
        public void IndicatorWorkerListsTheForexTester3Indicators()
        {
            var indicators = new IndicatorWorker(TestFiles.NewFt3()).IndicatorsList;

            // The names are sorted so the check does not rely on directory listing order.
            Assert.Equal(new[] { "MACD", "RSI" }, indicators.ConvertAll(i => i.Name).OrderBy(n => n));
        }
    }
}
