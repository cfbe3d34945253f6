using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Net;
using BmConnect;
using BosMon.Utils;
using BosMon;
using BosMon.Exceptions;
using BosMon.Prefs;

sealed class CookieAuthHandler : LookupScope
{
    public CookieAuthHandler(string path, AccountLookupHandler lookup, ItemHolder sink, bool blockNotAuthorized = false)
    {
        AddHandler(ModuleMap.AnyPath, HttpVerbs.Any,
            async (context, cancel) =>
            {
                sink.Clear(Name);
                bool? authenticated = null;
                try
                {
                    authenticated = TryAuthenticate(context.Request);
                }
                catch (FormatException)
                {
                }
                if (!authenticated == true && blockNotAuthorized)
                {
                    context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                    return true;
                }
                return false;
            });
        this.lookup = lookup;
        this.sink = sink;
    }
    readonly AccountLookupHandler lookup;
    readonly ItemHolder sink;
    public override string Name
    {
        get
        {
            return "BasicAuthModule";
        }
    }
    public bool? TryAuthenticate(Unosquare.Net.HttpListenerRequest req)
    {
        try
        {
            Cookie session = req.Cookies[CustomHtmlErrorWebserver.CookieNameSession];
            if(session != null)
            {
                BosMon.UserManagement.IAccountSettings account;
                lookup(this, session.Value, null, null, out account);
                if(account != null)
                {
                    sink.Set(Name, new AccountContext(AccountContext.AuthEventKind.Authorized, account));
                    return true;
                }
            }
            Cookie cooUserPwd = req.Cookies[CustomHtmlErrorWebserver.CookieNameBasicAuthUserPwd];
            if (cooUserPwd != null)
            {
                var s = cooUserPwd.Value.Contains(':') ? cooUserPwd.Value : HttpUtility.UrlDecode(cooUserPwd.Value);
                var sp = s.Split(new[] { ':' }, 2);
                if (sp.Length == 2)
                {
                    BosMon.UserManagement.IAccountSettings account;
                    lookup(this, string.Empty, sp[0], sp[1], out account);
                    if (account != null)
                    {
                        sink.Set(Name, new AccountContext(AccountContext.AuthEventKind.Authorized, account));
                        return true;
                    }
                }
            }
            return false;
        }
        catch
        {
            return false;
        }
    }
}
#if EMBEDDED_ASSEMBLIES // loads assemblies packed into this one; nothing calls Register, and the packages are files in out/
static partial class AssemblyResolver
{
    readonly static Assembly current = typeof(AssemblyResolver).Assembly;
    static volatile Dictionary<string, AssemblyEntry> assemblyNameMap;
    [ThreadStatic]
    static bool resolving;
    internal static void Register()
    {
        AppDomain.CurrentDomain.ResourceResolve += AssemblyResolver.OnResourceResolve;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
    {
        if(args.RequestingAssembly != current)
        {
            return null;
        }
        if(resolving)
        {
            return null;
        }
        return Resolve(args.Name);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly Resolve(string name)
    {
        try
        {
            resolving = true;
            BuildAssemblyNameMap();
            if (!assemblyNameMap.TryGetValue(name, out AssemblyEntry entry))
            {
                return null;
            }
            return entry.GetAssembly();
        }
        finally
        {
            resolving = false;
        }
    }
    private static void BuildAssemblyNameMap()
    {
        if (assemblyNameMap == null)
        {
            lock (current)
            {
                if (assemblyNameMap == null)
                {
                    string[] classesNamespaceAssemblyname = "Unosquare.Labs.EmbedIO:Certes:System.Linq.Async:System.Threading.Tasks.Extensions:BouncyCastle.Cryptography:System.Text.Json".Split(':');
                    Dictionary<string, AssemblyEntry> dictionary = new Dictionary<string, AssemblyEntry>(StringComparer.Ordinal);
                    for (int n = 0; n < classesNamespaceAssemblyname.Length;n++)
                    {
                        string classnamespaceassemblyname = classesNamespaceAssemblyname[n];
                        string[] parts = classnamespaceassemblyname.Split('|');
                        AssemblyEntry entry = new AssemblyEntry(parts[0]);
                        for (int i = 1; i < parts.Length; i++)
                        {
                            var namespacename = parts[i];
                            dictionary.Add(namespacename, entry);
                        }
                    }
                    assemblyNameMap = dictionary;
                }
            }
        }
    }
    sealed partial class AssemblyEntry
    {
        readonly string classname;
        volatile Assembly assembly;
        internal AssemblyEntry(string classname)
        {
            this.classname = classname;
        }
        static Assembly Load(string assemblyString)
        {
            return AssemblyLocator.Load(assemblyString) ?? Assembly.Load(assemblyString);
        }
    }
}
#endif
sealed class ApplicationSettings : BosMonConfiguration
{
    string[] httpUserList = new string[0];
    string httpListener;
    string httpUser;
    string httpPwd;
    string httpPort;
    string httpIPPort;
    string httpRoot;
    public ApplicationSettings(IBosMonConfigurationStorage s) : base(s)
    {
    }
    public ApplicationSettings()
    {
    }
    public string GetDataFilePath()
    {
        return BosMonEnvironment.AppDataPath + "\\httpsrv.pfx";
    }
    public string[] GetItems()
    {
        return httpUserList;
    }
    public void SetItems(string[] value)
    {
        if(value == null || value.Any(a => string.IsNullOrEmpty(a)) )
        {
            throw new BosMonArgumentNullException();
        }
        value = value.Select(a => a.Trim().ToLower()).
            ToArray();
        httpUserList = value;
        WriteIfNotNull("HttpUserList", ArrayEx.Concat(",", value, true));
    }
    public string GetCommonName()
    {
        return httpListener;
    }
    public void SetCommonName(string value)
    {
        httpListener = value;
        WriteIfNotNull("HttpListener", value);
    }
    public string GetLocality()
    {
        return httpUser;
    }
    public void SetLocality(string value)
    {
        httpUser = value;
        WriteIfNotNull("HttpUser", value);
    }
    public string GetState()
    {
        return httpPwd;
    }
    public void SetState(string value)
    {
        httpPwd = value;
        WriteIfNotNull("HttpPwd", value);
    }
    public string GetOrganizationalUnit()
    {
        return httpPort;
    }
    public void SetOrganizationalUnit(string value)
    {
        httpPort = value;
        WriteIfNotNull("HttpPort", value);
    }
    public string GetOrganization()
    {
        return httpIPPort;
    }
    public void SetOrganization(string value)
    {
        httpIPPort = value;
        WriteIfNotNull("HttpIPPort", value);
    }
    public string GetCountry()
    {
        return httpRoot;
    }
    public void SetCountry(string value)
    {
        httpRoot = value;
        WriteIfNotNull("HttpRoot", value);
    }
    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        httpUserList = ReadString("HttpUserList").Split(new[] { ',' })
            .Select(a => a.Trim().ToLower()).
            ToArray();
        httpListener = ReadString("HttpListener");
        httpUser = ReadString("HttpUser");
        httpPwd = ReadString("HttpPwd");
        httpPort = ReadString("HttpPort");
        httpIPPort = ReadString("HttpIPPort");
        httpRoot = ReadString("HttpRoot");
        if (httpUserList.Length == 0)
        {
            httpUserList = new[] { "root" };
        }
    }
    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        Write("HttpUserList", ArrayEx.Concat(",", httpUserList, true));
        Write("HttpListener", httpListener);
        Write("HttpUser", httpUser);
        Write("HttpPwd", httpPwd);
        Write("HttpPort", httpPort);
        Write("HttpIPPort", httpIPPort);
        Write("HttpRoot", httpRoot);
    }
    public void CopyFrom(ApplicationSettings s)
    {
        SuspendSaveIfNotNull();
        try
        {
            SetItems(s.GetItems());
            SetCommonName(s.GetCommonName());
            SetOrganization(s.GetOrganization());
            SetOrganizationalUnit(s.GetOrganizationalUnit());
            SetLocality(s.GetLocality());
            SetState(s.GetState());
            SetCountry(s.GetCountry());
        }
        finally
        {
            ResumeSaveIfNotNull();
        }
    }
    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            return Merge(base.StringVariables, new[]{
                new TKeyVal<string>("HttpUserList", "root"),
                new TKeyVal<string>("HttpListener", string.Empty),
                new TKeyVal<string>("HttpUser", string.Empty),
                new TKeyVal<string>("HttpPwd", string.Empty),
                new TKeyVal<string>("HttpPort", string.Empty),
                new TKeyVal<string>("HttpIPPort", string.Empty),
                new TKeyVal<string>("HttpRoot", string.Empty)
            });
        }
    }
}
sealed class PortAuthModule : WebModuleBase
{
    public PortAuthModule(int id)
    {
        AddHandler(ModuleMap.AnyPath, HttpVerbs.Any, async (context, cancel) =>
        {
            var c = SessionLookup.Find(context.Request.RemoteEndPoint.Port, null);
            if (c == null || c.GetAccountSettings()?.Id != id)
            {
                context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                return true;
            }
            return false;
        });
    }
    public override string Name
    {
        get
        {
            return "BasicAuthTokenModule";
        }
    }
}
