/*
 * Reads a text file into a header line and a list of currency entries of three lines each. The
 * first line becomes CurrencyNumber; after that each group of name, from-date and end-date lines
 * becomes one SymbolInfoCurrency, until a name read returns null at end of file.
 */
using System.Collections.Generic;
using System.IO;

namespace FtSettingsConverter
{
    public class SymbolInfo
    {
        public string CurrencyNumber { get; }

        public List<SymbolInfoCurrency> Currencies { get; }

        public SymbolInfo(string filePath)
        {
            this.Currencies = new List<SymbolInfoCurrency>();
            // The using block closes the reader even if a read throws.
            using (var sr = new StreamReader(filePath))
            {
                // On an empty file this is null and no currencies are added.
                this.CurrencyNumber = sr.ReadLine();

                while (true)
                {
                    var name = sr.ReadLine();
                    if (name == null)
                        break;
                    // If the file ends inside a group, ReadLine returns null and FromDate or
                    // EndDate is left null.
                    var c = new SymbolInfoCurrency
                    {
                        Name = name,
                        FromDate = sr.ReadLine(),
                        EndDate = sr.ReadLine()
                    };
                    this.Currencies.Add(c);
                }
            }
        }


    }

    public class SymbolInfoCurrency
    {
        public string Name { get; set; }
        public string FromDate { get; set; }
        public string EndDate { get; set; }


    }
}
