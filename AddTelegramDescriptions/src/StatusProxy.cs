using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

sealed class StatusProxy : DescriptionProxy<StatusDescription>
{
    private StatusDescription.DIRECTION m_eDir;

    public StatusProxy(String sAdr, StatusDescription.DIRECTION eDir) : base(sAdr)
    {
        m_eDir = eDir;
    }

    /// <summary>
    /// Liefert die Adresse im lesbaren Format zurück.
    /// </summary>
    /// <returns>Adresse im lesbaren Format</returns>
    public override String GetFormattedAddress()
    {
        // A leading '0' is dropped behind a prefix text; any other first character gets a
        // separator inserted after it.
        return Address[0] == '0' ? ResourceStrings.GetString(401569387) + Address[1] : Address.Insert(1, ResourceStrings.GetString(401569298));
    }
    /// <summary>
    /// Erstellt eine 2-stellige HEX-Adresse im menschenlesbaren Format
    /// </summary>
    /// <param name="sAddress">für die Umsetzung erwartet wird eine 2-stellige HEX-Adresse im maschinenlesbaren Format</param>
    /// <returns>Adresse im lesbaren Format</returns>
    public static String FormatAddress(String sAddress)
    {
        // Throws for input that IsValidAddress rejects, so the indexing below always has two
        // characters.
        if (!IsValidAddress(sAddress))
            throw new BosMonArgumentException(ResourceStrings.GetString(401569306));

        return sAddress[0] == '0' ? ResourceStrings.GetString(401569387) + sAddress[1] : sAddress.Insert(1, ResourceStrings.GetString(401569298));
    }
    /// <summary>
    /// Validiert eine 2-stellige Adresse.
    /// </summary>
    /// <param name="sAddress">2-stelliger String</param>
    /// <returns><see langword="true"/>, wenn der Adressstring gültig ist</returns>
    public static Boolean IsValidAddress(String sAddress)
    {
        if (sAddress == null || sAddress.Length != 2)
            return false;
        // The first character may also be the wildcard '*'; the second must always be a hex digit.
        if (sAddress[0] != '*' && !BosMon.Utils.Converter.IsHex(sAddress[0]))
            return false;
        return BosMon.Utils.Converter.IsHex(sAddress[1]);
    }

    protected override Boolean InternalReplaceBy(IDescription other)
    {
        // Any direction change marks the item as modified, even when the base reports no change.
        Boolean bIsModified = true;
        Boolean bRet = base.InternalReplaceBy(other);

        // The other description must be a StatusProxy; any other type throws here.
        StatusProxy p = (StatusProxy)other;
        if (m_eDir != p.m_eDir)
        {
            m_eDir = p.m_eDir;
            bRet |= bIsModified;
        }

        return bRet;
    }
    public StatusDescription.DIRECTION GetDirection()
    {
        return m_eDir;
    }
}
