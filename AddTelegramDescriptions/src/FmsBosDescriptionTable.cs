using System;

using BosMon.Data.Descriptions;
using BosMon.Exceptions;

/// <summary>A collection of fms descriptions.</summary>
/// <seealso cref="FmsBosDescription"/>
internal sealed class FmsBosDescriptionTable : DescriptionStore2<FmsBosDescription>
{
    /// <summary>
    /// Kept only for the null check in the constructor; no member shown reads it.
    /// </summary>
    private DescriptionCollectionBase owner;
    /// <summary>
    /// Exclusive upper bound: valid keys run 1 to 15, i.e. status codes 1 to F. Key 0 is never
    /// filled.
    /// </summary>
    private static int statusCount = 16;

    /// <summary>Initializes a new instance of <see cref="FmsBosDescriptionTable"/>.</summary>
    /// <param name="owner"><see cref="DescriptionCollectionBase"/> instance this instance belongs to.</param>
    /// <exception cref="BosMonArgumentNullException"><paramref name="owner"/> is <c>null</c>.</exception>
    public FmsBosDescriptionTable(DescriptionCollectionBase owner)
    {
        this.owner = owner ?? throw new BosMonArgumentNullException();
		
        // initializing the bos codes / status collection
        for (uint count = 1U; count < statusCount; count++)
        {
            if (count <= 9)
            {
                // 48 is the code of '0', so keys 1 to 9 get the addresses "1" to "9".
                GetItems().Add(count, new FmsBosDescription(Convert.ToChar(count + 48).ToString()));
            } else
            {
                // 65 is the code of 'A', so key 10 becomes "A" and key 15 becomes "F".
                GetItems().Add(count, new FmsBosDescription(Convert.ToChar(count - 10 + 65).ToString()));
            }

            // Each slot is created once here and later only replaced or cleared in place, so this
            // subscription stays valid.
            GetItems()[count].ItemModified += OnItemModified;
        }
    }

	/// <summary>Get the hex value of the description address as an unsigned integer.</summary>
	/// <param name="hexAddress">
	/// Textual representation of the FMS bos code / status number in their hexadecimal format.
	/// </param>
	/// <returns>the bos code / status number as an <see cref="uint"/>.</returns>
	/// <exception cref="BosMonArgumentNullException"><paramref name="hexAddress"/> is <c>null</c> or empty.</exception>
	/// <exception cref="BosMonFormatException">
	/// The first character of <paramref name="hexAddress"/> is not a hexadecimal digit.
	/// </exception>
	public uint ParseAddress(string hexAddress)
    {
        if (string.IsNullOrEmpty(hexAddress))
        {
            throw new BosMonArgumentNullException(AddTelegramDescriptions.Classes.Resources.BosCodeCannotBeEmpty);
        }

        try
		{
			// Only the first character is parsed, so "A7" yields 10 and a longer string is never
			// rejected.
			return Convert.ToUInt32(Convert.ToChar(hexAddress[0]).ToString(), 16);
		}
		catch (Exception ex)
		{
            // Only conversion failures become a format error; any other exception is rethrown
            // unchanged.
            if (ex is ArgumentException || ex is OverflowException || ex is FormatException)
            {
				throw new BosMonFormatException(AddTelegramDescriptions.Classes.Resources.BosCodeNeedsToBeGivenAsHexadecimal, ex);
			}
			throw;
		}
	}

	/// <inheritdoc/>
	public override uint GetKey(FmsBosDescription desc)
    {
        return ParseAddress(desc.Address);
    }

    /// <inheritdoc/>
    public override FmsBosDescription Get(uint key)
    {
        // A slot that exists but is empty counts as absent, so callers get null rather than a
        // blank entry.
        if (key > 0 && key < statusCount && !GetItems()[key].IsEmpty())
        {
            return GetItems()[key];
        }
        return null;
    }

    /// <summary>Gets the description with the given address.</summary>
    /// <param name="value">
    /// Textual representation of the FMS bos code / hex status number in their hexadecimal format.
    /// </param>
    /// <returns>
    /// A description object that holds the details of a description, like the mapped value and the address (-field),
    /// or <c>null</c> if the key is not in this collection.
    /// </returns>
    /// <exception cref="BosMonArgumentNullException"><paramref name="value"/> is <c>null</c> or empty.</exception>
    /// <exception cref="BosMonFormatException">
    /// The first character of <paramref name="value"/> is not a hexadecimal digit.
    /// </exception>
    public FmsBosDescription GetByAddress(string value)
    {
        return Get(ParseAddress(value));
    }

    /// <summary>
    /// Replaces the description with the given key (address) by the given <paramref name="description"/>.
    /// </summary>
    /// <param name="key">The address to look into.</param>
    /// <param name="description">
    /// The description to replace with, or <c>null</c> if the item to replace is to be cleared.
    /// </param>
    /// <returns>
    /// The replace description object that holds the details of a description that should be set.
    /// </returns>
    /// <exception cref="BosMonArgumentException">
    /// <paramref name="key"/> does not match a value between 1 and <see cref="statusCount"/>.
    /// </exception>
    public override FmsBosDescription SetItem(uint key, FmsBosDescription description)
    {
        // Keys outside 1 to 15 have no slot in the table and would fail on the indexer below.
        if (key >= statusCount || key < 1U)
        {
            throw new BosMonArgumentException();
        }

        if (description == null)
        {
            // Replacing by an empty container
            description = new FmsBosDescription(key.ToString("X"));
        }
        // The existing slot is overwritten in place, keeping its ItemModified subscription; the
        // passed object is not stored.
        GetItems()[key].ReplaceBy(description);
        return description;
    }

    /// <summary>
    /// Removes the description with the given key (address) by clearing it.
    /// </summary>
    /// <param name="key">The address to look into.</param>
    public override void Remove(uint key)
    {
        // Out-of-range keys are ignored silently, unlike SetItem, which throws.
        if (key < statusCount && key > 0)
        {
            GetItems()[key].Clear();
        }
    }
}
