/*
 * Describes a wave audio format with the fields of a Windows WAVEFORMATEX header, packed on 2
 * bytes so it can be marshalled to and from unmanaged memory. Headers come from the PCM
 * constructor, the A-law, mu-law and IEEE float factories, a length-prefixed BinaryReader stream
 * or a native pointer. Serialize writes the same layout the stream constructor reads.
 * WaveInCapabilities mirrors the Win32 WAVEINCAPS record and exposes its channel count and product
 * name.
 */
using System;
using System.Text;

using BosMon;
using BosMon.Prefs;
using BosMon.Exceptions;
using BosMon.Utils;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

using WaveInput;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal partial class BaseHeader
{
    //WAVE FORMAT INFORMATION

    protected WaveFormatEncoding Encoding;				//Formatierungs-Tag
    protected short				 Channels;				//Anzahl der vorhandenen Kanäle (Soundquellen)
    protected int				 SampleRate;			//Samples pro Sekunde für jeden Kanal
    protected int				 AverageBytesPerSecond;	//Durchschnittl. Bytes pro Sekunde für alle Kanäle
    protected short				 BlockAlign;			//Blockgröße der Daten in Bytes -- Alle Samples aller Kanäle
    protected short              BitsPerSample;			//Anzahl Bits pro Sample für jeden Kanal (nur in PCM!)
    protected short				 ExtraSize;				//Erweiterung des "normalen" Headers -- nur bei Formatumwandlung


	/// <summary>
	/// BlockAlign uses integer division of bits by 8, so 16-bit stereo gives 2*2 = 4, and 44100 Hz
	/// then yields 176400 bytes per second. Fewer than one channel throws before any field is set.
	/// </summary>
	public BaseHeader (int rate, int bits, int chans)
	{
		if(chans < 1) {
			throw new ArgumentOutOfRangeException(TextResources.GetText(1754065807), TextResources.GetText(1754066027));
		}
		this.Encoding = WaveFormatEncoding.Pcm;
		this.Channels = (short) chans;
		this.SampleRate = rate;
		this.BitsPerSample = (short) bits;
		this.ExtraSize = 0;

		this.BlockAlign = (short)(chans * (bits / 8));
		this.AverageBytesPerSecond = this.SampleRate * this.BlockAlign;
	}

	public BaseHeader (BinaryReader br)
	{
		// The chunk length comes first. 16 is the minimum PCM layout, and a larger value means
		// ExtraSize follows.
		int bytesToRead = br.ReadInt32();
		if(bytesToRead < 16) {
			throw new ApplicationException(TextResources.GetText(1754066042));
		}
		this.Encoding = (WaveFormatEncoding) br.ReadUInt16(); //2
		this.Channels = br.ReadInt16(); //4
		this.SampleRate = br.ReadInt32(); //8
		this.AverageBytesPerSecond = br.ReadInt32(); //12
		this.BlockAlign = br.ReadInt16(); //14
		this.BitsPerSample = br.ReadInt16(); //16
		if (bytesToRead > 16) //Diese Member sind vorhanden??
		{
			this.ExtraSize = br.ReadInt16(); //18
			// An ExtraSize beyond the bytes left after the 18 fixed ones is logged and clamped.
			// The extra bytes themselves are not read here, so the reader stops right after
			// ExtraSize.
			if(this.ExtraSize > bytesToRead - 18)
			{
				System.Console.WriteLine(TextResources.GetText(1754066009));
				this.ExtraSize = (short)(bytesToRead - 18);
			}
		}
	}

	public int GetBytesForDuration(int milliSeconds)
	{
		// Truncates, then rounds up to a multiple of BlockAlign so a buffer never splits a sample
		// frame. With 176400 bytes/s and BlockAlign 4, 3 ms gives 529.2, truncated to 529 and
		// padded to 532.
		int bytes = (int)((GetAverageBytesPerSecond() / 1000.0) * milliSeconds);
		if((bytes % GetBlockAlign()) != 0)
		{
			bytes = bytes + GetBlockAlign() - (bytes % GetBlockAlign());
		}
		return bytes;
	}

	/// <summary>
	/// Copies the values without deriving any, so averageBPS and blockAlign must already agree with
	/// rate, channels and bits.
	/// </summary>
	public static BaseHeader Create(WaveFormatEncoding encoding, int sampleRate, int channels, int averageBPS, int blockAlign, int bits)
	{
		BaseHeader wf = new BaseHeader();
		wf.Encoding = encoding;
		wf.Channels = (short)channels;
		wf.SampleRate = sampleRate; 
        wf.AverageBytesPerSecond = averageBPS; 
        wf.BlockAlign = (short)blockAlign;
		wf.BitsPerSample = (short)bits;
		wf.ExtraSize = 0;
		return wf;
	}

	//CONVENIENCE-WAVEFORMAT-Methoden

	public static BaseHeader CreateALaw(int sampleRate, int channels)
	{
		return Create(WaveFormatEncoding.ALaw, sampleRate, channels, sampleRate * channels, channels, 8);
	}

	public static BaseHeader CreateMuLaw(int sampleRate, int channels)
	{
		return Create(WaveFormatEncoding.MuLaw, sampleRate, channels, sampleRate * channels, channels, 8);
	}

	public static BaseHeader CreateIeeeFloat(int sampleRate, int channels)
	{
		BaseHeader wf = new BaseHeader();
		wf.Encoding = WaveFormatEncoding.IeeeFloat;
		wf.Channels = (short)channels;
		wf.BitsPerSample = 32;
		wf.SampleRate = sampleRate;
		wf.BlockAlign = (short)(4*channels);
		wf.AverageBytesPerSecond = (sampleRate*wf.BlockAlign);
		wf.ExtraSize = 0;

		return wf;
	}

	public static BaseHeader ReadFromPointer(IntPtr pointer)
	{
		BaseHeader wf = (BaseHeader)Marshal.PtrToStructure(pointer, typeof(BaseHeader));
		// The format definition ignores the extra-size field for PCM, so it is forced to 0 here.
		// Other encodings with extra bytes are re-marshalled as ExtendedHeader to keep the
		// trailing data.
		if (wf.GetEncoding() == WaveFormatEncoding.Pcm)
		{
			wf.ExtraSize = 0;
		}
		else if (wf.GetExtraSize() > 0)
		{
			wf = (ExtendedHeader)Marshal.PtrToStructure(pointer, typeof(ExtendedHeader));
		}
		return wf;
	}

	public static IntPtr MarshalToPointer(BaseHeader wf)
	{
		// The caller owns the AllocHGlobal block and must free it with Marshal.FreeHGlobal. The
		// last argument is false because the fresh block holds no old structure to free.
		IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf<BaseHeader>(wf));
		Marshal.StructureToPtr<BaseHeader>(wf, pointer, false);
		return pointer;
	}

    public override string ToString()
    {
        WaveFormatEncoding tag = Encoding;
        if ((tag == WaveFormatEncoding.Pcm) || (tag == WaveFormatEncoding.Extensible))
        {
            // Integer division shows SampleRate in whole kHz, so 44100 appears as 44.
            return string.Format(TextResources.GetText(1754065981), BitsPerSample, SampleRate / 1000, Channels);
        }
        else
        {
            return Encoding.ToString();
        }
    }

	public override bool Equals(object obj)
	{
		BaseHeader m_wfm = obj as BaseHeader;
		if(m_wfm == null)
			return false;

		// ExtraSize is left out here and in GetHashCode, so both use the same fields and stay
		// consistent.
		return
			(this.Encoding == m_wfm.Encoding	&&
			this.Channels	== m_wfm.Channels	&&
			this.SampleRate	== m_wfm.SampleRate	&&
			this.AverageBytesPerSecond	== m_wfm.AverageBytesPerSecond	&&
			this.BlockAlign	== m_wfm.BlockAlign &&
			this.BitsPerSample == m_wfm.BitsPerSample);
	}

	public override int GetHashCode()
	{
		return ((ushort)this.Encoding ^ this.Channels ^ this.SampleRate ^ this.AverageBytesPerSecond ^ this.BlockAlign ^ this.BitsPerSample);
	}

	public WaveFormatEncoding GetEncoding()
	{
		return Encoding;
	}

	public int GetChannels()
	{
		return Channels;
	}

	public int GetSampleRate()
	{
		return SampleRate;
	}

	public int GetAverageBytesPerSecond()
	{
		return AverageBytesPerSecond;
	}

	public virtual int GetBlockAlign()
	{
		return BlockAlign;
	}

	public int GetBitsPerSample()
	{
		return BitsPerSample;
	}

	public int GetExtraSize()
	{
		return ExtraSize;
	}

	public virtual void Serialize(BinaryWriter writer)
	{
		// The int length prefix, 18 plus ExtraSize, is the value the BinaryReader constructor
		// checks. This method writes only the header fields.
		writer.Write(18+ExtraSize);
		writer.Write((short)GetEncoding());
		writer.Write((short)GetChannels());
		writer.Write(GetSampleRate());
		writer.Write(GetAverageBytesPerSecond());
		writer.Write((short)GetBlockAlign());
		writer.Write((short)GetBitsPerSample());
		writer.Write(ExtraSize);
	}
}
/////////////////////////////////////////////////////////////////////////////////////////////

/////////////////////////////////////////////////////////////////////////////////////////////
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
internal struct WaveInCapabilities
{
	short wMid;                 // manufacturer ID
	short wPid;                 // product ID
	int vDriverVersion;          // version of the driver
	/// <summary>
	/// A fixed 32-character inline buffer, as in the native record. CharSet.Auto selects the
	/// Unicode form on current Windows.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	string szPname;              // product name (NULL terminated string)
	SupportedWaveFormat dwFormats;              //  formats supported
	short wChannels;  // number of sources supported
	short wReserved1;            // padding

	public int GetChannelCount()
	{
		return wChannels;
	}
	public string GetProductName()
	{
		return szPname;
	}
}
/////////////////////////////////////////////////////////////////////////////////////////////
