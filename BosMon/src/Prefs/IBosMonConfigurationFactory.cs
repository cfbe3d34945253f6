/*
 * Creates configuration storages by type and name, optionally with a file name;
 * EditorBrowsable(Never) hides the interface from editor completion lists.
 */
using System.ComponentModel;

namespace BosMon.Prefs {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IBosMonConfigurationFactory {
		IBosMonConfigurationStorage CreateStorage(string type, string name);
		IBosMonConfigurationStorage CreateStorage(string type, string fileName, string name);
	}
}
