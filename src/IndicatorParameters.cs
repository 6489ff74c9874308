/*
 * Describes one indicator library file by asking a native IndicatorWorker.dll for its name,
 * parameters and buffer names. The constructor only stores the path. Each property calls into the
 * native library on first access, converts the returned pointer to a Unicode string, and caches
 * the result. Parameters arrive as one ';'-separated string, and buffer names arrive as one
 * "|delimiter|"-separated string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FtSettingsConverter
{
    public class IndicatorParameters
    {
        private List<string> _parametersList;
        private List<string> _bufferNames;

        private readonly string _filePath;
        private string _name;

        /// <summary>
        /// Each export takes the indicator file path and returns a pointer to a null-terminated
        /// UTF-16 string, which the callers below read with Marshal.PtrToStringUni.
        /// </summary>
        [DllImport("IndicatorWorker.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GetIndicatorName(string indicatorFilePath);
        [DllImport("IndicatorWorker.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GetIndicatorParameters(string indicatorFilePath);
        [DllImport("IndicatorWorker.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GetIndicatorBufferNames(string indicatorFilePath);

        public IndicatorParameters(string filePath)
        {
            _filePath = filePath;
        }

        public string Name
        {
            get
            {
                // The cache counts as filled only when non-empty, so an empty name triggers a new
                // native call on every access.
                if (string.IsNullOrEmpty(_name))
                {
                    _name = GetName();
                }
                return _name;
            }
        }

        private string GetName()
        {
            var namePtr = GetIndicatorName(_filePath);
            return Marshal.PtrToStringUni(namePtr);
        }

        public List<string> ParametersList
        {
            get
            {
                // An indicator with no parameters leaves the list empty, so each later access
                // calls LoadParameters and the native library again.
                if (_parametersList == null || _parametersList.Count == 0)
                {
                    LoadParameters();
                }
                return _parametersList;
            }
        }

        public List<string> BufferNames
        {
            get
            {
                if (_bufferNames == null || _bufferNames.Count == 0)
                {
                    LoadBufferNames();
                }
                return _bufferNames;
            }
        }

        private void LoadParameters()
        {
            _parametersList = new List<string>();
            var parametersPtr = GetIndicatorParameters(_filePath);
            var parametersStr = Marshal.PtrToStringUni(parametersPtr);
            if (!string.IsNullOrEmpty(parametersStr))
            {
                // Stray separators at either end are removed before splitting, so "Period;Shift;"
                // gives ["Period", "Shift"] rather than a trailing empty entry.
                parametersStr = parametersStr.Trim(';');
                _parametersList.AddRange(parametersStr.Split(';'));
            }
        }

        private void LoadBufferNames()
        {
            _bufferNames = new List<string>();
            var namesPtr = GetIndicatorBufferNames(_filePath);
            var namesStr = Marshal.PtrToStringUni(namesPtr);
            if (!string.IsNullOrEmpty(namesStr))
            {
                namesStr = namesStr.Trim();
                // Only one trailing separator is removed. "Main|delimiter|Signal|delimiter|" gives
                // ["Main", "Signal"], and an empty entry in the middle is kept because of
                // StringSplitOptions.None.
                var delimiter = "|delimiter|";
                if (namesStr.EndsWith(delimiter))
                    namesStr = namesStr.Remove(namesStr.Length - delimiter.Length);

                _bufferNames.AddRange(namesStr.Split(new []{ delimiter }, StringSplitOptions.None));
            }
        }
    }
}
