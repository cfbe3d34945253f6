using System.Collections.Generic;
using System.IO;
using System.Text;
using BosMon.Exceptions;
using BosMon.Utils;

/// <summary>
/// Zusammenfassung für CsvRecordFile.
/// </summary>
abstract class CsvRecordFile
  : DescriptionMapper, IItemStore, IItemProvider
{
    /// <summary>
    /// This counts rows whose ProcessRow threw BosMonArgumentException. The count is never reset by
    /// reading, so it adds up over repeated reads.
    /// </summary>
    int _ignoredLines;
    /// <summary>
    /// This is set only by WriteFile. It holds the number of records written by the last write.
    /// </summary>
    int _readLines;
    #region IItemStore Members
    List<IRecord> _descriptionList = new List<IRecord>();

    /// <summary>
    /// Initialisiert das <see cref="CsvRecordFile"/> Objekt.
    /// </summary>
    protected CsvRecordFile() { }

    /// <summary>
    /// Liefert die Liste der Beschreibungen.
    /// </summary>
    /// <returns>Liste der Beschreibungen.</returns>
    public List<IRecord> GetRecords()
    {
        return _descriptionList;
    }

    /// <summary>
    /// Liefert die Liste der Beschreibung.
    /// </summary>
    /// <returns>Liste der Beschreibungen.</returns>
    List<IRecord> IItemStore.GetItems()
    {
        return _descriptionList;
    }

    /// <summary>
    /// Liefert die Liste der Beschreibung.
    /// </summary>
    /// <returns>Liste der Beschreibungen.</returns>
    List<IRecord> IItemProvider.GetItems()
    {
        return _descriptionList;
    }

    /// <summary>
    /// Liest den Inhalt einer Beschreibungsdatei ein.
    /// </summary>
    /// <param name="fileName">Dateiname</param>
    public void ReadFile(string fileName)
    {
        // Building a FileInfo first makes an invalid path throw before the encoding is detected.
        new FileInfo(fileName);
        Encoding encoding = CSVReader.GetEncoding(fileName);
        ReadFile(fileName, encoding);
    }

    /// <summary>
    /// Liest den Inhalt einer Beschreibungsdatei ein.
    /// </summary>
    /// <param name="reader">Reader mit geöffneter Datei im CSV-Format.</param>
    /// <param name="encoding">Kodierung der Datei</param>
    public void ReadFrom(TextReader reader, Encoding encoding)
    {
        List<string> values = new List<string>();

        using (CSVReader csv = new CSVReader(reader, encoding))
        {
            values = csv.ReadRow();

            while (values != null)
            {
                // Empty rows are skipped without being counted. Only argument exceptions count a
                // row as ignored. Any other exception aborts the whole read.
                if (values.Count != 0)
                    try
                    {
                        ProcessRow(values);
                    }
                    catch (BosMonArgumentException)
                    {
                        _ignoredLines++;
                    }

                values = csv.ReadRow();
            }
        }
    }

    /// <summary>
    /// Liest den Inhalt einer Beschreibungsdatei ein.
    /// </summary>
    /// <param name="fileName">Dateiname</param>
    /// <param name="encoding">Kodierung der Datei</param>
    public void ReadFile(string fileName, Encoding encoding)
    {
        List<string> values = new List<string>();

        // A null or empty file name throws before any file is opened.
        if (string.IsNullOrEmpty(fileName))
            throw new BosMonArgumentNullException();

        using (CSVReader csv = new CSVReader(new FileInfo(fileName), encoding))
        {
            values = csv.ReadRow();

            while (values != null)
            {
                if (values.Count != 0)
                    try
                    {
                        ProcessRow(values);
                    }
                    catch (BosMonArgumentException)
                    {
                        _ignoredLines++;
                    }

                values = csv.ReadRow();
            }
        }
    }

    /// <summary>
    /// Liefert die Anzahl der ignorierten Beschreibungen.
    /// </summary>
    public int GetSkippedCount()
    {
        return _ignoredLines;
    }

    /// <summary>
    /// Liefert die Anzahl der geschriebenen Beschreibungen.
    /// </summary>
    public int GetItemCount()
    {
        return _readLines;
    }

    /// <summary>
    /// Liest einen Datensatz der Beschreibungsdatei.
    /// </summary>
    /// <param name="values">Felder einer Zeile im CSV-Format.</param>
    protected abstract void ProcessRow(List<string> values);
    #endregion


    #region Write Members
    /// <summary>
    /// Schreibt den Inhalt der Beschreibungsdateien in eine Datei.
    /// </summary>
    /// <param name="fileName">Dateiname.</param>
    public void WriteFile(string fileName)
    {
        // Without an explicit encoding, files are written as ISO-8859-1.
        WriteFile(fileName, Encoding.GetEncoding("iso-8859-1"));
    }

    /// <summary>
    /// Schreibt den Inhalt der Beschreibungsdateien in eine Datei.
    /// </summary>
    /// <param name="fileName">Dateiname.</param>
    /// <param name="encoding">Kodierung der Datei.</param>
    public void WriteFile(string fileName, Encoding encoding)
    {
        StreamWriter file = null;
        // The counter is reset before the file is opened. If opening fails, it stays at zero.
        _readLines = 0;

        try
        {
            file = new StreamWriter(fileName, false, encoding);

            foreach (IRecord desc in _descriptionList)
            {
                // Each record is written with its ToString form, one record per line. The existing
                // file is overwritten, not appended to.
                file.WriteLine(desc);
                _readLines++;
            }
        }
        finally
        {
            if (file != null)
                file.Close();
        }
    }
    #endregion
}
