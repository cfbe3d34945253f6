/*
 * An HTTP module handler whose base is built with the HandlerRoute string. HandlerAlias holds a
 * second string from StringTable.
 */
using HttpPages.Handlers;

internal sealed class HttpPagesHandler : HttpModuleHandler 
{
    public static string HandlerRoute = StringTable.afo(831890812);
    public static string HandlerAlias = StringTable.afo(831890802);
    public HttpPagesHandler() : base(HandlerRoute) 
	{
        Initialize();
    }
    public void Initialize() 
	{
    }
	
    private bool initialized;
}
