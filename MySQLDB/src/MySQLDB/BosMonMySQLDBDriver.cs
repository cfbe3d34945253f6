/*
 * Keeps a list of MySQL database configurations for the plugin host and builds MySqlConnection
 * objects from them. Each configuration lives in a storage section named "item" plus a zero-based
 * index, and the "num" integer holds how many exist. The constructor applies this object as a
 * template to the storage, which then reads IntVariables and Sections from it. LoadConfiguration
 * then fills the list and registers each entry with the host. Create and remove keep the list, the
 * sections, the counter and the host registrations in step, and renumber sections so their indices
 * match list positions.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using BosMon.Data;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Utils;
using BosMon.Log;

namespace MySQLDB
{
    /// <summary>
    /// Bosmon SQLDriverImpl for MySQL Database
    /// </summary>
    class BosMonMySQLDBDriver : IBosMonDBDriver, IBosMonConfigurationTemplate
    {
        /// <summary>
        /// Key of the counter of item sections; sections are named CFG_ITEM plus an index, such as
        /// "item0" and "item1".
        /// </summary>
        private const string CFG_NUM = "num";
        private const string CFG_ITEM = "item";
        private const string NAME = "MySQL";

        private MySQLDBPlugin m_plugin;

        private IBosMonConfigurationStorage m_configBackend;
        /// <summary>
        /// After loading or removal, list index i matches section "item"+i, which CreateDatabase
        /// relies on when naming a new section.
        /// </summary>
        private List<BosMonMySQLDBConfiguration> m_configurations = new List<BosMonMySQLDBConfiguration>();

        public BosMonMySQLDBDriver(MySQLDBPlugin plugin, IBosMonConfigurationStorage configBackend)
        {
            if ((configBackend == null) || (plugin == null))
            {
                throw new BosMonArgumentNullException();
            }

            m_plugin = plugin;

            m_configBackend = configBackend;
            // Sections reads CFG_NUM through m_configBackend, so the field must be set before this
            // call.
            m_configBackend.ApplyTemplate(this);
        }

        public void LoadConfiguration()
        {
            int itemCount = m_configBackend.ReadInteger(CFG_NUM);
            for (int i = 0; i < itemCount; i++)
            {
                // Indices whose section is missing are skipped silently; the count mismatch below
                // then renumbers.
                if (m_configBackend.SectionExists(CFG_ITEM + i.ToString()))
                {
                    try
                    {
                        BosMonMySQLDBConfiguration item = new BosMonMySQLDBConfiguration(this, m_configBackend.GetSection(CFG_ITEM + i.ToString()));
                        m_plugin.PluginHost.RegisterDatabase(item);
                        m_configurations.Add(item);
                    }
                    catch (Exception ex)
                    {
                        // A section that fails to parse or register is deleted from storage and
                        // logged, so later loads do not meet it again.
                        m_configBackend.RemoveSection(CFG_ITEM + i.ToString());
                        BosMonLog.WriteLine(LogSeverity.Warning, "BosMonMySQLDbDriver", "ReadConfiguration", "Error reading section: " + ex.ToString());
                    }
                }
            }
            // Example: num is 3 and item1 fails, so the list holds item0 and item2; they are
            // renamed item0 and item1, and num is written as 2. If every item loads, names and
            // counter are left as they are.
            if (m_configurations.Count != itemCount)
            {
                for (int i = 0; i < m_configurations.Count; i++)
                {
                    m_configurations[i].Configuration.Name = CFG_ITEM + i.ToString();
                }
                m_configBackend.Write(CFG_NUM, m_configurations.Count);
            }
        }

        private void WriteConfiguration()
        {
        }


        #region " IBosMonSQLDriver "

        public string Name
        {
            get
            {
                return NAME;
            }
        }

        public override string ToString()
        {
            return NAME;
        }

        public DbConnection GetConnection(IBosMonDBConfiguration cfg)
        {
            BosMonMySQLDBConfiguration mySqlCfg = cfg as BosMonMySQLDBConfiguration;
            if (mySqlCfg == null)
            {
                throw new BosMonArgumentException("Not a MySQL Configuration");
            }
            // The password part is left out when it is null or empty.
            StringBuilder connStr = new StringBuilder();
            connStr.Append("database=" + mySqlCfg.Database + ";");
            connStr.Append("server=" + mySqlCfg.HostName + ";");
            connStr.Append("port=" + mySqlCfg.HostPort.ToString() + ";");
            connStr.Append("username=" + mySqlCfg.Username + ";");
            if (!string.IsNullOrEmpty(mySqlCfg.Password))
            {
                connStr.Append("password=" + mySqlCfg.Password + ";");
            }
            // Timeout is divided by 1000 with integer division into the seconds-based connection
            // timeout, so 15500 becomes 15 and any value under 1000 becomes 0.
            connStr.Append("connection timeout=" + (mySqlCfg.Timeout / 1000).ToString() + ";");

            MySqlConnection conn = new MySqlConnection(connStr.ToString());
            // The connection is returned unopened; the handler reports to the host protocol once
            // the caller starts connecting.
            conn.StateChange += OnStateChange;
            return conn;
        }
        private void OnStateChange(object sender, System.Data.StateChangeEventArgs e)
        {
            if (e.CurrentState == System.Data.ConnectionState.Connecting)
            {
                MySqlConnection conn = (MySqlConnection)sender;
                m_plugin.PluginHost.ProtocolMessage("Verbinde mit Datenbank \"" + conn.Database + "\"...");
            }
        }

        #endregion


        #region " IBosMonSQLDbDriverInstall "

        /// <summary>
        /// Matches by Name with ordinal string equality and stops at the first hit.
        /// </summary>
        public bool ExistsDatabase(string name)
        {
            foreach (BosMonMySQLDBConfiguration db in m_configurations)
            {
                if (db.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        public IBosMonDBConfiguration GetDatabase(string name)
        {
            foreach (BosMonMySQLDBConfiguration db in m_configurations)
            {
                if (db.Name == name)
                {
                    return db;
                }
            }
            // An unknown name throws instead of returning null, so callers can check with
            // ExistsDatabase first.
            throw new BosMonNotFoundException();
        }

        public IBosMonDBConfiguration[] GetDatabases()
        {
            return m_configurations.ToArray();
        }

        public bool CreateDatabase()
        {
            BosMonMySQLDBConfiguration db = new BosMonMySQLDBConfiguration(Misc.CreateUID(), this);
            // Nothing is stored or registered unless Edit returns true; otherwise the method
            // returns false.
            if (db.Edit())
            {
                // Using the current count as the index assumes the existing sections are item0
                // through item(Count-1).
                string secName = CFG_ITEM + m_configurations.Count;
                try
                {
                    db.Configuration = m_configBackend.AddSection(secName);
                    m_configurations.Add(db);
                    m_configBackend.Write(CFG_NUM, m_configurations.Count);

                    m_plugin.PluginHost.RegisterDatabase(db);
                    return true;
                }
                catch (Exception)
                {
                    // Rollback: the entry leaves the list and, if its section was created, the
                    // section is deleted and the counter rewritten before the exception is
                    // rethrown. This also undoes the counter written before a failing
                    // RegisterDatabase.
                    m_configurations.Remove(db);
                    if (db.Configuration != null)
                    {
                        m_configBackend.RemoveSection(db.Configuration);
                        m_configBackend.Write(CFG_NUM, m_configurations.Count);
                        db.Configuration = null;
                    }
                    throw;
                }
            }
            else
            {
                return false;
            }

        }
        public void RemoveDatabase(string name)
        {
            // Walking backwards lets RemoveAt run without skipping the next entry; every entry
            // with a matching name is removed, not only the first.
            for (int i = m_configurations.Count - 1; i >= 0; i--)
            {
                BosMonMySQLDBConfiguration item = m_configurations[i];
                if (item.Name == name)
                {
                    m_plugin.PluginHost.UnRegisterDatabase(item);
                    m_configBackend.RemoveSection(item.Configuration);
                    m_configurations.RemoveAt(i);
                }
            }
            // Renumbering closes the gap left by removal. Example: removing item1 of three renames
            // item2 to item1, and num becomes 2.
            for (int i = 0; i < m_configurations.Count; i++)
            {
                m_configurations[i].Configuration.Name = CFG_ITEM + i.ToString();
            }
            m_configBackend.Write(CFG_NUM, m_configurations.Count);
        }
        /// <summary>
        /// Same steps as removal by name, but entries are matched by reference.
        /// </summary>
        public void RemoveDatabase(IBosMonDBConfiguration configuration)
        {
            for (int i = m_configurations.Count - 1; i >= 0; i--)
            {
                BosMonMySQLDBConfiguration item = m_configurations[i];
                if (item == configuration)
                {
                    m_configBackend.RemoveSection(item.Configuration);
                    m_configurations.RemoveAt(i);
                    m_plugin.PluginHost.UnRegisterDatabase(item);
                }
            }
            for (int i = 0; i < m_configurations.Count; i++)
            {
                m_configurations[i].Configuration.Name = CFG_ITEM + i.ToString();
            }
            m_configBackend.Write(CFG_NUM, m_configurations.Count);
        }

        #endregion

        #region "IBosMonConfigurationTemplate"

        public TKeyVal<bool>[] BoolVariables
        {
            get { return null; }
        }

        public TKeyVal<int>[] IntVariables
        {
            // Declares the counter with default 0 so a fresh storage reads it as no items.
            get { return new TKeyVal<int>[] { new TKeyVal<int>(CFG_NUM, 0) }; }
        }

        public TKeyVal<long>[] LongVariables
        {
            get { return null; }
        }

        public TKeyVal<string>[] StringVariables
        {
            get { return null; }
        }

        public TKeyVal<bool>[] Sections
        {
            get
            {

                // Produces one entry per counted section, item0 through item(num-1), each flagged
                // false; when the counter is 0 it returns null instead of an empty array.
                int numItems = m_configBackend.ReadInteger(CFG_NUM, 0);
                TKeyVal<bool>[] res = new TKeyVal<bool>[numItems];
                if (numItems > 0)
                {
                    for (int i = 0; i < numItems; i++)
                    {
                        res[i] = new TKeyVal<bool>(CFG_ITEM + i.ToString(), false);
                    }
                    return res;
                }
                return null;
            }
        }
        #endregion
    }
}
