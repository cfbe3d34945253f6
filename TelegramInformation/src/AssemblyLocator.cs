using System.CodeDom.Compiler;

/// <summary>
/// Compiles the profiles' scripts (ScriptRunner).
/// </summary>
internal static class AssemblyLocator
{
    public static class CodeCompiler
    {
        public static CompilerResults CompileAssemblyFromSource(CodeDomProvider provider, CompilerParameters parameters, string[] sources)
        {
            return provider.CompileAssemblyFromSource(parameters, sources);
        }
    }
}
