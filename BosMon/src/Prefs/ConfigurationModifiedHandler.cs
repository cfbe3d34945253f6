/*
 * Handler signature with plain EventArgs, used by the ConfigurationModified event of
 * IBosMonConfigurationStorage.
 */
using System;

namespace BosMon.Prefs {
	public delegate void ConfigurationModifiedHandler(object sender, EventArgs e);
}
