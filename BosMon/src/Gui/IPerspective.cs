using BosMon.Prefs;

namespace BosMon.Gui {
	/// <summary>
	/// <para>Describes a perspective.</para>
	/// <para>A perspective stores references window positions.</para>
	/// </summary>
	public interface IPerspective {
		/// <summary>
		/// Gets the unique identifier of the perspective.
		/// </summary>
		int Id { get; }
		/// <summary>
		/// Gets or sets the title of the perspective.
		/// </summary>
		string Title { get; set; }
		/// <summary>
		/// <para>Gets a value indicating whether <see cref="Forms"/> are fixed</para>
		/// <para>If set to <c>true</c> no further perspectives may be added or removed to <see cref="Forms"/>.</para>
		/// </summary>
		/// <remarks>Use this to force BosMon.Host to restore a very specific set of perspectives.</remarks>
		bool FormsFixed { get; set; }
		/// <summary>
		/// Returns the perspective of each window currently open.
		/// </summary>
		/// <remarks>Perspectives are typically created/updated by <see cref="BosMon.Plugins.IBosMonHost.RegisterForm"/> or <see cref="BosMon.Plugins.IBosMonHost.UnRegisterForm"/> calls.</remarks>
		BosMonFormConfiguration[] Forms { get; set; }
	}
}
