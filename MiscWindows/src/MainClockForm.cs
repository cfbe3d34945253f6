using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Gui;

/// <summary>
/// Clock window.
/// </summary>
internal sealed partial class MainClockForm : BosMon.Gui.BosMonMdiForm
{
	/// <summary>
	/// Private member to save parent controller object
	/// </summary>
	private WindowPluginController _miscWindows= null;
	/// <summary>
	/// Private member to save config object
	/// </summary>
	private MdiFormSettings _clockConfig= null;
	
	//
	// Constructor
	//
	/// <summary>
	/// Constructor for clock window.
	/// </summary>
	/// <param name="controller">Parent object.</param>
	/// <param name="settings">Configuration object.</param>
	public MainClockForm(WindowPluginController controller, MdiFormSettings settings) : base("MiscClock", settings)
	{
		//
		// The InitializeComponent() call is required for Windows Forms designer support.
		//
		InitializeComponent();
		// Painted modes size the text to the client area, so the whole form has to repaint on
		// every resize and not just the newly exposed strip.
		base.SetStyle(ControlStyles.ResizeRedraw, true);

		_clockConfig = settings;
		_miscWindows = controller;
		
		//
		// Check the mode here.
		//
		if (_clockConfig.GetDisplayMode() == MdiFormSettings.DisplayMode.Digital)
		{
			//
			// Position the labels for the digital clock
			//
			PositionDigitalLabels();
		}
	}
	
	#region " Digital Clock Functions "
	
	//
	// Subroutine to position the digital clock labels
	//
	/// <summary>
	/// Resets the positioning of the digital labels
	/// </summary>
	private void PositionDigitalLabels()
	{
		//
		// Start out by getting their joint height
		//
		int TotalHeight= 0;
		// Hidden labels take up no space, so a single visible line is centred by itself.
		if (lblClockTop.Visible)
		{
			TotalHeight += lblClockTop.Height;
		}
		if (lblClockBottom.Visible)
		{
			TotalHeight += lblClockBottom.Height;
		}
		
		//
		// Now, set the top location to the center of the window, adjusted 
		// for the height, and then step down through setting the locations
		//
		int TopPos= (this.ClientSize.Height / 2) - (TotalHeight / 2);
		
		//
		// Then set the top and step down, if needed
		//
		if (lblClockTop.Visible)
		{
			// The label is AutoSize, so its width follows its current text. It has to be centred
			// again whenever the text changes.
			lblClockTop.Location= new Point((ClientSize.Width / 2) - (lblClockTop.Width / 2), TopPos);
			TopPos += lblClockTop.Height;
		}
		
		//
		// Now the bottom label
		//
		if (lblClockBottom.Visible)
		{
			lblClockBottom.Location= new Point((ClientSize.Width / 2) - (lblClockBottom.Width / 2), TopPos);
			TopPos += lblClockBottom.Height;
		}
	}
	
	//
	// Subroutine to change the modes and relayout the form
	//
	/// <summary>
	/// Changes the modes of the clock
	/// </summary>
	private void ChangeModes()
	{
		//
		// First check off the mode
		//
		switch(_clockConfig.GetDisplayMode())
		{
			//
			// For digital mode, setup the labels
			//
			case MdiFormSettings.DisplayMode.Digital:
				//
				// Update the mode and set the labels
				//
				SetupDigitalLabels();
				// The painted modes below hide both labels, so nothing drawn by OnPaint is
				// covered.
				break;
				
			//
			// For the simple mode, set both labels to invisible for now
			//
			case MdiFormSettings.DisplayMode.Clock:
				//
				// Set them invisible
				//
				lblClockBottom.Visible= false;
				lblClockTop.Visible= false;
				break;
			
			//
			// The clock with date is painted as well, so hide the labels.
			//
			case MdiFormSettings.DisplayMode.DigitalWithClock:
				lblClockBottom.Visible= false;
				lblClockTop.Visible= false;
				break;
		}
		
		//
		// Apply the colour and the title
		//
		this.BackColor= _clockConfig.GetFrameColor();
		// Colour and title are applied in every mode, also after the dialog.
		this.Text= _clockConfig.WindowTitle;
		
		//
		// And invalidate the form
		//
		this.Invalidate();
	}
	
