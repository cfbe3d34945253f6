/*
 * Checks request credentials before other handlers run. A handler registered for every HTTP verb
 * clears one keyed entry in the item holder and asks TryAuthenticate for a three-way verdict.
 * TryAuthenticate reads a header, splits it with TryParseAuthorization and passes the user and
 * password to the account lookup delegate. It stores an AccountContext under that same key. A
 * false verdict answers 401 with a realm challenge header, while null or true returns false.
 */
using System;
using System.Text;
using System.Linq;
using BosMon.UserManagement;
using System.Threading.Tasks;
using Unosquare.Net;
using BosMon;
using Unosquare.Labs.EmbedIO;
using System.Threading;
using System.Collections.Specialized;

internal sealed class BasicAuthModule : LookupScope
{
	private readonly AccountLookupHandler accountLookup;
	private readonly string authRealm;
	private readonly ItemHolder itemHolder;

	public BasicAuthModule(string realm, AccountLookupHandler handlerFunction, ItemHolder apiProvider, bool unusedFlag = false)
	{
		accountLookup = handlerFunction;
		authRealm = realm;
		itemHolder = apiProvider;

		base.AddHandler(StringResolver.Resolve(-712210923), Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Any, delegate(Unosquare.Net.HttpListenerContext context, CancellationToken cancellationToken)
		{
			apiProvider.Clear(StringResolver.Resolve(-712197672));
			// This stays null when the credential header is absent, so requests that carry no
			// credentials are not challenged here.
			bool? isAllowed = null;
			try
			{
				isAllowed = this.TryAuthenticate(context.Request);
			}
			catch (FormatException)
			{
			}
			if (isAllowed == false)
			{
				context.Response.StatusCode = 401;
				((NameValueCollection)context.Response.Headers).Add(StringResolver.Resolve(-712197692), string.Format(StringResolver.Resolve(-712197699), this.authRealm));
				return Task.FromResult(true);
			}
			return Task.FromResult(false);
		});
	}

	/// <summary>
	/// Null means no header was sent. Any exception, such as bad base64 or a scheme mismatch, is
	/// caught below and becomes false.
	/// </summary>
	private bool? TryAuthenticate(Unosquare.Net.HttpListenerRequest request)
	{
		bool? result;
		try
		{
			string val = request.Headers[StringResolver.Resolve(-712197739)];
			if (val == null)
			{
				result = null;
			}
			else
			{
				IAccountSettings getAccountSettings;
				string api;
				string accountId;
				string accountPassword;
				if (!BasicAuthModule.TryParseAuthorization(val, out api, out accountId, out accountPassword))
				{
					throw new Exception(StringResolver.Resolve(-712197751));
				}
				if (!api.Equals(StringResolver.Resolve(-712197672), StringComparison.OrdinalIgnoreCase))
				{
					throw new Exception(StringResolver.Resolve(-712197751));
				}
				// The delegate signals a match by setting getAccountSettings to a non-null value.
				this.accountLookup(this, this.authRealm, accountId, accountPassword, out getAccountSettings);
				if (getAccountSettings != null)
				{
					this.itemHolder.Set(StringResolver.Resolve(-712197672), new AccountContext(AccountContext.AuthEventKind.Success, getAccountSettings));
					result = new bool?(true);
				}
				else
				{
					this.itemHolder.Set(StringResolver.Resolve(-712197672), new AccountContext(AccountContext.AuthEventKind.Failure, null));
					result = new bool?(false);
				}
			}
		}
		catch
		{
			result = new bool?(false);
		}
		return result;
	}

	public override string Name
	{
		get
		{
			return StringResolver.Resolve(-712197780);
		}
	}

	private static bool TryParseAuthorization(string header, out string scheme, out string user, out string password)
	{
		scheme = (user = (password = string.Empty));
		int separator = header.IndexOf(' ');
		if (separator == -1)
		{
			return false;
		}
		scheme = header.Substring(0, separator).ToLower();
		// Splitting at the first colon lets passwords contain colons: dTpwOnE= decodes to u:p:q,
		// giving user u and password p:q. Invalid base64 throws FormatException here.
		string credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(separator + 1)));
		separator = credentials.IndexOf(':');
		if (separator == -1)
		{
			return false;
		}
		user = credentials.Substring(0, separator);
		password = credentials.Substring(separator + 1);
		return true;
	}
}
