/*
 * Turns one space-separated line into eight string fields, assigning each word by its position in
 * the TrailingStopIndexes order.
 */
using System;

namespace FtSettingsConverter {
	public class TrailingStop {
		public string OrderID { get; set; }
		public string Enabled { get; set; }
		public string Type { get; set; }
		public string AtProfit { get; set; }
		public string StopPoints { get; set; }
		public string StepPoints { get; set; }
		public string LastValue { get; set; }
		public string MinCurrencyPoint { get; set; }
		
		/// <summary>
		/// Member order is the column order. Values are stored as text and never parsed.
		/// </summary>
		private enum TrailingStopIndexes {
			OrderID,
			Enabled,
			Type,
			AtProfit,
			StopPoints,
			StepPoints,
			LastValue,
			MinCurrencyPoint
		}

		public TrailingStop(string line) {
			ParseLine(line);
		}

		void ParseLine(string line) {
			var words = line.Split(new[]{' '});
			// A line with fewer than eight words leaves every property null.
			if (words.Length < 8)
				return;
			// The split is on single spaces, so doubled spaces make empty words that shift later
			// columns. Words past the eighth cast to undefined enum values and match no case.
			for (var i = 0; i < words.Length; i++) {
				FillDataByIndex(i, words[i]);
			}
		}

		void FillDataByIndex(int index, string val) {
			var ind = (TrailingStopIndexes)index;
			switch (ind) {
				case TrailingStopIndexes.OrderID:
					OrderID = val;
					break;
				case TrailingStopIndexes.Enabled:
					Enabled = val;
					break;
				case TrailingStopIndexes.Type:
					Type = val;
					break;
				case TrailingStopIndexes.AtProfit:
					AtProfit = val;
					break;
				case TrailingStopIndexes.StopPoints:
					StopPoints = val;
					break;
				case TrailingStopIndexes.StepPoints:
					StepPoints = val;
					break;
				case TrailingStopIndexes.LastValue:
					LastValue = val;
					break;
				case TrailingStopIndexes.MinCurrencyPoint:
					MinCurrencyPoint = val;
					break;
			}
		}
	}
}