	//
	// Subroutine to set up the digital labels
	//
	/// <summary>
	/// Sets up the labels for digital clock mode.
	/// </summary>
	private void SetupDigitalLabels()
	{
		//
		// Set the visibility of the labels and make sure they're invalidated.
		//
		lblClockTop.Visible= (!string.IsNullOrEmpty(_clockConfig.GetTitleText()));
		lblClockTop.Font= _clockConfig.GetMainFont();
		lblClockTop.ForeColor= _clockConfig.GetBorderColor();
		// Tag keeps the unexpanded template and Text holds the expanded result. This way the
		// placeholders survive every tick.
		lblClockTop.Tag= _clockConfig.GetTitleText();
		lblClockBottom.Visible= (!string.IsNullOrEmpty(_clockConfig.GetFooterText()));
		lblClockBottom.Font= _clockConfig.GetAltFont();
		lblClockBottom.ForeColor= _clockConfig.GetBorderColor();
		lblClockBottom.Tag= _clockConfig.GetFooterText();
		
		//
		// And position them
		//
		PositionDigitalLabels();
	}
	#endregion
	
	#region " Page processing "
	
	//
	// Subroutine to select and open the config dialog
	//
	/// <summary>
	/// Selects and opens the config dialog.
	/// </summary>
	public void ShowSettings()
	{
		//
		// Setup the settings dialog
		//
		WindowPreferencesDialog cfg_dlg= new WindowPreferencesDialog(_clockConfig);

		//
		// And open it
		//
		if (cfg_dlg.ShowDialog() == DialogResult.OK)
		{
			// Mode, fonts and colours are only reapplied when the dialog is confirmed.
			ChangeModes();
		}
		// The MDI mode is updated whether or not the dialog was confirmed.
		UpdateMdiMode();
	}
	#endregion
	
	//
	// Subroutine to handle OnPaint
	//
	/// <summary>
	/// Handles drawing the clock window on paint.
	/// </summary>
	/// <param name="e">Event args for the paint event.</param>
	protected override void OnPaint(PaintEventArgs e)
	{
		//
		// Check the mode
		//
		if (_clockConfig.GetDisplayMode() == MdiFormSettings.DisplayMode.Clock)
		{
			//
			// Get the current time for this
			//
			DateTime Time= DateTime.Now;
			
			//
			// Get the message and look for some extra stuff
			//
			string Message= Time.ToString("HH:mm:ss");
			// The starting font is only a measuring base. The sized font comes back as a separate
			// object, so this one is disposed in the finally block.
			Font OurStandardFont= new Font(Control.DefaultFont.FontFamily, 15);
			try
			{
				//
				// Create our brush
				//
				using (Brush Brush= new SolidBrush(_clockConfig.GetBorderColor()))
				{
					//
					// Setup the font.
					// 
					using (Font OurFont= FitFontToBounds(e.Graphics, 5f, 500f, this.ClientRectangle.Size, 
					                                     Message, OurStandardFont, out SizeF MeasuredString))
					{
						//
						// Now draw the string
						//
						PointF NewPoint= new PointF((this.ClientRectangle.Width - MeasuredString.Width) / 2, 
						                            (this.ClientRectangle.Height - MeasuredString.Height) / 2);
						e.Graphics.DrawString(Message, OurFont, Brush, NewPoint);
					}
				}
			}
			finally
			{
				OurStandardFont.Dispose();
			}
		}
		
		//
		// Check for the clock with date
		//
		if (_clockConfig.GetDisplayMode() == MdiFormSettings.DisplayMode.DigitalWithClock)
		{
			//
			// Get the current time for this
			//
			DateTime Time= DateTime.Now;
			
			//
			// Get the message and look for some extra stuff
			//
			string Message1= Time.ToString("HH:mm:ss");
			// Date plus abbreviated weekday. Both depend on the current culture.
			string Message2= Time.ToString("yyyy/MM/dd") + " - " + Time.ToString("ddd");
			Font OurStandardFont= new Font(Control.DefaultFont.FontFamily, 15);
			try
			{
				//
				// Create our brush
				//
				using (Brush Brush= new SolidBrush(_clockConfig.GetBorderColor()))
				{
					//
					// Setup the font.
					// 
					using (Font OurFont1= FitFontToBounds(e.Graphics, 5f, 500f, 
					                                      new Size(this.ClientSize.Width, (this.ClientSize.Height * 6) / 10), 
					                                      Message1, OurStandardFont, out SizeF MeasuredString1))
					{
						using (Font OurFont2= FitFontToBounds(e.Graphics, 5f, 500f,
						                                      new Size(this.ClientSize.Width, (this.ClientSize.Height * 4) / 10),
						                                      Message2, OurStandardFont, out SizeF MeasuredString2))
						{
							//
							// Now draw the string
							//
							PointF NewPoint= new PointF((this.ClientRectangle.Width - MeasuredString1.Width) / 2, 
							                            (this.ClientRectangle.Height - MeasuredString1.Height - MeasuredString2.Height) / 2);
							e.Graphics.DrawString(Message1, OurFont1, Brush, NewPoint);
							
							// This works out to the first line's top plus its height, so the date
							// sits directly under the time. In the example above that is 151.
							NewPoint= new PointF((this.ClientRectangle.Width - MeasuredString2.Width) / 2, 
							                         (this.ClientRectangle.Height + MeasuredString1.Height + MeasuredString2.Height) / 2 - MeasuredString2.Height);
							e.Graphics.DrawString(Message2, OurFont2, Brush, NewPoint);
						}
					}
				}
			}
			finally
			{
				OurStandardFont.Dispose();
			}
		}
		
		//
		// And drop down
		//
		base.OnPaint(e);
	}

