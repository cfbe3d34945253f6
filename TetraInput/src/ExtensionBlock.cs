using BosMon.Exceptions;
using BosMon.Utils;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A text record that carries a list of typed payloads.
/// </summary>
internal sealed class ExtensionBlock : TextRecord
{
    /// <summary>
    /// Gets the contained payloads.
    /// </summary>
    public readonly IReadOnlyList<TypedPayload> Items;

    /// <inheritdoc />
    public ExtensionBlock(byte defaultSourceId, BitStream walker)
        : base(defaultSourceId, walker)
    {
        // The length byte counts whole bytes, so it is multiplied by 8 to compare against bit
        // positions; a byte of 3 allows 24 bits of payloads.
        var incidentInfoLength = walker.ReadByte(8) * 8;
        var startOffset = walker.GetRemainingBits();
        var elements = new List<TypedPayload>();
        // Payloads are read until the consumed bit count reaches the declared length; a length of
        // zero yields an empty list.
        while (startOffset - walker.GetRemainingBits() < incidentInfoLength)
            elements.Add(new TypedPayload(walker));

        // A payload that runs past the declared length is rejected here instead of silently
        // shifting the text that follows.
        if (startOffset - walker.GetRemainingBits() != incidentInfoLength)
            throw new BosMonFormatException("LI_ILLEGAL_TLV_LENGTH");

        Items = elements;
        // The text is read only after the payload area, matching the order written by Pack.
        ReadText(walker);
    }

    /// <inheritdoc />
    public ExtensionBlock(byte sourceId, IReadOnlyList<TypedPayload> tlv, string timestamp, byte standard)
        : base(sourceId, timestamp, standard, null)
    {
        Items = tlv ?? throw new BosMonArgumentNullException("TLV");
    }

    /// <summary>
    /// Gets a value indicating whether no metrics are present or exactly one slot is reported.
    /// </summary>
    public bool IsSingleBound()
    {
        // With no metrics payload the block counts as single-bound.
        if (!TryGetBounds(out _, out _, out _, out var slots))
            return true;
        return slots == 1;
    }

    /// <summary>
    /// Reads the values of the first payload that carries radio metrics.
    /// </summary>
    public bool TryGetBounds(out bool registered, out int level, out int errorRate, out int slots)
    {
        IRadioMetrics metrics = null;
        foreach (var item in Items)
        {
            if (item.Body is IRadioMetrics itemMetrics)
            {
                metrics = itemMetrics;
                break;
            }
        }
        if (metrics != null)
        {
            registered = metrics.IsRegistered();
            level = metrics.GetSignalLevel();
            errorRate = metrics.GetErrorRate();
            slots = metrics.GetSlots();
            // The result is true only when the error rate exceeds 1 and slots lie between 1 and
            // the error rate; the out values are filled even when false is returned.
            return errorRate > 1 && slots > 0 && !(slots > errorRate);
        }
        registered = false;
        level = 0;
        errorRate = 0;
        slots = 0;
        return false;
    }

    /// <inheritdoc />
    public override void Write(BitStream emitter)
    {
        base.Write(emitter);
        // Each payload counts 2 bytes of header plus its body size; the sum is cast to a byte, so
        // totals above 255 wrap.
        emitter.WriteBits((byte)Items.Sum(x => 2 + x.Body.GetByte()), 8);
        foreach (var item in Items)
            item.Write(emitter);
        // Text follows the payloads, mirroring the reading constructor.
        WriteText(emitter);
    }
}
