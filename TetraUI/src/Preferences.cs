using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon;
using BosMon.Utils;
using BosMon.Prefs;
using BosMon.Gui;
using System.Linq;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;

/// <summary>
/// Main form configuration.
/// </summary>
internal sealed class DisplayConfiguration:BosMonMdiFormConfiguration
{
	private Int32[] rdacRangeIndex;
	private Font font=Control.DefaultFont;

	/// <summary>
	/// Default constructor.
	/// </summary>
	public DisplayConfiguration()
	{
	}

	/// <summary>
	/// Constructor accepting configuration storage.
	/// </summary>
	/// <param name="storage">The storage system.</param>
	public DisplayConfiguration(IBosMonConfigurationStorage storage):base(storage)
	{
	}

	/// <summary>
	/// Gets the RDAC source index.
	/// </summary>
	/// <returns>The selected indices, possibly <c>null</c>.</returns>
	public Int32[] GetChannelIds()
	{
		return this.rdacRangeIndex;
	}

	/// <summary>
	/// Sets the RDAC source index.
	/// </summary>
	/// <param name="value">The selected indices.</param>
	public void SetChannelIds(Int32[] value)
	{
		this.rdacRangeIndex=value;
		// An array of several ids is stored as a comma-separated string; ReadConfiguration later
		// keeps only the first of them.
		this.WriteIfNotNull("RdacRangeIndex",ArrayEx.Concat<Int32>(",",value,true));
	}

	/// <summary>
	/// Gets the active font.
	/// </summary>
	/// <returns>The active font.</returns>
	public Font GetFont()
	{
		return this.font;
	}

	/// <summary>
	/// Sets the active font.
	/// </summary>
	/// <param name="value">The new font.</param>
	public void SetFont(Font value)
	{
		this.font=value;
		// Values equal to the default font are written as empty strings, so the stored setting
		// keeps following the default instead of pinning it.
		String fontFamily=(Object.ReferenceEquals(this.font.FontFamily,Control.DefaultFont.FontFamily)) ? "" : this.font.FontFamily.Name;
		this.WriteIfNotNull("ActiveFontFamily",fontFamily);
		// Size is compared with Size but written from SizeInPoints; the two agree only while the
		// font unit is points.
		String fontSize=(this.font.Size==Control.DefaultFont.Size) ? "" : BosMonConfigurationTools.FontSizeToString(this.font.SizeInPoints);
		this.WriteIfNotNull("ActiveFontSize",fontSize);
		String fontStyle=(this.font.Style==Control.DefaultFont.Style) ? "" : this.font.Style.ToString();
		this.WriteIfNotNull("ActiveFontStyle",fontStyle);
	}

	/// <summary>
	/// Reads assisting data from configuration storage.
	/// </summary>
	public override void ReadConfiguration()
	{
		base.ReadConfiguration();

		String fontFamily=this.Storage.ReadString("ActiveFontFamily");
		String fontSize=this.Storage.ReadString("ActiveFontSize");
		String fontStyle=this.Storage.ReadString("ActiveFontStyle");
		// Empty stored values fall back to the matching part of Control.DefaultFont.
		this.font=BosMonConfigurationTools.GetFont(Control.DefaultFont,fontFamily,fontStyle,fontSize);

		// Read RDAC range index.
		this.rdacRangeIndex=BosMon.Utils.ArrayEx.ExplodeInt(',',base.ReadString("RdacRangeIndex",String.Empty));
		// At most one channel is kept, e.g. "3,5" is read as {3}; null or a single entry passes
		// unchanged.
		if(rdacRangeIndex!=null && rdacRangeIndex.Length>1)
		{
			// Only allow a single selection.
			this.rdacRangeIndex=new Int32[] {this.rdacRangeIndex[0]};
		}
	}

	/// <summary>
	/// Writes Configuration to storage.
	/// </summary>
	public override void WriteConfiguration()
	{
		base.WriteConfiguration();

		this.Write("RdacRangeIndex",ArrayEx.Concat<Int32>(",",this.rdacRangeIndex,true));

		String fontFamily=(Object.ReferenceEquals(this.font.FontFamily,Control.DefaultFont.FontFamily)) ? "" : this.font.FontFamily.Name;
		this.Write("ActiveFontFamily",fontFamily);
		String fontSize=(this.font.Size==Control.DefaultFont.Size) ? "" : BosMonConfigurationTools.FontSizeToString(this.font.SizeInPoints);
		this.Write("ActiveFontSize",fontSize);
		this.Write("ActiveFontStyle",(this.font.Style==Control.DefaultFont.Style) ? "" : this.font.Style.ToString());
	}

