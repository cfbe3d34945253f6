/*
 * Keeps the settings of an SDS sending action: the Tetra source, a list of recipients, the message
 * text and type, an enabled flag and a numeric id. Setters update their field and pass the value
 * on to WriteIfNotNull, while ReadConfiguration and WriteConfiguration move every field from or to
 * Storage. Recipients are held as an array but stored as one comma-joined string. Clone yields a
 * shallow copy with Storage cleared, and the Variables properties pair each key with an initial
 * value.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using BosMon.Exceptions;
using BosMon.Data.Processors;
using BosMon.Prefs;
using BosMon.Utils;

using TelegramsEvents.Prefs;

using TetraInput.Models;
using TelegramsEvents.Actions;
using TetraEvents.Provider;

namespace TetraEvents.Prefs
{
	class SendSDSActionConfiguration : BosMonConfiguration, IActionSettings, ICloneable
	{
		public int Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
				WriteIfNotNull(CFG_ID, value);
			}
		}
		private const string CFG_ID = "id";

		public string[] Recipients
		{
			get
			{
				return m_recipients;
			}
			set
			{
				m_recipients = value;
				// Joined with commas for storage, so a recipient must not itself contain a comma,
				// or it comes back split in two when read.
				WriteIfNotNull(CFG_RECIPIENTS, ArrayEx.Concat(",", value));
			}
		}

		public string Message
		{
			get
			{
				return m_message;
			}
			set
			{
				m_message = value;
				WriteIfNotNull(CFG_MESSAGE, value);
			}
		}

		public bool Enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				m_enabled = value;
				WriteIfNotNull(CFG_ENABLED, value);
			}
		}

		public SDS_MESSAGE_TYPE MessageType
		{
			get
			{
				return m_messageType;
			}
			set
			{
				m_messageType = value;
				WriteIfNotNull(CFG_MESSAGE_TYPE, (int)value);
			}
		}

		private int m_id;
		public const string CFG_SOURCE_ID = "sourceId";
		private int m_sourceId;
		public const string CFG_ENABLED = "enabled";
		private static readonly string CFG_ACTION_ID = ActionProviders.ProviderIdKey;
		private const string CFG_RECIPIENTS = "recipients";
		private const string CFG_MESSAGE = "message";
		/// <summary>
		/// The message type is saved under this key as an int, in both WriteConfiguration and the
		/// MessageType setter.
		/// </summary>
		private const string CFG_MESSAGE_TYPE = "flashSDS";

		private TetraSdsActionProvider m_actionProvider;

		private string[] m_recipients;
		/// <summary>
		/// These initializers give a new action, created without storage, the enabled state, plain
		/// text type and an empty message; recipients stay null until set.
		/// </summary>
		private bool m_enabled = true;
		private SDS_MESSAGE_TYPE m_messageType = SDS_MESSAGE_TYPE.TEXT_MESSAGE;
		private string m_message = "";

		public SendSDSActionConfiguration(TetraSdsActionProvider actionProvider, IBosMonConfigurationStorage storage) : base(storage)
		{
			m_actionProvider = actionProvider ?? throw new BosMonArgumentNullException(nameof(actionProvider));
		}

		public SendSDSActionConfiguration(TetraSdsActionProvider actionProvider)
		{
            m_actionProvider = actionProvider ?? throw new BosMonArgumentNullException(nameof(actionProvider));
        }

        public int SourceId
		{
			get
			{
				return m_sourceId;
			}
			set
			{
				m_sourceId = value;
				WriteIfNotNull(CFG_SOURCE_ID, value);
			}
		}

		public override void ReadConfiguration()
		{
			base.ReadConfiguration();

			m_id = ReadInteger(CFG_ID);
			m_sourceId = Storage.ReadInteger(CFG_SOURCE_ID);
			m_enabled = Storage.ReadBoolean(CFG_ENABLED);
			// A missing stored type falls back to TEXT_MESSAGE.
			m_messageType = Storage.ReadEnum<SDS_MESSAGE_TYPE>(CFG_MESSAGE_TYPE, SDS_MESSAGE_TYPE.TEXT_MESSAGE);
			m_message = Storage.ReadString(CFG_MESSAGE);
			// Split drops empty pieces, so "123,,456," reads back as two recipients, 123 and 456,
			// and an empty string gives an empty array.
			m_recipients = Storage.ReadString(CFG_RECIPIENTS).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public override void WriteConfiguration()
		{
			base.WriteConfiguration();

			// The provider's ActionId goes first under the shared provider key, marking which
			// provider type the entry belongs to.
			Storage.Write(CFG_ACTION_ID, TetraSdsActionProvider.ActionId);
			Storage.Write(CFG_ID, m_id);
			Storage.Write(CFG_SOURCE_ID, m_sourceId);
			Storage.Write(CFG_ENABLED, m_enabled);
			Storage.Write(CFG_MESSAGE_TYPE, (int)m_messageType);
			Storage.Write(CFG_RECIPIENTS, ArrayEx.Concat(",", m_recipients));
			Storage.Write(CFG_MESSAGE, m_message);
		}

		public object Clone()
		{
			// The copy shares the recipients array with the original, so changing its elements in
			// place affects both, while assigning a new array through Recipients does not.
			SendSDSActionConfiguration clone = (SendSDSActionConfiguration)this.MemberwiseClone();
			clone.Storage = null;
			return clone;
		}

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                // The message starts as %meldung%, a variable the provider fills in through
                // ReplaceVariables at send time.
                var localStringVariables = new TKeyVal<string>[] {
                    new TKeyVal<string>(CFG_RECIPIENTS, ""),
					new TKeyVal<string>(CFG_MESSAGE, "%meldung%"),
                };

                return Merge(localStringVariables, base.StringVariables);
            }
        }
		
        public override TKeyVal<bool>[] BoolVariables
        {
            get
            {
                var localBoolVariables = new TKeyVal<bool>[] {
                    new TKeyVal<bool>(CFG_ENABLED, true),
                };

                return Merge(localBoolVariables, base.BoolVariables);
            }
        }

        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                var localIntVariables = new TKeyVal<int>[] {
                    new TKeyVal<int>(CFG_ACTION_ID, TetraSdsActionProvider.ActionId),
                    new TKeyVal<int>(CFG_ID, 0),
					new TKeyVal<int>(CFG_SOURCE_ID, 0),
					new TKeyVal<int>(CFG_MESSAGE_TYPE, (int)SDS_MESSAGE_TYPE.TEXT_MESSAGE),
				};

                return Merge(localIntVariables, base.IntVariables);
            }
        }

        public string Name
		{
			get
			{
				return "SDS senden";
			}
		}

		public string Description
		{
			get
			{
				return "SDS senden";
			}
		}

		public IActionProvider ActionProvider => m_actionProvider;
	}
}
