/*
 * Drives the real form end to end: fills both folder boxes, clicks Convert, and checks the status
 * text and the files left in a fresh Forex Tester 3 folder. A separate theory checks that button
 * captions follow Translate.Instance.LanguageId.
 */
using System.IO;
using FtSettingsConverter.Common;
using Xunit;

namespace FtSettingsConverter.Tests
{
    public class ConverterFormTests
    {
        private static string ClickConvert(string ft2, string ft3)
        {
            using (var form = new FtSettingsConverterForm())
            {
                // The form is shown first because PerformClick raises Click only when the button
                // can be selected, which requires it to be visible.
                form.Show();
                form._ft2FolderTextBox.Text = ft2;
                form._ft3FolderTextBox.Text = ft3;
                form._convertButton.PerformClick();
                return form._statusLabel.Text;
            }
        }

        [Fact]
        public void ConvertWritesHistoryDesktopAndTemplates()
        {
            var ft3 = TestFiles.NewFt3();

            Assert.Equal("Conversion is complete", ClickConvert(TestFiles.Ft2, ft3));

            var history = Path.Combine(ft3, "data", "History", "EURUSD");
            Assert.True(File.Exists(Path.Combine(history, "bars.dat")));
            Assert.Contains("name=EURUSD", File.ReadAllText(Path.Combine(history, "info.dat")));
            var desktop = File.ReadAllLines(Path.Combine(ft3, "data", "desktop.dat"));
            // ActiveChart=1 is the zero-based index of the current window among the desktop tabs,
            // and position=1234 comes from LastState.
            TestFiles.AssertHasLines(desktop, "ActiveChart=1", "caption=EURUSD, H1", "position=1234", "caption=GBPUSD, RangeBars 10", "barSize=10", "caption=Profit");
            Assert.Contains("caption=EURUSD, H4", File.ReadAllText(Path.Combine(ft3, "templates", "trend.tpl")));
        }

        [Fact]
        public void ConvertWithoutForexTester2FolderShowsWhy()
        {
            Assert.Equal("Forex Tester 2 folder is not set", ClickConvert("", TestFiles.NewFt3()));
        }

        /// <summary>
        /// Language 7 is expected to fall back to the English caption.
        /// </summary>
        [Theory]
        [InlineData(0, "Convert")]
        [InlineData(1, "Конвертировать")]
        [InlineData(7, "Convert")]
        public void CaptionsFollowTheLanguage(int languageId, string convertCaption)
        {
            // LanguageId is shared singleton state, so it is reset to 0 in finally to keep other
            // tests' captions in English.
            Translate.Instance.LanguageId = languageId;
            try
            {
                using (var form = new FtSettingsConverterForm())
                {
                    Assert.Equal(convertCaption, form._convertButton.Text);
                }
            }
            finally
            {
                Translate.Instance.LanguageId = 0;
            }
        }
    }
}
