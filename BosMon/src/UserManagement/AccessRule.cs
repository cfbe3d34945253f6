using System;
using System.Collections.Generic;
using BosMon.Exceptions;

namespace BosMon.UserManagement
{
	/// <summary>
	/// Base class for a single access rule.
	/// </summary>
	/// Instances of this class shold not be used directly, since a derived class can 
	/// provides additional information and features to access rules.
	public class AccessRule : IAccessRule
	{
		#region Member variables
		private string[] m_allowedPaths;
		private string m_description;
		private int m_id;

		private IAccessRule m_parent;
		private AccountType m_accountType;
		#endregion

		/// <summary>
		/// The kinds of accounts the rule is meant for.
		/// </summary>
		public AccountType AccountType { get { return m_accountType; } }

		/// <summary>
		/// Return an array containing the allowed paths
		/// </summary>
		public string[] AllowedPaths { get { return m_allowedPaths; } set { m_allowedPaths = value; } }

		/// <summary>
		/// Return the unique Id of the access rule within a specified context.
		/// </summary>
		public int Id { get { return m_id; } }
		/// <summary>
		/// Return the human readable description of the access rule.
		/// </summary>
		public string Description { get { return m_description; } set { m_description = value; } }

		/// <summary>
		/// Return the parent rule.
		/// </summary>
		public IAccessRule Parent { get { return m_parent; } set { m_parent = value; } }

		/// <summary>
		/// Adds this rule to the global manager's rule list, so the manager instance must already
		/// be set.
		/// </summary>
		public void Register()
		{
			AccessManager.GetInstance().AccessRules.Add(this);
		}

		public void Unregister()
		{
			AccessManager.GetInstance().AccessRules.Remove(this);
		}

		#region IAccessRule Members

		/// <summary>
		/// An entry ending in "*" matches any path that starts with the text before the "*",
		/// ignoring case. For example, "Alarm\*" matches "alarm\fire". Any other entry must equal
		/// the path, also ignoring case. This never returns Denied.
		/// </summary>
		public virtual AccessResult CheckPath(string path)
		{
			//if no allowed paths then no paths are allowed
			if (m_allowedPaths != null)
			{
				foreach (string allowedPath in m_allowedPaths)
				{
					if (allowedPath.EndsWith(@"*"))
					{
						if (path.StartsWith(allowedPath.Substring(0, allowedPath.Length - 1), StringComparison.OrdinalIgnoreCase))
						{
							return AccessResult.Allowed;
						}
						else
						{
							continue;
						}
					}
					// else path must be identically to allowed path
					if (path.Equals(allowedPath, StringComparison.OrdinalIgnoreCase))
					{
						return AccessResult.Allowed;
					}
				}
			}
			// This is also returned when AllowedPaths is null or empty.
			return AccessResult.NotMatching;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Starts with no allowed paths, so every path gives NotMatching until paths are set.
		/// </summary>
		public AccessRule(int id)
		{
			m_id = id;
			m_description = String.Empty;
			m_allowedPaths = null;
		}

		public AccessRule(int id, string description, string[] allowedPaths)
		{
			m_id = id;
			m_description = description;
			m_allowedPaths = allowedPaths;
		}

		public AccessRule(int id, string description, string[] allowedPaths, AccountType accountType)
			: this(id, description, allowedPaths)
		{
			m_accountType = accountType;
		}

		#endregion
	}
}
