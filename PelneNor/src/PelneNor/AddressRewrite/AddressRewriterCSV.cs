/*
 * Rewrites telegram addresses from a table read out of a CSV file, where each usable row maps one
 * address from one source to a replacement. Load fills a dictionary that the string and POCSAG
 * overloads query; FMS and ZVEI telegrams keep the base behaviour and pass through unchanged.
 */
namespace PelneNor.AddressRewrite
{
    using BosMon.Data;
    using BosMon.Data.Telegrams;
    using BosMon.Utils;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public class AddressRewriterCSV : AddressRewriter
    {
        /// <summary>
        /// Keys have the form "address|sourceId", so address 1234567 from source 3 is stored and
        /// looked up as "1234567|3".
        /// </summary>
        private Dictionary<string, AddressAddressSourceDefinition> dict = new Dictionary<string, AddressAddressSourceDefinition>();

        public AddressRewriterCSV()
        {
        }

        public void Load(string filename)
        {
            Encoding encoding = Encoding.Default;
            // Clearing first means a missing file leaves an empty table, so nothing is rewritten
            // afterwards.
            this.dict.Clear();
            if (File.Exists(filename))
            {
                try
                {
                    encoding = CSVReader.GetEncoding(filename);
                    using (CSVReader reader = new CSVReader(new StreamReader(filename, encoding), encoding))
                    {
                        List<string> lst;
                        while ((lst = reader.ReadRow()) != null)
                        {
                            // Rows without exactly four fields, and rows whose fourth field is not
                            // an integer, are skipped without error.
                            if (lst.Count == 4)
                            {
                                int num;
                                int num2 = 0;
                                string item = lst[num2++];
                                string str2 = lst[num2++];
                                string s = lst[num2++];
                                string str4 = lst[num2++];
                                if (int.TryParse(str4, out num))
                                {
                                    AddressAddressSourceDefinition definition = new AddressAddressSourceDefinition(str2, s, num);
                                    // Add throws on a repeated original address for the same source.
                                    // The catch below then empties the whole mapping, so a file with
                                    // one duplicate loads nothing.
                                    this.dict.Add(str2 + "|" + num, definition);
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // A read failure also empties the table before the exception is passed on, so
                    // a partly loaded table never stays active.
                    this.dict.Clear();
                    throw exception;
                }
            }
        }

        public override string Rewrite(string address, ITelegramSource source)
        {
            // A hit needs both the key and the stored source id to match; otherwise the address
            // comes back unchanged.
            if (this.dict.TryGetValue(address + "|" + source.Id, out AddressAddressSourceDefinition definition) && (definition.sourceId == source.Id))
            {
                return definition.newAddress;
            }
            return address;
        }

        public override PocsagTelegram Rewrite(PocsagTelegram telegram)
        {
            if (this.dict.TryGetValue(telegram.Address + "|" + telegram.SourceId, out AddressAddressSourceDefinition definition) && (definition.sourceId == telegram.SourceId))
            {
                // Builds a new telegram that copies every other field and replaces only the
                // address; the input telegram is left as it was.
                return new PocsagTelegram(telegram.Timestamp, definition.newAddress, telegram.Msg, telegram.Func, telegram.Flags, telegram.SourceId, telegram.Tag);
            }
            return telegram;
        }
    }
}
