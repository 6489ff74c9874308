/*
 * Holds shared named values: a field separator, defaults for empty numbers and booleans, pip
 * sizes, registry key and value names, folder and file names, terminal process names, and expert
 * names.
 */
using System;

namespace FtSettingsConverter
{
    public class Constants
    {

        public const char Separator = ';';
        /// <summary>
        /// Unlike the const entries, these statics are plain mutable fields, so any code can
        /// reassign them at run time.
        /// </summary>
        public static string NullNumericValue = "0";
        public const string USD = "USD";
        /// <summary>
        /// A pip is 0.0001 of the price for most pairs and 0.01 for JPY-quoted pairs.
        /// </summary>
        public static double NormalPipValue = 0.0001d;
        public static double JpyPipValue = 0.01d;
        public static Boolean NullBoolVal = false;
        public static string FakeAccountNumber = "9999999999";
        public const string Company = "Northwind Labs";
        public const string Product = "Forex Copier";
        public const string KeyLanguage = "Language";
        public const string KeyInstallInfos = "InstallInfos";
        public const string KeySerialNumber = "SerialNumber";
        public const string ChartFileExtension = ".chr";
        public const string UnregisteredSerial = "UNREGISTERED";
        public const string MetaTraderProcessName = "terminal";
        public const string MetaTrader64ProcessName = "terminal64";

        public const string EXPERT_NAME_SOURCE = "SourceEA";
        public const string EXPERT_NAME_RECEIVER = "ReceiverEA";
        public const string EXPERT_NAME_SIGNAL_PROVIDER = "SignalProvider";
        public const string EXPERT_NAME_SIGNAL_PROCESSOR = "SignalProcessor";

        public const string FolderExperts = "experts";
        public const string FolderLibraries = "libraries";
        public const string FolderFiles = "files";
        public const string FOLDER_PROFILES = "profiles";
        /// <summary>
        /// Relative paths with Windows backslash separators, to be combined with a base folder.
        /// </summary>
        public const string FOLDER_PROFILESMT5 = @"MQL5\Profiles\Charts";
        public const string FolderDefaultProfile = "default";
        public const string FOLDER_MQL_EXPERTS = @"MQL4\experts";
        public const string FOLDER_MQL_LIBRARIES = @"MQL4\libraries";

        public const string FOLDER_MQL5_EXPERTS = @"MQL5\experts";
        public const string FOLDER_MQL5_LIBRARIES = @"MQL5\libraries";

        public const string METAQUOTES_ROAMING_TERMINAL_FOLDER_PATH = @"MetaQuotes\Terminal";
        public const string ORIGIN_FILE_NAME = "origin.txt";
        public const string LIBRATIES_FOLDER_NAME = "Libraries";
        public const string EXPERTS_FOLDER_NAME = "Experts";
        public const string PROFILES_FOLDER_NAME = "profiles";
        public const string FILES_FOLDER_NAME = "Files";

        /// <summary>
        /// The path of the Windows Run key, whose values name programs started at logon. It carries
        /// no hive, so the root key is chosen by whoever opens it.
        /// </summary>
        public const string AutorunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        public const string NumberOfTerminals_RegistrySettingName = "NumberOfTerminals";

        public const string FILES_MT_FOLDER_NAME = "OldMT4";
        public const string FILES_NEW_MT_FOLDER_NAME = "NewMT4_after574_Build";

        public const string EXPERT_ON_CHART_PARAMETERS_DLL_ENABLED_TRADING_ENABLED = "343";
    }
}
