using System;
using System.Data.Common;
using System.Security.Cryptography;
using System.Text;

using BosMon.Prefs;
using BosMon.Data;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;

namespace MySQLDB {
	/// <summary>
	/// Datenbankkonfiguration
	/// </summary>
	internal class BosMonMySQLDBConfiguration: IBosMonDBConfiguration, IBosMonConfigurationTemplate {	
		#region const

		// Konfigurationsschlüssel
		private const string CFG_ID = "id";
		/// <summary>
		/// These strings name the stored entries. Renaming one leaves values saved under the old
		/// name unread.
		/// </summary>
		private const string CFG_NAME = "name";
		private const string CFG_HOSTNAME = "host";
		private const string CFG_HOSTPORT = "port";
		private const string CFG_USERNAME = "username";
		private const string CFG_PASSWORD = "password";
		private const string CFG_DATABASE = "database";
		private const string CFG_TIMEOUT = "timeout";

		// Timeoutdefault
		private const int DEFAULT_TIMEOUT = 2500;

		// Passphrase zum Ver- und Entschlüsseln der Passworte
		private const string PASSPHRASE = "PLACEHOLDER_PASSPHRASE";

		#endregion

		#region Variablen

		// Datenbankidentifizierer
		private int	m_id;
		
		// Datenbankname, beliebiger String, wird im Scanner angezeigt
		private string m_name = "";
		
		// Hostname oder IP-Adresse des Datenbankservers
		private string m_hostName = "";
		
		// Port
		private int m_hostPort = 3306;
		
		// Username, Passwort
		private string m_username = "";
		private string m_password = "";
		
		// Datenbankname
		private string m_database = "";
		
		// Timeout in ms
		private int m_timeout = 1000;
		
		// Konfiguration
		private IBosMonConfigurationStorage m_configuration;
		
		// Treiber
		BosMonMySQLDBDriver m_driver;

		#endregion

		#region Eigenschaften

		/// <summary>
		/// Identifizierer
		/// </summary>
		public int Id {
			get { return m_id; }
		}


		/// <summary>
		/// Treiber
		/// </summary>
		public IBosMonDBDriver Driver {
			get { return m_driver; }
		}


		/// <summary>
		/// hostName
		/// </summary>
		public string HostName {
			get { return m_hostName; }
			set {
				m_hostName = value ;

				// Puffern
				if (m_configuration != null)
					m_configuration.Write(CFG_HOSTNAME, value);
			}
		}


		/// <summary>
		/// hostPort
		/// </summary>
		public int HostPort {
			get { return m_hostPort; }
			set {
				m_hostPort = value;
			
				// Puffern
				if (m_configuration != null)
					m_configuration.Write(CFG_HOSTPORT, value);
			}
		}


		/// <summary>
		/// Username
		/// </summary>
		public string Username {
			get { return m_username; }
			set {
				m_username = value;
			
				// Puffern
				if (m_configuration != null)
					m_configuration.Write(CFG_USERNAME, value);
			}
		}


		/// <summary>
		/// Password
		/// </summary>
		public string Password {
			get { return m_password; }
			set {
				// Only the stored copy is encrypted; the field and the getter keep the plain text.
				m_password = value;
			
				// Puffern
				if (m_configuration != null)
					m_configuration.Write(CFG_PASSWORD, Encrypt(value));
			}
		}
		
		
		/// <summary>
		/// Datenbankname
		/// </summary>
		public string Database {
			get { return m_database; }
			set {
				m_database = value ;

				// Puffern
				if (m_configuration != null)
				m_configuration.Write(CFG_DATABASE, value);
			}
		}
		
		
		/// <summary>
		/// Name der Config
		/// </summary>
		public string Name {
			get { return m_name; }
			set {
				m_name = value;

				// Puffern
				if (m_configuration != null)
					m_configuration.Write(CFG_NAME, value);
			}
		}
		
		/// <summary>
		/// Timeout in ms
		/// </summary>
		public int Timeout
		{
			get { return m_timeout; }
			set
			{
				m_timeout = value;
				
				// Puffern
				if (m_configuration != null)
					m_configuration.Write(CFG_TIMEOUT, value);				
			}
		}
		
