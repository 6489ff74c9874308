/*
 * Builds one TrailingStop per file line. A missing file yields an empty list, and short lines
 * still add entries whose fields are null.
 */
using System.Collections.Generic;
using System.IO;

namespace FtSettingsConverter {
	public class TrailingStops {
		public List<TrailingStop> List { get; set; }
		
		public TrailingStops(string filePath) {
			List = new List<TrailingStop>();
			if (File.Exists(filePath)) {
				using (var sr = new StreamReader(filePath)) {
					string line;
					while ((line = sr.ReadLine()) != null) {
						var stop = new TrailingStop(line);
						List.Add(stop);
					}
				}
			}
		}
	}
}
