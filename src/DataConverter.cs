/*
 * Moves market data from a source installation folder into a target one. For every symbol folder
 * under data\EditMode, it copies the 1-minute bars.dat and hands ticks.dat to a native converter,
 * placing both under the target's data\History\<symbol>. It then writes an info.dat per symbol
 * from data\EditMode\SymbolList.dat. The symbol list is read in the constructor, which fails early
 * if either folder is unset or the list is missing, and is read again before converting and before
 * writing the info files. Status text and a percentage are exposed through OnChangeStatus and
 * ProgressState.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace FtSettingsConverter
{
    sealed class DataConverter
    {
        /// <summary>
        /// StdCall function-pointer type so native code can call back with a progress value.
        /// FtTicksFile treats any value above 99 as finished.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallback(int progress);

        /// <summary>
        /// Native converter taking Unicode source and target paths plus an optional progress
        /// callback; ConvertTickFile passes null for the callback.
        /// </summary>
        [DllImport("TickCnv.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern void Convert(string ft2TickFile, string ft3TickFile, ProgressCallback progressCallback);

        /// <summary>
        /// Progress counters reset by LoadSymolDataList. Both filesToCopy and copiedFiles start at
        /// 1, one slot beyond the per-symbol files.
        /// </summary>
        int filesToCopy = 0;
        int copiedFiles = 0;
        int convProgress = 0;

        /// <summary>
        /// Throws when either folder is null or empty and, through LoadSymolDataList, when the
        /// symbol list file is absent. A constructed instance therefore always has a loaded list.
        /// </summary>
        public DataConverter(string ft2Folder, string ft3Folder, bool convertMinuteData = true, bool convertTickData = false)
        {
            SymbolsDataList = new List<Ft3SymbolsData>();
            _ft2Folder = ft2Folder;
            _ft3Folder = ft3Folder;
            ProgressState = 0;
            _shouldConvertMinutes = convertMinuteData;
            _shouldConvertTicks = convertTickData;


            if (string.IsNullOrEmpty(_ft2Folder))
            {
                throw new Exception("Forex Tester 2 folder is not set");
            }
            if (string.IsNullOrEmpty(_ft3Folder))
            {
                throw new Exception("Forex Tester 3 folder is not set");
            }
            LoadSymolDataList();
        }

        public event Utils.EmptyDelegate TicksConvertingComplete;

        /// <summary>
        /// Reloads the list first, which also resets the progress counters, so a repeated call
        /// starts again from 1 of N. Minutes run before ticks, and the info files are written last
        /// whichever steps are enabled.
        /// </summary>
        public void ConvertAllData()
        {
            LoadSymolDataList();

            if (_shouldConvertMinutes)
                ConvertMinutes();

            if (_shouldConvertTicks)
                ConvertTicks();

            GenerateSymbolsInfoFile();
        }

        /// <summary>
        /// Creates each symbol's target folder if needed and overwrites its info.dat with the text
        /// from Ft3SymbolsData.ToString. The symbols come from the list, not from which data files
        /// were converted.
        /// </summary>
        void GenerateSymbolsInfoFile()
        {
            LoadSymolDataList();

            foreach (var symbol in SymbolsDataList)
            {
                var symbolFolderPath = Path.Combine(_ft3Folder, "data\\History\\" + symbol.Name);

                if (!Directory.Exists(symbolFolderPath))
                {
                    Directory.CreateDirectory(symbolFolderPath);
                }

                var symbolDatFile = Path.Combine(symbolFolderPath, "info.dat");
                File.WriteAllText(symbolDatFile, symbol.ToString());
            }
        }

        void LoadSymolDataList()
        {
            // Path is relative to the source folder; each non-empty line of the file becomes one
            // symbol record.
            var symbolListFile = Path.Combine(_ft2Folder, @"data\EditMode\SymbolList.dat");

            if (!File.Exists(symbolListFile))
            {
                throw new Exception("Could not found symbols information");
            }

            // Cleared before reading, so repeated loads replace the entries rather than
            // duplicating them.
            this.SymbolsDataList.Clear();
            string strLine = string.Empty;
            using (StreamReader vStreamReader = new StreamReader(symbolListFile))
            {

                while ((strLine = vStreamReader.ReadLine()) != null)
                {
                    if (string.IsNullOrEmpty(strLine)) continue;
                    Ft3SymbolsData data = new Ft3SymbolsData(strLine);
                    SymbolsDataList.Add(data);
                }
            }
            // The progress total is 1 plus one file per symbol for each enabled data kind. For
            // example, 4 symbols with minutes only gives 5; after the first copied file,
            // copiedFiles is 2 and ProgressState is ceil(2/5*100) = 40.
            filesToCopy = 1;
            copiedFiles = 1;

            if (_shouldConvertMinutes) filesToCopy += SymbolsDataList.Count;
            if (_shouldConvertTicks) filesToCopy += SymbolsDataList.Count;
        }

        readonly string _ft2Folder;
        readonly string _ft3Folder;

        public int ProgressState { get; private set; }

        public List<Ft3SymbolsData> SymbolsDataList { get; set; }

        public event Utils.MessageDelegate OnChangeStatus;

        void OnOnChangeStatus(string message)
        {
            // Copying the event to a local first means a handler removed on another thread between
            // the check and the call cannot cause a null invocation.
            var handler = OnChangeStatus;
            if (handler != null)
            {
                handler(message);
            }
        }

        void OnTicksConvertingComplete()
        {
            var handler = TicksConvertingComplete;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Native progress callback. A value above 99 drops the head of TicksFilesToConvert and
        /// starts the next queued file; the value is then stored as the current progress.
        /// </summary>
        void progressDelegate(int progress)
        {
            if (progress > 99)
            {
                TicksFilesToConvert.RemoveAt(0);
                ConvertNextTickFile();
            }
            convProgress = progress;
        }

        /// <summary>
        /// Queue of pending tick conversions in which index 0 is the file being converted. It must
        /// be assigned before ConvertNextTickFile or either completion handler runs.
        /// </summary>
        List<FtTicksFile> TicksFilesToConvert;

        /// <summary>
        /// Raises TicksConvertingComplete once the queue is empty. Otherwise it subscribes to the
        /// head file's completion event and starts it, so queued files run one after another.
        /// </summary>
        void ConvertNextTickFile()
        {
            if (TicksFilesToConvert.Count == 0)
            {
                OnTicksConvertingComplete();
            }
            else
            {
                var fttick = TicksFilesToConvert[0];
                fttick.TicksConvertingComplete += TicksFile_TicksConvertingComplete;
                fttick.ConvertTicks();
            }
        }

        void ConvertTickFile(string ft2TicksFile, string ft3TicksFile)
        {
            Convert(ft2TicksFile, ft3TicksFile, null);

        }

        /// <summary>
        /// Resets the queue, then converts each symbol folder's ticks.dat directly through
        /// ConvertTickFile. It creates the target symbol folder when needed and advances progress
        /// by one file per conversion.
        /// </summary>
        void ConvertTicks()
        {
            TicksFilesToConvert = new List<FtTicksFile>();

            var ft2EditModeFolder = Path.Combine(_ft2Folder, "data\\EditMode");
            // A missing EditMode folder throws and stops ConvertAllData before the info files are
            // written. Symbol folders without a ticks.dat are simply skipped.
            if (!Directory.Exists(ft2EditModeFolder))
            {
                throw new Exception("Forex Tester 2 does not have tick data");
            }

            var dirs = Directory.GetDirectories(ft2EditModeFolder);
            foreach (var dir in dirs)
            {
                var tickFile = Path.Combine(dir, "ticks.dat");

                if (File.Exists(tickFile))
                {
                    var directoryInfo = new DirectoryInfo(dir);
                    var currency = directoryInfo.Name;
                    OnOnChangeStatus("Tick data converting: " + currency);

                    var ft3SymbolFolder = Path.Combine(_ft3Folder, "data\\History\\" + currency);
                    if (!Directory.Exists(ft3SymbolFolder))
                    {
                        Directory.CreateDirectory(ft3SymbolFolder);
                    }

                    var destinationTickFile = Path.Combine(ft3SymbolFolder, "ticks.dat");

                    ConvertTickFile(tickFile, destinationTickFile);

                    copiedFiles++;
                    // Uses the same formula as the minute copy, so both kinds share one
                    // percentage; see the worked example in LoadSymolDataList.
                    ProgressState = (int)Math.Ceiling(copiedFiles * 1.0 / filesToCopy * 100.0);
                }
            }
        }

        /// <summary>
        /// Runs when the head file reports completion: it removes that file and starts the next
        /// one, ending with TicksConvertingComplete once the queue is empty.
        /// </summary>
        void TicksFile_TicksConvertingComplete()
        {
            TicksFilesToConvert.RemoveAt(0);
            ConvertNextTickFile();
        }

        /// <summary>
        /// Copies each symbol's 1\bars.dat unchanged to bars.dat in the target, overwriting any
        /// existing file. Folders without that file are skipped.
        /// </summary>
        void ConvertMinutes()
        {
            var ft2EditModeFolder = Path.Combine(_ft2Folder, @"data\EditMode");

            if (!Directory.Exists(ft2EditModeFolder))
            {
                throw new Exception("Forex Tester 2 does not have minute data");
            }

            var dirs = Directory.GetDirectories(ft2EditModeFolder);
            foreach (var dir in dirs)
            {
                var minuteFile = Path.Combine(dir, @"1\bars.dat");

                if (File.Exists(minuteFile))
                {
                    var directoryInfo = new DirectoryInfo(dir);
                    var currency = directoryInfo.Name;
                    OnOnChangeStatus("1-minute data converting: " + currency);

                    var ft3SymbolFolder = Path.Combine(_ft3Folder, "data\\History\\" + currency);
                    if (!Directory.Exists(ft3SymbolFolder))
                    {
                        Directory.CreateDirectory(ft3SymbolFolder);
                    }

                    var destinationBarsFile = Path.Combine(ft3SymbolFolder, "bars.dat");

                    File.Copy(minuteFile, destinationBarsFile, true);
                    copiedFiles++;
                    ProgressState = (int)Math.Ceiling(copiedFiles * 1.0 / filesToCopy * 100.0);
                }
            }
        }

        private readonly bool _shouldConvertMinutes;
        private readonly bool _shouldConvertTicks;

        /// <summary>
        /// Symbol record for the target format: the source fields plus two credit-shoulder
        /// properties, set to 100 and 0 on creation.
        /// </summary>
        public class Ft3SymbolsData : Ft2SymbolsData
        {
            public Ft3SymbolsData(string ft2SymbolsDataInText) : base(ft2SymbolsDataInText)
            {
                CreditShoulder = 100;
                UseCreditShoulder = 0;
            }

            public double CreditShoulder { get; set; }

            public int UseCreditShoulder { get; set; }

            /// <summary>
            /// Formats one key=value line ending in Environment.NewLine. Strings and ints are
            /// written as they are, doubles and decimals go through custom format strings, and any
            /// other type yields the text unknownType.
            /// </summary>
            string GetLine(string parameterName, object parameterValue)
            {
                string res = "";
                if (parameterValue is string)
                {
                    res = string.Format("{0}={1}", parameterName, parameterValue);
                }
                else if (parameterValue is int)
                {
                    res = string.Format("{0}={1}", parameterName, parameterValue);
                }
                else if (parameterValue is double)
                {
                    res = string.Format("{0}={1:0.5}", parameterName, parameterValue);
                }
                else if (parameterValue is Decimal)
                {
                    res = string.Format("{0}={1:0.2}", parameterName, parameterValue);
                }
                else
                {
                    res = "unknownType";
                }
                return res + Environment.NewLine;
            }

            /// <summary>
            /// Produces the info.dat body, one indented key=value line per field. MinPoint,
            /// MarginCurrency and TimeShift are parsed but not written, and the two credit-shoulder
            /// lines carry fixed values.
            /// </summary>
            public override string ToString()
            {
                string res = "";
                res += GetLine("      name", this.Name);
                res += GetLine("      type", this.Type);
                res += GetLine("      decimals", this.Decimals);
                res += GetLine("      spread", this.Spread);
                res += GetLine("      lot", this.Lot);
                res += GetLine("      LotCurrency", this.LotCurrency);
                res += GetLine("      BaseCurrency", this.BaseCurrency);
                res += GetLine("      SwapLong", this.SwapLong);
                res += GetLine("      SwapShort", this.SwapShort);
                res += GetLine("      MinDistToPrice", this.MinDistToPrice);
                res += GetLine("      Margin", this.Margin);
                res += GetLine("      HedgedMargin", this.HedgedMargin);
                res += GetLine("      Broker", this.Broker);
                res += GetLine("      CreditShoulder", 100);
                res += GetLine("      UseCreditShoulder", 1);

                return res;
            }
        }

        public class Ft2SymbolsData
        {
            /// <summary>
            /// Reads sixteen fields in a fixed order from one SymbolList.dat line, each
            /// GetOneEntity call taking the string by reference. Broker additionally has
            /// surrounding double quotes trimmed.
            /// </summary>
            public Ft2SymbolsData(string ft2SymbolsDataInText)
            {
                this.Name = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.Type = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.Decimals = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.Spread = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.MinPoint = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.Lot = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.LotCurrency = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.BaseCurrency = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.SwapLong = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.SwapShort = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.MinDistToPrice = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.Margin = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.HedgedMargin = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.MarginCurrency = Helper.GetOneEntity(ref ft2SymbolsDataInText);
                this.Broker = Helper.GetOneEntity(ref ft2SymbolsDataInText).Trim(new char[] { '"' });
                this.TimeShift = Helper.GetOneEntity(ref ft2SymbolsDataInText);
            }
            public string Name { get; set; }
            public string Type { get; set; }
            public string Decimals { get; set; }
            public string Spread { get; set; }
            public string MinPoint { get; set; }
            public string Lot { get; set; }
            public string LotCurrency { get; set; }
            public string BaseCurrency { get; set; }
            public string SwapLong { get; set; }
            public string SwapShort { get; set; }
            public string MinDistToPrice { get; set; }
            public string Margin { get; set; }
            public string HedgedMargin { get; set; }
            public string MarginCurrency { get; set; }
            public string Broker { get; set; }
            public string TimeShift { get; set; }

        }

        /// <summary>
        /// One tick conversion job. It passes its own progress method to the native converter and
        /// raises TicksConvertingComplete when progress goes past 99.
        /// </summary>
        class FtTicksFile
        {
            public string Ft2TicksFile { get; set; }
            public string Ft3TicksFile { get; set; }

            public void ConvertTicks()
            {
                DataConverter.Convert(Ft2TicksFile, Ft3TicksFile, new ProgressCallback(ProgressDelegate));

            }

            public int ConvertingProgress { get; private set; }

            void ProgressDelegate(int progress)
            {
                // Progress is stored before the check, so ConvertingProgress already holds the
                // final value when completion is raised.
                this.ConvertingProgress = progress;
                if (progress > 99)
                {
                    OnTicksConvertingComplete();
                }
            }

            public event Utils.EmptyDelegate TicksConvertingComplete;
            protected virtual void OnTicksConvertingComplete()
            {
                var handler = TicksConvertingComplete;
                if (handler != null)
                {
                    handler();
                }
            }
        }
    }
}
