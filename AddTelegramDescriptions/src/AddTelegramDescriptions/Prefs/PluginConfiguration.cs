/*
 * Keeps the plugin's stored settings on top of an IBosMonConfigurationStorage backend. The
 * constructor passes this object to the backend as a template, whose BoolVariables and
 * IntVariables declare the keys with their defaults. It then reads the current values into fields.
 * Setters write through to the backend at once. Fixed table names for the description collections
 * are exposed as constant strings.
 */
using System;

using BosMon.Prefs;

namespace AddTelegramDescriptions.Prefs
{
    internal class PluginConfiguration : IBosMonConfigurationTemplate
    {
        public PluginConfiguration(IBosMonConfigurationStorage configBackend)
        {
            if (configBackend == null)
            {
                // A null backend is rejected, since every setter and the read step use it.
                throw new ArgumentNullException();
            }

            m_configBackend = configBackend;

            // Applied before ReadConfiguration, which reads the keys this template declares.
            m_configBackend.ApplyTemplate(this);

            ReadConfiguration();
        }

        /// <summary>
        /// Table names are constant strings; the POCSAG address table is named "PocsagRecords".
        /// </summary>
        public string FmsBosRecordsTbName { get { return "FmsBosRecords"; } }

        public string FmsLkzRecordsTbName { get { return "FmsLkzRecords"; } }

        public string FmsOkzRecordsTbName { get { return "FmsOkzRecords"; } }

        public string FmsDirectionRecordsTbName { get { return "FmsDirectionRecords"; } }

        public string FmsStatusRecordsTbName { get { return "FmsStatusRecords"; } }

        public string FmsFzgRecordsTbName { get { return "FmsFzgRecords"; } }

        public string ZveiRecordsTbName { get { return "ZveiRecords"; } }

        public string PocsagAddressRecordsTbName { get { return "PocsagRecords"; } }

        public string PocsagFunctionRecordsTbName { get { return "PocsagFunctionRecords"; } }

        /// <summary>
        /// Each setter updates the field and writes the value to the backend under its key in the
        /// same call.
        /// </summary>
        public int DatabaseId { get { return m_databaseId; } set { m_databaseId = value; m_configBackend.Write(CFG_DATABASE_ID, value); } }

        public int RefreshInterval { get { return m_refreshInterval; } set { m_refreshInterval = value; m_configBackend.Write(CFG_DATABASE_REFRESH, value); } }

        public bool PocsagAddEmptyWildcardRecords { get { return m_pocsagAddEmptyWildercardRecords; } set { this.m_pocsagAddEmptyWildercardRecords = value; m_configBackend.Write(CFG_POCSAG_ADD_EMPTY_WILDCARD_RECORDS, value); } }

        /// <summary>
        /// Always reports true; assignments are ignored.
        /// </summary>
        public bool HoldEmptyRecords { get { return true; } set { } }

        private void ReadConfiguration()
        {

            /* PocsagAddEmptyWildcardRecords */
            m_pocsagAddEmptyWildercardRecords = m_configBackend.ReadBoolean(CFG_POCSAG_ADD_EMPTY_WILDCARD_RECORDS);

            /* Datenbank ID */
            m_databaseId = m_configBackend.ReadInteger(CFG_DATABASE_ID);

            /* Datenbank Refresh Intervall */
            m_refreshInterval = m_configBackend.ReadInteger(CFG_DATABASE_REFRESH);
            // A value below 60 is set to 0 through the property setter, which also writes 0 back
            // to storage. A stored 30 or a negative value becomes 0, while 60 or more is kept.
            if (m_refreshInterval < 60)
                RefreshInterval = 0;
        }

        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                // Declares the boolean key with default true, matching the field initializer.
                return new[]
                {
                    new TKeyVal<bool>(CFG_POCSAG_ADD_EMPTY_WILDCARD_RECORDS, true)
                };
            }
        }

        public TKeyVal<int>[] IntVariables
        {
            get
            {
                // Both integer keys default to 0; a refresh interval of 0 becomes 0 again in
                // ReadConfiguration.
                return new[]
                {
                    new TKeyVal<int>(CFG_DATABASE_ID, 0),
                    new TKeyVal<int>(CFG_DATABASE_REFRESH, 0)
                };
            }
        }

        public TKeyVal<long>[] LongVariables
        {
            get
            {
                // Long, string and section variables are not declared; these getters return null
                // rather than empty arrays.
                return null;
            }
        }

        public TKeyVal<string>[] StringVariables
        {
            get
            {
                return null;
            }
        }

        public TKeyVal<bool>[] Sections
        {
            get
            {
                return null;
            }
        }

        private IBosMonConfigurationStorage m_configBackend;
        private const string CFG_POCSAG_ADD_EMPTY_WILDCARD_RECORDS = "pocsagAddWildcard";
        private const string CFG_DATABASE_ID = "databaseId";
        private const string CFG_DATABASE_REFRESH = "refreshInterval";
        private int m_databaseId;
        private int m_refreshInterval;
        private bool m_pocsagAddEmptyWildercardRecords = true;
    }
}
