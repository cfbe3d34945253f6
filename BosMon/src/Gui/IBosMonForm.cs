namespace BosMon.Gui {

	/// <summary>
	/// Interface for forms which are opend from the service application.
	/// </summary>
	public interface IBosMonForm {

		/// <summary>
		/// Gets the Id of the form. <br/>
		/// The Id can be used to get the corresponing IBosMonGuiManager via HandlerManager.GetGuiManager with this result.
		/// </summary>
		int Id {
			// Per the summary, this value is the key for looking up the form's GUI manager, so it
			// should stay stable while the form is open.
			get;
		}

		/// <summary>
		/// Title of the window.
		/// </summary>
		string WindowTitle { get; }

		/// <summary>
		/// Indicates whether the form should have a fixed set of GUI elements or not.
		/// </summary>
		bool FixedForm { get; set; }
	}
}
