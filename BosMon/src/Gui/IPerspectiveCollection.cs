using System.Collections.Generic;

namespace BosMon.Gui {
	/// <summary>
	/// Handler signature for the PerspectiveChanged event.
	/// </summary>
	public delegate void PerspectiveEventHandler(object sender, PerspectiveEventArgs e);

	/// <summary>
	/// Describes a collection of perspectives.
	/// </summary>
	public interface IPerspectiveCollection : IList<IPerspective> {
		/// <summary>
		/// Creates a new perspective.
		/// </summary>
		/// <returns>the perspective</returns>
		IPerspective Create();
		/// <summary>
		/// Calls BosMon.Host to apply the perspective.
		/// </summary>
		void Activate(IPerspective perspective);
		/// <summary>
		/// Gets the perspective matching the specified identifier.
		/// </summary>
		/// <param name="id">Identifier of the perspective.</param>
		/// <returns>perspective or <c>null</c></returns>
		IPerspective Get(int id);
		/// <summary>
		/// Gets the perspective matching the specified identifier.
		/// </summary>
		/// <param name="id">Identifier of the perspective.</param>
		/// <param name="perspective">Output parameter</param>
		/// <returns>a value indicating a succefull operation</returns>
		bool TryGet(int id, out IPerspective perspective);
		/// <summary>
		/// Raised by the collector in case an IPerspective instance has been modified.
		/// </summary>
		event PerspectiveEventHandler PerspectiveChanged;
	}
}
