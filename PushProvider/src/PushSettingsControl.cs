/*
 * Preferences page that lists the stored push action configurations and lets the user create,
 * import, clone, edit and delete them. Every change goes straight to the shared store through its
 * add, set and delete calls, which is why SaveSettings has nothing left to do. Each row's Tag
 * holds its configuration object, and every handler reads the selection back through that Tag;
 * after the list is rebuilt, a row is found again by object reference. Selection changes decide
 * which buttons are enabled, and read-only configurations cannot be deleted.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

using BosMon.Gui;
using BosMon.Exceptions;
using BosMon.Tools.Helpers;
using BosMon.Utils;

using PushProvider;

/// <summary>
/// Preferences page for the push configurations
/// </summary>
internal sealed class PushSettingsControl : UserControl, IPreferencesUserControl
{
    /// <summary>
    /// Help link
    /// </summary>
    private readonly HelpLink _helpLink = HelpLink.CreateFromIdentifier("RealDispatchActionsPlugin", "PushProvider", "pushprovider");

    /// <summary>
    /// Provider host
    /// </summary>
    private PushProviderHost _PlugIn;
    /// <summary>
    /// Store of the configurations
    /// </summary>
    private EntryStore _ActionsMgmt;

    /// <summary>
    /// Owns the two context menus created in InitializeComponent and is disposed together with them
    /// in Dispose.
    /// </summary>
    private IContainer components;
    private Button m_btnDelAction;
    private BosMonListView m_lvActions;
    private ColumnHeader m_colName;
    private ColumnHeader m_colDescription;
    private MenuButton m_ebBtnNewAction;
    private ContextMenuStrip m_cmsNewAction;
    private ToolStripMenuItem m_tsmiNewAction;
    private ToolStripMenuItem m_tsmiImportAction;
    private MenuButton m_ebBtnCfgAction;
    private ContextMenuStrip m_cmsCfgAction;
    private ToolStripMenuItem m_tsmiEditAction;
    private ToolStripMenuItem m_tsmiCloneAction;
    private LinkLabel m_lnkTestLink;
    private Label m_edInfo;

	/// <summary>
	/// C'tor
	/// </summary>
	/// <param name="plugIn">Main Plugin</param>
	public PushSettingsControl(PushProviderHost plugIn)
	{
        // A null host is rejected before any field is set, because the store is fetched from the
        // host on the next line.
        if(plugIn == null)
        	throw new BosMonArgumentNullException();
        _PlugIn = plugIn;
        // The store is taken once and kept, so every handler on this page works on the same
        // EntryStore instance as the host.
        _ActionsMgmt = _PlugIn.GetStore();
        InitializeComponent();
	}
	/// <summary>
	/// Help Link
	/// </summary>
	/// <value></value>
	public HelpLink HelpLink {
		get {
			return _helpLink;
		}
	}
	
	/// <summary>
	/// fill action list view
	/// </summary>
	private void _RefreshActions()
	{
        // When the store returns null, the list is left untouched rather than cleared.
        if(_ActionsMgmt.GetActions()!= null)
        {
            using (ListViewBeginEndUpdateHelper helper = new ListViewBeginEndUpdateHelper(this.m_lvActions)) {
                this.m_lvActions.Items.Clear();
                // Clearing the rows also drops the selection, so both buttons are disabled here
                // until a new selection enables them again.
                this.m_btnDelAction.Enabled = false;
                this.m_ebBtnCfgAction.Enabled = this.m_ebBtnCfgAction.Enabled = false;

                // load the items
                ConfigurationTemplate[] actions = _ActionsMgmt.GetActions();
                for(int ii=0; ii < actions.Length; ii++)
                    {
                        ConfigurationTemplate action = actions[ii];
                        // The first column shows the display name and the second shows the label,
                        // matching the Name and Description column headers.
                        ListViewItem item = new ListViewItem(new string[] {action.GetDisplayName(),action.GetLabel()});
                        // The configuration object itself is stored in the Tag; the delete, edit,
                        // clone and info handlers cast it back from there.
                        item.Tag = action;
                        this.m_lvActions.Items.Add(item);
                    }
            } // helper
        } // if
	}
	
	/// <summary>
	/// Select an ActionConfig ListViewItem
	/// </summary>
	/// <param name="action">Action Config to find</param>
	private ListViewItem _GetActionListViewItemByName(ConfigurationTemplate action)
	{
		ListViewItem result = null;
		
		foreach(ListViewItem item in this.m_lvActions.Items)
		{
			// Tag is typed as object, so == compares references here: only the same instance
			// matches, and a copy with equal content is not found.
			if(item.Tag == action) {
				result = item;
                return result;
			}
		}
		
		// Reaching this point means no row carries that object, so callers get an exception
		// instead of a null row.
		throw new BosMonNotFoundException(" No File found.");
	}
	/// <summary>
	/// Load settings
	/// </summary>
	public void  LoadSettings()
	{
		_RefreshActions();
		// select first element
		if(this.m_lvActions.Items.Count > 0) {
			// Selecting the first row raises SelectedIndexChanged, which then enables the buttons
			// that fit that row.
			this.m_lvActions.Items[0].Selected = true;
		}
	}
	/// <summary>
	/// Save Settings
	/// </summary>
	/// <returns>boolean successfull</returns>
	public bool SaveSettings()
	{
		// All actions are direktly saved
        // Nothing to do here ...
        return true;
	}
	/// <summary>
	/// Refresh page
	/// </summary>
	public new void Refresh()
	{
	}

	/// <summary>
	/// Configure button: clone or edit the selected action
	/// </summary>
	private void _CfgAction_Click(object sender, System.EventArgs e)
	{
        try {
            // The button's current text decides the operation: the clone text clones the selected
            // configuration, and any other text edits it.
            if(this.m_ebBtnCfgAction.Text == StringResources.CloneAction) {
                _CloneAction(sender,e);
            } else {
                _EditAction(sender,e);
            }
		} catch(Exception ex) {
             BosMonErrorBox.Show(ex);
		}
	}
	
	/// <summary>
	/// Delete selected action
	/// </summary>
	private void _DeleteAction_Click(object sender, System.EventArgs e)
	{
		// Only Yes deletes anything; both No and Cancel leave the store and the list unchanged.
		try {
            // jetzt alles löschen
            if(BosMonMessageBox.Show(StringResources.DeleteActionQuestion,
            	StringResources.DeleteActionQuestionCaption, MessageBoxButtons.YesNoCancel) == DialogResult.Yes) {
            	
            	// alle items löschen
				foreach(ListViewItem item in this.m_lvActions.SelectedItems) {
					ConfigurationTemplate Action = (ConfigurationTemplate)item.Tag;
					// Read-only configurations are skipped without a message, so they stay both in
					// the store and in the list.
					if(Action.GetIsReadOnly()) continue;
					// delete
					_ActionsMgmt.DelAction(Action);
					
					// The row is removed only after the store has deleted its configuration, so a
					// failed delete leaves the row visible.
					this.m_lvActions.Items.Remove(item);
				}
            }
        } catch(Exception ex) {
        		BosMonErrorBox.Show(ex);
        }
	}
	
	private void _UpdateEditInfo()
	{
		// Info text is shown only when exactly one row is selected, because it describes that
		// single configuration.
		if(this.m_lvActions.SelectedItems.Count == 1) {
			// selected action
            ConfigurationTemplate selectedAction = (ConfigurationTemplate) this.m_lvActions.SelectedItems[0].Tag;
            if(selectedAction.GetIsReadOnly()) {
				this.m_edInfo.Text = String.Empty + selectedAction.GetDisplayName() + StringResources.SystemActionDescription;
			} else {
				this.m_edInfo.Text = String.Empty + selectedAction.GetDisplayName() + StringResources.UserActionDescription;
			}
		} else {
			this.m_edInfo.Text = String.Empty;
		}
	}
	/// <summary>
	/// selection changed
	/// </summary>
	private void _LvActions_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		try {
			if(this.m_lvActions.SelectedItems.Count == 0) {
                this.m_btnDelAction.Enabled = this.m_ebBtnCfgAction.Enabled = false;
				this.m_edInfo.Text = String.Empty;
			} else if(this.m_lvActions.SelectedItems.Count == 1) {
                this.m_ebBtnCfgAction.Enabled = true;
				// selected action
                ConfigurationTemplate selectedAction=(ConfigurationTemplate)this.m_lvActions.SelectedItems[0].Tag;
                this.m_btnDelAction.Enabled = ! selectedAction.GetIsReadOnly();
				_UpdateEditInfo();
			} else if(this.m_lvActions.SelectedItems.Count > 1) {
                // With several rows selected, delete is enabled only when none of them is
                // read-only, and the configure button is disabled because editing and cloning act
                // on one row.
                this.m_btnDelAction.Enabled = true;
				foreach(ListViewItem item in this.m_lvActions.SelectedItems) {
                    if(((ConfigurationTemplate)item.Tag).GetIsReadOnly())
                        this.m_btnDelAction.Enabled = false;
				}
                this.m_ebBtnCfgAction.Enabled = false;
				this.m_edInfo.Text = String.Empty;
			}
		} catch(Exception ex) {
             BosMonErrorBox.Show(ex);
		}
	}
	/// <summary>
	/// double click: edit the selected action
	/// </summary>
	private void _LvActions_DoubleClick(object sender, EventArgs e)
	{
        try {
            if(this.m_lvActions.SelectedItems.Count == 1) {
                _EditAction(sender,e);
            }
        } catch(Exception ex) {
             BosMonErrorBox.Show(ex);
        }
	}

	/// <summary>
	/// New Action
	/// </summary>
	private void _NewActionClick(object sender, System.EventArgs e)
	{
		try {
			// The dialog edits the new object in place; the object is added to the list and the
			// store only when the dialog returns OK.
			ConfigurationTemplate Action = new ConfigurationTemplate();
			SettingsDialog FileCfg = new SettingsDialog(Action);
			if(FileCfg.ShowDialog() == DialogResult.OK) {
	            // add to list
	            ListViewItem item = new ListViewItem(new string[] {Action.GetDisplayName(), Action.GetLabel()});
                item.Tag = Action;
	            this.m_lvActions.Items.Add(item);
    
	            // add it
                _ActionsMgmt.AddAction(Action);
	        }
		} catch(Exception ex) {
			 BosMonErrorBox.Show(ex);
		}
	}
	
	
	/// <summary>
	/// open dialog and import an action
	/// </summary>
	private void _ImportToolStripMenu_Click(object sender, EventArgs e)
	{
		try {
            OpenFileDialog ofd = new OpenFileDialog();
	        
	        ofd.Title = StringResources.OpenFileDialog_Title;
	        // The dialog accepts only files that exist, so the constructor below is always given a
	        // path that was present when it was picked.
	        ofd.CheckFileExists = true;
	        ofd.Filter = StringResources.OpenFileDialog_Filter;
	        
	        if(ofd.ShowDialog() == DialogResult.OK) {
                ConfigurationTemplate[] actions = _ActionsMgmt.GetActions();
                ConfigurationTemplate Action = new ConfigurationTemplate(ofd.FileName);
                // The file name is cleared on the imported object, the same way a clone's file
                // name is cleared.
                Action.SetFileName(String.Empty);
                    
                // check if there is an action with the same id
                if(actions != null) {
                    foreach(ConfigurationTemplate equalAction in actions) {
                        // An import whose Uid equals that of a stored configuration throws; the
                        // catch below shows the message, which names the existing configuration,
                        // and nothing is added.
                        if(equalAction.GetUid() == Action.GetUid()) {
                            throw new Exception(StringResources.LoadFileEqualFileErrorMessagePart1+equalAction.GetDisplayName()+StringResources.LoadFileEqualFileErrorMessagePart2);
                        }
                    }
                }
               
                // add
                _ActionsMgmt.AddAction(Action);
                // The imported object is always marked editable, even if the file marked it
                // read-only.
                Action.SetIsReadOnly(false);
                // refresh list itself
                _RefreshActions();

                // select imported item ...
				ListViewItem item = _GetActionListViewItemByName(Action);
                // The list was just rebuilt from the store, so the reference lookup finds the row
                // for this same object and selects it.
                item.Selected = true;
			} // OK
		} catch(Exception ex) {
			BosMonErrorBox.Show(ex);
		}
	}


	/// <summary>
	/// Clone an Action
	/// </summary>
	private void _CloneAction(object sender, EventArgs e)
	{
		try {
			// The first selected row is used; the configure button is only enabled when exactly
			// one row is selected, and an empty selection throws into the catch below.
			ConfigurationTemplate Action = (ConfigurationTemplate)this.m_lvActions.SelectedItems[0].Tag;
			ConfigurationTemplate action = new ConfigurationTemplate(Action);
			
			// Example: cloning a configuration named "Alarm" gives the clone the name-prefix
			// resource followed by "Alarm".
			action.SetDisplayName(String.Concat(StringResources.CloneActionNamePrefix, Action.GetDisplayName()));
			action.SetFileName(String.Empty);
			action.SetIsReadOnly(false);
			_ActionsMgmt.AddAction(action);
			// The list is rebuilt from the store before the lookup, so the clone's row exists and
			// can be selected.
			_RefreshActions();
			_GetActionListViewItemByName(action).Selected = true;
		} catch(Exception ex) {
			BosMonErrorBox.Show(ex);
		}
	}
	
	/// <summary>
	/// Edit configuration
	/// </summary>
	private void _EditAction(object sender, EventArgs e)
	{
		try {
			// The dialog edits the stored object in place, so only the row's texts need updating
			// afterwards.
			ListViewItem item = m_lvActions.SelectedItems[0];
			ConfigurationTemplate Action = (ConfigurationTemplate) item.Tag;
			
			SettingsDialog FileCfg = new SettingsDialog(Action);
			if(FileCfg.ShowDialog() == DialogResult.OK) {
				// update
				item.Text = Action.GetDisplayName();
				item.SubItems[1].Text = Action.GetLabel();
	            _UpdateEditInfo();
	            // The list sorts in ascending order, so it is sorted again after a rename to move
	            // the row to its new position.
	            m_lvActions.Sort();
	            // save only if necessary
	            if(FileCfg.IsModified())
	            	_ActionsMgmt.SetAction(Action);
	            if(FileCfg.AreEntriesModified())
	            	_ActionsMgmt.SetActionEntries(Action);
            }
			
		} catch(Exception ex) {
			BosMonErrorBox.Show(ex);
		}
	}
	
	private void _PushSettingsControl_Load(object sender, EventArgs e)
	{
	}
	
    private void _LnkElriDorTestLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Opens the URL from the string resources through the shell.
        Process.Start(StringResources.ElriDorLinkUrl);
    }

    protected override void Dispose(bool disposing)
    {
        // Only the components container is disposed here; the child controls are released by the
        // base class.
        if(disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Both the configure button and the delete button start disabled, the info label starts
    /// hidden, and the list sorts its rows in ascending order and does not allow an empty
    /// selection.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.m_lnkTestLink = new LinkLabel();
        this.m_cmsCfgAction = new ContextMenuStrip(this.components);
        this.m_tsmiEditAction = new ToolStripMenuItem();
        this.m_tsmiCloneAction = new ToolStripMenuItem();
        this.m_cmsNewAction = new ContextMenuStrip(this.components);
        this.m_tsmiNewAction = new ToolStripMenuItem();
        this.m_tsmiImportAction = new ToolStripMenuItem();
        this.m_lvActions = new BosMonListView();
        this.m_colName = new ColumnHeader();
        this.m_colDescription = new ColumnHeader();
        this.m_edInfo = new Label();
        this.m_ebBtnCfgAction = new MenuButton();
        this.m_ebBtnNewAction = new MenuButton();
        this.m_btnDelAction = new Button();
        this.m_cmsCfgAction.SuspendLayout();
        this.m_cmsNewAction.SuspendLayout();
        this.SuspendLayout();
        // 
        // m_lnkTestLink
        // 
        this.m_lnkTestLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_lnkTestLink.AutoSize = true;
        this.m_lnkTestLink.Location = new Point(476, 427);
        this.m_lnkTestLink.Name = "m_lnkTestLink";
        this.m_lnkTestLink.Size = new Size(135, 15);
        this.m_lnkTestLink.TabIndex = 14;
        this.m_lnkTestLink.TabStop = true;
        this.m_lnkTestLink.Text = StringResources.TestLinkText;
        this.m_lnkTestLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this._LnkElriDorTestLinkLinkClicked);
        // 
        // m_cmsCfgAction
        // 
        this.m_cmsCfgAction.ImageScalingSize = new Size(18, 18);
        this.m_cmsCfgAction.Items.AddRange(new ToolStripItem[] {this.m_tsmiEditAction, this.m_tsmiCloneAction});
        this.m_cmsCfgAction.Name = "m_cmsCfgAction";
        this.m_cmsCfgAction.ShowImageMargin = false;
        this.m_cmsCfgAction.Size = new Size(135, 52);
        // 
        // m_tsmiEditAction
        // 
        this.m_tsmiEditAction.Name = "m_tsmiEditAction";
        this.m_tsmiEditAction.Size = new Size(134, 24);
        this.m_tsmiEditAction.Text = StringResources.EditAction;
        this.m_tsmiEditAction.Click += new EventHandler(this._EditAction);
        // 
        // m_tsmiCloneAction
        // 
        this.m_tsmiCloneAction.Name = "m_tsmiCloneAction";
        this.m_tsmiCloneAction.Size = new Size(134, 24);
        this.m_tsmiCloneAction.Text = StringResources.CloneAction;
        this.m_tsmiCloneAction.Click += new EventHandler(this._CloneAction);
        // 
        // m_cmsNewAction
        // 
        this.m_cmsNewAction.Font = new Font(StringResources.ContextMenuFontName, 8.25f);
        this.m_cmsNewAction.ImageScalingSize = new Size(18, 18);
        this.m_cmsNewAction.Items.AddRange(new ToolStripItem[] {this.m_tsmiNewAction, this.m_tsmiImportAction});
        this.m_cmsNewAction.Name = "m_cmsNewAction";
        this.m_cmsNewAction.ShowImageMargin = false;
        this.m_cmsNewAction.Size = new Size(135, 48);
        // 
        // m_tsmiNewAction
        // 
        this.m_tsmiNewAction.Name = "m_tsmiNewAction";
        this.m_tsmiNewAction.Size = new Size(134, 22);
        this.m_tsmiNewAction.Text = StringResources.NewAction;
        this.m_tsmiNewAction.Click += new EventHandler(this._NewActionClick);
        // 
        // m_tsmiImportAction
        // 
        this.m_tsmiImportAction.Name = "m_tsmiImportAction";
        this.m_tsmiImportAction.Size = new Size(134, 22);
        this.m_tsmiImportAction.Text = StringResources.ImportAction;
        this.m_tsmiImportAction.Click += new EventHandler(this._ImportToolStripMenu_Click);
        // 
        // m_lvActions
        // 
        this.m_lvActions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.m_lvActions.AutoSizeLastColumn = true;
        this.m_lvActions.Columns.AddRange(new ColumnHeader[] {this.m_colName, this.m_colDescription});
        this.m_lvActions.DoubleClickActivation = false;
        this.m_lvActions.ForbidEmptySelection = true;
        this.m_lvActions.FullRowSelect = true;
        this.m_lvActions.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        this.m_lvActions.HideSelection = false;
        this.m_lvActions.Location = new Point(3, 3);
        this.m_lvActions.Name = "m_lvActions";
        this.m_lvActions.Size = new Size(604, 380);
        this.m_lvActions.Sorting = SortOrder.Ascending;
        this.m_lvActions.TabIndex = 4;
        this.m_lvActions.UseCompatibleStateImageBehavior = false;
        this.m_lvActions.View = View.Details;
        this.m_lvActions.SelectedIndexChanged += new EventHandler(this._LvActions_SelectedIndexChanged);
        this.m_lvActions.DoubleClick += new EventHandler(this._LvActions_DoubleClick);
        // 
        // m_colName
        // 
        this.m_colName.Text = StringResources.ColumnName;
        this.m_colName.Width = 121;
        // 
        // m_colDescription
        // 
        this.m_colDescription.Text = StringResources.ColumnDescription;
        this.m_colDescription.Width = 479;
        // 
        // m_edInfo
        // 
        this.m_edInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.m_edInfo.Location = new Point(3, 427);
        this.m_edInfo.Name = "m_edInfo";
        this.m_edInfo.Size = new Size(467, 23);
        this.m_edInfo.TabIndex = 15;
        this.m_edInfo.Text = StringResources.InfoLabelText;
        this.m_edInfo.Visible = false;
        // 
        // m_ebBtnCfgAction
        // 
        this.m_ebBtnCfgAction.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_ebBtnCfgAction.AutoSize = true;
        this.m_ebBtnCfgAction.ContextMenuStrip = this.m_cmsCfgAction;
        this.m_ebBtnCfgAction.Enabled = false;
        this.m_ebBtnCfgAction.Image = ImageResources.GetThirdBitmap();
        this.m_ebBtnCfgAction.ImageAlign = ContentAlignment.MiddleLeft;
        this.m_ebBtnCfgAction.Location = new Point(392, 387);
        this.m_ebBtnCfgAction.Name = "m_ebBtnCfgAction";
        this.m_ebBtnCfgAction.Size = new Size(120, 25);
        this.m_ebBtnCfgAction.DropDownMenu = this.m_cmsCfgAction;
        this.m_ebBtnCfgAction.TabIndex = 12;
        this.m_ebBtnCfgAction.Text = StringResources.EditAction;
        this.m_ebBtnCfgAction.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.m_ebBtnCfgAction.UseVisualStyleBackColor = true;
        this.m_ebBtnCfgAction.Click += new EventHandler(this._CfgAction_Click);
        // 
        // m_ebBtnNewAction
        // 
        this.m_ebBtnNewAction.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_ebBtnNewAction.AutoSize = true;
        this.m_ebBtnNewAction.ContextMenuStrip = this.m_cmsNewAction;
        this.m_ebBtnNewAction.Image = ImageResources.GetFirstBitmap();
        this.m_ebBtnNewAction.ImageAlign = ContentAlignment.MiddleLeft;
        this.m_ebBtnNewAction.Location = new Point(263, 387);
        this.m_ebBtnNewAction.Name = "m_ebBtnNewAction";
        this.m_ebBtnNewAction.Size = new Size(123, 25);
        this.m_ebBtnNewAction.DropDownMenu = this.m_cmsNewAction;
        this.m_ebBtnNewAction.TabIndex = 11;
        this.m_ebBtnNewAction.Text = StringResources.NewActionButton;
        this.m_ebBtnNewAction.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.m_ebBtnNewAction.UseVisualStyleBackColor = true;
        this.m_ebBtnNewAction.Click += new EventHandler(this._NewActionClick);
        // 
        // m_btnDelAction
        // 
        this.m_btnDelAction.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_btnDelAction.Enabled = false;
        this.m_btnDelAction.Image = ImageResources.GetSecondBitmap();
        this.m_btnDelAction.ImageAlign = ContentAlignment.MiddleLeft;
        this.m_btnDelAction.Location = new Point(518, 389);
        this.m_btnDelAction.Name = "m_btnDelAction";
        this.m_btnDelAction.Size = new Size(89, 23);
        this.m_btnDelAction.TabIndex = 8;
        this.m_btnDelAction.Text = StringResources.DeleteActionButton;
        this.m_btnDelAction.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.m_btnDelAction.UseVisualStyleBackColor = true;
        this.m_btnDelAction.Click += new EventHandler(this._DeleteAction_Click);
        // 
        // PushSettingsControl
        // 
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.m_edInfo);
        this.Controls.Add(this.m_ebBtnCfgAction);
        this.Controls.Add(this.m_lnkTestLink);
        this.Controls.Add(this.m_ebBtnNewAction);
        this.Controls.Add(this.m_btnDelAction);
        this.Controls.Add(this.m_lvActions);
        this.Name = "PushSettingsControl";
        this.Size = new Size(610, 455);
        this.Load += new EventHandler(this._PushSettingsControl_Load);
        this.m_cmsCfgAction.ResumeLayout(false);
        this.m_cmsNewAction.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
} //
