using BosMon.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TetraInput.Models;
using TetraInput.Utils;

/// <summary>
/// Control that allows to select a group.
/// </summary>
internal sealed class TalkgroupListPanel:UserControl
{
	private EventHandler<GssiSelection> itemDoubleClick;
	private ICollection<GssiAndMode> items;
	private bool isCreated;
	private IContainer components;
	private BosMonListView listView;
	private ColumnHeader columnHeader1;
	private ColumnHeader columnHeader2;
	private Label labelEmpty;

	/// <summary>
	/// Creates a new <see cref="TalkgroupListPanel"/>.
	/// </summary>
	public TalkgroupListPanel()
	{
		this.InitializeComponent();
		this.listView.Dock=DockStyle.Fill;
	}

	/// <summary>
	/// Adds an event handler for when the user double-clicks an item.
	/// </summary>
	/// <param name="value">The new event handler.</param>
	public void AddActivatedHandler(EventHandler<GssiSelection> value)
	{
		// Lock-free add, the same pattern the compiler emits for a field-like event: if another
		// thread swaps the delegate between the read and the exchange, CompareExchange returns the
		// newer value and the loop retries, so no handler is lost.
		EventHandler<GssiSelection> prev;
		EventHandler<GssiSelection> ev=this.itemDoubleClick;
		do
		{
			prev=ev;
			EventHandler<GssiSelection> comb=(EventHandler<GssiSelection>)Delegate.Combine(prev,value);
			ev=System.Threading.Interlocked.CompareExchange(ref this.itemDoubleClick,comb,prev);
		}
		while(!object.ReferenceEquals(ev,prev));
	}

	/// <summary>
	/// Removes an event handler for when the user double-clicks an item.
	/// </summary>
	/// <param name="value">The event handler to remove.</param>
	public void RemoveActivatedHandler(EventHandler<GssiSelection> value)
	{
		// Mirror of the add loop; Delegate.Remove returns the unchanged list when the handler is
		// not registered, so removing an unknown handler leaves the subscribers as they were.
		EventHandler<GssiSelection> prev;
		EventHandler<GssiSelection> ev=this.itemDoubleClick;
		do
		{
			prev=ev;
			EventHandler<GssiSelection> comb=(EventHandler<GssiSelection>)Delegate.Remove(prev,value);
			ev=System.Threading.Interlocked.CompareExchange(ref this.itemDoubleClick,comb,prev);
		}
		while(!object.ReferenceEquals(ev,prev));
	}

	/// <summary>
	/// Gets the previously set items, if any.
	/// </summary>
	/// <returns>The previously set items, possibly <c>null</c>.</returns>
	public ICollection<GssiAndMode> GetItems()
	{
		return this.items;
	}

	/// <summary>
	/// Sets items to show in the list view.
	/// </summary>
	/// <param name="value">The items to show, possibly <c>null</c>.</param>
	public void SetItems(ICollection<GssiAndMode> value)
	{
		// The collection is kept even before the control exists; OnControlLoad fills the list from
		// it later.
		this.items=value;

		// No point in updating before the control was created.
		if(this.isCreated)
		{
			FillList(this.listView,this.labelEmpty,this.items);
		}
	}

	/// <summary>
	/// A null or empty collection shows the hint label instead of the list, and the list is still
	/// cleared so stale rows never remain behind the label.
	/// </summary>
	private void FillList(BosMonListView list,Control labelEmpty,ICollection<GssiAndMode> items)
	{
		// Empty?
		if(items==null || items.Count==0)
		{
			// Nothing to display.
			list.Visible=false;
			labelEmpty.Visible=true;

			// Center the empty-label.
			CenterEmptyLabel();
		}
		else
		{
			list.Visible=true;
			labelEmpty.Visible=false;
		}

		// BeginUpdate/EndUpdate batch the repaint; the finally block keeps drawing from staying
		// suspended if an item throws.
		list.BeginUpdate();
		try
		{
			// Clear existing.
			list.Items.Clear();

			if(items!=null)
			{
				// Add items.
				foreach(GssiAndMode group in items)
				{
					string name=GssiDescriptionUtils.GetDisplayName(group.Gssi);

					// Column order must match the headers: mode first, then the group name.
					string[] subItems=new string[] {
						(group.Mode==OPERATION_MODE.DMO) ? "Conference" : "Dispatch",
						name
					};

					ListViewItem item=new ListViewItem(subItems);
					// The double-click handler casts Tag back to GssiAndMode, so every row needs
					// the group in Tag.
					item.Tag=group;
					list.Items.Add(item);
				}
			}
		}
		finally
		{
			list.EndUpdate();
		}
	}