		/// <summary>
		/// Passwort verschlüsseln
		/// </summary>
		private string Encrypt(string s)
		{			
			// Leeren String nicht verschlüsseln
			if (s.Length == 0)
				return s;
	
			// Byte-Array für Ergebnis
			byte[] encryptedData;
			
			// UTF-8-Instanz
			UTF8Encoding utf8 = new UTF8Encoding();

			// Krypto-Provider aufsetzen
			MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
		
			// Schlüsselarray über MD5			
			byte[] passPhraseBytes = MD5.ComputeHash(utf8.GetBytes(PASSPHRASE));
		
			// TripleDES-Instanz
			TripleDESCryptoServiceProvider TDES = new TripleDESCryptoServiceProvider();
			// Schlüssel besetzen
			TDES.Key = passPhraseBytes;
			// Mode and padding must match Decrypt exactly, or stored passwords cannot be read
			// back. MD5 yields a 16-byte key, which TripleDES takes as a two-key key. With PKCS7
			// and 8-byte blocks, a 5-byte password gives 8 cipher bytes (12 Base64 characters),
			// and an 8-byte password gives 16 bytes (24 characters).
			TDES.Mode = CipherMode.ECB;
			TDES.Padding = PaddingMode.PKCS7;
			
			// String in Bytes konvertieren			
			byte[] data = utf8.GetBytes(s);
	
			try
			{
				// Verschlüsseln
				ICryptoTransform encryptor = TDES.CreateEncryptor();
				encryptedData = encryptor.TransformFinalBlock(data, 0, data.Length);
			}
			finally
			{
				// Aufräumen
				TDES.Clear();
				// Runs even when the transform throws, so key material is cleared on every path.
				MD5.Clear();
			}
		
			return Convert.ToBase64String(encryptedData);
		}
		
		/// <summary>
		/// Passwort entschlüsseln
		/// </summary>
		private string Decrypt(string s)
		{
			// Leeren String nicht entschlüsseln
			if (s.Length == 0)
				return s;
				
			// Byte-Array für Ergebnis
			byte[] decryptedData;
		
			// UTF-8-Instanz
			UTF8Encoding utf8 = new  UTF8Encoding();

			// Krypto-Provider aufsetzen
			MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();

			// Schlüsselarray über MD5			
			byte[] passPhraseBytes = MD5.ComputeHash(utf8.GetBytes(PASSPHRASE));
		
			// TripleDES-Instanz
			TripleDESCryptoServiceProvider TDES = new TripleDESCryptoServiceProvider();
			// Schlüssel besetzen
			TDES.Key = passPhraseBytes;
			// Must stay identical to the settings in Encrypt.
			TDES.Mode = CipherMode.ECB;
			TDES.Padding = PaddingMode.PKCS7;
			
			// Base64-String in Bytes konvertieren			
			byte[] data = Convert.FromBase64String(s);
	
			try
			{
				// Entschlüsseln
				ICryptoTransform decryptor = TDES.CreateDecryptor();
				decryptedData = decryptor.TransformFinalBlock(data, 0, data.Length);				
			}
			finally
			{
				// Aufräumen
				TDES.Clear();
				MD5.Clear();
			}

			// Decoded as UTF-8, matching the encoding used in Encrypt.
			return utf8.GetString(decryptedData);
		}
		
		#endregion
		
		#region Methoden

		/// <summary>
		/// Datenbankverbindung 
		/// </summary>
		public DbConnection GetConnection()
		{
			return m_driver.GetConnection(this);
		}
		
		/// <summary>
		/// Beschreibung der Konfiguration
		/// </summary>
		public string Description 
		{
			get {
				return "MySQL: " + m_hostName;
			}
		}

		/// <summary>
		/// Konfiguration 
		/// </summary>
		public IBosMonConfigurationStorage Configuration 
		{
			get { return m_configuration; }
			set
			{
				// Assigning storage exports all current values into it and overwrites what it
				// holds. The storage constructor does the opposite and imports. Assigning null
				// detaches it, after which setters change only the fields.
				m_configuration = value;
				if (value != null)
					WriteConfiguration();
			}
		}
		#endregion
		