	/// <summary>
	/// Gets variables to save to files and databases.
	/// </summary>
	public override TKeyVal<String>[] StringVariables
	{
		get
		{
			// Defaults are empty strings, matching what SetFont and WriteConfiguration write for
			// default values.
			return base.Merge(base.StringVariables,
				new TKeyVal<String>("RdacRangeIndex",String.Empty),
				new TKeyVal<String>("ActiveFontFamily",""),
				new TKeyVal<String>("ActiveFontStyle",""),
				new TKeyVal<String>("ActiveFontSize",""));
		}
	}
}

/// <summary>
/// Holder for configuration items.
/// </summary>
internal sealed partial class ScanOptions
{
	private String title;
	private String subtitle;
	private Boolean enabled;
	private Int32 priority;

	/// <summary>
	/// The level.
	/// </summary>
	public Int32 Level;

	private ScanMode mode;

	/// <summary>
	/// Creates a new <see cref="ScanOptions"/>.
	/// </summary>
	public ScanOptions()
	{
	}

	/// <summary>
	/// Gets the title.
	/// </summary>
	public String GetTitle()
	{
		return this.title;
	}

	/// <summary>
	/// Sets the title.
	/// </summary>
	public void SetTitle(String value)
	{
		this.title=value;
	}

	/// <summary>
	/// Gets the subtitle.
	/// </summary>
	public String GetSubtitle()
	{
		return this.subtitle;
	}

	/// <summary>
	/// Sets the subtitle.
	/// </summary>
	public void SetSubtitle(String value)
	{
		this.subtitle=value;
	}

	/// <summary>
	/// Gets whether enabled.
	/// </summary>
	public Boolean IsEnabled()
	{
		return this.enabled;
	}

	/// <summary>
	/// Sets whether enabled.
	/// </summary>
	public void SetEnabled(Boolean value)
	{
		this.enabled=value;
	}

	/// <summary>
	/// Gets the priority.
	/// </summary>
	public Int32 GetPriority()
	{
		return this.priority;
	}

	/// <summary>
	/// Sets the priority.
	/// </summary>
	public void SetPriority(Int32 value)
	{
		this.priority=value;
	}

	/// <summary>
	/// Gets the mode.
	/// </summary>
	public ScanMode GetMode()
	{
		return this.mode;
	}

	/// <summary>
	/// Sets the mode.
	/// </summary>
	public void SetMode(ScanMode value)
	{
		this.mode=value;
	}
}

/// <summary>
/// A <see cref="BosMonPreferencesDialog2"/> for TetraUI plugin.
/// </summary>
internal sealed class SourcePreferencesDialog:BosMonPreferencesDialog2
{
	private MdiFormSettings mainFormConfiguration;
	private Boolean textBoxIsDirty;
	private System.ComponentModel.IContainer components;
	private Panel panelTetra;
	private TextBox title;
	private Label label1;
	private ComboBox cbSource;
	private Label label2;

	/// <summary>
	/// Creates a new <see cref="SourcePreferencesDialog"/>.
	/// </summary>
	/// <param name="mainFormConfiguration">The main form configuration.</param>
	public SourcePreferencesDialog(MdiFormSettings mainFormConfiguration)
	{
		// Fails at construction instead of on the first access in Load or OK.
		this.mainFormConfiguration=mainFormConfiguration ?? throw new BosMonArgumentNullException("mainFormConfiguration");
		this.InitializeComponent();

		HelpLink timeSrcLink=HelpLink.CreateFromIdentifier("TetraUI","ChangeRdacSource","TetraUI.ChangeRdacSourceTitleHelpLink");
		this.SetItems(new PreferencesItem[] {new PreferencesItem("TetraUI.Tab.TetraUi",ImageResources.GetStopBitmap(),this.panelTetra,timeSrcLink)});
	}

