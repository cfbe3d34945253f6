/*
 * Reads and writes CSV files as typed rows. CSVFileBase pulls rows from a CSVReader, passes each
 * non-empty row to the subclass's GetItem and keeps the results in Items. Save writes each item's
 * ToString, which CSVItem builds by quoting every field. Rows that GetItem rejects with
 * BosMonArgumentException are skipped and counted in FailedItemsCount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BosMon.Exceptions;

namespace BosMon.Utils
{
	public class CSVItem
	{
		public readonly string[] Items;
		public CSVItem(string[] values)
		{
			Items = values;
		}
		/// <summary>
		/// Extra values are counted but dropped, and missing ones stay null; in strict mode any
		/// mismatch throws, so 3 columns with 4 values reports that it got 4.
		/// </summary>
		public CSVItem(int columns, IEnumerable<string> values, bool strict = true)
		{
			Items = new string[columns];
			int i = 0;
			foreach (var value in values)
			{
				if (i < columns)
					Items[i] = value;
				i++;
			}
			if (strict && i != columns)
				throw new BosMonArgumentException(string.Format("Expected {0} columns, but got {1}.", columns, i));
		}
		public CSVItem(int columns, params string[] values)
			: this(columns, values, true)
		{
		}
		public override string ToString()
		{
			return ArrayEx.Concat(",", Qualify(), false);
		}
		/// <summary>
		/// Every field is quoted and inner quotes are doubled, so a"b becomes "a""b"; null and
		/// empty both become "".
		/// </summary>
		private IEnumerable<string> Qualify()
		{
			foreach (var item in Items)
			{
				if (string.IsNullOrEmpty(item))
					yield return "\"\"";
				else
					yield return "\"" + item.Replace("\"", "\"\"") + "\"";
			}
		}
	}

	public abstract class CSVFileBase<T> where T : CSVItem
	{
		private IEnumerable<T> m_items;
		private int m_failedItemsCount;
		private int m_writtenItemsCount;

		protected abstract T GetItem(List<string> items);

		public IEnumerable<T> Items
		{
			get { return m_items; }
			set { m_items = value; }
		}

		public int FailedItemsCount
		{
			get { return m_failedItemsCount; }
		}

		public int WrittenItemsCount
		{
			get { return m_writtenItemsCount; }
		}

		public void Load(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				throw new BosMonArgumentNullException(nameof(fileName));
			using (var reader = new CSVReader(new FileInfo(fileName)))
				Load(reader);
		}

		public void Load(TextReader textReader)
		{
			using (var reader = new CSVReader(textReader))
				Load(reader);
		}

		private void Load(CSVReader reader)
		{
			m_failedItemsCount = 0;
			var items = new List<T>();
			List<string> row;
			while ((row = reader.ReadRow()) != null)
			{
				if (row.Count == 0)
					continue;
				try
				{
					items.Add(GetItem(row));
				}
				catch (BosMonArgumentException)
				{
					m_failedItemsCount++;
				}
			}
			// Items is replaced only after the whole input is read, so any other exception leaves
			// the previous Items in place.
			m_items = items;
		}

		public void Save(string fileName, Encoding encoding)
		{
			m_writtenItemsCount = 0;
			// Overwrites any existing file; if writing fails midway, WrittenItemsCount holds the
			// lines already written.
			using (var writer = new StreamWriter(fileName, false, encoding))
			{
				foreach (var item in m_items)
				{
					writer.WriteLine(item);
					m_writtenItemsCount++;
				}
			}
		}

	}
}
