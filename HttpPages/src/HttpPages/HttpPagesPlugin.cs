/*
 * Plug-in that hosts the HTML pages on the local web server. InitializePlugin creates the
 * registration object, and StartPlugin and StopPlugin forward to it after the base call. Static
 * helpers load the JPEG images embedded under Images in this assembly.
 */
using BosMon.Plugins;
using HttpServer;
using System.Linq;
using HttpPages.Models;

namespace HttpPages
{
	public class HttpPagesPlugin : BosMonPlugin
	{
		private HttpPagesRegistration httpPagesModule;
		public override string PluginName => "HttpPages";
		public override string PluginDescription => "Kontroller direkt HTML lokal WebServer";
		public override int PluginVersion => 1;
		public override PluginType PluginType => PluginType.WebSource;
		/// <summary>
		/// Starts after the "HttpServer" plug-in, whose web server the pages register with.
		/// </summary>
		public override string[] StartPluginAfter => new string[] { "HttpServer" };

		public override void InitializePlugin()
		{
			base.InitializePlugin();
			// StartPlugin and StopPlugin use this field, so InitializePlugin has to run before
			// them.
			httpPagesModule = new HttpPagesRegistration(this);
		}

		public override void StartPlugin()
		{
			base.StartPlugin();
			httpPagesModule.Start();
		}

		public override void StopPlugin()
		{
			base.StopPlugin();
			httpPagesModule.Stop();
		}

		public static System.Collections.Generic.IEnumerable<ImageWithResourceString> GetImages()
		{
			return ImageResourceLoader.LoadImages(System.Reflection.Assembly.GetExecutingAssembly(), "Images", ".jpg");
		}

		public static bool TryGetImage(string name, out ImageWithResourceString image)
		{
			if (string.IsNullOrEmpty(name))
			{
				image = null;
			}
			else
			{
				// The name is passed where GetImages passes ".jpg", and only a candidate whose
				// ResourceString equals it exactly is accepted, so a partial match yields false.
				image = ImageResourceLoader.LoadImages(System.Reflection.Assembly.GetExecutingAssembly(), "Images", name).FirstOrDefault(candidate => candidate.ResourceString == name);
			}
			return image != null;
		}
	}
}