		#region Konstruktor, Destruktor		

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="driver">Treiber</param>
		public BosMonMySQLDBConfiguration(int id, BosMonMySQLDBDriver driver) 
		{
			// Without storage every value stays at its field default until Configuration is
			// assigned.
			m_id = id;
			
			if (driver == null)
				throw new BosMonArgumentNullException();
				
			m_driver = driver;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public BosMonMySQLDBConfiguration(BosMonMySQLDBDriver driver, IBosMonConfigurationStorage configuration) 
		{
			if (driver == null)
				throw new BosMonArgumentNullException();
				
			m_driver = driver;
			m_configuration = configuration;

			// This overwrites every field from the storage, including the id.
			ReadConfiguration();
		}
					
		#endregion
		
		#region Methoden
		/// <summary>
		/// Datenbank aus dem Konfigurationsdialog editieren
		/// </summary>
		/// <returns>Datenbank änderbar</returns>
		public bool Edit()
		{
			EditConfigurationFrm frm = new EditConfigurationFrm(this);
		
			// Each assignment goes through a setter and is persisted one by one if storage is
			// attached.
			if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				Name = frm.Configuration.Name;
				HostName = frm.Configuration.HostName;
				HostPort = frm.Configuration.HostPort;
				Database = frm.Configuration.Database;
				Username = frm.Configuration.Username;
				Password = frm.Configuration.Password;						
			
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Konfiguration lesen
		/// </summary>
		private void ReadConfiguration() 
		{
			if (m_configuration != null) {
				// The template is applied before any key is read. The keys and their defaults are
				// the ones declared in IntVariables and StringVariables below.
				m_configuration.ApplyTemplate(this);
				m_id = m_configuration.ReadInteger(CFG_ID);
				m_name = m_configuration.ReadString(CFG_NAME);
				m_hostName = m_configuration.ReadString(CFG_HOSTNAME);
				m_hostPort = m_configuration.ReadInteger(CFG_HOSTPORT);
				m_username = m_configuration.ReadString(CFG_USERNAME);
				
				try
				{
					// Any exception from reading or decrypting lands here, for example a value
					// that is not Base64 or fails the padding check. The password then becomes
					// empty and the remaining keys are still read.
					m_password =Decrypt(m_configuration.ReadString(CFG_PASSWORD));
				}
				catch(Exception ex)
				{
					BosMonLog.WriteLine(LogSeverity.Error, "MysqlDB", "ReadConfiguration", "Could not read password: " + ex.Message);
					m_password = "";
				}
				
				m_database = m_configuration.ReadString(CFG_DATABASE);
				m_timeout = m_configuration.ReadInteger(CFG_TIMEOUT);

		
				
				// HostPort and Timeout are assigned through their setters, not the fields, so a
				// corrected default is written back to the storage right away. The name fallback
				// further down changes only the field and is not persisted.
				if (m_hostPort <= 0)
					HostPort = 3306;

				if (m_timeout <= 0)
					Timeout = DEFAULT_TIMEOUT;

				
				if (string.IsNullOrEmpty(m_name))
					m_name = "unbekannt";
			}
		}
		
		/// <summary>
		/// Konfiguration schreiben
		/// </summary>
		private void WriteConfiguration() 
		{
			if (m_configuration != null) {
				m_configuration.Write(CFG_ID, m_id);
				m_configuration.Write(CFG_NAME, m_name);
				m_configuration.Write(CFG_HOSTNAME, m_hostName);
				m_configuration.Write(CFG_HOSTPORT, m_hostPort);
				
				// Encrypt returns an empty password unchanged, so an empty value round-trips as
				// empty through Decrypt.
				m_configuration.Write(CFG_PASSWORD, Encrypt(m_password));

				m_configuration.Write(CFG_USERNAME, m_username);

				m_configuration.Write(CFG_DATABASE, m_database);
				
				m_configuration.Write(CFG_TIMEOUT, m_timeout);
			}
		}

		/// <summary>
		/// Stringrepräsentation
		/// </summary>
		public override string ToString()
		{
			return "MySQL - " + m_name + ", "+ m_database;
		}
		#endregion
		
		#region IBosConfigurationTemplate-Eigenschaften		
			
		/// <summary>
		/// Beschreibung der bool'schen Variablen
		/// </summary>
		public TKeyVal<bool>[] BoolVariables {
			get {
				// Null means no variables of this kind.
				return null;
			}
		}


		/// <summary>
		/// Beschreibung der int'eren Variablen
		/// </summary>
		public TKeyVal<int>[] IntVariables {
			get {
				// ID, Timeout und Port
				TKeyVal<int>[] items = new TKeyVal<int>[3];
				
				// A new getter call creates a new UID each time, so the id default differs between
				// accesses.
				items[0] = new TKeyVal<int>(CFG_ID, Misc.CreateUID());
				items[1] = new TKeyVal<int>(CFG_TIMEOUT, DEFAULT_TIMEOUT);
				items[2] = new TKeyVal<int>(CFG_HOSTPORT, 3306);

				return items;
			}
		}
		
		
		/// <summary>
		/// Beschreibung der long'en Variablen
		/// </summary>
		public TKeyVal<long>[] LongVariables {
			get {
				return null;
			}
		}

		
		/// <summary>
		/// Beschreibung der string'eren Variablen
		/// </summary>
		public TKeyVal<string>[] StringVariables {
			get {
				// Name, Host, Datenbankname, Username + Passwort
				TKeyVal<string>[] items = new TKeyVal<string>[5];
				
				items[0] = new TKeyVal<string>(CFG_NAME, "");
				items[1] = new TKeyVal<string>(CFG_HOSTNAME, "");
				items[2] = new TKeyVal<string>(CFG_DATABASE, "");
				items[3] = new TKeyVal<string>(CFG_USERNAME, "");
				items[4] = new TKeyVal<string>(CFG_PASSWORD, "");

				return items;
			}
		}
		
		
		/// <summary>
		/// Beschreibung der Sektionen
		/// </summary>
		public TKeyVal<bool>[] Sections {
			get {
				return null;
			}
		}
		#endregion
	}
}
