/// <summary>
/// A 24-bit address in three bytes; equality and ordering both treat it as one number with HighByte
/// as the most significant byte.
/// </summary>
internal struct Address24 : System.IEquatable<Address24>
{
    /// <summary>
    /// Enthält den ersten Block der RIC
    /// </summary>
    public byte HighByte;
    /// <summary>
    /// Enthält den zweiten Block der RIC
    /// </summary>
    public byte MiddleByte;
    /// <summary>
    /// Enthält den dritten Block der RIC
    /// </summary>
    public byte LowByte;

    /// <summary>
    /// Erstellt eine neue <see cref="Address24"/>-Instanz.
    /// </summary>
    /// <param name="ptRicBlock1">Der erste Block der RIC.</param>
    /// <param name="ptRicBlock2">Der zweite Block der RIC.</param>
    /// <param name="ptRicBlock3">Der dritte Block der RIC.</param>
    public Address24(byte ptRicBlock1, byte ptRicBlock2, byte ptRicBlock3)
    {
        HighByte = ptRicBlock1;
        MiddleByte = ptRicBlock2;
        LowByte = ptRicBlock3;
    }

    /// <summary>
    /// Überschreibt die <see cref="object.ToString">ToString</see>-Methode und 
    /// gibt eine Repräsentation der RIC als Zeichenkette zurück
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Each byte is written in decimal with dots between them, for example 1.2.3 for bytes 1, 2
        // and 3.
        return HighByte.ToString() + "." +
               MiddleByte.ToString() + "." +
               LowByte.ToString();
    }

    /// <summary>
    /// Erstellt eine leere RIC-Adresse (alle Bytes zu 0x00)
    /// </summary>
    /// <returns>Eine leere RIC-Adresse.</returns>
    public static Address24 Zero()
    {
        // Gives the address with all three bytes at zero, the lowest value in the ordering.
        return new Address24(0, 0, 0);
    }

    /// <summary>
    /// Überschreibt die <see cref="object.Equals">Equals</see>-Methode 
    /// und vergleicht diese Instanz mit einer anderen Instanz des gleichen Typs 
    /// auf Gleichheit,
    /// </summary>
    /// <param name="obj">Die <see cref="object">Instanz</see>, mit der diese
    /// Instanz verglichen wird</param>
    /// <returns>True, wenn die Instanz gleich der anderen Instanz des gleichen Typs ist, andernfalls false</returns>
    public override bool Equals(object obj)
    {
        // Only a boxed Address24 can be equal; null or any other type returns false.
        if (obj is Address24)
        {
            Address24 other = (Address24)obj;
            return Equals(other);
        }
        return false;
    }

    /// <summary>
    /// Vergleicht zwei verschiedene <see cref="Address24">Adressen</see>.
    /// </summary>
    /// <param name="tRic1"></param>
    /// <param name="tRic2"></param>
    /// <returns></returns>
    public static bool operator ==(Address24 tRic1, Address24 tRic2)
    {
        return tRic1.Equals(tRic2);
    }
    /// <summary>
    /// Vergleicht zwei verschiedene <see cref="Address24">Adressen</see>.
    /// </summary>
    /// <param name="tRic1"></param>
    /// <param name="tRic2"></param>
    /// <returns></returns>
    public static bool operator !=(Address24 tRic1, Address24 tRic2)
    {
        return !tRic1.Equals(tRic2);
    }
    /// <summary>
    /// Vergleicht zwei verschiedene <see cref="Address24">Adressen</see>.
    /// </summary>
    /// <param name="tRic1"></param>
    /// <param name="tRic2"></param>
    /// <returns></returns>
    public static bool operator <(Address24 tRic1, Address24 tRic2)
    {
        // Bitbefehle sind immer etwas schneller, als
        // immer alle Bytes einzeln zu vergleichen.
        int Ric1 = tRic1.HighByte << 16 | tRic1.MiddleByte << 8 | tRic1.LowByte;
        // Packing the bytes gives a number from 0 to 16777215, so int cannot overflow and bytes
        // 1.0.0 (65536) sort above 0.255.255 (65535).
        int Ric2 = tRic2.HighByte << 16 | tRic2.MiddleByte << 8 | tRic2.LowByte;

        return Ric1 < Ric2;
    }
    /// <summary>
    /// Vergleicht zwei verschiedene <see cref="Address24">Adressen</see>.
    /// </summary>
    /// <param name="tRic1"></param>
    /// <param name="tRic2"></param>
    /// <returns></returns>
    public static bool operator >(Address24 tRic1, Address24 tRic2)
    {
        // Defined through the less-than operator with the arguments swapped, so both orderings
        // stay consistent.
        return tRic2 < tRic1;
    }

    /// <summary>
    /// Überschreibt die <see cref="object.GetHashCode">GetHashCode</see>-Methode.
    /// </summary>
    /// <returns>Ein Hashcode für diese Instanz</returns>
    public override int GetHashCode()
    {
        // Hash-Algorithmus von BosMon nutzen:
        return BosMon.Utils.Hashcode.Combine(HighByte, MiddleByte, LowByte);
    }

    /// <summary>
    /// Gibt an, ob diese Instanz von <see cref="Address24">Address24</see> gleich einer anderen Instanz derselben Klasse ist.
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(Address24 other)
    {
        // Comparing the packed values gives the same result as comparing the three bytes one by
        // one, which keeps Equals in line with GetHashCode.
        int thisAddress = this.HighByte << 16 | this.MiddleByte << 8 | this.LowByte;
        int otherAddress = other.HighByte << 16 | other.MiddleByte << 8 | other.LowByte;

        return thisAddress == otherAddress;
    }
}
