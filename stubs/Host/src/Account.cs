// Stand-in for the host program (the original is missing): one of its accounts.
using System;
using System.Collections.Generic;
using System.Linq;

using BosMon.Collections;
using BosMon.UserManagement;

namespace StandInHost {
	/// <summary>
	/// An account: login name, password, account type, the access rules assigned to it (by id) and its tags.
	/// Its extensions are kept (<see cref="AccountExtensionList"/>); storage containers, parent and value are not: no
	/// built part uses them.
	/// </summary>
	public class Account : IAccountSettings {
		private readonly LazyAccountTagsArray m_tags = new LazyAccountTagsArray();

		public event ItemModifiedEventHandler<IAccountSettings> ObservableItemModifiedEvent;

		public Account(int id, string loginName, string password, AccountType type) {
			Id = id;
			UserName = loginName;
			Password = password;
			Type = type;
			IsActive = true;
			RuleIds = new int[0];
		}

		public int Id { get; }
		public string UserName { get; }
		string IUserName.LoginName { get { return UserName; } }
		public string Password { get; set; }
		public AccountType Type { get; set; }
		public bool IsActive { get; set; }
		public string Details { get { return Type.ToString(); } }
		/// <summary>Ids of the access rules assigned to the account.</summary>
		public int[] RuleIds { get; set; }

		public bool CheckPassword(string password) { return !string.IsNullOrEmpty(Password) && password == Password; }

		public IAccessRule[] AccessRules {
			get { return AccessManager.GetInstance().AccessRules.Get(RuleIds); }
			set { RuleIds = (value ?? new IAccessRule[0]).Select(r => r.Id).ToArray(); }
		}

		/// <summary>The registered rules meant for the account's type, and the rules assigned to it.</summary>
		public IEnumerable<IAccessRule> GetEffectiveAccessRules() {
			return AccessManager.GetInstance().AccessRules.Where(r => (r.AccountType & Type) != 0).Union(AccessRules);
		}

		/// <summary>Allowed where one of the effective rules allows the path; any other path is denied.</summary>
		public AccessResult CheckPath(string path) {
			return GetEffectiveAccessRules().Any(r => r.CheckPath(path) == AccessResult.Allowed) ? AccessResult.Allowed : AccessResult.Denied;
		}

		public AccountTag[] Tags { get { return m_tags.Values; } set { m_tags.Values = value; } }
		public int[] TagIds { get { return m_tags.Ids; } set { m_tags.Ids = value; } }
		public IEnumerable<AccountTag> GetTags() { return Tags ?? new AccountTag[0]; }
		public IAccountExtensionCollection Extensions { get; } = new AccountExtensionList();
		public bool ContainsAnyTagOf(IEnumerable<AccountTag> tags) { return GetTags().Any(t => tags.Any(x => x.Id == t.Id)); }

		// not kept (no built part uses them)
		public IUserStorageCollection StorageContainers { get { return null; } }
		public IAccountSettings Parent { get; set; }
		public string GetValue() { return null; }
		public void SetValue(string value) { }

		public void Dispose() { }
		public override string ToString() { return UserName; }
	}
}
