/*
 * Compiles caller-supplied source into an in-memory assembly and creates an instance of a fixed
 * type from it. It then looks for a public static bool method taking a string and a string
 * dictionary. The constructor does both steps and throws on compile errors or a missing method, so
 * a constructed runner always has an entry method that RunScript invokes on each call.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using BosMon;
using BosMon.Exceptions;
using BosMon.Log;

internal sealed class ScriptRunner {
    private string sourceCode;
    /// <summary>
    /// Passed only as the Invoke target; because the entry method is static, reflection ignores it.
    /// </summary>
    private object scriptInstance;
    private MethodInfo entryMethod;

    public ScriptRunner(string scriptSource) {
        sourceCode = scriptSource;
        scriptInstance = CompileSource(sourceCode);
        InitializeEntryMethod(scriptInstance);
    }

    public static object CompileSource(string scriptSource) {
        CompilerParameters compilerParameters = new CompilerParameters {
            GenerateExecutable = false
            , GenerateInMemory = true
            , IncludeDebugInformation = false
        };
        compilerParameters.ReferencedAssemblies.AddRange(new[] {
            StringLookup.GetString(-1907459656)
            , StringLookup.GetString(-1907459665)
            , StringLookup.GetString(-1907459647)
            , StringLookup.GetString(-1907459596)
        });
        // The caller's script is spliced into a fixed template by replacing a placeholder string,
        // so compile errors refer to this combined text.
        string fullSource = StringLookup.GetString(-1907459607).Replace(StringLookup.GetString(-1907473144), scriptSource);
        CompilerResults results;
        using (CodeDomProvider provider = CodeDomProvider.CreateProvider(StringLookup.GetString(-1907459386))) {
            results = AssemblyLocator.CodeCompiler.CompileAssemblyFromSource(provider, compilerParameters, new[] { fullSource });
        }
        if (results.Errors.HasErrors) {
            StringBuilder errors = new StringBuilder();
            // Each error becomes one line of number, separator and message; the whole list is
            // logged and then thrown.
            foreach (CompilerError error in results.Errors) {
                errors.AppendLine(error.ErrorNumber + StringLookup.GetString(-1907459343) + error.ErrorText);
            }
            BosMonLog.WriteLine(LogSeverity.Error, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907459336), StringLookup.GetString(-1907459346) + errors);
            throw new BosMonException(errors.ToString());
        }
        return results.CompiledAssembly.CreateInstance(StringLookup.GetString(-1907458294));
    }

    /// <summary>
    /// True for any constructed runner, since the constructor throws when no method is found.
    /// </summary>
    public bool HasEntryMethod() {
        return entryMethod != null;
    }

    public bool RunScript(string message, IDictionary<string, string> values) {
        bool result;
        // Exceptions raised inside the script arrive wrapped in TargetInvocationException; they
        // are logged through their inner exception and become a false result, while other
        // exceptions propagate.
        try {
            object[] arguments = new object[] {
                message
                , values
            };
            result = (bool)entryMethod.Invoke(scriptInstance, arguments);
        } catch (TargetInvocationException ex) {
            BosMonLog.WriteException(LogSeverity.Error, StringLookup.GetString(-1907471895), StringLookup.GetString(-1907459553), ex.InnerException ?? ex);
            result = false;
        }
        return result;
    }

    public static bool TryFindEntryMethod(object instance, out MethodInfo method) {
        method = instance.GetType().GetMethod(
            StringLookup.GetString(-1907459553)
            , BindingFlags.Static | BindingFlags.Public
            , null
            , new Type[] {
                typeof (string)
                , typeof (IDictionary<string, string>)
            }
            , null
        );
        // Requires exact parameter types and a bool return; a match with any other return type
        // counts as not found.
        if (method == null || method.ReturnType != typeof (bool)) {
            method = null;
            return false;
        }
        return true;
    }

    private void InitializeEntryMethod(object instance) {
        entryMethod = TryFindEntryMethod(instance, out MethodInfo method) ? method : null;
        if (entryMethod == null) {
            throw new BosMonFormatException(StringLookup.GetString(-1907459535));
        }
    }
}
