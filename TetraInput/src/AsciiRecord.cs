/*
 * Serializes a labelled record into a bit stream: a 24-bit header of zero padding, two flag bits
 * and two version bytes, followed by the label's ASCII bytes.
 */
using System.Text;
using BosMon.Utils;


internal sealed class AsciiRecord : IDataReceiver
{
	public AsciiRecord(string label)
	{
		this.Label = label;
	}

	public void Write(BitStream stream)
	{
		stream.WriteBits(0, 4);
		stream.WriteBits(0, 2);
		stream.WriteBits(this.Enabled);
		stream.WriteBits(false);
		stream.WriteBits(this.Major, 8);
		stream.WriteBits(this.Minor, 8);
		stream.WriteBits(Encoding.ASCII.GetBytes(this.Label));
	}

	/// <summary>
	/// Major, Minor and Enabled are set only by their initializers, so every write emits them as 0,
	/// 0 and false.
	/// </summary>
	public readonly byte Major = 0;

	public readonly byte Minor = 0;

	public readonly bool Enabled = false;

	public readonly string Label;
}
