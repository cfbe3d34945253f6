using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The response page's construction: the template is the embedded resource of the given name.
/// </summary>
internal sealed partial class SimpleTemplatePage
{
	public SimpleTemplatePage(Assembly assembly, string resourceName, IDictionary<string, object> templateVariables, string contentType)
		: base(assembly, resourceName, templateVariables, contentType)
	{
	}
}
