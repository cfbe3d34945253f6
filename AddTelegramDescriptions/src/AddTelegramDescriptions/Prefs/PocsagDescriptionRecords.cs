using System;
using BosMon.Data;
using BosMon.Data.Devices.Scanners;
using BosMon.Data.Descriptions;
using BosMon.Data.Settings;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Helpers;
using BosMon.Prefs;
using Microsoft.Win32;

namespace AddTelegramDescriptions.Prefs
{
    /// <summary>
    /// Basisklasse für POCSAG-Beschreibungsdatensätze (Adressen und Funktionen).
    /// </summary>
    internal abstract class PocsagDescriptionRecords
    {
        #region Member Variables

        private PocsagFunctionRecords             m_pocsagFunctionRecords;
        private PocsagAddressRecords              m_pocsagAddressRecords;
        private AddTelegramDescriptionsHelper     m_addTelegramDescriptionsHelper;

        #endregion

        #region Initialize / Cleanup

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="addTelegramDescriptionsHelper">Helperklasse für Settings und Vars.</param>
        /// <exception cref="BosMonArgumentNullException">Parameter darf nicht null sein.</exception>
        public PocsagDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper)
        {
            if (addTelegramDescriptionsHelper == null)
                throw new BosMonArgumentNullException();

            m_addTelegramDescriptionsHelper = addTelegramDescriptionsHelper;
            // Both record sets share the helper passed in here, which must not be null.
            m_pocsagFunctionRecords = new PocsagFunctionRecords(m_addTelegramDescriptionsHelper);
            m_pocsagAddressRecords = new PocsagAddressRecords(m_addTelegramDescriptionsHelper);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lesezugriff auf die Helper-Instanz für Settings und Vars-Daten.
        /// </summary>
        public virtual AddTelegramDescriptionsHelper AddTelegramDescriptionsHelper
        {
            get { return m_addTelegramDescriptionsHelper; }
        }

        /// <summary>
        /// Datensätze direkt abrufen (zB für foreach-Schleifen)
        /// </summary>
        public PocsagFunctionRecords FunctionRecords
        {
            get { return m_pocsagFunctionRecords; }
        }

        /// <summary>
        /// Datensätze direkt abrufen (zB für foreach-Schleifen)
        /// </summary>
        public PocsagAddressRecords AddressRecords
        {
            get { return m_pocsagAddressRecords; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Wird ausgelöst sobald die Datenbasis geändert wird.
        /// Diese Funktion kannn von außen gesetzt werden
        /// </summary>
        public event EventHandler<DescriptionsModifiedEventArgs> OnModified
        {
            // Subscribes the same handler to both record sets, so one handler sees address and
            // function changes alike.
            add
            {
                m_pocsagAddressRecords.OnModified += value;
                m_pocsagFunctionRecords.OnModified += value;
            }
            remove
            {
                m_pocsagAddressRecords.OnModified -= value;
                m_pocsagFunctionRecords.OnModified -= value;
            }
        }

        /// <summary>
        /// Die Datensätze wurden modifiziert. Ist true, wenn die Adress- oder Funktionsdatensätze
        /// modifiziert und noch nicht gespeichert wurden.
        /// </summary>
        public bool Modified
        {
            // Unsaved changes in either record set count as unsaved changes for the whole.
            get { return m_pocsagAddressRecords.Modified || m_pocsagFunctionRecords.Modified; }
        }

        /// <summary>
        /// Lesezugriff auf das Flag, ob Änderungen an den Datensätzen
        /// verfolgt werden sollen, oder nicht.
        /// </summary>
        public bool TrackModifications
        {
            // True as soon as one of the two record sets tracks modifications.
            get { return m_pocsagAddressRecords.InternalTrackModifications || m_pocsagFunctionRecords.InternalTrackModifications; }
        }

        #endregion

        #region Item-Access

        /// <summary>
        /// Leert alle Datensätze und die Liste.
        /// </summary>
        public void Clear()
        {
            m_pocsagFunctionRecords.Clear();
            m_pocsagAddressRecords.Clear();
        }

        /// <summary>
        /// Sucht ein Datensatz heraus oder löst eine <see cref="BosMonNotFoundException"/>-
        /// Exception wenn er nicht erkannt wird.
        /// </summary>
        /// <param name="key">Schlüssel (als Integer Offset).</param>
        /// <param name="func">Funktion (als Integer Offset).</param>
        /// <returns>Gefundener Datensatz.</returns>
        /// <exception cref="BosMonNotFoundException">Datensatz nicht gefunden.</exception>
        public PocsagDescription Get(uint key, uint func)
        {
            // The address record key packs the pager address and the function number: address
            // shifted left four bits plus the low four bits of func. Example: address 1234, func 2
            // gives 1234*16+2 = 19746. Addresses above 2^28-1 lose their high bits in the shift.
            PocsagAddressDescription r1 = m_pocsagAddressRecords.Get((key << 4) + (func & 0xFu));
            PocsagFunctionDescription r2 = m_pocsagFunctionRecords.Get(func);

            // A result is built when either part is found, so a caller must expect one of the two
            // descriptions to be null.
            if (r1 != null || r2 != null)
            {
                PocsagDescription ret = new PocsagDescription(r1, r2);

                return ret;
            }

            // Returns null when neither record exists, although the summary mentions an exception;
            // a function number outside 1..4 can also throw from the function records.
            return null;
        }

        /// <summary>
        /// Sucht ein Datensatz heraus oder löst eine <see cref="BosMonNotFoundException"/>-
        /// Exception wenn er nicht erkannt wird.
        /// </summary>
        /// <param name="key">Schlüssel (als string).</param>
        /// <param name="func">Funktion (als string).</param>
        /// <returns>Gefundener Datensatz.</returns>
        /// <exception cref="BosMonNotFoundException">Datensatz nicht gefunden.</exception>
        public PocsagDescription Get(string key, string func)
        {
            // Throws FormatException or OverflowException for text that is not a valid unsigned
            // number.
            uint k = Convert.ToUInt32(key);
            // Maps the function letter to a 1-based number: 'a' gives 1, 'd' gives 4. Only the
            // first character is read, and an empty string throws.
            uint f = ((uint) func[0]) - 0x61 + 1;

            return Get(k, f);
        }

        /// <summary>
        /// Alle Daten laden.
        /// </summary>
        /// <returns>Anzahl geladener Datensätze.</returns>
        /// <exception cref="BosMonSectionException">
        /// Datensatz ist am falschen Index, doppelt vorhanden oder
        /// fehlt gänzlich.
        /// </exception>
        public abstract int LoadRecords();

        /// <summary>
        /// Alle Daten in der Datei aktualisieren.
        /// </summary>
        /// <returns>Anzahl geladener Datensätze.</returns>
        public abstract int RefreshRecords();

        /// <summary>
        /// Alle Daten in der Datei speichern.
        /// </summary>
        /// <returns>Anzahl gespeichere Datensätze.</returns>
        public abstract int SaveRecords();

        #endregion
    }
}
