/*
 * Models a menu entry that can hold child entries in Links and builds per-user views of that tree.
 * GetAllLinksForUser walks the whole tree and emits categorized links whose URL the account may
 * open. GetLinksForUser keeps the nesting and checks only URLs. When a permitted link has
 * children, a fresh copy holding only the permitted children is emitted, so the shared tree is not
 * changed. GetSerializedData writes only the four scalar fields, not the children.
 */
using System.Collections.Generic;
using BosMon.Data.Serialization;
using BosMon.UserManagement;

namespace HttpPages.Menu
{
	/// <summary>
	/// Represents a menu link to be displayed in the web interface.
	/// </summary>
	public class MenuLink
	{
		public readonly string Description;
		public readonly string Url;
		public readonly string Icon;
		public readonly string Category;

		/// <summary>
		/// Leaves Category null, so GetAllLinksForUser skips this link itself but still walks its
		/// children.
		/// </summary>
		public MenuLink(string description)
		{
			Description = description;
		}

		public MenuLink(string category, string description, string url, string icon)
		{
			Category = category;
			Description = description;
			Url = url;
			Icon = icon;
		}

		private List<MenuLink> links = new List<MenuLink>();
		public List<MenuLink> Links
		{
			get { return links; }
			set { links = value; }
		}

		/// <summary>
		/// Gets all menulinks specified in all locations.
		/// </summary>
		/// <returns>Returns all menulinks.</returns>
		public virtual IEnumerable<MenuLink> GetAllLinksForUser(IAccountSettings account)
		{
			return GetLinksForUser(account, Links);
		}

		/// <summary>
		/// Recursion yields each link's descendants before the link itself, so the result is a flat
		/// sequence with every entry following its children.
		/// </summary>
		private IEnumerable<MenuLink> GetLinksForUser(IAccountSettings account, List<MenuLink> links)
		{
			foreach (var link in links)
			{
				foreach (var returnlink in GetLinksForUser(account, link.Links))
				{
					yield return returnlink;
				}

				if (string.IsNullOrEmpty(link.Category))
					continue;

				// A link without a URL passes unchecked. One with a URL needs an account whose
				// CheckPath on the decoded URL returns Allowed, so a null account hides every such
				// link.
				if (link.Url != null && (account == null || account.CheckPath(Utils.UrlDecode(link.Url)) != AccessResult.Allowed))
					continue;

				if (link.Links.Count > 0)
				{
					// The copy leaves the shared child list unmodified while holding only the
					// children this account may see.
					var copylink = new MenuLink(link.Category, link.Description, link.Url, link.Icon);
					copylink.Links.AddRange(GetLinksForUserWithoutCategoryHandling(account, link.Links));

					yield return copylink;
					continue;
				}

				yield return link;
			}
		}

		private IEnumerable<MenuLink> GetLinksForUserWithoutCategoryHandling(IAccountSettings account, List<MenuLink> links)
		{
			foreach (var link in links)
			{
				if (link.Url != null && (account == null || account.CheckPath(Utils.UrlDecode(link.Url)) != AccessResult.Allowed))
				{
					continue;
				}

				if (link.Links.Count > 0)
				{
					var copylink = new MenuLink(link.Category, link.Description, link.Url, link.Icon);
					copylink.Links.AddRange(GetLinksForUserWithoutCategoryHandling(account, link.Links));

					yield return copylink;
					continue;
				}

				yield return link;
			}
		}

		/// <summary>
		/// Gets the menu links (child menu links) for the supplied user.
		/// </summary>
		/// <param name="account">Account wanting the menu links.</param>
		/// <returns>Returns the menu links for the specified user.</returns>
		public virtual IEnumerable<MenuLink> GetLinksForUser(IAccountSettings account)
		{
			return GetLinksForUserWithoutCategoryHandling(account, Links);
		}

	    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
	    {
            writer.Begin();
            writer.Write("Category", Category);
            writer.Write("Icon", Icon);
	        writer.Write("Description", Description);
            writer.Write("URL", Url);
	        writer.End();
	    }

	    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
	    {
	        return "MenuLink";
	    }
    }
}