	private IEnumerable<ComboBoxItem> CollectRdacSources()
	{
		// Throws or yields nothing depending on the host's processor lookup; each item keeps its
		// ITetraSource in Tag for StoreRdacSources.
		return BosMon.Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraUI").Sources.Select(x=>new ComboBoxItem {
			Text=x.SourceDescription,
			Tag=x
		});
	}

	private void FillRdacSources()
	{
		this.title.Text=this.mainFormConfiguration.WindowTitle;
		using(ComboBoxBeginEndUpdateHelper helper=new ComboBoxBeginEndUpdateHelper(this.cbSource))
		{
			Int32 initialIndex=-1;
			this.cbSource.Items.Clear();
			foreach(ComboBoxItem item in CollectRdacSources())
			{
				Int32 idx=this.cbSource.Items.Add(item);
				// Stays at -1 when the stored id matches no current source, leaving nothing
				// selected so validation blocks OK until the user picks one.
				if(this.mainFormConfiguration.GetStoredValue()==((ITetraSource)item.Tag).Id)
				{
					initialIndex=idx;
				}
			}
			if(initialIndex>=0)
			{
				this.cbSource.SelectedIndex=initialIndex;
			}
		}
	}

	private Boolean ValidateRdacSource()
	{
		if(this.cbSource.SelectedIndex<0)
		{
			BosMonMessageBox.Show("Please select a source!","Error");
			return false;
		}

		return true;
	}

	private void StoreRdacSources()
	{
		this.mainFormConfiguration.WindowTitle=this.title.Text;
		// Only reached after ValidateRdacSource, so SelectedItem is not null here.
		this.mainFormConfiguration.SetStoredValue(((ITetraSource)((ComboBoxItem)this.cbSource.SelectedItem).Tag).Id);
	}

	private void OnOkButtonClick(Object sender,EventArgs e)
	{
		if(!this.ValidateRdacSource()) { return; }
		// Settings are written only if the title or source changed after Load; an untouched dialog
		// leaves them as they were.
		if(this.textBoxIsDirty)
		{
			this.StoreRdacSources();
		}

		this.DialogResult=DialogResult.OK;
		this.Close();
	}

	private void OnCancelButtonClick(Object sender,EventArgs e)
	{
		this.DialogResult=DialogResult.Cancel;
		this.Close();
	}

	private void OnComboBoxChanged(Object sender,EventArgs e)
	{
		// Shares the dirty flag with the title box, so either change makes OK store both values.
		this.textBoxIsDirty=true;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(Boolean disposing)
	{
		if(disposing && (this.components!=null))
		{
			this.components.Dispose();
		}

		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.panelTetra=new System.Windows.Forms.Panel();
		this.cbSource=new System.Windows.Forms.ComboBox();
		this.label2=new System.Windows.Forms.Label();
		this.title=new System.Windows.Forms.TextBox();
		this.label1=new System.Windows.Forms.Label();
		this.panelTetra.SuspendLayout();
		this.SuspendLayout();
		// 
		// panelTetra
		// 
		this.panelTetra.Controls.Add(this.cbSource);
		this.panelTetra.Controls.Add(this.label2);
		this.panelTetra.Controls.Add(this.title);
		this.panelTetra.Controls.Add(this.label1);
		this.panelTetra.Location=new System.Drawing.Point(278,519);
		this.panelTetra.Name="panelTetra";
		this.panelTetra.Size=new System.Drawing.Size(610,455);
		this.panelTetra.TabIndex=8;
		// 
		// cbSource
		// 
		this.cbSource.DropDownStyle=System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbSource.FormattingEnabled=true;
		this.cbSource.Location=new System.Drawing.Point(92,50);
		this.cbSource.Name="cbSource";
		this.cbSource.Size=new System.Drawing.Size(163,21);
		this.cbSource.TabIndex=3;
		this.cbSource.SelectedIndexChanged+=this.OnComboBoxChanged;
		// 
		// label2
		// 
		this.label2.AutoSize=true;
		this.label2.Location=new System.Drawing.Point(44,53);
		this.label2.Name="label2";
		this.label2.Size=new System.Drawing.Size(42,15);
		this.label2.TabIndex=2;
		this.label2.Text="Source";
		// 
		// title
		// 
		this.title.Location=new System.Drawing.Point(92,17);
		this.title.Name="title";
		this.title.Size=new System.Drawing.Size(264,20);
		this.title.TabIndex=1;
		this.title.TextChanged+=(Object sender,EventArgs e) =>
		  {
			  this.textBoxIsDirty=true;
		  };
		// 
		// label1
		// 
		this.label1.AutoSize=true;
		this.label1.Location=new System.Drawing.Point(16,20);
		this.label1.Name="label1";
		this.label1.Size=new System.Drawing.Size(70,15);
		this.label1.TabIndex=0;
		this.label1.Text="Display name";
		// 
		// SourcePreferencesDialog
		// 
		this.AutoScaleDimensions=new System.Drawing.SizeF(6F,13F);
		this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize=new System.Drawing.Size(782,541);
		this.Controls.Add(this.panelTetra);
		this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Name="TetraPreferencesForm";
		this.OkButtonClick+=this.OnOkButtonClick;
		this.CancelButtonClick+=this.OnCancelButtonClick;
		this.Load+=(Object sender,EventArgs e) =>
		  {
			  this.FillRdacSources();
			  this.textBoxIsDirty=false;
		  };
		this.Controls.SetChildIndex(this.panelTetra,0);
		this.panelTetra.ResumeLayout(false);
		this.panelTetra.PerformLayout();
		this.ResumeLayout(false);
	}
}
