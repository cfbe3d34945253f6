/*
 * Compiles a user script into an in-memory assembly by inserting it into a template resource, then
 * binds by name and signature to optional public methods on the created NotificationScript object.
 * The constructor compiles the script and looks up all four methods. If a registration method
 * exists, it is handed a delegate to ScriptListener at once, so the script can call back for
 * message boxes, protocol messages and logging. Each entry point has a static form and an instance
 * form that passes the stored MethodInfo, which is null when lookup failed, so callers test the
 * matching Has method first.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows.Forms;
using Properties = PushProvider.Properties;

internal sealed class ScriptHost
{
	/// <summary>
	/// Shape that ScriptListener has; the delegate actually built takes its type from the script's
	/// register-method parameter, so only the shape has to match.
	/// </summary>
	public delegate void ScriptCallback(int EventType, object[] Params);

	string _Script;
	object _ScriptInstance;

	MethodInfo _Check;
	MethodInfo _Configure;
	MethodInfo _Run;
	MethodInfo _Register;

	public ScriptHost(string Script)
	{
		// Store script
		_Script = Script;
		// Compile scipt
		CompileScript(_Script, out _ScriptInstance);

		// initiazise event functions
		InitializeScriptMethods();
	}

	#region Script Interface

	/// <summary>
	/// Dispatches by event code: 0 shows a message box from Params[0] and Params[1], 1 forwards
	/// Params[0] as a protocol message, and 2, 3 and 4 log Params[0] and Params[1] at Verbose,
	/// Debug and Information severity; other codes are ignored.
	/// </summary>
	void ScriptListener(int EventType, object[] Params)
	{
		switch (EventType)
		{
			// Message Request
			case 0: BosMon.Gui.BosMonMessageBox.Show((string)Params[0], (string)Params[1]); break;

			// internal protocol
			case 1: BosMon.Instance.Host.ProtocolMessage((string)Params[0]); break;

			// Log
			case 2: BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Verbose, "Script", (string)Params[0], (string)Params[1]); break;
			case 3: BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Debug, "Script", (string)Params[0], (string)Params[1]); break;
			case 4: BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Information, "Script", (string)Params[0], (string)Params[1]); break;
		}
	}

	#endregion

	#region Compiler

	/// <summary>
	/// Never returns false: compile errors are logged and thrown as a BosMonException holding one
	/// "number: text" line per error.
	/// </summary>
	public static bool CompileScript(string Script, out object Instance)
	{
		CodeDomProvider Compiler = CodeDomProvider.CreateProvider("CSharp");

		CompilerParameters Params = new CompilerParameters();

		Params.GenerateExecutable = false;
		Params.GenerateInMemory = true;
		Params.IncludeDebugInformation = false;

		Params.ReferencedAssemblies.AddRange(new string[]
		{
			typeof(BosMon.Instance).Assembly.Location,
			"System.Drawing.dll",
			"System.Windows.Forms.dll",
			"System.Xml.dll"
		});

		// The script text replaces the ///SCRIPT/// marker in the template, and the combined
		// source is compiled as a single unit.
		string Code = Properties.Resources.PushNotificationScript.Replace("///SCRIPT///", Script);

		CompilerResults Results = Compiler.CompileAssemblyFromSource(Params, new string[] {Code});

		if (Results.Errors.HasErrors)
		{
			System.Text.StringBuilder Errors = new System.Text.StringBuilder();

			foreach (CompilerError Error in Results.Errors)
				Errors.AppendLine(Error.ErrorNumber + ": " + Error.ErrorText);

			BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Information, "Script", "Compiler command", "Event script contains errors:\r\n" + Errors);
			throw new BosMon.Exceptions.BosMonException(Errors.ToString());
		}

		// CreateInstance yields null if the compiled assembly has no type of this name.
		Instance = Results.CompiledAssembly.CreateInstance("NotificationScript");
		return true;
	}
	#endregion

	#region Script Methods

	void InitializeScriptMethods()
	{
		MethodInfo Method;

		// A failed lookup or a wrong return type leaves the field null, and that is what the Has
		// methods test.
		_Check = FindCheckMethod(_ScriptInstance, out Method) ? Method : null;
		_Run = FindRunMethod(_ScriptInstance, out Method) ? Method : null;
		_Register = FindRegisterMethod(_ScriptInstance, out Method) ? Method : null;
		_Configure = FindConfigureMethod(_ScriptInstance, out Method) ? Method : null;

		// Runs only when Svc_RegisterListener was found; the delegate is bound to this host's
		// private ScriptListener.
		if (HasRegisterMethod()) Register(CreateHandler(_Register, GetType().GetMethod("ScriptListener", (BindingFlags.Instance | BindingFlags.NonPublic)), this));
	}

	#region Configure

	public bool HasConfigureMethod()
	{
		return _Configure != null;
	}

	public void Configure(IDictionary<string, string> Data)
	{
		Configure(_ScriptInstance, _Configure, Data);
	}

	public static void Configure(object ScriptInstance, MethodInfo Method, IDictionary<string, string> Data)
	{
		object[] PrmsMjInv = new object[] { Data };
		Method.Invoke(ScriptInstance, PrmsMjInv);
	}

	public static bool FindConfigureMethod(object ScriptInstance, out MethodInfo Method)
	{
		// Needs a public static void BpConfigure whose only parameter is IDictionary<string,
		// string>.
		Method = ScriptInstance.GetType().GetMethod("BpConfigure", (BindingFlags.Public | BindingFlags.Static), Type.DefaultBinder, new Type[] { typeof(IDictionary<string, string>) }, null);

		if (Method == null || Method.ReturnType != typeof(void))
		{
			Method = null;
			return false;
		}

		return true;
	}

	#endregion

	#region Check

	public bool HasCheckMethod()
	{
		return _Check != null;
	}

	public bool Check(int Adc, string[] Data, string OaName, out string ErrorDesc)
	{
		return Check(_ScriptInstance, _Check, Adc, Data, OaName, out ErrorDesc);
	}

	public static bool Check(object ScriptInstance, MethodInfo Method, int Adc, string[] Data, string OaName, out string ErrorDesc)
	{
		// The null fourth slot backs the by-ref string; Invoke writes the script's value back into
		// the array, which is read after the call.
		object[] PrmMfInv = new object[] { Adc, Data, OaName, null };

		bool Result = (bool)Method.Invoke(ScriptInstance, PrmMfInv);

		ErrorDesc = (string)PrmMfInv[3];
		return Result;
	}

	public static bool FindCheckMethod(object ScriptInstance, out MethodInfo Method)
	{
		// Needs public static bool BpSend(int, string[], string, ref or out string).
		Method = ScriptInstance.GetType().GetMethod("BpSend", (BindingFlags.Public | BindingFlags.Static), Type.DefaultBinder, new Type[] { typeof(int), typeof(string[]), typeof(string), typeof(string).MakeByRefType() }, null);

		if (Method == null || Method.ReturnType != typeof(bool))
		{
			Method = null;
			return false;
		}

		return true;
	}

	#endregion

	#region Run

	public bool HasRunMethod()
	{
		return _Run != null;
	}

	public void Run()
	{
		Run(_ScriptInstance, _Run);
	}

	public static void Run(object ScriptInstance, MethodInfo Method)
	{
		MethodInfo MethodInfo = Method;
		object targetObject = ScriptInstance;
		object[] parameters = new object[0];
		// The invoked method returns void, so the result is not used.
		object obj = MethodInfo.Invoke(targetObject, parameters);
	}

	public static bool FindRunMethod(object ScriptInstance, out MethodInfo Method)
	{
		// Run binds to a parameterless public static void method named BpRegisterListener.
		Method = ScriptInstance.GetType().GetMethod("BpRegisterListener", (BindingFlags.Public | BindingFlags.Static), Type.DefaultBinder, new Type[] { }, null);

		if (Method == null || Method.ReturnType != typeof(void))
		{
			Method = null;
			return false;
		}

		return true;
	}

	#endregion

	#region Register

	public bool HasRegisterMethod()
	{
		return _Register != null;
	}

	public static Delegate CreateHandler(MethodInfo Method, MethodInfo Listener, object Target)
	{
		// The script's first parameter type defines the callback delegate type; a register method
		// without parameters makes this index throw.
		Type ListenerVariable = Method.GetParameters()[0].ParameterType;

		if (ListenerVariable == null)
			throw new Exception("Instance value is null");

		if (Listener == null)
			throw new Exception("Method value is null");

		if (Target == null)
			throw new Exception("Listener value is null");

		// With throwOnBindFailure false, CreateDelegate returns null instead of throwing when
		// Listener does not fit that delegate type.
		return Delegate.CreateDelegate(ListenerVariable, Target, Listener, false);
	}

	public void Register(Delegate Listener)
	{
		Register(_ScriptInstance, _Register, Listener);
	}

	public static void Register(object ScriptInstance, MethodInfo Method, Delegate Listener)
	{
		Method.Invoke(ScriptInstance, new object[] { Listener });
	}

	public static bool FindRegisterMethod(object ScriptInstance, out MethodInfo Method)
	{
		// Looked up by name only with default binding, so public instance or static methods match;
		// overloads with this name make GetMethod throw an ambiguity exception.
		Method = ScriptInstance.GetType().GetMethod("Svc_RegisterListener");

		if (Method == null || Method.ReturnType != typeof(void))
		{
			Method = null;
			return false;
		}

		return true;
	}

	#endregion

	#endregion
}
