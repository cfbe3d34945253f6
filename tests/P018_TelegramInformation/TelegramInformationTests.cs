extern alias TI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Keyword;
using BosMon.Data.Location;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using TI::TelegramInformation;
using Xunit;
using Controller = TI::PluginController;

namespace Tests.P018_TelegramInformation {
	public class TelegramInformationTests {
		private const string HiddenGroups = "blocked: the profile's group names (street S-1907468253, house number S-1907468206, coordinates S-1907468077, keyword S-1907468217, ...) are hidden texts; as regex group names the stand-ins are invalid, and the rule and script forms are built from hidden texts too, so no address or keyword is taken from a telegram's text";
		private const string HiddenUrls = "blocked: the online geocoder's and the address service's URLs (S-1907460252, S-1907460352, S-1907460617) and the fields of their answers are hidden texts, and no setting holds a URL, so neither service can be reached";

		// The providers' registries are static, as in the program (one host a process): every host of the test run adds its
		// providers, and the first of each kind answers. Hence First below, and the geocoder is put back in its default mode.

		/// <summary>The plug-in's config page as the host holds it, loaded as the preferences dialog does.</summary>
		private static UserControl Page(StandInHost.HostApplication host) {
			UserControl page = host.ConfigPages.Single(p => p.Item3.GetType().Name == "LocationSettingsControl").Item3;
			((BosMon.Gui.IPreferencesUserControl)page).LoadSettings();
			return page;
		}

		private static T F<T>(object o, string field) {
			return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		/// <summary>Clicks <paramref name="button"/>, which opens a modal dialog (that <paramref name="match"/>es), and runs <paramref name="step"/> on that dialog.</summary>
		private static void OnDialog(Button button, Action<Form> step, Func<Form, bool> match = null) {
			List<Exception> errors = new List<Exception>();
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && (match == null || match(f)));
				if (top == null)
					return;
				timer.Stop();
				try {
					step(top);
				} catch (Exception ex) {
					errors.Add(ex);
					top.Close();
					timer.Start(); // a dialog that opens after a failed one is closed too: the test fails, it does not hang
				}
			};
			timer.Start();
			try {
				button.PerformClick();
			} finally {
				timer.Stop();
			}
			Assert.Empty(errors);
		}

		private static string Temp(string name, string text) {
			string file = Path.Combine(Directory.CreateDirectory(TestHost.AppData).FullName, Guid.NewGuid().ToString("N") + name);
			File.WriteAllText(file, text, Encoding.UTF8);
			return file;
		}

