// Stand-in for the host program (the original is missing): entry point of the plug-in host.
using System;
using System.Windows.Forms;

namespace StandInHost {
	static class Program {
		[STAThread]
		static void Main() {
			Application.EnableVisualStyles();
			using (HostApplication app = new HostApplication(null, null)) {
				app.Start();
				Application.Run(app.MainForm);
			}
			// threads a plug-in left running do not keep the program alive
			Environment.Exit(0);
		}
	}
}