	/// <summary>
	/// Updates the text of the digital clock labels
	/// </summary>
	private void UpdateDigitalLabels()
	{
		//
		// Process the labels based off the mode
		//
		if (_clockConfig.GetDisplayMode() == MdiFormSettings.DisplayMode.Digital)
		{
			//
			// Get the current time and process it.
			//
			TimestampTokens CurrentTime= new TimestampTokens(DateTime.Now);
			
			//
			// Process each label. First, the top one
			//
			if (lblClockTop.Tag != null)
			{
				//
				// Substitute the variables
				//
				string TagText= (string)lblClockTop.Tag;
				// The label is filled from the template in Tag each time, never from the previous
				// Text.
				lblClockTop.Text= CurrentTime.ReplaceTokens(TagText);
			}
			
			//
			// And the bottom one.
			//
			if (lblClockBottom.Tag != null)
			{
				string TagText= (string)lblClockBottom.Tag;
				lblClockBottom.Text= CurrentTime.ReplaceTokens(TagText);
			}
		}
	}

	/// <summary>
	/// Calculates a font of the given font's family and style whose size fits the text into the bounds.
	/// </summary>
	/// <param name="graphics">Graphics object used for measuring.</param>
	/// <param name="minSize">Smallest allowed font size.</param>
	/// <param name="maxSize">Largest allowed font size.</param>
	/// <param name="bounds">Area the text has to fit into.</param>
	/// <param name="text">Text to measure.</param>
	/// <param name="font">Font to start out with.</param>
	/// <param name="measuredSize">Measured size of the text in the returned font.</param>
	/// <returns>The adjusted font.</returns>
	public static Font FitFontToBounds(Graphics graphics, float minSize, float maxSize, Size bounds, string text, Font font, out SizeF measuredSize)
	{
		// When min and max are equal the font is forced to that single size, and it is returned
		// below without any scaling.
		if (maxSize == minSize)
		{
			font= new Font(font.FontFamily, minSize, font.Style);
		}
		// The first measurement uses the starting font. The ratios below scale from this size.
		measuredSize= graphics.MeasureString(text, font);
		// A range with no room to scale returns straight away, with the size from the measurement
		// above.
		if (maxSize <= minSize)
		{
			return font;
		}
		
		//
		// Scale by the smaller of both ratios and keep it in range
		//
		float HeightRatio= bounds.Height / measuredSize.Height;
		float WidthRatio= bounds.Width / measuredSize.Width;
		float Ratio= HeightRatio < WidthRatio ? HeightRatio : WidthRatio;
		float NewSize= font.Size * Ratio;
		if (NewSize < minSize)
		{
			NewSize= minSize;
		}
		else if (NewSize > maxSize)
		{
			NewSize= maxSize;
		}
		// The result is always a new Font object, which the caller owns and must dispose.
		font= new Font(font.FontFamily, NewSize, font.Style);
		// Measured again because text size does not scale exactly with the point size, and callers
		// centre the text on this value.
		measuredSize= graphics.MeasureString(text, font);
		return font;
	}

	/// <summary>
	/// Timer tick that updates the digital clock
	/// </summary>
	private void Timer1_Tick (object sender, EventArgs e)
	{
		// In digital mode the labels redraw themselves. Only their text and centring are
		// refreshed, and the form is not invalidated.
		if (_clockConfig.GetDisplayMode() == MdiFormSettings.DisplayMode.Digital)
		{
			// The text is updated first, so that the auto-sized widths are current when the labels
			// are re-centred.
			UpdateDigitalLabels();
			PositionDigitalLabels();
			return;
		}
		// The painted modes read DateTime.Now during OnPaint, so invalidating the form is enough
		// to advance them. With the 500 ms interval the shown seconds lag by at most about half a
		// second.
		Invalidate();
	}
	
	#region " Menu handlers "
	
	/// <summary>
	/// Triggers configuration screen.
	/// </summary>
	/// <param name="sender">Object triggering event.</param>
	/// <param name="e">Event arguments.</param>
	private void MenuConfigure_Click(object sender, EventArgs e)
	{
		this.ShowSettings(); 
	}
	
