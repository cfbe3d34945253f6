/*
 * Keeps the settings of a talk-group switching action: the Tetra source to use, the group
 * identity, the operation mode, an enabled flag and a numeric id. Each property setter updates its
 * field and also passes the new value to WriteIfNotNull. ReadConfiguration and WriteConfiguration
 * move every field from or to Storage in one pass. Clone gives a shallow copy with Storage
 * cleared, and the Variables properties pair each key with an initial value, merged with the base
 * class lists.
 */
using System;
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
	class ControlDeviceActionConfiguration : BosMonConfiguration, IActionSettings, ICloneable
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

        private int m_id;
		public const string CFG_SOURCE_ID = "sourceId";
		public const string CFG_GROUP = "group";
		public const string CFG_MODE = "mode";
        public const string CFG_ENABLED = "enabled";
		/// <summary>
		/// The same key is written by both action configurations in this document, each with its
		/// own provider's ActionId as the value.
		/// </summary>
		private static readonly string CFG_ACTION_ID = ActionProviders.ProviderIdKey;

		private bool m_enabled;
		private int m_sourceId;
		private string m_groupId;
		private OPERATION_MODE m_mode;

		private ControlDeviceActionProvider m_actionProvider;

		public ControlDeviceActionConfiguration(ControlDeviceActionProvider actionProvider, IBosMonConfigurationStorage storage) : base(storage)
		{
			// Used by ReadAction when loading a saved action; a null provider throws
			// BosMonArgumentNullException.
			m_actionProvider = actionProvider ?? throw new BosMonArgumentNullException(nameof(actionProvider));
		}

		/// <summary>
		/// Used by CreateAction for a new action; no storage is passed to the base, and the fields
		/// keep their default values (0, false, null group, the enum's default mode) until set.
		/// </summary>
		public ControlDeviceActionConfiguration(ControlDeviceActionProvider actionProvider)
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

		public string Gtsi
		{
			get
			{
				return m_groupId;
			}
			set
			{
				m_groupId = value;
				WriteIfNotNull(CFG_GROUP, value);
			}
		}

		public OPERATION_MODE Mode
		{
			get
			{
				return m_mode;
			}
			set
			{
				m_mode = value;
				// The mode is stored as its integer value, matching WriteConfiguration and the int
				// entry in IntVariables.
				WriteIfNotNull(CFG_MODE, (int)value);
			}
		}

		public override void ReadConfiguration()
		{
			base.ReadConfiguration();

            m_id = ReadInteger(CFG_ID); 
            m_sourceId = Storage.ReadInteger(CFG_SOURCE_ID);
			m_enabled = Storage.ReadBoolean(CFG_ENABLED);
			m_groupId = Storage.ReadString(CFG_GROUP);
			// No fallback is passed here, unlike the SDS message type, so a missing value yields
			// whatever ReadEnum returns without one.
			m_mode = Storage.ReadEnum<OPERATION_MODE>(CFG_MODE);
		}

		public override void WriteConfiguration()
		{
			base.WriteConfiguration();

			// The provider's ActionId is written first under the shared provider key, so the saved
			// entry records which provider type it belongs to.
			Storage.Write(CFG_ACTION_ID, ControlDeviceActionProvider.ActionId);
            Storage.Write(CFG_ID, m_id);
            Storage.Write(CFG_SOURCE_ID, m_sourceId);
			Storage.Write(CFG_ENABLED, m_enabled);
			Storage.Write(CFG_GROUP, m_groupId);
			Storage.Write(CFG_MODE, (int)m_mode);
		}

		public object Clone()
		{
			// MemberwiseClone is shallow, so the copy shares the same provider instance; clearing
			// Storage detaches the copy from the original's storage.
			ControlDeviceActionConfiguration clone = (ControlDeviceActionConfiguration)this.MemberwiseClone();
			clone.Storage = null;
			return clone;
		}

        public override TKeyVal<string>[] StringVariables
        {
            get
            {
                var localStringVariables = new TKeyVal<string>[] {
                    new TKeyVal<string>(CFG_GROUP, ""),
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
                // Mode starts as TMO, both ids start at 0, and the action id entry holds this
                // provider's ActionId.
                var localIntVariables = new TKeyVal<int>[] {
                    new TKeyVal<int>(CFG_ACTION_ID, ControlDeviceActionProvider.ActionId),
                    new TKeyVal<int>(CFG_ID, 0),
					new TKeyVal<int>(CFG_SOURCE_ID, 0),
					new TKeyVal<int>(CFG_MODE, (int)OPERATION_MODE.TMO),
				};

                return Merge(localIntVariables, base.IntVariables);
            }
        }

        public string Name
		{
			get
			{
				// Name and Description return the same fixed label.
				return "Gruppe schalten";
			}
		}

		public string Description
		{
			get
			{
				return "Gruppe schalten";
			}
		}

		public IActionProvider ActionProvider => m_actionProvider;
	}
}
