/*
 * Records audio for a call into a mono 16-bit 22050 Hz PCM WAV file. Complete opens the file and
 * writes the header, after which Write appends raw sample bytes and counts them in dataLength.
 * UpdateHeader patches the two size fields from that count. Cancel, reached through Abort or a
 * failed open, closes the writer and deletes the file, and once aborted the recorder cannot
 * complete again.
 */
using System;
using System.IO;
using TetraInput.Models;


internal sealed partial class WavRecorder
{
	public WavRecorder(int index, string filePath, CallRecord callRecord)
	{
		this.Index = index;
		this.filePath = filePath;
		this.callRecord = callRecord;
	}

	public long GetStartTicks()
	{
		return this.startTicks;
	}

	private void SetStartTicks(long ticks)
	{
		this.startTicks = ticks;
	}

	public string GetFilePath()
	{
		return this.filePath;
	}

	public bool IsCompleted()
	{
		return this.completed;
	}

	private void SetCompleted(bool value)
	{
		this.completed = value;
	}

	public bool IsAborted()
	{
		return this.aborted;
	}

	private void SetAborted(bool value)
	{
		this.aborted = value;
	}

	public void Complete()
	{
		// Does nothing once completed or aborted, so repeated calls create the file only once.
		if (!this.IsCompleted() && !this.IsAborted())
		{
			try
			{
				this.Open();
				this.SetCompleted(true);
			}
			catch (Exception)
			{
				// A failed open leaves no partial file: Cancel deletes it and marks the recorder
				// aborted before the exception is rethrown.
				this.Cancel();
				throw;
			}
		}
	}

	public void Abort()
	{
		if (!this.IsAborted())
		{
			this.Cancel();
		}
	}

	public void Write(byte[] buffer, int count)
	{
		// Ignored until the file is open, after Cancel, and for null buffers or zero counts.
		if (this.isOpen && buffer != null && count != 0)
		{
			this.writer.Write(buffer, 0, count);
			this.dataLength += count;
		}
	}

	private void UpdateHeader()
	{
		if (this.writer == null)
		{
			return;
		}
		// The RIFF size at offset 4 is the file length minus 8, which is the 36 header bytes after
		// it plus the data. The data size sits at offset 40. For 1000 data bytes this writes 1036
		// and then 1000, each as a 4-byte little-endian int.
		long num = this.writer.Seek(4, SeekOrigin.Begin);
		this.writer.Write(this.dataLength + 36);
		this.writer.Seek(40, SeekOrigin.Begin);
		this.writer.Write(this.dataLength);
	}

	/// <summary>
	/// The 44-byte RIFF/WAVE header of PCM audio; the two sizes stay zero until UpdateHeader.
	/// </summary>
	private void WriteHeader(int sampleRate, short bitsPerSample, short channels)
	{
		// For the 16-bit mono format used by Open, blockAlign is 1 * 16 / 8 = 2 and the byte rate
		// is 22050 * 2 = 44100. The char arrays take one byte per ASCII character under
		// BinaryWriter's default UTF-8 encoding.
		short blockAlign = (short)(channels * bitsPerSample / 8);
		this.writer.Write(new[] { 'R', 'I', 'F', 'F' });
		this.writer.Write(0);
		this.writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
		// A fmt chunk length of 16 and format tag 1 mark uncompressed PCM.
		this.writer.Write(16);
		this.writer.Write((short)1);
		this.writer.Write(channels);
		this.writer.Write(sampleRate);
		this.writer.Write(sampleRate * blockAlign);
		this.writer.Write(blockAlign);
		this.writer.Write(bitsPerSample);
		this.writer.Write(new[] { 'd', 'a', 't', 'a' });
		this.writer.Write(0);
	}

	/// <summary>
	/// Stops the recording for good and deletes what was written of the file.
	/// </summary>
	private void Cancel()
	{
		this.SetAborted(true);
		this.isOpen = false;
		// The writer is null if the file was never opened; disposing it closes the underlying file
		// before the delete.
		this.writer?.Dispose();
		this.writer = null;
		if (File.Exists(this.filePath))
		{
			File.Delete(this.filePath);
		}
	}

	private void Open()
	{
		// FileMode.Create truncates any existing file at the path.
		FileStream output = new FileStream(this.filePath, FileMode.Create);
		this.writer = new BinaryWriter(output);
		this.WriteHeader(22050, 16, 1);
		this.isOpen = true;
	}

	private long startTicks;

	private int dataLength;

	private bool isOpen;

	public readonly int Index;

	private string filePath;

	private BinaryWriter writer;

	private CallRecord callRecord;

	private bool completed;

	private bool aborted;
}
