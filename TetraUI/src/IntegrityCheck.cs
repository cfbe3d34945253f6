/*
 * Holds four separate pieces of code. The first derives a 64-bit key from the assembly's name,
 * public key token and metadata tokens, caches it in encrypted form and uses it to XOR-mask byte
 * arrays. Its methods act only when both the calling assembly and the stack frame three levels up
 * belong to this assembly. The first successful ComputeKey call hashes the seed; later calls
 * decrypt the cached copy under a lock. The second is a preferences form whose Set methods update
 * a field and write it through at once, while ReadConfiguration and WriteConfiguration move every
 * value between fields and storage. The last two are a list that keeps a filtered view in step
 * with its full contents, and a combo box that draws known colors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

internal static class IntegrityCheck
{
	/// <summary>
	/// Shared by every caller and also used as the lock object. Its constructor stores the
	/// encrypted form of 0, which ComputeKey reads as "no key yet".
	/// </summary>
	private static TeaCipher _keyState = new TeaCipher();

	/// <summary>
	/// Returns 0 when called from another assembly or when the stack check fails. NoInlining keeps
	/// this method as its own frame, so the fixed frame depth in IsCallerInAssembly holds.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static long ComputeKey()
	{
		if (Assembly.GetCallingAssembly() != typeof(IntegrityCheck).Assembly)
		{
			return 0;
		}

		if (!IsCallerValid())
		{
			return 0;
		}

		var keyState = _keyState;
		// Serializes the first computation and the cipher-state write, so two first callers cannot
		// interleave them.
		lock (keyState)
		{
			var key = _keyState.DecryptState();

			// A decrypted 0 means nothing has been stored yet. Any other value is the cached key
			// and is returned without rehashing.
			if (key == 0)
			{
				var executingAssembly = Assembly.GetExecutingAssembly();
				var seed = new List<byte>();

				{
					AssemblyName name;

					try
					{
						name = executingAssembly.GetName();
					}
					catch
					{
						name = new AssemblyName(executingAssembly.FullName);
					}

					var publicKeyToken = name.GetPublicKeyToken();

					// An empty token is treated like a missing one, so an assembly without a token
					// adds no bytes here.
					if (publicKeyToken != null && publicKeyToken.Length == 0)
					{
						publicKeyToken = null;
					}

					if (publicKeyToken != null)
					{
						seed.AddRange(publicKeyToken);
					}

					seed.AddRange(Encoding.Unicode.GetBytes(name.Name));

					// Interleaves the two ints byte by byte: token bits 8–15, zeta bits 0–7, token
					// 24–31, zeta 8–15, token 16–23, zeta 16–23, token 0–7, zeta 24–31.
					var typeToken = GetMetadataToken(typeof(IntegrityCheck));
					var zeta = SeedZeta.ComputeZeta();
					seed.Add((byte)(typeToken >> 8));
					seed.Add((byte)zeta);
					seed.Add((byte)(typeToken >> 24));
					seed.Add((byte)(zeta >> 8));
					seed.Add((byte)(typeToken >> 16));
					seed.Add((byte)(zeta >> 16));
					seed.Add((byte)typeToken);
					seed.Add((byte)(zeta >> 24));
				}

				ulong hash;
				{
					var count = seed.Count;

					hash = 0;
					// Each byte is added and then mixed by a shift-add and a shift-xor, with ulong
					// arithmetic wrapping. Each seed byte is set to 0 once it has been consumed,
					// so the list holds only zeros afterwards.
					for (var index = 0; index != count; index++)
					{
						hash += seed[index];
						hash += hash << 20;
						hash ^= hash >> 12;
						seed[index] = 0;
					}
				}

				// A final mixing pass spreads the last bytes' influence across all 64 bits.
				hash += hash << 6;
				hash ^= hash >> 22;
				hash += hash << 30;

				key = (long)hash;

				key ^= 7325062127795236358;

				// Caches the key so that later calls only decrypt it.
				_keyState.EncryptState(key);
			}

			return key;
		}
	}

	/// <summary>
	/// Masks the array in place. XOR with the same byte stream undoes itself, so two calls with the
	/// same key restore the original data. The data is left unchanged when either check fails.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void ApplyMask(byte[] data)
	{
		if (Assembly.GetCallingAssembly() != typeof(IntegrityCheck).Assembly)
		{
			return;
		}

		if (!IsCallerValid())
		{
			return;
		}

		var key = ComputeKey();

		var keyBytes = new byte[8];

		// Byte order: index 0 takes the low byte, and indexes 1–7 take bits 40, 56, 48, 32, 24, 16
		// and 8 onward.
		keyBytes[0] = (byte)key;
		keyBytes[1] = (byte)(key >> 40);
		keyBytes[2] = (byte)(key >> 56);
		keyBytes[3] = (byte)(key >> 48);
		keyBytes[4] = (byte)(key >> 32);
		keyBytes[5] = (byte)(key >> 24);
		keyBytes[6] = (byte)(key >> 16);
		keyBytes[7] = (byte)(key >> 8);

		for (int length = data.Length, index = 0; index != length; index++)
		{
			// The sum wraps to a byte. For example, index 9 uses keyBytes[1] + 9, and index 300
			// uses keyBytes[4] + 44, because 300 & 7 = 4 and 300 mod 256 = 44.
			data[index] ^= (byte)(keyBytes[index & 7] + index);
		}
	}

	/// <summary>
	/// Adds its own frame to the stack, and IsCallerInAssembly counts that frame in its depth of 3.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsCallerValid()
	{
		if (!IsCallerInAssembly())
		{
			return false;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsCallerInAssembly()
	{
		// Frame 0 is this method, 1 is IsCallerValid, 2 is the guarded method, and 3 is whoever
		// called the guarded method.
		var trace = new System.Diagnostics.StackTrace();
		var callerType = trace.GetFrame(3)?.GetMethod()?.DeclaringType;

		// Rejects a frame declared on RuntimeMethodHandle. It also rejects a null type, which
		// occurs when the stack is shallower than four frames or the method has no declaring type.
		if (callerType == typeof(System.RuntimeMethodHandle))
		{
			return false;
		}

		if (callerType == null)
		{
			return false;
		}

		if (callerType.Assembly != typeof(IntegrityCheck).Assembly)
		{
			return false;
		}

		return true;
	}

	private static int GetMetadataToken(Type type)
	{
		// a token is an unsigned 4 byte value that uniquely identifies the metadata component that is being referenced
		return type.MetadataToken;
	}

	private static class MixingFunctions
	{
		/// <summary>
		/// Subtraction binds tighter than ^, so this computes left ^ (right - 1623971495).
		/// </summary>
		internal static int MixLeft(int left, int right)
		{
			return left ^ right - 1623971495;
		}

		internal static int MixRight(int left, int right)
		{
			// Subtracting a negative constant adds 2091401044; int arithmetic wraps in the default
			// unchecked context.
			var shiftedLeft = left - -2091401044;
			return shiftedLeft ^ right - 412449858;
		}

		internal static int MixCenter(int left, int right)
		{
			var shiftedRight = right - 50256810;
			// Evaluates as left ^ ((right - 50256810) ^ (left - right)).
			return left ^ (shiftedRight ^ left - right);
		}
	}

	/// <summary>
	/// The Seed classes call each other as Zeta → Beta → Epsilon → Delta → Alpha → Gamma, and
	/// Epsilon also calls Alpha. Gamma uses only tokens, so the recursion ends. Their inputs are
	/// metadata tokens and constants, so each result is fixed for a given built assembly.
	/// </summary>
	private sealed class SeedAlpha
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeAlpha()
		{
			return MixingFunctions.MixLeft(
				GetMetadataToken(typeof(SeedDelta)),
				GetMetadataToken(typeof(SeedGamma)) ^ MixingFunctions.MixRight(
					GetMetadataToken(typeof(SeedAlpha)),
					MixingFunctions.MixCenter(GetMetadataToken(typeof(SeedBeta)), SeedGamma.ComputeGamma())));
		}
	}

	private sealed class SeedBeta
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeBeta()
		{
			return MixingFunctions.MixLeft(
				GetMetadataToken(typeof(SeedBeta)),
				MixingFunctions.MixCenter(
					MixingFunctions.MixRight(GetMetadataToken(typeof(SeedEpsilon)), GetMetadataToken(typeof(SeedZeta))),
					MixingFunctions.MixCenter(GetMetadataToken(typeof(SeedDelta)) ^ 679190651, SeedEpsilon.ComputeEpsilon())));
		}
	}

	/// <summary>
	/// Holds one 64-bit value only in encrypted form, split over two ints. The 32-round encrypt and
	/// decrypt steps follow the XTEA structure and exactly invert each other, so DecryptState
	/// returns the last value given to EncryptState.
	/// </summary>
	private sealed class TeaCipher
	{
		private const int KeyPlaceholder0 = 0;
		private const int KeyPlaceholder1 = 0;
		private const int KeyPlaceholder2 = 0;
		private const int KeyPlaceholder3 = 0;

		private const int Delta = -1640531527;

		private int _low;
		private int _high;

		internal TeaCipher()
		{
			EncryptState(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal long DecryptState()
		{
			// On a failed check, returns a fixed non-zero number instead of the stored state.
			if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
			{
				return 2918384;
			}
			if (!IsCallerValid())
			{
				return 2918384;
			}

			// The key words are loaded from the constants and zeroed again after the rounds.
			var key = new int[4];
			key[3] = KeyPlaceholder3;
			key[1] = KeyPlaceholder1;
			key[2] = KeyPlaceholder2;
			key[0] = KeyPlaceholder0;
			var low = _low;
			var high = _high;
			// This is 32 × Delta wrapped to 32 bits, which is where the encryption's sum ends, so
			// the rounds run backward from there.
			var sum = -957401312;
			for (var round = 0; round != 32; round++)
			{
				// Undoes the second half-round first, then steps sum back before undoing the first
				// half-round, mirroring EncryptState in reverse.
				high -= (low << 4 ^ low >> 5) + low ^ sum + key[sum >> 11 & 3];
				sum -= Delta;
				low -= (high << 4 ^ high >> 5) + high ^ sum + key[sum & 3];
			}
			for (var index = 0; index != 4; index++)
			{
				key[index] = 0;
			}
			// The (uint) cast stops sign extension; without it, a low of -1 would set all 64 bits
			// and erase high.
			var result = (ulong)high << 32;
			result |= (uint)low;
			return (long)result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void EncryptState(long value)
		{
			if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
			{
				return;
			}
			if (!IsCallerValid())
			{
				return;
			}

			var key = new int[4];
			key[1] = KeyPlaceholder1;
			key[0] = KeyPlaceholder0;
			key[2] = KeyPlaceholder2;
			key[3] = KeyPlaceholder3;
			// low takes bits 0–31 and high takes bits 32–63.
			var low = (int)value;
			var high = (int)(value >> 32);
			var sum = 0;
			for (var round = 0; round != 32; round++)
			{
				// The shifts are arithmetic on int. Decryption uses the same shifts, so the round
				// trip still holds.
				low += (high << 4 ^ high >> 5) + high ^ sum + key[sum & 3];
				sum += Delta;
				high += (low << 4 ^ low >> 5) + low ^ sum + key[sum >> 11 & 3];
			}
			for (var index = 0; index != 4; index++)
			{
				key[index] = 0;
			}
			_low = low;
			_high = high;
		}
	}

	private sealed class SeedDelta
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeDelta()
		{
			return MixingFunctions.MixCenter(
				MixingFunctions.MixLeft(SeedAlpha.ComputeAlpha() ^ 527758446, GetMetadataToken(typeof(SeedGamma))),
				MixingFunctions.MixRight(GetMetadataToken(typeof(SeedZeta)) ^ GetMetadataToken(typeof(SeedBeta)), -1765658858));
		}
	}

	private sealed class SeedGamma
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeGamma()
		{
			return MixingFunctions.MixCenter(
				GetMetadataToken(typeof(SeedGamma)),
				MixingFunctions.MixLeft(
					GetMetadataToken(typeof(SeedZeta)),
					MixingFunctions.MixRight(
						GetMetadataToken(typeof(SeedAlpha)),
						MixingFunctions.MixCenter(
							GetMetadataToken(typeof(SeedDelta)),
							MixingFunctions.MixLeft(GetMetadataToken(typeof(SeedEpsilon)), GetMetadataToken(typeof(SeedBeta)))))));
		}
	}

	private sealed class SeedEpsilon
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeEpsilon()
		{
			return MixingFunctions.MixRight(
				MixingFunctions.MixRight(
					SeedDelta.ComputeDelta(),
					MixingFunctions.MixLeft(GetMetadataToken(typeof(SeedEpsilon)), SeedAlpha.ComputeAlpha())),
				GetMetadataToken(typeof(SeedBeta)));
		}
	}

	private sealed class SeedZeta
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeZeta()
		{
			return MixingFunctions.MixCenter(
				MixingFunctions.MixRight(
					GetMetadataToken(typeof(SeedAlpha)),
					MixingFunctions.MixCenter(GetMetadataToken(typeof(SeedZeta)), GetMetadataToken(typeof(SeedEpsilon)))),
				SeedBeta.ComputeBeta());
		}
	}
}

/// <summary>
/// Column layout, display flags, font and time format pass between fields and configuration storage
/// under keys from StringTable.afo.
/// </summary>
internal sealed class PreferencesForm : BosMon.Prefs.BosMonMdiFormConfiguration
{
	private readonly string _defaultTimeFormat = "dd.MM.yyyy HH:mm:ss";

	private int[] _monitoredGroups;

	private bool _hideSepLines;

	private bool _hideCornerLabels;

	private bool _autoLinkCornerLabels;

	private string _timeDisplayFormat;

	private Font _displayFont;

	// Set before the base constructor reads the settings: the log's columns in the order of its rows' GetCellText.
	public ScanOptions[] Columns = CreateColumns();

	public PreferencesForm() { }

	public PreferencesForm(BosMon.Prefs.IBosMonConfigurationStorage storage) : base(storage) { }

	/// <summary>
	/// Builds 15 columns, each enabled, with its index as priority and Level 100. Index 13 gets
	/// ScanMode.DispoStatis, index 14 gets ScanMode.GasDieselStrom, and the rest get Text.
	/// </summary>
	private static ScanOptions[] CreateColumns()
	{
		var titles = new[] { "Time", "Duration", "OPTA", "ISSI", "Short description", "Description", "Location", "Site",
			"Vehicle type", "External id", "Called party description", "Called party", "Source state", "Dispo status", "Gas/diesel/power" };
		var columns = new ScanOptions[titles.Length];
		for (var i = 0; i < titles.Length; i++)
		{
			columns[i] = new ScanOptions();
			columns[i].SetTitle(titles[i]);
			columns[i].SetEnabled(true);
			columns[i].SetPriority(i);
			columns[i].Level = 100;
			columns[i].SetMode(i == 13 ? ScanOptions.ScanMode.DispoStatis : i == 14 ? ScanOptions.ScanMode.GasDieselStrom : ScanOptions.ScanMode.Text);
		}
		return columns;
	}

	public int[] GetColumnOrder()
	{
		return _monitoredGroups;
	}

	/// <summary>
	/// Writes the array joined with the StringTable.afo(831893799) string. ReadConfiguration reads
	/// it back by splitting on ','.
	/// </summary>
	public void SetColumnOrder(int[] value)
	{
		_monitoredGroups = value;
		WriteIfNotNull(StringTable.afo(831890726),
			BosMon.Utils.ArrayEx.Concat(StringTable.afo(831893799), value, true));
	}

	public bool GetShowSeconds()
	{
		return _hideSepLines;
	}

	public void SetShowSeconds(bool value)
	{
		_hideSepLines = value;
		WriteIfNotNull(StringTable.afo(831892273), _hideSepLines);
	}

	public bool GetHighlightWeekends()
	{
		return _hideCornerLabels;
	}

	public void SetHighlightWeekends(bool value)
	{
		_hideCornerLabels = value;
		WriteIfNotNull(StringTable.afo(831892247), _hideCornerLabels);
	}

	public bool GetAutoSave()
	{
		return _autoLinkCornerLabels;
	}

	public void SetAutoSave(bool value)
	{
		_autoLinkCornerLabels = value;
		WriteIfNotNull(StringTable.afo(831890285), _autoLinkCornerLabels);
	}

	public string GetDateFormat()
	{
		return _timeDisplayFormat;
	}

	public void SetDateFormat(string value)
	{
		// A rejected format throws and leaves both the field and storage unchanged.
		if (IsValidTimeFormat(value))
		{
			_timeDisplayFormat = value;
			WriteIfNotNull(StringTable.afo(831891706), value);
		}
		else
		{
			throw new BosMon.Exceptions.BosMonFormatException(StringTable.afo(831891653));
		}
	}

	public Font GetDisplayFont()
	{
		return _displayFont;
	}

	public void SetDisplayFont(Font value)
	{
		_displayFont = value;
		// Each font part is written as the StringTable.afo(831892157) value when it equals that
		// part of Control.DefaultFont. ReadConfiguration rebuilds the font with GetFont, using
		// Control.DefaultFont as the base.
		WriteIfNotNull(StringTable.afo(831892136),
			value.FontFamily == Control.DefaultFont.FontFamily
				? StringTable.afo(831892157)
				: value.FontFamily.Name);
		WriteIfNotNull(StringTable.afo(831892147),
			value.Size == Control.DefaultFont.Size
				? StringTable.afo(831892157)
				: BosMon.Prefs.BosMonConfigurationTools.FontSizeToString(value.SizeInPoints));
		WriteIfNotNull(StringTable.afo(831892096),
			value.Style == Control.DefaultFont.Style
				? StringTable.afo(831892157)
				: value.Style.ToString());
	}

	/// <summary>
	/// Formats default(DateTime) as a test. A bad pattern such as "Q", a single letter that is not
	/// a standard specifier, throws FormatException and yields false. Null or empty input also
	/// yields false.
	/// </summary>
	private bool IsValidTimeFormat(string format)
	{
		if (!string.IsNullOrEmpty(format))
		{
			try
			{
				var dateTime = default(DateTime);
				dateTime.ToString(format);
				return true;
			}
			catch
			{
			}
		}

		return false;
	}

	private void ApplyColumnSettings(int[] location, bool[] visible, int[] width)
	{
		// True only when location is a permutation of 0..n-1. For 15 columns, {2,0,1,...} sorted
		// equal to 0–14 passes, while a duplicate, a gap or a length other than 15 fails and keeps
		// the current priorities.
		var isValidOrder = location.OrderBy(j => j)
			.SequenceEqual(Enumerable.Range(0, Columns.Length));

		for (var a = 0; a < Columns.Length; a++)
		{
			if (isValidOrder)
			{
				Columns[a].SetPriority(location[a]);
			}

			// Shorter visible or width arrays leave the remaining columns as they are.
			if (a < visible.Length)
			{
				Columns[a].SetEnabled(visible[a]);
			}

			if (a < width.Length)
			{
				Columns[a].Level = width[a];
			}
		}
	}

	/// <summary>
	/// Each array is indexed by column, in the layout that ApplyColumnSettings reads back.
	/// </summary>
	private (int[], bool[], int[]) CollectColumnSettings()
	{
		var locations = new int[Columns.Length];
		var visible = new bool[Columns.Length];
		var widths = new int[Columns.Length];
		for (var a = 0; a < Columns.Length; a++)
		{
			locations[a] = Columns[a].GetPriority();
			visible[a] = Columns[a].IsEnabled();
			widths[a] = Columns[a].Level;
		}

		return (locations, visible, widths);
	}

	/// <summary>
	/// Writes only the three column keys; the other settings are not written.
	/// </summary>
	public void WriteColumnSettings()
	{
		var (locations, visible, widths) = CollectColumnSettings();
		Write(StringTable.afo(831891625), locations);
		Write(StringTable.afo(831891636), visible);
		Write(StringTable.afo(831891584), widths);
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		// A missing key reads as an empty string.
		_monitoredGroups = BosMon.Utils.ArrayEx.ExplodeInt(',', ReadString(StringTable.afo(831890726), string.Empty));
		ApplyColumnSettings(ReadIntegerArray(StringTable.afo(831891625)), ReadBooleanArray(StringTable.afo(831891636)), ReadIntegerArray(StringTable.afo(831891584)));
		_hideSepLines = Storage.ReadBoolean(StringTable.afo(831892273));
		_hideCornerLabels = Storage.ReadBoolean(StringTable.afo(831892247));
		_autoLinkCornerLabels = Storage.ReadBoolean(StringTable.afo(831890285));
		var fontFamily = Storage.ReadString(StringTable.afo(831892136));
		var fontSize = Storage.ReadString(StringTable.afo(831892147));
		var fontStyle = Storage.ReadString(StringTable.afo(831892096));
		_displayFont = BosMon.Prefs.BosMonConfigurationTools.GetFont(Control.DefaultFont, fontFamily, fontStyle, fontSize);
		_timeDisplayFormat = Storage.ReadString(StringTable.afo(831891706));
		// A missing or invalid stored format falls back to _defaultTimeFormat.
		if (!IsValidTimeFormat(_timeDisplayFormat))
		{
			_timeDisplayFormat = _defaultTimeFormat;
		}
	}

	public override void WriteConfiguration()
	{
		// Writes every setting under the same keys ReadConfiguration reads, using the same
		// default-font rule as SetDisplayFont.
		base.WriteConfiguration();
		Write(StringTable.afo(831890726),
			BosMon.Utils.ArrayEx.Concat(StringTable.afo(831893799), _monitoredGroups, true));
		var (locations, visible, widths) = CollectColumnSettings();
		Write(StringTable.afo(831891625), locations);
		Write(StringTable.afo(831891636), visible);
		Write(StringTable.afo(831891584), widths);
		Write(StringTable.afo(831890285), _autoLinkCornerLabels);
		Write(StringTable.afo(831892247), _hideCornerLabels);
		Write(StringTable.afo(831892273), _hideSepLines);
		Write(StringTable.afo(831892136), _displayFont.FontFamily == Control.DefaultFont.FontFamily
			? StringTable.afo(831892157)
			: _displayFont.FontFamily.Name);
		Write(StringTable.afo(831892147),
			_displayFont.Size == Control.DefaultFont.Size
				? StringTable.afo(831892157)
				: BosMon.Prefs.BosMonConfigurationTools.FontSizeToString(_displayFont.SizeInPoints));
		Write(StringTable.afo(831892096),
			_displayFont.Style == Control.DefaultFont.Style
				? StringTable.afo(831892157)
				: _displayFont.Style.ToString());
		Write(StringTable.afo(831891706), _timeDisplayFormat);
	}

	/// <summary>
	/// Defaults for the three flags are false, false and true, merged with the base class's list.
	/// </summary>
	public override BosMon.Prefs.TKeyVal<bool>[] BoolVariables
	{
		get
		{
			var localTKeyValArray = new[]
			{
				new BosMon.Prefs.TKeyVal<bool>(StringTable.afo(831892273), false),
				new BosMon.Prefs.TKeyVal<bool>(StringTable.afo(831892247), false),
				new BosMon.Prefs.TKeyVal<bool>(StringTable.afo(831890285), true)
			};
			return Merge(base.BoolVariables, localTKeyValArray);
		}
	}

	/// <summary>
	/// The column and group keys default to empty. The font keys default to the value
	/// WriteConfiguration stores for a part that matches the default font.
	/// </summary>
	public override BosMon.Prefs.TKeyVal<string>[] StringVariables
	{
		get
		{
			var localTKeyValArray = new[]
			{
				new BosMon.Prefs.TKeyVal<string>(StringTable.afo(831890726), string.Empty),
				new BosMon.Prefs.TKeyVal<string>(StringTable.afo(831891625), string.Empty),
				new BosMon.Prefs.TKeyVal<string>(StringTable.afo(831891636), string.Empty),
				new BosMon.Prefs.TKeyVal<string>(StringTable.afo(831891584), string.Empty),
				new BosMon.Prefs.TKeyVal<string>(StringTable.afo(831892136), StringTable.afo(831892157)),
				new BosMon.Prefs.TKeyVal<string>(StringTable.afo(831892096), StringTable.afo(831892157)),
				new BosMon.Prefs.TKeyVal<string>(StringTable.afo(831892147), StringTable.afo(831892157)),
				new BosMon.Prefs.TKeyVal<string>(StringTable.afo(831891706), _defaultTimeFormat)
			};
			return Merge(base.StringVariables, localTKeyValArray);
		}
	}
}

/// <summary>
/// Keeps the full list plus, while a filter is set, a second list of the matching items in the same
/// relative order. Insert and remove update both lists.
/// </summary>
internal sealed class FilterableList<T0>
{
	public delegate bool FilterPredicate(string filter, T0 item);

	private FilterPredicate _filterFunction;

	private bool _isFiltered;

	private string _filterText;

	private List<T0> _nonFilteredList = new List<T0>();

	private List<T0> _filteredList = new List<T0>();

	public FilterableList(FilterPredicate filterFunction)
	{
		_filterFunction = filterFunction;
	}

	public int GetCount()
	{
		if (_isFiltered)
		{
			return _filteredList.Count;
		}

		return _nonFilteredList.Count;
	}

	public IReadOnlyList<T0> GetVisibleItems()
	{
		if (_isFiltered)
		{
			return _filteredList;
		}

		return _nonFilteredList;
	}

	/// <summary>
	/// Indexes the full list even while filtered, so its positions can differ from GetCount and
	/// GetVisibleItems.
	/// </summary>
	public T0 this[int index] => _nonFilteredList[index];

	public int GetTotalCount()
	{
		return _nonFilteredList.Count;
	}

	/// <summary>
	/// Rebuilds the filtered list from scratch on each call. Null or empty input turns filtering
	/// off, and the text is kept for InsertItem's tests.
	/// </summary>
	public void ApplyFilter(string filter)
	{
		_filteredList.Clear();
		_filterText = filter;
		if (string.IsNullOrEmpty(filter))
		{
			_isFiltered = false;
		}
		else
		{
			_isFiltered = true;
			foreach (var item in _nonFilteredList)
			{
				if (_filterFunction(filter, item))
				{
					_filteredList.Add(item);
				}
			}
		}
	}

	/// <summary>
	/// index and count refer to full-list positions. The filtered removals must run before
	/// RemoveRange because they look items up by those positions. Each one removes the first equal
	/// element from the filtered list.
	/// </summary>
	public void RemoveItems(int index, int count)
	{
		if (_isFiltered)
		{
			for (var i = index; i < index + count; i++)
			{
				_filteredList.Remove(_nonFilteredList[i]);
			}
		}

		_nonFilteredList.RemoveRange(index, count);
	}

	public void RemoveItem(T0 obj)
	{
		_nonFilteredList.Remove(obj);
		if (_isFiltered)
		{
			_filteredList.Remove(obj);
		}
	}

	/// <summary>
	/// Returns false when filtering is on and the new item fails the filter, though it stays in the
	/// full list.
	/// </summary>
	public bool InsertItem(int index, T0 obj)
	{
		_nonFilteredList.Insert(index, obj);
		if (!_isFiltered)
		{
			return true;
		}

		if (!_filterFunction(_filterText, obj))
		{
			return false;
		}

		// Counts the items before index that pass the filter. Example: full list [a,b,c] with a
		// and c matching, and x inserted at 2, gives count 1, so [a,c] becomes [a,x,c].
		var num = 0;
		for (var i = 0; i < index; i++)
		{
			if (_filterFunction(_filterText, _nonFilteredList[i]))
			{
				num++;
			}
		}

		_filteredList.Insert(num, obj);
		return true;
	}
}

/// <summary>
/// Items are ColorItem values holding a KnownColor as a byte. Each item is owner-drawn as a swatch
/// and the color's name.
/// </summary>
internal sealed class ColorComboBox : ComboBox
{
	public ColorComboBox()
	{
		DrawItem += DrawColorItem;
		DrawMode = DrawMode.OwnerDrawFixed;
	}

	public void AddColors(byte[] knownColors)
	{
		// BeginUpdate and EndUpdate batch the additions into one repaint; a null array adds
		// nothing.
		BeginUpdate();
		if (knownColors != null)
		{
			foreach (var num in knownColors)
			{
				Items.Add(new ColorItem(num));
			}
		}

		EndUpdate();
	}

	public void AddColor(byte knownColor)
	{
		Items.Add(new ColorItem(knownColor));
	}

	public KnownColor GetSelectedColor()
	{
		if (SelectedItem is ColorItem colorItem)
		{
			return (KnownColor)colorItem.ColorValue;
		}

		// Returns default(KnownColor), 0, when nothing is selected or the selected item is not a
		// ColorItem.
		return default;
	}

	public void SelectColor(KnownColor knownColor)
	{
		// The byte cast keeps the low 8 bits. The foreach casts every item, so a non-ColorItem
		// entry throws InvalidCastException. With no match, the selection is unchanged.
		var num = (byte)knownColor;
		foreach (ColorItem item in Items)
		{
			if (item.ColorValue == num)
			{
				SelectedItem = item;
				break;
			}
		}
	}

	private void DrawColorItem(object sender, DrawItemEventArgs e)
	{
		// The background and focus rectangle are drawn even for index -1, the empty edit area,
		// before returning.
		e.DrawBackground();
		e.DrawFocusRectangle();
		if (e.Index < 0)
		{
			return;
		}

		var color = Color.FromKnownColor((KnownColor)((ColorItem)Items[e.Index]).ColorValue);
		var solidBrush = new SolidBrush(color);
		try
		{
			var solidBrush1 = new SolidBrush(e.ForeColor);
			try
			{
				// The name starts 40 px in. The swatch sits at a 1 px inset, 30 px wide and 3 px
				// shorter than the row, and is outlined in black.
				e.Graphics.DrawString(color.Name, e.Font, solidBrush1, e.Bounds.X + 40, e.Bounds.Y);
				e.Graphics.FillRectangle(solidBrush, e.Bounds.X + 1, e.Bounds.Y + 1, 30,
					e.Bounds.Height - 3);
				e.Graphics.DrawRectangle(Pens.Black, e.Bounds.X + 1, e.Bounds.Y + 1, 30,
					e.Bounds.Height - 3);
			}
			finally
			{
				solidBrush1.Dispose();
			}
		}
		finally
		{
			solidBrush.Dispose();
		}
	}

	/// <summary>
	/// ToString returns the byte as a decimal number, while the drawn text is the color's name.
	/// </summary>
	public struct ColorItem
	{
		public byte ColorValue;

		public string DisplayText;

		public ColorItem(byte knownColor)
		{
			ColorValue = knownColor;
			DisplayText = knownColor.ToString();
		}

		public override string ToString()
		{
			return DisplayText;
		}
	}
}
