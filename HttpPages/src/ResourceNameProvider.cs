/*
 * Lists an assembly's manifest resource names. For the assembly that declares this class, extra
 * names taken from one '|'-separated embedded string are appended, so callers see them alongside
 * the real resources.
 */
using System.Reflection;

static class ResourceNameProvider {
    static readonly Assembly assembly;
    
    static ResourceNameProvider() {
        assembly = typeof(ResourceNameProvider).Assembly;
    }
    
    
    static string[] GetResourceNames(Assembly asm) {
        var names = asm.GetManifestResourceNames();
        
        if (asm == assembly) {
            string strUsers = EmbeddedStringTable.GetString(303068067);
            string[] users = strUsers.Split ('|');
            int i, namesLength = names.Length, usersLength = users.Length;
            
            // The array grows by the number of split parts. For example, 3 real names plus a
            // string split into 2 parts gives 5 entries, with the extras at indexes 3 and 4.
            System.Array.Resize (ref names, namesLength + usersLength);
            
            for (i = 0; i != usersLength; i++) {
                names[namesLength + i] = users[i];
            }
        }
        
        return names;
    }
    
    internal static string[] GetAllResourceNames(Assembly asm) {
        string[] result = GetResourceNames (asm);
        
        return result;
    }
}
