using System.Collections.Generic;
using System.IO;
using System.Text;
using BosMon.Exceptions;

/// <summary>
/// Reads a file of fixed-length records (ISO-8859-1) chunk by chunk; each chunk goes to ProcessChunk.
/// A chunk the subclass rejects with an argument exception is counted, not taken.
/// </summary>
internal abstract class ChunkedFileReader : IItemStore
{
	private readonly List<IRecord> items = new List<IRecord>();
	private readonly int chunkLength;
	private int failedChunks;

	protected ChunkedFileReader(int chunkLength)
	{
		this.chunkLength = chunkLength;
	}

	public List<IRecord> GetItems()
	{
		return items;
	}

	public int GetSkippedCount()
	{
		return failedChunks;
	}

	/// <summary>Loads the file of that name.</summary>
	public void ReadFile(string fileName)
	{
		items.Clear();
		failedChunks = 0;
		char[] buffer = new char[chunkLength];
		using (StreamReader reader = new StreamReader(fileName, Encoding.GetEncoding("iso-8859-1"))) {
			int read;
			while ((read = reader.ReadBlock(buffer, 0, chunkLength)) > 0) {
				try {
					ProcessChunk(new string(buffer, 0, read));
				} catch (BosMonArgumentException) {
					failedChunks++;
				}
			}
		}
	}

	protected abstract void ProcessChunk(string chunk);
}
