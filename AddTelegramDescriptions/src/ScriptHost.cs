/*
 * Compiles script text at run time and calls two public static methods of the resulting class
 * through reflection. The constructor splices the text into a template, compiles it in memory and
 * creates an instance of a class named in resources. It then resolves a basic method (string,
 * dictionary) and an extended one (two strings, dictionary), failing if compilation fails or the
 * basic method is missing. Both run methods pass eight values in a dictionary, copy them back only
 * when the script returns true, and log errors instead of throwing.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.UserManagement;

/// <summary>
/// Übersetzt ein Skript und ruft dessen Methoden auf.
/// </summary>
sealed class ScriptHost
{
    private string _source;
    /// <summary>
    /// Used only for type lookup and as the Invoke target; both resolved methods are static, so
    /// reflection ignores it when invoking.
    /// </summary>
    private object _instance;
    private MethodInfo _extendedMethod;
    private MethodInfo _basicMethod;

    public ScriptHost(string source)
    {
        _source = source;
        _instance = CompileScript(_source);
        ResolveMethods(_instance);
    }

    /// <summary>
    /// Übersetzt das Skript und liefert eine Instanz der Skriptklasse.
    /// </summary>
    public static object CompileScript(string code)
    {
        CompilerResults results;
        StringBuilder errors;
        CompilerParameters parameters;
        CodeDomProvider provider = CodeDomProvider.CreateProvider(ResourceStrings.GetString(401553857));
        parameters = new CompilerParameters() { GenerateExecutable = false, GenerateInMemory = true, IncludeDebugInformation = false };
        parameters.ReferencedAssemblies.AddRange(new string[] { ResourceStrings.GetString(401553908), ResourceStrings.GetString(401553895), ResourceStrings.GetString(401553821), ResourceStrings.GetString(401553800) });
        // The code replaces a placeholder inside a template, so the script supplies only part of
        // the compiled source.
        string source = ResourceStrings.GetString(401553829).Replace(ResourceStrings.GetString(401570100), code);
        results = provider.CompileAssemblyFromSource(parameters, new string[] { source });
        if (results.Errors.HasErrors)
        {
            errors = new StringBuilder();
            // Each error becomes one line holding its number, a separator and its text; all lines
            // are logged together, then thrown as the exception message.
            foreach (CompilerError error in results.Errors)
            {
                errors.AppendLine(string.Concat(error.ErrorNumber, ResourceStrings.GetString(401555301), error.ErrorText));
            }
            BosMonLog.WriteLine(LogSeverity.Error, ResourceStrings.GetString(401554078), ResourceStrings.GetString(401554096), string.Concat(ResourceStrings.GetString(401554082), errors?.ToString()));
            throw new BosMonException(errors.ToString());
        }
        // CreateInstance looks up the class by its full name and returns null when the compiled
        // assembly has no such type.
        return results.CompiledAssembly.CreateInstance(ResourceStrings.GetString(401554259));
    }

    /// <summary>
    /// Liefert, ob die erweiterte Skriptmethode vorhanden ist.
    /// </summary>
    public bool IsLoaded()
    {
        // Only the extended method is checked; the basic one is always non-null after
        // construction.
        return _extendedMethod != null;
    }

    public bool TryRunExtended(string first, string second, ref string value1, ref string value2, ref string value3, ref string value4, ref string value5, ref string value6, ref string value7, ref string value8, ref IAccountTag[] tags)
    {
        try
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values[ResourceStrings.GetString(401557214)] = value1;
            values[ResourceStrings.GetString(401554246)] = value7;
            values[ResourceStrings.GetString(401554303)] = value8;
            values[ResourceStrings.GetString(401554197)] = value2;
            values[ResourceStrings.GetString(401554202)] = value3;
            values[ResourceStrings.GetString(401554191)] = value4;
            values[ResourceStrings.GetString(401554233)] = value5;
            values[ResourceStrings.GetString(401554216)] = value6;
            object[] arguments = new object[] { first, second, values };
            // The cast holds because FindExtendedMethod accepts only a bool return type; a null
            // _extendedMethod throws here and ends in the catch below.
            if ((bool)_extendedMethod.Invoke(_instance, arguments))
            {
                // Values are copied back only on true; a key the script removed throws here, and
                // ref values assigned before it keep their new contents.
                value1 = values[ResourceStrings.GetString(401557214)];
                value7 = values[ResourceStrings.GetString(401554246)];
                value8 = values[ResourceStrings.GetString(401554303)];
                value2 = values[ResourceStrings.GetString(401554197)];
                value3 = values[ResourceStrings.GetString(401554202)];
                value4 = values[ResourceStrings.GetString(401554191)];
                value5 = values[ResourceStrings.GetString(401554233)];
                value6 = values[ResourceStrings.GetString(401554216)];
                return true;
            }
        }
        catch (Exception ex)
        {
            // Exceptions from the script arrive wrapped in TargetInvocationException; all of them
            // are logged and turned into false.
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401554374), ex);
        }
        return false;
    }

    /// <summary>
    /// Follows the same flow as TryRunExtended, using one input string and the basic method, with
    /// identical keys and copy-back rules.
    /// </summary>
    public bool TryRunBasic(string input, ref string value1, ref string value2, ref string value3, ref string value4, ref string value5, ref string value6, ref string value7, ref string value8, ref IAccountTag[] tags)
    {
        try
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values[ResourceStrings.GetString(401557214)] = value1;
            values[ResourceStrings.GetString(401554246)] = value7;
            values[ResourceStrings.GetString(401554303)] = value8;
            values[ResourceStrings.GetString(401554197)] = value2;
            values[ResourceStrings.GetString(401554202)] = value3;
            values[ResourceStrings.GetString(401554191)] = value4;
            values[ResourceStrings.GetString(401554233)] = value5;
            values[ResourceStrings.GetString(401554216)] = value6;
            object[] arguments = new object[] { input, values };
            if ((bool)_basicMethod.Invoke(_instance, arguments))
            {
                value1 = values[ResourceStrings.GetString(401557214)];
                value7 = values[ResourceStrings.GetString(401554246)];
                value8 = values[ResourceStrings.GetString(401554303)];
                value2 = values[ResourceStrings.GetString(401554197)];
                value3 = values[ResourceStrings.GetString(401554202)];
                value4 = values[ResourceStrings.GetString(401554191)];
                value5 = values[ResourceStrings.GetString(401554233)];
                value6 = values[ResourceStrings.GetString(401554216)];
                return true;
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, ResourceStrings.GetString(401568959), ResourceStrings.GetString(401554413), ex);
        }
        return false;
    }

    public static bool FindExtendedMethod(object instance, out MethodInfo method)
    {
        // The lookup needs an exact signature, public static with (string, string,
        // IDictionary<string, string>); a method taking Dictionary instead, or an instance method,
        // is not found.
        method = instance.GetType().GetMethod(ResourceStrings.GetString(401554374), BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(string), typeof(string), typeof(IDictionary<string, string>) }, null);
        // A match with a non-bool return is discarded, so the run methods can cast the Invoke
        // result to bool.
        if (method == null || method.ReturnType != typeof(bool))
        {
            method = null;
            return false;
        }
        return true;
    }

    public static bool FindBasicMethod(object instance, out MethodInfo method)
    {
        method = instance.GetType().GetMethod(ResourceStrings.GetString(401554316), BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(string), typeof(IDictionary<string, string>) }, null);
        if (method == null || method.ReturnType != typeof(bool))
        {
            method = null;
            return false;
        }
        return true;
    }

    private void ResolveMethods(object instance)
    {
        MethodInfo method;
        // The basic method is required; a script without it fails construction with
        // BosMonFormatException.
        _basicMethod = FindBasicMethod(instance, out method) ? method : null;
        if (_basicMethod == null)
            throw new BosMonFormatException(ResourceStrings.GetString(401554348));

        // A missing extended method leaves _extendedMethod null without stopping construction;
        // IsLoaded then returns false, and TryRunExtended logs the failed call and returns false.
        _extendedMethod = FindExtendedMethod(instance, out method) ? method : null;
        if (_basicMethod == null)
            throw new BosMonFormatException(ResourceStrings.GetString(401548390));
    }
}