		private static ITelegram Send(StandInHost.HostApplication host, string text) {
			ITelegram telegram = new PocsagTelegram(DateTime.Now.Ticks, "1234567", text, "a", 0, 1, null);
			host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new TelegramEventArgs(telegram));
			return telegram;
		}

		/// <summary>A profile made in the profile editor on the config page is kept, and a POCSAG text it matches gets
		/// the keywords extension (the location search runs too); a text it does not match gets nothing, nor does any text while
		/// the work is limited to chosen sources and none is chosen.</summary>
		[Fact]
		public void ProfileFromTheEditorIsKeptAndMatchesPocsagTelegrams() {
			using (var host = TestHost.Create(true)) {
				UserControl page = Page(host);
				OnDialog(F<Button>(page, "bNew"), f => {
					F<ComboBox>(f, "modeComboBox").SelectedIndex = 1;
					F<TextBox>(f, "patternTextBox").Text = "^FEUER";
					F<Button>(f, "okButton").PerformClick();
				});
				Assert.True(((BosMon.Gui.IPreferencesUserControl)page).SaveSettings());
				Assert.IsType<TelegramAlarmKeywords>(Send(host, "FEUER Hauptstrasse 12").Extensions[TelegramInformationPlugin.TelegramKeywordsIndex]);
				Assert.Null(Send(host, "Probealarm").Extensions[TelegramInformationPlugin.TelegramKeywordsIndex]);
				// limited to the chosen telegram sources, of which none is chosen: nothing is worked on
				F<CheckBox>(page, "cbShowControls").Checked = true;
				((BosMon.Gui.IPreferencesUserControl)page).SaveSettings();
				Assert.Null(Send(host, "FEUER Hauptstrasse 12").Extensions[TelegramInformationPlugin.TelegramKeywordsIndex]);
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				Assert.Equal("^FEUER", Controller.GetInstance().GetSettingsStore().GetSections().Single().GetPattern());
				Assert.Equal("^FEUER", F<ListView>(Page(host), "lvTelegrams").Items.Cast<ListViewItem>().Single().Text);
			}
		}

		[Fact(Skip = HiddenGroups)]
		public void PocsagTextWithAStreetOfTheAddressFileGetsItsLocationAndTheKeywordOfTheCsv() {
		}

		/// <summary>Local address file: chosen on the config page, its file set in the provider's dialog, imported; its
		/// streets are found by prefix of street and town, the house number split off, the coordinates the caller's.</summary>
		[Fact]
		public void AddressFileChosenOnTheConfigPageIsImportedAndSearched() {
			string file = Temp("streets.xml", "<Streets><Street Locality=\"Musterstadt\" SubLocality=\"Nord\" Name=\"Hauptstraße\" />"
				+ "<Street Locality=\"Musterstadt\" SubLocality=\"Süd\" Name=\"Bahnhofstraße\" /><Street Locality=\"Beispielheim\" SubLocality=\"\" Name=\"Hauptstraße\" /></Streets>");
			using (var host = TestHost.Create(true)) {
				UserControl page = Page(host);
				ComboBox providers = F<ComboBox>(page, "cbSearchProvider");
				providers.SelectedItem = providers.Items.Cast<object>().First(p => p.GetType().Name == "LocationSearchProvider");
				((BosMon.Gui.IPreferencesUserControl)page).SaveSettings();
				OnDialog(F<Button>(page, "bSelectProperties"), f => {
					F<TextBox>(f, "tbFilename").Text = file;
					F<Button>(f, "btnOk").PerformClick();
				});
				Application.DoEvents();
				Assert.Contains("Import 3 alarm descriptions done.", host.MainForm.ConsoleOutput.Text);

				var provider = Controller.GetInstance().GetLocationSearchProvider();
				GeoCoordinates here = GeoCoordinates.FromString("50.1", "8.6", false);
				Location found = provider.SearchAddressAsync(here, "DE", null, "Muster", null, "hauptstr 12a", null, null).Result;
				Assert.Equal(new[] { "Hauptstraße", "12a", "Musterstadt", "Nord", "DE" }, new[] { found.StreetName, found.HouseNumber, found.LocalityName, found.SubLocalityName, found.Country });
				Assert.Equal(here, found.Coordinates);
				Assert.Equal("Bahnhofstraße", provider.SearchAddressAsync(here, null, null, "Musterstadt", "süd", "Bahnhofstraße", null, null, null).Result.StreetName);
				Assert.Null(provider.SearchAddressAsync(here, null, null, "Musterstadt", "Nord", "Bahnhofstraße", null, null, null).Result);
				Assert.Null(provider.SearchAddressAsync(here, null, null, "musterstadt", null, "Hauptstraße", null, null, null).Result); // the town is matched with case
			}
		}

		/// <summary>Local address file: its streets are kept by town, then district, so that a town prefix finds the
		/// first town in that order, whatever the order of the file.</summary>
		[Fact]
		public void AddressFileIsSearchedInTheOrderOfTownThenDistrict() {
			string file = Temp("streets.xml", "<Streets><Street Locality=\"Musterdorf\" SubLocality=\"Zentrum\" Name=\"Hauptstraße\" />"
				+ "<Street Locality=\"Musterstadt\" SubLocality=\"Altstadt\" Name=\"Hauptstraße\" /></Streets>");
			var index = new TI::LocationGeocoder();
			index.ImportFromFile(file);
			Assert.Equal("Musterdorf", index.FindLocation(null, "Muster", null, "Hauptstraße", null).LocalityName);
		}

		/// <summary>Geocoder: its dialog puts its cache in a database; a cached address is answered from there without a
		/// request, an address not cached is asked of the service (counted; it fails here, see HiddenUrls).</summary>
		[Fact]
		public void GeocoderCacheInADatabaseAnswersWithoutAskingTheService() {
			using (var host = TestHost.Create(true)) {
				Assert.True(((BosMon.DBManagement.IBosMonSQLiteDbDriver)host.GetDBDriver("SQLite")).CreateDatabase("locations", "locations.db"));
				UserControl page = Page(host);
				ComboBox providers = F<ComboBox>(page, "cbSearchProvider");
				providers.SelectedItem = providers.Items.Cast<object>().First(p => p.GetType().Name == "GeocodingSearchProvider");
				((BosMon.Gui.IPreferencesUserControl)page).SaveSettings();
				OnDialog(F<Button>(page, "bSelectProperties"), f => {
					F<RadioButton>(f, "databaseModeRadioButton").Checked = true;
					ComboBox databases = F<ComboBox>(f, "databaseComboBox");
					databases.SelectedItem = databases.Items.Cast<BosMon.DBManagement.IBosMonDBConfiguration>().Single(d => d.Name == "locations");
					F<Button>(f, "okButton").PerformClick();
				});
				var geocoder = (TI::GeocodingSearchProvider)Controller.GetInstance().GetLocationSearchProvider();
				try {
					Assert.IsType<TI::LocationStorage>(geocoder.GetActiveStore());
					geocoder.GetActiveStore().SetLocation("musterstadt", new Location { LocalityName = "Musterstadt", Coordinates = GeoCoordinates.FromString("50.1", "8.6", false) });

					int requests = geocoder.GetRetryCount();
					Assert.Equal(GeoCoordinates.FromString("50.1", "8.6", false), geocoder.GetCoordinatesAsync(null, null, " Musterstadt ", null, null, null, null).Result);
					Assert.Equal(requests, geocoder.GetRetryCount());
					geocoder.SetMaxAttempts(1);
					Assert.Null(geocoder.SearchAddressAsync(GeoCoordinates.Empty, null, null, "Beispielheim", null, null, null, null).Result);
					Assert.Equal(requests + 1, geocoder.GetRetryCount());
				} finally {
					geocoder.SetProviderMode(TI::GeocodingSearchProvider.ProviderMode2.Cache);
					geocoder.ApplyProvider();
				}
			}
		}

		/// <summary>No database set up: the geocoder's and the address service's dialogs load whole (the cache size is
		/// shown), and OK keeps no database (-1).</summary>
		[Theory]
		[InlineData("GeocodingSearchProvider", "cacheSizeTextBox", "okButton")]
		[InlineData("AddressSearchProvider", "_scriptsTimeouts", "_ok")]
		public void ProviderDialogWithoutADatabaseLoadsAndKeepsNone(string provider, string cacheSizeBox, string ok) {
			using (var host = TestHost.Create(true)) {
				UserControl page = Page(host);
				ComboBox providers = F<ComboBox>(page, "cbSearchProvider");
				providers.SelectedItem = providers.Items.Cast<object>().First(p => p.GetType().Name == provider);
				((BosMon.Gui.IPreferencesUserControl)page).SaveSettings();
				object chosen = Controller.GetInstance().GetLocationSearchProvider();
				Func<string, object> call = name => chosen.GetType().GetMethod(name).Invoke(chosen, null);
				OnDialog(F<Button>(page, "bSelectProperties"), f => {
					Assert.Equal(call("GetCacheSize").ToString(), F<TextBox>(f, cacheSizeBox).Text);
					F<Button>(f, ok).PerformClick();
				});
				Assert.Equal(-1, call("GetDatabaseId"));
			}
		}

		/// <summary>A cache size that is cleared or not a number is refused on OK with a message: the dialog stays open and
		/// the cache size and the API key are kept.</summary>
		[Theory]
		[InlineData("GeocodingSearchProvider", "cacheSizeTextBox", "okButton", "cancelButton")]
		[InlineData("AddressSearchProvider", "_scriptsTimeouts", "_ok", "_cancel")]
		public void ProviderDialogRefusesACacheSizeThatIsNoNumber(string provider, string cacheSizeBox, string ok, string cancel) {
			using (var host = TestHost.Create(true)) {
				UserControl page = Page(host);
				ComboBox providers = F<ComboBox>(page, "cbSearchProvider");
				providers.SelectedItem = providers.Items.Cast<object>().First(p => p.GetType().Name == provider);
				((BosMon.Gui.IPreferencesUserControl)page).SaveSettings();
				object chosen = Controller.GetInstance().GetLocationSearchProvider();
				Func<string, object> call = name => chosen.GetType().GetMethod(name).Invoke(chosen, null);
				object size = call("GetCacheSize");
				foreach (string text in new[] { "", "zehn" }) {
					OnDialog(F<Button>(page, "bSelectProperties"), f => {
						F<TextBox>(f, cacheSizeBox).Text = text;
						if (provider == "GeocodingSearchProvider")
							F<TextBox>(f, "apiKeyTextBox").Text = "neu";
						OnDialog(F<Button>(f, ok), box => box.Close(), box => box.GetType().Name.Contains("MessageBox"));
						Assert.True(f.Visible);
						F<Button>(f, cancel).PerformClick();
					});
					Assert.Equal(size, call("GetCacheSize"));
					if (provider == "GeocodingSearchProvider")
						Assert.NotEqual("neu", call("GetApiKey"));
				}
			}
		}

		/// <summary>With no store (the provider's mode keeps none), the dialog's reset button zeroes the count of failed
		/// requests and shows it in that count's label.</summary>
		[Fact]
		public void ResetButtonWithoutAStoreZeroesTheShownFailureCount() {
			using (var host = TestHost.Create(true)) {
				UserControl page = Page(host);
				ComboBox providers = F<ComboBox>(page, "cbSearchProvider");
				providers.SelectedItem = providers.Items.Cast<object>().First(p => p.GetType().Name == "GeocodingSearchProvider");
				((BosMon.Gui.IPreferencesUserControl)page).SaveSettings();
				var geocoder = (TI::GeocodingSearchProvider)Controller.GetInstance().GetLocationSearchProvider();
				try {
					geocoder.SetProviderMode(TI::GeocodingSearchProvider.ProviderMode2.None);
					geocoder.ApplyProvider();
					geocoder.SetRetryCount(5);
					OnDialog(F<Button>(page, "bSelectProperties"), f => {
						F<Button>(f, "resetButton").PerformClick();
						Assert.Equal("0", F<Label>(f, "retryCountValueLabel").Text);
						F<Button>(f, "cancelButton").PerformClick();
					});
					Assert.Equal(0, geocoder.GetRetryCount());
				} finally {
					geocoder.SetProviderMode(TI::GeocodingSearchProvider.ProviderMode2.Cache);
					geocoder.ApplyProvider();
				}

				providers.SelectedItem = providers.Items.Cast<object>().First(p => p.GetType().Name == "AddressSearchProvider");
				((BosMon.Gui.IPreferencesUserControl)page).SaveSettings();
				var service = (TI::AddressSearchProvider)Controller.GetInstance().GetLocationSearchProvider();
				var kind = service.GetSourceKind();
				try {
					service.SetSourceKind(0);
					service.ResetProvider();
					service.SetFailureCount(5);
					OnDialog(F<Button>(page, "bSelectProperties"), f => {
						F<Button>(f, "_clearCommand").PerformClick();
						Assert.Equal("0", F<Label>(f, "_databaseId").Text);
						F<Button>(f, "_cancel").PerformClick();
					});
					Assert.Equal(0, service.GetFailureCount());
				} finally {
					service.SetSourceKind(kind);
					service.ResetProvider();
				}
			}
		}

		[Fact(Skip = HiddenUrls)]
		public void GeocoderServiceIsAskedOnceAndThenTheCacheAnswers() {
		}

		/// <summary>The keyword file set on the config page is loaded; a short keyword finds its long form and back,
		/// ignoring case; an unknown one finds nothing; with both forms given they are taken as they are.</summary>
		[Fact]
		public void KeywordsOfTheCsvFileSetOnTheConfigPageAreFound() {
			string csv = Temp("keywords.csv", "F3,Brand 3\nTH1,Technische Hilfe\n");
			using (var host = TestHost.Create(true)) {
				UserControl page = Page(host);
				F<TextBox>(page, "tbFilePath").Text = csv;
				((BosMon.Gui.IPreferencesUserControl)page).SaveSettings();
				var keywords = TI::ItemRegistry.FindById(TI::KeywordSearchPlugin.ComputeUid());
				Assert.Equal(2, ((TI::KeywordSearchPlugin)keywords).GetKeywordCount());
				Assert.Equal("Brand 3", keywords.FindKeywords("f3", null).KeyLong);
				Assert.Equal("TH1", keywords.FindKeywords(" ", "technische hilfe").KeyShort);
				Assert.Null(keywords.FindKeywords("F9", null));
				IAlarmKeywords both = keywords.FindKeywords("X", "Y");
				Assert.Equal(new[] { "X", "Y" }, new[] { both.KeyShort, both.KeyLong });
			}
		}
	}
}
