using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BosMon.Utils
{
	/// <summary>
	/// Reads comma separated rows. A field may be put in double quotes, and then holds commas,
	/// line breaks and doubled quotes ("" for one "), as CSVItem writes them.
	/// </summary>
	public class CSVReader : IDisposable
	{
		private readonly TextReader m_reader;

		public CSVReader(FileInfo file)
			: this(file, GetEncoding(file.FullName))
		{
		}

		public CSVReader(FileInfo file, Encoding encoding)
			: this(new StreamReader(file.FullName, encoding), encoding)
		{
		}

		public CSVReader(TextReader reader)
			: this(reader, null)
		{
		}

		/// <summary>
		/// The reader already decodes the text; the encoding is not used again.
		/// </summary>
		public CSVReader(TextReader reader, Encoding encoding)
		{
			m_reader = reader;
		}

		/// <summary>
		/// Reads CSV text held in a string.
		/// </summary>
		public CSVReader(string text)
			: this(new StringReader(text ?? string.Empty), null)
		{
		}

		public CSVReader(string text, Encoding encoding)
			: this(new StringReader(text ?? string.Empty), encoding)
		{
		}

		public CSVReader(Stream stream, Encoding encoding)
			: this(new StreamReader(stream, encoding), encoding)
		{
		}

		public CSVReader(byte[] data, Encoding encoding)
			: this(new MemoryStream(data), encoding)
		{
		}

		/// <summary>
		/// Encoding named by the file's byte order mark; without one, the system's default
		/// (ANSI) encoding.
		/// </summary>
		public static Encoding GetEncoding(string fileName)
		{
			byte[] bom = new byte[4];
			int read;
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				read = stream.Read(bom, 0, 4);
			}
			if (read >= 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
				return Encoding.UTF8;
			if (read >= 4 && bom[0] == 0xFF && bom[1] == 0xFE && bom[2] == 0 && bom[3] == 0)
				return Encoding.UTF32;
			if (read >= 2 && bom[0] == 0xFF && bom[1] == 0xFE)
				return Encoding.Unicode;
			if (read >= 2 && bom[0] == 0xFE && bom[1] == 0xFF)
				return Encoding.BigEndianUnicode;
			return Encoding.Default;
		}

		/// <summary>
		/// Returns the fields of the next row, an empty list for a blank line, or null at the end.
		/// </summary>
		public List<string> ReadRow()
		{
			string line = m_reader.ReadLine();
			if (line == null)
			{
				return null;
			}
			List<string> row = new List<string>();
			if (line.Length == 0)
			{
				return row;
			}
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			int i = 0;
			while (true)
			{
				if (i >= line.Length)
				{
					if (!quoted)
					{
						break;
					}
					// A quoted field goes on over the line break.
					line = m_reader.ReadLine();
					if (line == null)
					{
						break;
					}
					field.Append(Environment.NewLine);
					i = 0;
					continue;
				}
				char c = line[i++];
				if (quoted)
				{
					if (c != '"')
					{
						field.Append(c);
					}
					else if (i < line.Length && line[i] == '"')
					{
						field.Append('"');
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Length = 0;
				}
				else
				{
					field.Append(c);
				}
			}
			row.Add(field.ToString());
			return row;
		}

		public void Dispose()
		{
			m_reader.Dispose();
		}
	}
}
