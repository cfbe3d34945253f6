/*
 * Handles a POST to login.json. It reads four form values and checks the account, and only if
 * every check passes does it create a session. It then sends the session id in an HttpOnly cookie
 * and answers with a serialized success flag. Any failed account check returns Unauthorized before
 * a session or cookie is made.
 */
using BosMon.Data;
using BosMon.Data.ReferenceCodes;
using BosMon.Data.Serialization;
using BosMon.Log;
using BosMon.UserManagement;
using HttpPages.ControllerGateway;
using HttpPages.Handlers;
using HttpPages.Models;
using HttpPages.Request;
using HttpServer;
using HttpServer.Request.MultipartRequest.FormDataSection;
using HttpServer.Routing;
using HttpServer.Session;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Web;

internal sealed class LoginController : BosMonApiControllerBase
{
	[BmRoute(BmHttpVerbs.Post, "login.json")]
	public async Task<BosMonActionResult> LoginAsync()
	{
		string name = base.HttpContext.RequestFormDataValue(EmbeddedStringTable.GetString(303060605));
		string password = base.HttpContext.RequestFormDataValue(EmbeddedStringTable.GetString(303060556));
		string text = base.HttpContext.RequestFormDataValue(EmbeddedStringTable.GetString(303060575));
		// Remember is true only when the fourth field equals one fixed string-table value. Any
		// other value gives a cookie without an expiry.
		bool remember = base.HttpContext.RequestFormDataValue(EmbeddedStringTable.GetString(303060398)) == EmbeddedStringTable.GetString(303060794);
		IAccountSettings deviceAccountSettings;
		// The checks short-circuit: the password is tested only for a known login name, and an
		// inactive account fails even with the right password.
		if (!AccessManager.GetInstance().Accounts.TryGetByLoginName(name, out deviceAccountSettings) || !deviceAccountSettings.CheckPassword(password) || !deviceAccountSettings.IsActive)
		{
			return Unauthorized();
		}
		IDeviceAccountSettings deviceAccountSettings2 = deviceAccountSettings as IDeviceAccountSettings;
		// A device account gets in only when PasswordLocked is set. Other account types skip this
		// test.
		if (deviceAccountSettings2 != null && !deviceAccountSettings2.PasswordLocked)
		{
			return Unauthorized();
		}
		// When the third field is non-empty, it is echoed back as a response header.
		if (!string.IsNullOrEmpty(text))
		{
			base.HttpContext.Response.Headers.Add(EmbeddedStringTable.GetString(303060413), text);
		}
		IHttpSession session = GetSessionStore().Create();
		if (remember)
		{
			// Marked Secure only over a secure connection. The expiry is local time plus 365 days,
			// so the cookie outlives the browser session.
			base.HttpContext.Response.SetCookie(new Cookie(EmbeddedStringTable.GetString(303060364), session.SessionId, EmbeddedStringTable.GetString(303060382))
			{
				Secure = base.HttpContext.Request.IsSecureConnection,
				HttpOnly = true,
				Expires = DateTime.Now + TimeSpan.FromDays(365.0)
			});
		}
		else
		{
			// With no Expires, the browser drops this cookie when its session ends.
			base.HttpContext.Response.SetCookie(new Cookie(EmbeddedStringTable.GetString(303060364), session.SessionId, EmbeddedStringTable.GetString(303060382))
			{
				Secure = base.HttpContext.Request.IsSecureConnection,
				HttpOnly = true
			});
		}
		// The login name is stored under the same key that was used to read the name field.
		session[EmbeddedStringTable.GetString(303060605)] = name;
		BosMonLog.WriteLine(LogSeverity.Information, EmbeddedStringTable.GetString(303060374), EmbeddedStringTable.GetString(303060454), EmbeddedStringTable.GetString(303060466) + name + EmbeddedStringTable.GetString(303060430));
		// Always true here, since every failure has already returned Unauthorized.
		return OK(new LoginResult(true));
	}

	private static IHttpSessionStore GetSessionStore()
	{
		return HttpServerPlugin.GetInstance().GetSessionStore();
	}

	public sealed class LoginResult : IBosMonSerializable
	{
		private readonly bool success;

		public LoginResult(bool success)
		{
			this.success = success;
		}

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();
			// The flag is written as one named member between Begin and End.
			writer.Write(EmbeddedStringTable.GetString(303060279), this.success);
			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return EmbeddedStringTable.GetString(303060227);
		}
	}
}
