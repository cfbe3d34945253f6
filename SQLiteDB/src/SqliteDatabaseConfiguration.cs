using System.Windows.Forms;
using BosMon.Collections;
using BosMon.DBManagement;
using BosMon.Prefs;

/// <summary>
/// An SQLite database: a name and a file under the app-data folder, kept in a section of the driver's storage.
/// </summary>
internal sealed class SqliteDatabaseConfiguration : IBosMonDBConfiguration {
	private readonly SqliteDatabaseDriver driver;

	public SqliteDatabaseConfiguration(SqliteDatabaseDriver driver, IBosMonConfigurationStorage storage) {
		this.driver = driver;
		Storage = storage;
		if (storage != null) {
			Id = storage.ReadInteger("ID");
			Name = storage.ReadString("Name", string.Empty);
			FileName = storage.ReadString("FileName", string.Empty);
		}
	}

	public IBosMonConfigurationStorage Storage { get; }
	public int Id { get; private set; }
	public string Name { get; private set; } = string.Empty;
	public string FileName { get; private set; } = string.Empty;
	public string Description => "SQLite: " + FileName;
	public IBosMonDBDriver Driver => driver;

	public event ItemModifiedEventHandler<IBosMonDBConfiguration> ItemModifiedEvent;

	public IBosMonDbConnection GetConnection() => driver.GetConnection(this);

	public void Set(int id, string name, string fileName) {
		Id = id;
		Name = name;
		FileName = fileName;
		if (Storage != null) {
			Storage.Write("ID", id);
			Storage.Write("Name", name);
			Storage.Write("FileName", fileName);
		}
	}

	/// <summary>Asks for name and file name; true when they were changed.</summary>
	public bool Edit() {
		using (Form dlg = new Form { Text = "SQLite", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new System.Drawing.Size(320, 110), StartPosition = FormStartPosition.CenterParent }) {
			TextBox name = new TextBox { Name = "Name", Text = Name, Left = 10, Top = 10, Width = 300 };
			TextBox file = new TextBox { Name = "FileName", Text = FileName, Left = 10, Top = 40, Width = 300 };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 150, Top = 75 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 235, Top = 75 };
			dlg.Controls.AddRange(new Control[] { name, file, ok, cancel });
			dlg.AcceptButton = ok;
			dlg.CancelButton = cancel;
			if (dlg.ShowDialog() != DialogResult.OK || name.Text.Length == 0 || file.Text.Length == 0) return false;
			Set(Id, name.Text, file.Text);
		}
		ItemModifiedEvent?.Invoke(this, new ItemModifiedEventArgs<IBosMonDBConfiguration>(this));
		return true;
	}

	public override string ToString() => "SQLite " + Name + ": " + FileName;
}
