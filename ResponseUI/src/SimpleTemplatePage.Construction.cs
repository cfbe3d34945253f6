using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The response page's construction: the template is the embedded resource at the base path and
/// relative path given, served as HTML.
/// </summary>
internal sealed partial class SimpleTemplatePage
{
	public SimpleTemplatePage(Assembly assembly, string baseResourcePath, IDictionary<string, object> templateVariables, string relativePath)
		: base(assembly, baseResourcePath + relativePath, templateVariables, "text/html")
	{
	}
}
