/*
 * Rebuilds the keyword list from a CSV file. The file's encoding is detected first and then used
 * for reading. Each row with at least one field becomes an item: column 0 is the keyword, column 1
 * (or empty) is the text, and any further columns are ignored.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.VisualBasic;
using System.IO;
using System.Text;

using BosMon;
using BosMon.Utils;
using BosMon.IO;

using BosMon.Data.Keyword;

using HorusSpv;
using JMapi;


namespace TelegramInformation.Keyword
{
    internal class AlarmKeywordDictionaryCSV : AlarmKeywordDictionary
    {

        public void Load(string filename)
        {

            // Clearing happens before the existence check, so a missing file leaves the dictionary
            // empty instead of keeping the earlier entries.
            Clear();

            if (System.IO.File.Exists(filename))
            {
                try
                {
                    Encoding encoding = CSVReader.GetEncoding(filename);

                    using (var reader = new CSVReader(new StreamReader(filename, encoding), encoding))
                    {
                        List<string> line;
                        string text;

                        text = String.Empty;

                        while ((line = reader.ReadRow()) != null)
                        {
                            if (line.Count > 0)
                            {
                                var keyword = line[0];

                                // Reset per row so a one-column row like "F1" gets empty text
                                // rather than the previous row's text.
                                text = String.Empty;

                                if (line.Count > 1)
                                {
                                    text = line[1];
                                }

                                var item = new AlarmKeywordItem(keyword, text);
                                Insert(item);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Read errors reach the caller, and rows inserted before the failure stay in
                    // the list.
                    throw;
                }
            }
        }
    }
}
