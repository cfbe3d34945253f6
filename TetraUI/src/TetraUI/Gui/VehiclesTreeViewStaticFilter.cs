/*
 * A user control with two panes: a recent list of at most ten addresses on top and a filterable
 * vehicle tree below, both reporting picks through the ItemClick and ItemChecked events. The tree
 * is rebuilt from AddTelegramDescriptionsPlugin.GetVehicleDescriptions on Load and on every filter
 * text change. A vehicle is kept when its own texts or any of its TetraIssiDescription entries
 * match the filter. Filter text is stored per StaticId in a static dictionary, so a later control
 * given the same StaticId gets the text back. Leaf nodes carry a TetraIssiDescription in Tag and
 * parents carry none, which the check, click and double-click handlers rely on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Descriptions;
using BosMon.Gui;
using TetraInput;
using AddTelegramDescriptions;

namespace TetraUI.Gui
{
    public class VehiclesTreeViewStaticFilter : UserControl
    {
        #region Static Fields

        /// <summary>
        /// Shared by every instance and keyed by StaticId; the filter box's TextChanged handler
        /// writes into it, and addVehiclesToTreeView reads the filter from here rather than from
        /// the text box.
        /// </summary>
        private static readonly Dictionary<int, string> s_dicFilterText = new Dictionary<int, string>(); //静态的，为了关闭后再打开时保留过滤文本

        #endregion //静态
        #region Fields

        private bool m_blnCheckBoxes;
        /// <summary>
        /// Stays 0 until StaticId is set, so instances that never set it share the key 0 entry in
        /// the filter dictionary.
        /// </summary>
        private int m_intStaticId; //关联识别内容，表格动态管理
        /// <summary>
        /// Backing delegate for ItemClick; handlers raise it with ?.Invoke, so nothing happens when
        /// no one subscribed.
        /// </summary>
        private EventHandler<VehicleClickEventArgs> m_vehicleClick;
        private EventHandler<VehicleCheckEventArgs> m_vehicleChecked;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.LinkLabel llCollapseAll;
        private System.Windows.Forms.LinkLabel llExpandAll;
        private System.Windows.Forms.Button btnClearFilter;
        private System.Windows.Forms.TextBox tbxFilter;
        private System.Windows.Forms.Label lblFilter;
        private System.Windows.Forms.TreeView tvwVehicles;
        private BosMonListView lvwVehicles;
        private System.Windows.Forms.ColumnHeader chdIssi;
        private System.Windows.Forms.ColumnHeader chdDescription;
        private BosMonSectionBox sbxListControl;
        private BosMonSectionBox sbxTreeControl;
        private System.Windows.Forms.SplitContainer scrLists;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The key-0 entry is added here because InitializeComponent has already wired TextChanged,
        /// which indexes the dictionary with m_intStaticId.
        /// </summary>
        public VehiclesTreeViewStaticFilter()
        {
            InitializeComponent();

            if (!s_dicFilterText.ContainsKey(m_intStaticId)) s_dicFilterText.Add(m_intStaticId, string.Empty); //没有此识别码时，新加一个空的进去
            if (!DesignMode) loadRecentIssisToListView(m_intStaticId, lvwVehicles);
        }

        #endregion Constructors

        #region Events

        public event EventHandler<VehicleClickEventArgs> ItemClick
        {
            add { m_vehicleClick += value; }
            remove { m_vehicleClick -= value; }
        }

        public event EventHandler<VehicleCheckEventArgs> ItemChecked
        {
            add { m_vehicleChecked += value; }
            remove { m_vehicleChecked -= value; }
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Lazy iterator, so it reflects the check state at the moment of enumeration. List view
        /// texts come first, then tree leaves, both top-level single-address nodes and children of
        /// multi-address nodes. An address checked in both panes is yielded twice.
        /// </summary>
        public IEnumerable<string> CheckedItems
        {
            get
            {
                foreach (ListViewItem item in lvwVehicles.CheckedItems)  //选中的项
                {                    yield return item.Text;
                }
                foreach (TreeNode node in tvwVehicles.Nodes) //选中的结果
                {
                    if (node.Nodes.Count == 0)
                    {
                        if (node.Checked) yield return ((TetraIssiDescription)node.Tag).Address; //如果有选中的，返回识别码
                    }
                    else //展开的树
                        foreach (TreeNode child in node.Nodes)
                            if (child.Checked) yield return ((TetraIssiDescription)child.Tag).Address;
                }
            }
        }

        /// <summary>
        /// The getter reads only the list view; the setter keeps both panes in step.
        /// </summary>
        public bool CheckBoxes
        {
            get { return lvwVehicles.CheckBoxes; }
            set { lvwVehicles.CheckBoxes = tvwVehicles.CheckBoxes = value; }
        }

        /// <summary>
        /// A null SdsRecentIssis leaves the list empty. The second column shows the Opta of each
        /// address's description, and Tag holds the plain address string.
        /// </summary>
        static void loadRecentIssisToListView(int a, ListView lvw)
        {
            string[] retlist = TetraInputPlugin.SdsRecentIssis;

            if (retlist != null)
            {
                foreach (string issi in retlist)
                {
                    var itemDescription = AddTelegramDescriptionsPlugin.GetTetraIssiDescription(issi);

                    lvw.Items.Add(new ListViewItem(new string[] { issi, itemDescription.Opta }) { Tag = issi }); //服务号码库，选择项，issi
                }
            }

        }
        /// <summary>
        /// Stores the first-column texts in current display order, so the top item is the most
        /// recent.
        /// </summary>
        static void saveRecentIssisListView(int a, ListView lvw)
        {
            TetraInputPlugin.SdsRecentIssis = lvw.Items.Cast<ListViewItem>().Select(lvi => lvi.Text).ToArray(); //进行储存
        }

        /// <summary>
        /// Pads to eight digits first, so "1234" is stored as "00001234" and matches entries saved
        /// that way. A known address is moved to the top without trimming. A new one is inserted at
        /// index 0 and rows past the tenth are dropped: eleven rows lose the one at index 10.
        /// </summary>
        static void addIssiToListView(string a, ListView lvw)
        {
            a = a.PadLeft(8, '0');
            var itemSelected = lvw.Items.Cast<ListViewItem>().Where(lvi => lvi.Text == a).FirstOrDefault(); //查询识别码是否已存在
            if (itemSelected != null)
            {
                lvw.Items.Remove(itemSelected);//如果有，移除此项
                lvw.Items.Insert(0, itemSelected); //再把此项写到最前
                return;
            }

            var itemDescription = AddTelegramDescriptionsPlugin.GetTetraIssiDescription(a);  //新项目，添加tetra项

            lvw.Items.Insert(0, new ListViewItem(new string[] { a, itemDescription.Opta }) { Tag = a }); //新识别码，最前写进去

            while (lvw.Items.Count > 10)  //最多10行
                lvw.Items.RemoveAt(10);
        }
        public int StaticId
        {
            get { return m_intStaticId; }
            // Assigning tbxFilter.Text can raise TextChanged, which stores the text under the new
            // id and rebuilds the tree.
            set
            { //本列表内容识别码分配
                m_intStaticId = value;
                if (!s_dicFilterText.ContainsKey(m_intStaticId)) s_dicFilterText.Add(m_intStaticId, string.Empty);  //没有此识别码时，新加一个空的进去
                tbxFilter.Text = s_dicFilterText[m_intStaticId]; //恢复过滤文本到输入框
            }
        }

        /// <summary>
        /// Used for parent node captions; falls back from the short to the long display text and
        /// finally to the bare address.
        /// </summary>
        private string describeShort(IDescription description)
        {
            //把IDescription转换为字符串，名称、地址简化形式
            if (description.ShortDescription.Length > 0)//有短名，就用短名
                return DisplayExtensions.GetDisplayShortDescription(description);
            if (description.LongDescription.Length > 0) //没有短名，用长名
                return DisplayExtensions.GetDisplayLongDescription(description);

            return description.Address; //都没有，用地址识别码
        }
        /// <summary>
        /// Same fallback as describeShort with Opta as a third choice, and the address is appended.
        /// A description with only an Opta gives "Opta text == address"; with nothing at all it
        /// gives just the address.
        /// </summary>
        private string describeLong(TetraIssiDescription description)
        {
            string text = string.Empty;
            if (description.ShortDescription.Length > 0)  //有短名，返回短名
            {
                text = DisplayExtensions.GetDisplayShortDescription(description);
            }
            else if (description.LongDescription.Length > 0)  //没有短名，如果有长名返回长名
            {
                text = DisplayExtensions.GetDisplayLongDescription(description);
            }
            else if (description.Opta.Length > 0)  //再没有，如果有opta返回opta
            {
                text = description.Opta;
            }

            if (text.Length > 0)
            {
                text = text + " == " + description.Address; //返回描述和地址的组合内容
            }
            else
            {
                text = description.Address;
            }
            return text; //最后的返回
        }

        /// <summary>
        /// Rebuilds the tree from scratch between BeginUpdate and EndUpdate; the finally block
        /// ensures EndUpdate runs even if a description call throws. An empty filter matches every
        /// vehicle.
        /// </summary>
        private void addVehiclesToTreeView(TreeView tvw, IEnumerable<VehicleDescription> vehicles)
        {
            tvw.BeginUpdate();
            try
            {
                tvw.Nodes.Clear();
                if (vehicles != null)
                {
                    string takeFilter = s_dicFilterText[m_intStaticId];  //这个是过滤文本
                    foreach (VehicleDescription vehicle in vehicles)  //载入每一个设备
                    {
                        // Vehicles with no descriptions are skipped; ones with descriptions but no
                        // TetraIssiDescription end with a count of 0 and are never added below.
                        if (vehicle.Descriptions.Length == 0) continue;

                        int intVehicleCount = 0;
                        // Vehicle-level match on short, long and location texts, case-insensitive.
                        // If it fails, any single address matching on its own texts, Opta or
                        // Address includes the whole vehicle with all its addresses.
                        bool blnVehicleRight = takeFilter.Length == 0
                            || DisplayExtensions.GetDisplayShortDescription(vehicle).IndexOf(takeFilter, StringComparison.OrdinalIgnoreCase) >= 0  //字母大小写不区分
                            || DisplayExtensions.GetDisplayLongDescription(vehicle).IndexOf(takeFilter, StringComparison.OrdinalIgnoreCase) >= 0
                            || DisplayExtensions.GetDisplayLocation(vehicle).IndexOf(takeFilter, StringComparison.OrdinalIgnoreCase) >= 0;

                        TreeNode nodeVehicle = null; //做下一步级分类的结点
                        TetraIssiDescription issiIndex = null; //上一个issi

                        foreach (TetraIssiDescription issiToCover in vehicle.Descriptions.OfType<TetraIssiDescription>())

                        {
                            intVehicleCount++;
                            if (!blnVehicleRight)
                            {
                                blnVehicleRight = DisplayExtensions.GetDisplayShortDescription(issiToCover).IndexOf(takeFilter, StringComparison.OrdinalIgnoreCase) >= 0
                                    || DisplayExtensions.GetDisplayLongDescription(issiToCover).IndexOf(takeFilter, StringComparison.OrdinalIgnoreCase) >= 0
                                    || DisplayExtensions.GetDisplayLocation(issiToCover).IndexOf(takeFilter, StringComparison.OrdinalIgnoreCase) >= 0
                                    || issiToCover.Opta.IndexOf(takeFilter, StringComparison.OrdinalIgnoreCase) >= 0
                                    || issiToCover.Address.IndexOf(takeFilter, StringComparison.OrdinalIgnoreCase) >= 0;
                            }

                            // Children are added one step late: with addresses A, B, C, the second
                            // pass adds A, the third adds B, and C is still pending in issiIndex
                            // after the loop. This lets a one-address vehicle become a single leaf
                            // instead of a parent with one child.
                            if (intVehicleCount == 1)
                                nodeVehicle = new TreeNode(describeShort(vehicle));
                            else
                                nodeVehicle.Nodes.Add(new TreeNode(describeLong(issiIndex)) { Tag = issiIndex });

                            issiIndex = issiToCover;  //issi拷贝进去
                        }


                        if (blnVehicleRight)
                        {  //如果只有一个，就把标签给名目，识别码、车名都合了
                            // A single address turns the vehicle node itself into a leaf, with Tag
                            // set and the address appended to its caption.
                            if (intVehicleCount == 1)
                            {
                                nodeVehicle.Tag = issiIndex;
                                nodeVehicle.Text = nodeVehicle.Text + " == " + issiIndex.Address;
                                tvw.Nodes.Add(nodeVehicle);
                            }
                            else if (intVehicleCount > 1)  //否则在名目下列出最后一个
                            {
                                // Adds the pending last address so the children appear in the same
                                // order as in vehicle.Descriptions.
                                nodeVehicle.Nodes.Add(new TreeNode(describeLong(issiIndex)) { Tag = issiIndex });
                                tvw.Nodes.Add(nodeVehicle);
                            }
                        }
                    }
                }

                // Expand and collapse links start disabled and are only enabled while the tree has
                // nodes.
                llExpandAll.Enabled = llCollapseAll.Enabled = tvw.Nodes.Count > 0; //如果已经有内容了，还可以点击扩展折叠

                // With an active filter, every match is shown expanded so matching child addresses
                // are visible.
                if (!string.IsNullOrEmpty(s_dicFilterText[m_intStaticId])) //有过滤文本时全部扩展
                    tvw.ExpandAll();
            }
            finally
            {
                tvw.EndUpdate();
            }
        }

        private void loadTreeViewTextList()  //此列表带过滤显示，为了命令者方便找出自己需要呼叫的车
        {
            // A null vehicle list leaves the current tree and link states untouched.
            var vehicles = AddTelegramDescriptionsPlugin.GetVehicleDescriptions(false);  //车列表
            if (vehicles == null)
            {
                return;
            }

            addVehiclesToTreeView(tvwVehicles, vehicles);
        }
        #endregion Properties

        #region Eventlisteners

        private void llExpandAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)  //全部扩展
        {
            tvwVehicles.ExpandAll();
        }

        /// <summary>
        /// Clearing the text raises TextChanged, which empties the stored filter, disables this
        /// button and reloads the full tree.
        /// </summary>
        private void btnClearFilter_Click(object sender, EventArgs e) //点击清除正文字串
        {
            tbxFilter.Text = string.Empty;
        }



        /// <summary>
        /// Double-clicking a leaf sends its one address and moves it to the top of the recent list,
        /// which is then saved. Double-clicking a parent sends all child addresses and leaves the
        /// recent list unchanged.
        /// </summary>
        private void tvwVehicles_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)  //双击结点，送识别码
        {
            var node = e.Node;
            if (node.Nodes.Count == 0) //没有下属单元的，取出issi
            {
                var issi = (TetraIssiDescription)node.Tag;

                m_vehicleClick?.Invoke(this, new VehicleClickEventArgs(new string[] { issi.Address }));
                addIssiToListView(issi.Address, lvwVehicles);  //把结果再入列表
                saveRecentIssisListView(m_intStaticId, lvwVehicles); //只有双击的才进入列表
            }
            else
            {
                var items = e.Node.Nodes.Cast<TreeNode>().Select(tn => ((TetraIssiDescription)tn.Tag).Address);  //列出所有子节点的识别码
                m_vehicleClick?.Invoke(this, new VehicleClickEventArgs(items.ToArray()));
            }
        }

        /// <summary>
        /// The event receives the typed text as is, while the recent list stores it zero-padded to
        /// eight characters by addIssiToListView.
        /// </summary>
        private void tbxFilter_KeyDown(object sender, KeyEventArgs e)  //按下enter时，送输入的识别码
        {
            if (e.KeyCode == Keys.Return)
            {
                m_vehicleClick?.Invoke(this, new VehicleClickEventArgs(new string[] { tbxFilter.Text }));
                addIssiToListView(tbxFilter.Text, lvwVehicles); //向列表添加结果
                saveRecentIssisListView(m_intStaticId, lvwVehicles); //保存列表
            }
        }

        private void lvwVehicles_Click(object sender, EventArgs e)  //点击最近列表
        {
            m_vehicleClick?.Invoke(this, new VehicleClickEventArgs(new string[] { lvwVehicles.SelectedItems[0].Text }));
        }

        /// <summary>
        /// Parent nodes carry no Tag, so only leaf checks are reported.
        /// </summary>
        private void tvwVehicles_AfterCheck(object sender, TreeViewEventArgs e)  //勾选回传事件
        {
            if (e.Node.Nodes.Count > 0) return;

            m_vehicleChecked?.Invoke(this, new VehicleCheckEventArgs(e.Node.Checked, ((TetraIssiDescription)e.Node.Tag).Address));
        }

        /// <summary>
        /// Reports the first-column text, which is the zero-padded address for items added through
        /// addIssiToListView.
        /// </summary>
        private void lvwVehicles_ItemChecked(object sender, ItemCheckedEventArgs e) //勾选回传事件
        {
            m_vehicleChecked?.Invoke(this, new VehicleCheckEventArgs(e.Item.Checked, e.Item.Text));
        }
        #endregion Eventlisteners

        #region Windows Form Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this wires the behaviour. TextChanged stores the filter under
        /// m_intStaticId, toggles the clear button and reloads the tree. Load builds the tree
        /// outside design mode. The collapse link uses an inline handler, and the clear button and
        /// both links start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.llCollapseAll = new System.Windows.Forms.LinkLabel();
            this.llExpandAll = new System.Windows.Forms.LinkLabel();
            this.btnClearFilter = new System.Windows.Forms.Button();
            this.tbxFilter = new System.Windows.Forms.TextBox();
            this.lblFilter = new System.Windows.Forms.Label();
            this.tvwVehicles = new System.Windows.Forms.TreeView();
            this.lvwVehicles = new BosMon.Gui.BosMonListView();
            this.chdIssi = new System.Windows.Forms.ColumnHeader();
            this.chdDescription = new System.Windows.Forms.ColumnHeader();
            this.sbxListControl = new BosMonSectionBox();
            this.sbxTreeControl = new BosMonSectionBox();
            this.scrLists = new System.Windows.Forms.SplitContainer();
            this.sbxListControl.ContentsPanel.SuspendLayout();
            this.sbxListControl.SuspendLayout();
            this.sbxTreeControl.ContentsPanel.SuspendLayout();
            this.sbxTreeControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scrLists)).BeginInit();
            this.scrLists.Panel1.SuspendLayout();
            this.scrLists.Panel2.SuspendLayout();
            this.scrLists.SuspendLayout();
            this.SuspendLayout();
            // 
            // llCollapseAll
            // 
            this.llCollapseAll.AutoSize = true;
            this.llCollapseAll.Enabled = false;
            this.llCollapseAll.Location = new System.Drawing.Point(83, 50);
            this.llCollapseAll.Name = "llCollapseAll";
            this.llCollapseAll.Size = new System.Drawing.Size(69, 15);
            this.llCollapseAll.TabIndex = 44;
            this.llCollapseAll.TabStop = true;
            this.llCollapseAll.Text = "Tutup semua";
            this.llCollapseAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler((sender, e) => {tvwVehicles.CollapseAll();});
            // 
            // llExpandAll
            // 
            this.llExpandAll.AutoSize = true;
            this.llExpandAll.Enabled = false;
            this.llExpandAll.Location = new System.Drawing.Point(3, 50);
            this.llExpandAll.Name = "llExpandAll";
            this.llExpandAll.Size = new System.Drawing.Size(71, 15);
            this.llExpandAll.TabIndex = 43;
            this.llExpandAll.TabStop = true;
            this.llExpandAll.Text = "Perluas semua";
            this.llExpandAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llExpandAll_LinkClicked);
            // 
            // btnClearFilter
            // 
            this.btnClearFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearFilter.Enabled = false;
            this.btnClearFilter.Image = global::TetraUI.Properties.Resources.Brush16;
            this.btnClearFilter.Location = new System.Drawing.Point(155, 5);
            this.btnClearFilter.Name = "btnClearFilter";
            this.btnClearFilter.Size = new System.Drawing.Size(31, 23);
            this.btnClearFilter.TabIndex = 42;
            this.btnClearFilter.UseVisualStyleBackColor = true;
            this.btnClearFilter.Click += new System.EventHandler(this.btnClearFilter_Click);
            // 
            // tbxFilter
            // 
            this.tbxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxFilter.Location = new System.Drawing.Point(33, 7);
            this.tbxFilter.Name = "tbxFilter";
            this.tbxFilter.Size = new System.Drawing.Size(119, 20);
            this.tbxFilter.TabIndex = 41;
            this.tbxFilter.TextChanged += new EventHandler((sender, e) => { s_dicFilterText[m_intStaticId] = tbxFilter.Text;
                btnClearFilter.Enabled = s_dicFilterText[m_intStaticId].Length > 0;
                loadTreeViewTextList();});
            this.tbxFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxFilter_KeyDown);
            // 
            // lblFilter
            // 
            this.lblFilter.AutoSize = true;
            this.lblFilter.Location = new System.Drawing.Point(3, 10);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Size = new System.Drawing.Size(24, 15);
            this.lblFilter.TabIndex = 40;
            this.lblFilter.Text = "Cari";
            // 
            // tvwVehicles
            // 
            this.tvwVehicles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvwVehicles.Location = new System.Drawing.Point(0, 68);
            this.tvwVehicles.Name = "tvwVehicles";
            this.tvwVehicles.Size = new System.Drawing.Size(189, 167);
            this.tvwVehicles.TabIndex = 39;
            this.tvwVehicles.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvwVehicles_AfterCheck);
            this.tvwVehicles.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvwVehicles_NodeMouseDoubleClick);
            // 
            // lvwVehicles
            // 
            this.lvwVehicles.AutoSizeLastColumn = true;
            this.lvwVehicles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.chdIssi,this.chdDescription});
            this.lvwVehicles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwVehicles.DoubleClickActivation = false;
            this.lvwVehicles.FullRowSelect = true;
            this.lvwVehicles.HideSelection = false;
            this.lvwVehicles.Location = new System.Drawing.Point(0, 0);
            this.lvwVehicles.Name = "lvwVehicles";
            this.lvwVehicles.Size = new System.Drawing.Size(189, 113);
            this.lvwVehicles.TabIndex = 46;
            this.lvwVehicles.UseCompatibleStateImageBehavior = false;
            this.lvwVehicles.View = System.Windows.Forms.View.Details;
            this.lvwVehicles.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvwVehicles_ItemChecked);
            this.lvwVehicles.Click += new System.EventHandler(this.lvwVehicles_Click);
            // 
            // chdIssi
            // 
            this.chdIssi.Text = "TETRA ISI";
            // 
            // chdDescription
            // 
            this.chdDescription.Text = "Panggilan";
            this.chdDescription.Width = 125;
            // 
            // sbxListControl
            // 
            this.sbxListControl.ContentsPanel.Controls.Add(this.lvwVehicles);
            this.sbxListControl.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sbxListControl.ContentsPanel.Enabled = true;
            this.sbxListControl.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.sbxListControl.ContentsPanel.Name = "mainPanel";
            this.sbxListControl.ContentsPanel.Size = new System.Drawing.Size(189, 113);
            this.sbxListControl.ContentsPanel.TabIndex = 3;
            this.sbxListControl.ContentsPanel.Visible = true;
            this.sbxListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sbxListControl.Location = new System.Drawing.Point(0, 0);
            this.sbxListControl.Name = "sbxListControl";
            this.sbxListControl.Size = new System.Drawing.Size(189, 141);
            this.sbxListControl.TabIndex = 47;
            this.sbxListControl.Title = "Map";
            // 
            // sbxTreeControl
            // 
            this.sbxTreeControl.ContentsPanel.Controls.Add(this.llExpandAll);
            this.sbxTreeControl.ContentsPanel.Controls.Add(this.lblFilter);
            this.sbxTreeControl.ContentsPanel.Controls.Add(this.btnClearFilter);
            this.sbxTreeControl.ContentsPanel.Controls.Add(this.tbxFilter);
            this.sbxTreeControl.ContentsPanel.Controls.Add(this.tvwVehicles);
            this.sbxTreeControl.ContentsPanel.Controls.Add(this.llCollapseAll);
            this.sbxTreeControl.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sbxTreeControl.ContentsPanel.Enabled = true;
            this.sbxTreeControl.ContentsPanel.Location = new System.Drawing.Point(0, 28);
            this.sbxTreeControl.ContentsPanel.Name = "mainPanel";
            this.sbxTreeControl.ContentsPanel.Size = new System.Drawing.Size(189, 235);
            this.sbxTreeControl.ContentsPanel.TabIndex = 3;
            this.sbxTreeControl.ContentsPanel.Visible = true;
            this.sbxTreeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sbxTreeControl.Location = new System.Drawing.Point(0, 0);
            this.sbxTreeControl.Name = "sbxTreeControl";
            this.sbxTreeControl.Size = new System.Drawing.Size(189, 263);
            this.sbxTreeControl.TabIndex = 48;
            this.sbxTreeControl.Title = "Pemilih";
            // 
            // scrLists
            // 
            this.scrLists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scrLists.Location = new System.Drawing.Point(0, 0);
            this.scrLists.Name = "scrLists";
            this.scrLists.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.scrLists.Panel1.Controls.Add(this.sbxListControl);
            this.scrLists.Panel2.Controls.Add(this.sbxTreeControl);
            this.scrLists.Size = new System.Drawing.Size(189, 408);
            this.scrLists.SplitterDistance = 141;
            this.scrLists.TabIndex = 45;
            // 
            // VehiclesTreeViewStaticFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.scrLists);
            this.Name = "VehiclesTreeView2";
            this.Size = new System.Drawing.Size(189, 408);
            this.Load += new System.EventHandler((sender, e) =>
            {
                if (!this.DesignMode) loadTreeViewTextList();
            });
            this.sbxListControl.ContentsPanel.ResumeLayout(false);
            this.sbxListControl.ResumeLayout(false);
            this.sbxTreeControl.ContentsPanel.ResumeLayout(false);
            this.sbxTreeControl.ContentsPanel.PerformLayout();
            this.sbxTreeControl.ResumeLayout(false);
            this.scrLists.Panel1.ResumeLayout(false);
            this.scrLists.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scrLists)).EndInit();
            this.scrLists.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer
        #region Innerclass

        /// <summary>
        /// Payload of ItemChecked: the new check state and the address of the list item or tree
        /// leaf.
        /// </summary>
        public class VehicleCheckEventArgs
        {
            #region Fields

            public readonly bool Checked;
            public readonly string Issi;

            #endregion Fields

            #region Constructors

            public VehicleCheckEventArgs(bool @checked, string issi)
            {
                Checked = @checked;
                Issi = issi;
            }

            #endregion Constructors
        }

        /// <summary>
        /// Payload of ItemClick; Issis holds one address for a leaf, list item or Enter, or every
        /// child address for a parent node.
        /// </summary>
        public class VehicleClickEventArgs
        {
            #region Fields

            public readonly string[] Issis;

            #endregion Fields

            #region Constructors

            public VehicleClickEventArgs(string[] issis)
            {
                Issis = issis;
            }

            #endregion Constructors
        }

        #endregion
    }
}