	/// <summary>
	/// Closes the form
	/// </summary>
	/// <param name="sender">Sender object</param>
	/// <param name="e">Event arguments</param>
	private void MenuClose_Click(object sender, EventArgs e)
	{
		Close();
	}
	#endregion
	
	/// <summary>
	/// Handles resizing
	/// </summary>
	/// <param name="sender">Sender object</param>
	/// <param name="e">Event arguments</param>
	private void MainClockForm_ResizeEnd(object sender, EventArgs e)
	{
		if (_clockConfig.GetDisplayMode() == MdiFormSettings.DisplayMode.Digital)
		{
			// The labels are re-centred only at the end of a drag. The painted modes use
			// ResizeRedraw instead.
			PositionDigitalLabels();
		}
	}
	
	/// <summary>
	/// Handles the form deletion
	/// </summary>
	/// <param name="sender">Sender object</param>
	/// <param name="e">Event arguments</param>
	private void MainClockForm_FormDeleting(object sender, EventArgs e)
	{
		//
		// Remove this window's settings from the configuration storage
		//
		_miscWindows.GetConfigStorage().RemoveSchedule(_clockConfig);
	}
	
	/// <summary>
	/// Handles form loading.
	/// </summary>
	/// <param name="sender">Object triggering event.</param>
	/// <param name="e">Event arguments.</param>
	private void MainClockForm_Load(object sender, EventArgs e)
	{
		//
		// Apply the configuration
		//
		ChangeModes();
		
		//
		// Check the mode and process
		//
		if (_clockConfig.GetDisplayMode() == MdiFormSettings.DisplayMode.Digital)
		{
			//
			// Process the clock tick
			//
			UpdateDigitalLabels();
			
			//
			// And position the labels
			//
			PositionDigitalLabels();
		}
	}

	/// <summary>
	/// Toggles the fixed state of the form. 
	/// </summary>
	/// <param name="sender">Sender object</param>
	/// <param name="e">Event arguments</param>
	private void MainClockForm_DoubleClick(object sender, EventArgs e)
	{
		// Double-click switches between pinned and movable.
		FixedForm= !FixedForm;
	}

	/// <summary>
	/// Holds the formatted parts of a point in time for the placeholder substitution.
	/// </summary>
	private sealed class TimestampTokens
	{
		private string hh;
		private string mm;
		private string ss;
		private string wkd;
		private string wkdabb;
		private string wkdn;
		private string mon;
		private string day;
		private string yr;
		private string fyr;
		private string du;

		/// <summary>
		/// Prepares the formatted parts of the given time.
		/// </summary>
		/// <param name="NewDateTime">New date and time value.</param>
		public TimestampTokens(DateTime NewDateTime)
		{
			//
			// Prepare the format strings first
			//
			hh= NewDateTime.ToString("HH");
			mm= NewDateTime.ToString("mm");
			ss= NewDateTime.ToString("ss");
			wkd= NewDateTime.ToString("dddd");
			wkdabb= NewDateTime.ToString("ddd");
			// DayOfWeek numbering starts with Sunday as 0 and ends with Saturday as 6.
			wkdn= ((int)NewDateTime.DayOfWeek).ToString();
			mon= NewDateTime.ToString("MM");
			day= NewDateTime.ToString("dd");
			yr= NewDateTime.ToString("yy");
			fyr= NewDateTime.ToString("yyyy");
			// The weekday and month names come from the current culture.
			du= NewDateTime.ToString("dddd, MMMM d, yyyy");
		}

		/// <summary>
		/// Replaces past-variables like %h, %m, %s, %z, etc etc with the prepared time.
		/// </summary>
		/// <param name="StringToModify">String to modify.</param>
		/// <returns>Modified string.</returns>
		public string ReplaceTokens(string StringToModify)
		{
			//
			// Now a lot of lines. First, time
			//
			StringToModify= StringToModify.Replace("%h", hh);
			// string.Replace is ordinal and case-sensitive, so %m (minutes) and %M (month) stay
			// separate. The same holds for %l and %L.
			StringToModify= StringToModify.Replace("%m", mm);
			StringToModify= StringToModify.Replace("%s", ss);
			
			//
			// And now dates
			//
			StringToModify= StringToModify.Replace("%z", wkd);
			StringToModify= StringToModify.Replace("%x", wkdabb);
			StringToModify= StringToModify.Replace("%A", wkdn);
			StringToModify= StringToModify.Replace("%M", mon);
			StringToModify= StringToModify.Replace("%D", day);
			StringToModify= StringToModify.Replace("%Y", yr);
			StringToModify= StringToModify.Replace("%l", fyr);
			StringToModify= StringToModify.Replace("%L", du);
			
			//
			// And we're done
			//
			return StringToModify;
		}
	}
}
