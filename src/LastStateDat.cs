/*
 * Reads a saved account state text file into strings and lists. The file is read line by line, and
 * each line's position decides its meaning: the first ten lines are fixed "name=value" fields.
 * After them, lines are sorted by shape: five-token lines become currency quotes, size lines set
 * the history or open-position counts, and lines with more than ten tokens become trade records.
 * Records go to HistoryList until an "openposlistsize" line is seen and to OpenPosList afterwards,
 * so the order of sections in the file matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace FtSettingsConverter
{
    public class LastStateDat
    {
        private enum LastStateDatProperty
        {
            LastTicket, Time, StartDateTime, EndDateTime, Deposit, Balance, Equity, Margin,
            MaxBalance, CurrListSize
        }



        public string LastTicket { get; set; }

        public string Time { get; set; }

        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }

        public string Deposit { get; set; }

        public string Balance { get; set; }

        public string Equity { get; set; }

        public string Margin { get; set; }

        public string MaxBalance { get; set; }

        public string CurrListSize { get; set; }

        public List<LastStateDatCurrency> Currencies { get; set; }

        public string HistoryListSize { get; set; }

        public List<LastStateDatRecord> HistoryList { get; set; }

        public string OpenPosListSize { get; set; }

        public List<LastStateDatRecord> OpenPosList { get; set; }

        /// <summary>
        /// Set once the open-positions size line is read. It is never reset, so every later trade
        /// record counts as an open position.
        /// </summary>
        private bool _isOpenPosList = false;

        public LastStateDat(string filePath)
        {
            Currencies = new List<LastStateDatCurrency>();
            HistoryList = new List<LastStateDatRecord>();
            OpenPosList = new List<LastStateDatRecord>();
            LoadData(filePath);
        }

        private void LoadData(string filePath)
        {
            if (File.Exists(filePath))
            {
                int i = 0;
                using (var reader = new StreamReader(filePath))
                {
                    string line;

                    while ((line = reader.ReadLine()) != null)
                    {

                        FillDataByIndex(i, line);

                        i++;
                    }
                }
            }
        }

        private void FillDataByIndex(int currIndex, string line)
        {
            // An index of 10 or more matches no named member and falls to the default branch.
            var currProp = (LastStateDatProperty)currIndex;

            switch (currProp)
            {
                case LastStateDatProperty.LastTicket:
                    LastTicket = GetValueAfterEqualSign(line).Replace("#", "");
                    break;
                case LastStateDatProperty.Time:
                    Time = GetValueAfterEqualSign(line);
                    break;
                case LastStateDatProperty.StartDateTime:
                    StartDateTime = GetValueAfterEqualSign(line);
                    break;
                case LastStateDatProperty.EndDateTime:
                    EndDateTime = GetValueAfterEqualSign(line);
                    break;
                case LastStateDatProperty.Deposit:
                    Deposit = GetValueAfterEqualSign(line);
                    break;
                case LastStateDatProperty.Balance:
                    Balance = GetValueAfterEqualSign(line);
                    break;
                case LastStateDatProperty.Equity:
                    Equity = GetValueAfterEqualSign(line);
                    break;
                case LastStateDatProperty.Margin:
                    Margin = GetValueAfterEqualSign(line);
                    break;
                case LastStateDatProperty.MaxBalance:
                    MaxBalance = GetValueAfterEqualSign(line);
                    break;
                case LastStateDatProperty.CurrListSize:
                    CurrListSize = GetValueAfterEqualSign(line);
                    break;
                default:
                    var items = line.Split(' ');
                    // A currency line reads "name pos quote date time". Its date and time are
                    // split on the space and rejoined.
                    if (items.Length == 5)
                    {
                        var currItem = new LastStateDatCurrency()
                        {
                            LastTickArrayPos = items[1],
                            Name = items[0],
                            LastCurrencyQuotation = items[2],
                            QuotationDate = items[3] + " " + items[4]
                        };
                        Currencies.Add(currItem);
                    }
                    else if (line.ToLower().Contains("historylistsize"))
                    {
                        HistoryListSize = GetValueAfterEqualSign(line);
                    }
                    else
                    {
                        // The size line itself has too few tokens to be a record. It only switches
                        // where the following records are stored.
                        if (line.ToLower().Contains("openposlistsize"))
                        {
                            OpenPosListSize = GetValueAfterEqualSign(line);
                            _isOpenPosList = true;
                        }

                        if (items.Length > 10)
                        {
                            var currentLine = line;
                            //OrderID OrderOpenDate OrderType Lot Currency Open Price Stop Loss Take Profit CloseTime ClosePrice Swap ProfitUSD ProfitPoints DepositConversionRate MaxEquity
                            //1 2012.11.12 00:00 buy 0.10 EURUSD 1.3702 1.3602 1.3802 2008.05.30 05:57 1.3800 -15.16 140.0 1.0000 1.3702 10
                            var currItem = new LastStateDatRecord();
                            // Fields are consumed from the front in file order. Each Helper call
                            // removes what it returns, so the order of these calls must match the
                            // column order.
                            currItem.OrderID = Helper.GetOneEntity(ref currentLine).Replace("#","");
                            currItem.OrderOpenDate = Helper.GetDateTime(ref currentLine);
                            // The order type is the run of letters and spaces before the first
                            // digit. This allows multi-word types, and the match keeps its
                            // trailing space: for "buy 0.10 EURUSD", OrderType is "buy " and the
                            // rest starts at "0.10". A line that starts with a digit gives an
                            // empty match and removes nothing.
                            Match matchBeforeDigit = Regex.Match(currentLine, @"[a-zA-Z\s]*?(?=\d)");
                            if (matchBeforeDigit.Success)
                            {
                                currItem.OrderType = matchBeforeDigit.Value;
                                currentLine = currentLine.Remove(0, matchBeforeDigit.Length).Trim();
                            }
                            currItem.Lot = Helper.GetOneEntity(ref currentLine);
                            currItem.Currency = Helper.GetOneEntity(ref currentLine);
                            currItem.OpenPrice = Helper.GetOneEntity(ref currentLine);
                            currItem.StopLoss = Helper.GetOneEntity(ref currentLine);
                            currItem.TakeProfit = Helper.GetOneEntity(ref currentLine);
                            currItem.CloseTime = Helper.GetDateTime(ref currentLine);
                            currItem.ClosePrice = Helper.GetOneEntity(ref currentLine);
                            currItem.Swap = Helper.GetOneEntity(ref currentLine);
                            currItem.ProfitUsd = Helper.GetOneEntity(ref currentLine);
                            currItem.ProfitPoints = Helper.GetOneEntity(ref currentLine);
                            Helper.GetOneEntity(ref currentLine); //Deposit Conversion Rate skip
                            currItem.MaxEquity = Helper.GetOneEntity(ref currentLine);

                            currItem.MinEquity = Helper.GetOneEntity(ref currentLine);
                            // The comment is the text inside the next pair of quotes, and whatever
                            // follows the closing quote is the magic number. With no opening
                            // quote, nothing is removed; with no closing quote, the comment is
                            // empty.
                            currentLine = currentLine.Remove(0, currentLine.IndexOf('"') + 1);
                            int index = currentLine.IndexOf('"');
                            currItem.Comment = index == -1 ? "" : currentLine.Substring(0, index);
                            currentLine = currentLine.Remove(0, index + 1);
                            currItem.MagicNumber = currentLine.Trim();

                            // The file writes "empty" for a record with no currency, which is
                            // stored as an empty string.
                            if (currItem.Currency == "empty")
                            {
                                currItem.Currency = "";
                            }

                            if (_isOpenPosList)
                            {
                                OpenPosList.Add(currItem);
                            }
                            else
                            {
                                HistoryList.Add(currItem);
                            }
                        }
                    }
                    break;
            }
        }

        private static string GetValueAfterEqualSign(string line)
        {
            // Uses the last '=', so a value containing '=' is cut after its final '='. A line
            // without '=' is returned whole.
            return line.Substring(line.LastIndexOf("=", StringComparison.Ordinal) + 1);
        }
    }

    public class LastStateDatRecord
    {
        public string OrderID { get; set; }

        public string OrderOpenDate { get; set; }

        public string OrderType { get; set; }

        public string Lot { get; set; }

        public string Currency { get; set; }

        public string OpenPrice { get; set; }

        public string StopLoss { get; set; }

        public string TakeProfit { get; set; }

        public string CloseTime { get; set; }

        public string ClosePrice { get; set; }

        public string Swap { get; set; }

        public string ProfitUsd { get; set; }

        public string ProfitPoints { get; set; }

        public string MagicNumber { get; set; }

        public string Comment { get; set; }

        public string MinEquity { get; set; }

        public string MaxEquity { get; set; }

    }

    public class LastStateDatCurrency
    {
        public string Name { get; set; }

        public string LastTickArrayPos { get; set; }

        public string LastCurrencyQuotation { get; set; }

        public string QuotationDate { get; set; }

    }
}
