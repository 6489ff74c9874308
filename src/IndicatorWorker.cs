/*
 * Builds the list of indicators found in the "Indicators" subfolder of a given root folder, one
 * IndicatorParameters per *.dll file. The list is built lazily on first access to IndicatorsList.
 * It stays empty when the folder path is empty or the subfolder does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FtSettingsConverter.Logger;

namespace FtSettingsConverter
{
    public class IndicatorWorker
    {
        private readonly string _forexTesterFolder;
        private List<IndicatorParameters> _indicatorsList;

        public IndicatorWorker(string forexTesterFolder)
        {
            _forexTesterFolder = forexTesterFolder;
        }

        public List<IndicatorParameters> IndicatorsList
        {
            get
            {
                // An empty result is not cached, so a folder with no indicator files is scanned
                // again on every access.
                if (_indicatorsList == null || _indicatorsList.Count == 0)
                {
                    LoadIndicatorList();
                }

                return _indicatorsList;
            }
        }

        private void LoadIndicatorList()
        {
            _indicatorsList = new List<IndicatorParameters>();

            if (string.IsNullOrEmpty(_forexTesterFolder))
                return;

            var indicatorsPath = Path.Combine(_forexTesterFolder, "Indicators");
            if (!Directory.Exists(indicatorsPath))
                return;

            var indicatorFiles = Directory.GetFiles(indicatorsPath, "*.dll");
            foreach (var indicatorFile in indicatorFiles)
            {
                try
                {
                    // Construction only records the path; the native calls happen later, when a
                    // property of the entry is read. A failure here is logged, and that file is
                    // skipped.
                    var indicatorParams = new IndicatorParameters(indicatorFile);
                    _indicatorsList.Add(indicatorParams);
                }
                catch (Exception e)
                {
                    Logger.Logger.Instance.Log("Could not load " + indicatorFile + " indicator file", LogMessageType.Normal);
                    Logger.Logger.Instance.LogException(e, "");
                }
            }
        }
    }
}
