/*
 * Keeps a list of MdiFormConfiguration entries over one storage backend. The base list calls
 * NewEntry to build each entry on the backend it passes in.
 */
using System.Windows.Forms;
using BosMon.Prefs;
using BosMon.Gui;
using BosMon.Exceptions;
using BosMon;
using TetraInput.Models;
using TetraInput;

internal sealed class MdiFormConfigurationList : BosMonConfigurationList<MdiFormConfiguration>
{
	public MdiFormConfigurationList(IBosMonConfigurationStorage storage) : base(storage, string.Empty, NewEntry) { }

	private static MdiFormConfiguration NewEntry(IBosMonConfigurationStorage backend)
	{
		return new MdiFormConfiguration(backend);
	}
}
