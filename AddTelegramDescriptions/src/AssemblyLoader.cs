using System.CodeDom.Compiler;

/// <summary>
/// Compiles the user scripts of the preferences (ScriptHost).
/// </summary>
internal static class AssemblyLoader
{
	internal static class CompilerHost
	{
		public static CompilerResults CompileAssembly(CodeDomProvider provider, CompilerParameters parameters, string[] sources)
		{
			return provider.CompileAssemblyFromSource(parameters, sources);
		}
	}
}
