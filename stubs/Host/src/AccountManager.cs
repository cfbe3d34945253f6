// Stand-in for the host program (the original is missing): its access manager, with the accounts (device accounts and
// the accounts' extensions too) and account tags kept in the settings file and the access rules, tag rules and tag
// mappings the plug-ins register at run time.
using System;
using System.Linq;

using BosMon.Prefs;
using BosMon.UserManagement;

namespace StandInHost {
	/// <summary>
	/// The accounts (login name, password, account type) and account tags, read from and saved to one settings section:
	/// &lt;section name="Accounts"&gt; with a section per login name (a device account: Type Device, Description and
	/// the section Addresses, a section per address in order; the section Extensions: a section per name with its Json),
	/// &lt;section name="Tags"&gt; with a section per tag id.
	/// </summary>
	public class AccountManager : IAccessManager {
		private IBosMonConfigurationStorage m_section;

		public IAccessRules AccessRules { get; } = new AccessRuleList();
		public ITagRules TagRules { get; } = new TagRuleList();
		public IAccountCollection Accounts { get; } = new AccountCollection();
		public IAccountTags AccountTags { get; } = new AccountTagList();
		public ITagsMappings TagsMappings { get; } = new TagsMappingList();
		/// <summary>The host assigns no account to unknown devices (nothing built reads this).</summary>
		public int? UnknownDeviceAccountId { get { return null; } }

		/// <summary>Replaces the accounts and tags by those of the section.</summary>
		public void Load(IBosMonConfigurationStorage section) {
			m_section = section;
			Accounts.Clear();
			((AccountTagList)AccountTags).Clear();
			foreach (IBosMonConfigurationStorage s in section.GetSection("Tags").Sections) {
				AccountTag tag = new AccountTag(s.ReadInteger("Id"), s.ReadString("Name")) { Description = s.ReadString("Description"), IsGroup = s.ReadBoolean("IsGroup") };
				tag.SetValue(s.ReadString("Value"));
				AccountTags.Add(tag);
			}
			foreach (IBosMonConfigurationStorage s in section.GetSection("Accounts").Sections) {
				AccountType type = s.ReadEnum<AccountType>("Type", (int)AccountType.User);
				Account a = type == AccountType.Device ? new DeviceAccount(s.ReadInteger("Id"), s.Name, s.ReadString("Password")) : new Account(s.ReadInteger("Id"), s.Name, s.ReadString("Password"), type);
				if (a is DeviceAccount d) {
					d.Description = s.ReadString("Description");
					((AddressList)d.Addresses).AddRange(s.GetSection("Addresses").Sections.Select(x => x.ReadString("Value")));
				}
				foreach (IBosMonConfigurationStorage e in s.GetSection("Extensions").Sections) ((AccountExtensionList)a.Extensions).Store(e.Name, e.ReadString("Json"));
				a.IsActive = s.ReadBoolean("Active", true);
				a.RuleIds = s.ReadIntegerArray("Rules");
				a.TagIds = s.ReadIntegerArray("Tags");
				Accounts.Add(a);
			}
		}

		public void Save() {
			IBosMonConfigurationStorage tags = m_section.GetSection("Tags"), accounts = m_section.GetSection("Accounts");
			tags.ClearSections();
			foreach (AccountTag tag in AccountTags) {
				IBosMonConfigurationStorage s = tags.AddSection(tag.Id.ToString());
				s.Write("Id", tag.Id);
				s.Write("Name", tag.Name);
				s.Write("Description", tag.Description);
				s.Write("IsGroup", tag.IsGroup);
				s.Write("Value", tag.GetValue());
			}
			accounts.ClearSections();
			foreach (Account a in Accounts.OfType<Account>()) {
				IBosMonConfigurationStorage s = accounts.AddSection(a.UserName);
				s.Write("Id", a.Id);
				s.Write("Password", a.Password);
				s.Write("Type", a.Type.ToString());
				s.Write("Active", a.IsActive);
				s.Write("Rules", a.RuleIds);
				s.Write("Tags", a.TagIds ?? new int[0]);
				if (a is DeviceAccount d) {
					s.Write("Description", d.Description);
					IBosMonConfigurationStorage addresses = s.GetSection("Addresses");
					addresses.ClearSections();
					for (int i = 0; i < d.Addresses.Count; i++) addresses.AddSection(i.ToString()).Write("Value", d.Addresses[i]);
				}
				IBosMonConfigurationStorage extensions = s.GetSection("Extensions");
				extensions.ClearSections();
				foreach (var e in ((AccountExtensionList)a.Extensions).ToJson()) extensions.AddSection(e.Key).Write("Json", e.Value);
			}
		}

		/// <summary>The account's own answer; an unknown login name is denied.</summary>
		public AccessResult CheckPath(string userName, string path) {
			IAccountSettings account;
			return Accounts.TryGetByLoginName(userName, out account) ? account.CheckPath(path) : AccessResult.Denied;
		}
	}
}