	private void OnControlLoad(Object sender,EventArgs e)
	{
		// Set before filling so later SetItems calls refresh the list directly.
		this.isCreated=true;
		FillList(this.listView,this.labelEmpty,this.items);
	}

	private void OnControlResize(Object sender,EventArgs e)
	{
		CenterEmptyLabel();
	}

	private void CenterEmptyLabel()
	{
		// Integer halving, e.g. parent width 181 and label width 150 give a left edge of 15; a
		// label wider than its parent gets a negative offset.
		this.labelEmpty.Left=(this.labelEmpty.Parent.Width-this.labelEmpty.Width)/2;
		this.labelEmpty.Top=(this.labelEmpty.Parent.Height-this.labelEmpty.Height)/2;
	}

	/// <summary>
	/// Event data for a group double-clicked in <see cref="TalkgroupListPanel.listView"/>.
	/// </summary>
	public sealed class GssiSelection
	{
		/// <summary>
		/// The selected group.
		/// </summary>
		public readonly GssiAndMode Selected;

		/// <summary>
		/// Creates a new <see cref="GssiSelection"/>.
		/// </summary>
		/// <param name="group">The selected group.</param>
		public GssiSelection(GssiAndMode group)
		{
			this.Selected=group;
		}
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
		this.listView=new BosMon.Gui.BosMonListView();
		this.columnHeader1=new System.Windows.Forms.ColumnHeader();
		this.columnHeader2=new System.Windows.Forms.ColumnHeader();
		this.labelEmpty=new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// listView
		// 
		this.listView.AutoSizeLastColumn=true;
		this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.columnHeader1,
        this.columnHeader2});
		this.listView.DoubleClickActivation=false;
		this.listView.FullRowSelect=true;
		this.listView.HideSelection=false;
		this.listView.Location=new System.Drawing.Point(68,132);
		this.listView.Name="listView";
		this.listView.Size=new System.Drawing.Size(113,163);
		this.listView.TabIndex=1;
		this.listView.UseCompatibleStateImageBehavior=false;
		this.listView.View=System.Windows.Forms.View.Details;
		this.listView.MouseDoubleClick+=(Object sender,MouseEventArgs e) =>
		  {
			  if(this.listView.SelectedItems.Count==1)
			  {
				  GssiAndMode selectedGroup=(GssiAndMode)this.listView.SelectedItems[0].Tag;
				  this.itemDoubleClick?.Invoke(this,new GssiSelection(selectedGroup));
			  }
		  };
		// 
		// columnHeader1
		// 
		this.columnHeader1.Text="Mode";
		// 
		// columnHeader2
		// 
		this.columnHeader2.Text="GSSI";
		this.columnHeader2.Width=49;
		// 
		// labelEmpty
		// 
		this.labelEmpty.Anchor=((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Left)
        |System.Windows.Forms.AnchorStyles.Right));
		this.labelEmpty.BackColor=System.Drawing.SystemColors.Window;
		this.labelEmpty.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;
		this.labelEmpty.Location=new System.Drawing.Point(18,94);
		this.labelEmpty.Name="labelEmpty";
		this.labelEmpty.Size=new System.Drawing.Size(150,98);
		this.labelEmpty.TabIndex=0;
		this.labelEmpty.Text="Send one text message in order for the TETRA terminal to announce which groups you"+
" are member of.";
		this.labelEmpty.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
		this.labelEmpty.Visible=false;
		// 
		// TalkgroupListPanel
		// 
		this.AutoScaleDimensions=new System.Drawing.SizeF(6F,13F);
		this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.listView);
		this.Controls.Add(this.labelEmpty);
		this.Name="GroupSelectionControl";
		this.Size=new System.Drawing.Size(181,295);
		this.Load+=this.OnControlLoad;
		this.Resize+=this.OnControlResize;
		this.ResumeLayout(false);
	}
}
