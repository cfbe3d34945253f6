/*
 * Converts description records into CSV item objects for export. Each Export method passes its
 * records through ConvertRecords with an item-building delegate and turns the result into an
 * array, skipping null and empty records. Three-field items carry address, short and long
 * description, and four-field items add location. The FMS status export builds its own four-field
 * item from the record's direction and location.
 */
using BosMon.Data.Descriptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AddTelegramDescriptions.ImporterExporter {
    class CSVFunctions {

        public static CSVFileItem3 ToCsvItem3(IDescription description) {
            return new CSVFileItem3(description.Address, description.ShortDescription, description.LongDescription);
        }

        public static CSVFileItem4 ToCsvItem4(IDescription description) {
            return new CSVFileItem4(description.Address, description.Location, description.ShortDescription, description.LongDescription);
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the sequence is enumerated, including the
        /// null check on itemCreator. The Export methods call ToArray straight away, so the check
        /// and all conversions happen inside their call.
        /// </summary>
        private static IEnumerable<IImportExportItem> ConvertRecords(Func<IDescription, IImportExportItem> itemCreator, IEnumerable<IDescription> records) {
            if (itemCreator == null) {
                throw new BosMon.Exceptions.BosMonArgumentNullException();
            }
            foreach (IDescription record in records) {
                if (record != null && !record.IsEmpty()) {
                    yield return itemCreator(record);
                }
            }
        }

        public static IImportExportItem[] ExportFmsStatusRecords(IEnumerable<IDescription> descriptions) {
            return ConvertRecords(x => {
                // The cast throws InvalidCastException if any non-empty record passed in is not an
                // FmsStatusDescription.
                FmsStatusDescription fmsStatusDescription = (FmsStatusDescription)x;
                // The column order differs from ToCsvItem4: address, then "0" for OUTGOING and "1"
                // for any other direction, then short description, with location in the last
                // column where ToCsvItem4 puts the long description.
                return new CSVFileItem4(fmsStatusDescription.Address, fmsStatusDescription.Direction == FmsStatusDescription.DIRECTION.OUTGOING ? "0" : "1", fmsStatusDescription.ShortDescription, fmsStatusDescription.Location);
            }, descriptions).ToArray();
        }

        public static IImportExportItem[] ExportPocsagRecords(IEnumerable<IDescription> descriptions) {
            return ConvertRecords(ToCsvItem4, descriptions).ToArray();
        }

        public static IImportExportItem[] ExportFmsBosRecords(IEnumerable<IDescription> descriptions) {
            return ConvertRecords(ToCsvItem3, descriptions).ToArray();
        }

        public static IImportExportItem[] ExportFmsLkzRecords(IEnumerable<IDescription> descriptions) {
            return ConvertRecords(ToCsvItem3, descriptions).ToArray();
        }

        public static IImportExportItem[] ExportFmsOkzRecords(IEnumerable<IDescription> descriptions) {
            return ConvertRecords(ToCsvItem3, descriptions).ToArray();
        }

        public static IImportExportItem[] ExportFmsFzgRecords(IEnumerable<IDescription> descriptions) {
            return ConvertRecords(ToCsvItem4, descriptions).ToArray();
        }

        public static IImportExportItem[] ExportZveiRecords(IEnumerable<IDescription> descriptions) {
            return ConvertRecords(ToCsvItem4, descriptions).ToArray();
        }
    }
}
