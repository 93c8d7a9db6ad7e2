/*
 * Implements a design-time dialog for choosing a color scheme for a Navigator. The dialog shows
 * each scheme on a private preview navigator, navigator1, and then pushes the result onto the
 * navigator being edited. The constructor copies the edited navigator's layout settings (border,
 * fill, group size, selected-node fill) into the preview. Each scheme radio button builds a fresh
 * preview style from NavigatorStyleFactory, takes the dark variant when Dark colors is checked,
 * re-copies those layout settings and recolors the tagged preview nodes. Apply copies the
 * remaining non-color settings into the preview style and applies it to the edited navigator
 * inside a designer transaction. OK forces that same apply; bApplied, shared by all handlers,
 * stops Apply from repeating until the scheme changes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;


namespace ObriRex.Navigator.Design
{
	/// <summary>
	/// Summary description for ColorSchemePickerForm.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	internal sealed class ColorSchemePickerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Host of the design surface; only used to open the transaction that groups an apply into
		/// one undoable change.
		/// </summary>
		private IDesignerHost m_oDesignerHost=null;
		/// <summary>
		/// Designer of the edited navigator; its InvokeComponentChanging and InvokeComponentChanged
		/// calls report the Style change around an apply.
		/// </summary>
		private NavigatorDesigner m_oComponentDesigner=null;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton m_rbDefault;
		private System.Windows.Forms.RadioButton m_rbSky;
		private System.Windows.Forms.RadioButton m_rbOcean;
		private System.Windows.Forms.RadioButton m_rbForest;
		private System.Windows.Forms.RadioButton m_rbSunset;
		private System.Windows.Forms.RadioButton m_rbGold;
		private System.Windows.Forms.RadioButton m_rbWood;
		private System.Windows.Forms.RadioButton m_rbSilver;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.RadioButton m_rbRose;
		/// <summary>
		/// The navigator being edited. It is read for the settings the preview must keep and is the
		/// target of an apply.
		/// </summary>
		private Navigator m_oNavigator=null;
		/// <summary>
		/// True once the current preview style has been applied. Every scheme handler clears it and
		/// button1_Click clears it, so button3_Click skips its work only on a repeated Apply with
		/// no change in between.
		/// </summary>
		private bool bApplied=false;
        /// <summary>
        /// Preview control built in InitializeComponent. Its Style is replaced wholesale each time
        /// a scheme is picked, and that Style object is what gets applied.
        /// </summary>
        private Navigator navigator1;
        private Group Group1;
        private Group Group2;
        private Group Group4;
        /// <summary>
        /// Preview tree nodes. Only Node1 and Node2 receive a local NodeStyle in
        /// InitializeComponent; the others have null NodeStyle and take their look from the parent
        /// or the default.
        /// </summary>
        private Node Node1;
        private Node Node6;
        private Node Node2;
        private Node Node3;
        private Node Node4;
        private Node Node5;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Read only inside the scheme handlers, so toggling it alone leaves the preview as it is
        /// until a scheme radio button raises CheckedChanged.
        /// </summary>
        private System.Windows.Forms.CheckBox chkDark;
        
        

        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The three arguments are kept for the dialog's lifetime; m_oNavigator and the designer
		/// objects are used without null checks, both here and in button3_Click.
		/// </summary>
		public ColorSchemePickerForm(Navigator oNavigator,IDesignerHost  oDesignerHost,NavigatorDesigner oDesigner)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// InitializeComponent has to run first because it creates navigator1, which the
			// preview setup below writes to; m_oNavigator must be set before that setup reads it.
			m_oNavigator=oNavigator;
			

			// Kept for button3_Click, which needs both the host and the designer to wrap the apply
			// in a transaction with change notifications.
			m_oDesignerHost=oDesignerHost;
			m_oComponentDesigner=oDesigner;

            //
            // initialize preview
            //
            navigator1.Style.BorderStyle = m_oNavigator.Style.BorderStyle;
            // Only these layout properties come from the edited navigator here; the preview's
            // colors stay as built in InitializeComponent until a scheme is chosen.
            navigator1.Style.GroupSize = m_oNavigator.Style.GroupSize;
            navigator1.Style.FillStyle = m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;
            // Groups[1] is the Mail group, given the AddRange order Group1, Group2, Group4 in
            // InitializeComponent. The preview opens with that group selected and fully expanded.
            navigator1.Groups[1].Select();
            navigator1.Groups[1].ExpandAll();
            // This index chain depends on the tree built in InitializeComponent: Inbox has three
            // children with _Order 0 to 2, and My Folders has two. Reshaping that tree can break
            // these indices.
            navigator1.Groups[1].Nodes[0].Nodes[2].Nodes[1].Select();
            // Repaints the preview now that selection, expansion and the copied layout settings
            // are in place.
            navigator1.Refresh();

            // The tag lets every scheme handler collect these nodes with GetNodesByTag. Only nodes
            // whose NodeStyle is non-null (Node1 and Node2) are then recolored; the rest follow
            // their parent or the default style.
            Node1.Tag="color nodes";
            Node2.Tag="color nodes";
            Node3.Tag="color nodes";
            Node4.Tag="color nodes";
            Node5.Tag="color nodes";
            Node6.Tag="color nodes";








		}


        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is disposed here; child controls are disposed by the
			// base Form.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ObriRex.Navigator.NavigatorStyle navigatorStyle1 = new ObriRex.Navigator.NavigatorStyle();
            ObriRex.Navigator.GroupStyle groupStyle1 = new ObriRex.Navigator.GroupStyle();
            ObriRex.Navigator.TreeStyle treeStyle1 = new ObriRex.Navigator.TreeStyle();
            ObriRex.Navigator.NodeStyle nodeStyle1 = new ObriRex.Navigator.NodeStyle();
            ObriRex.Navigator.NodeStyle nodeStyle2 = new ObriRex.Navigator.NodeStyle();
            ObriRex.Navigator.NodeStyle nodeStyle3 = new ObriRex.Navigator.NodeStyle();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ColorSchemePickerForm));
            this.navigator1 = new ObriRex.Navigator.Navigator();
            this.Group1 = new ObriRex.Navigator.Group();
            this.Group2 = new ObriRex.Navigator.Group();
            this.Node1 = new ObriRex.Navigator.Node();
            this.Group4 = new ObriRex.Navigator.Group();
            this.Node2 = new ObriRex.Navigator.Node();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.button3 = new System.Windows.Forms.Button();
            this.chkDark = new System.Windows.Forms.CheckBox();
            this.m_rbDefault = new System.Windows.Forms.RadioButton();
            this.m_rbSky = new System.Windows.Forms.RadioButton();
            this.m_rbOcean = new System.Windows.Forms.RadioButton();
            this.m_rbForest = new System.Windows.Forms.RadioButton();
            this.m_rbSunset = new System.Windows.Forms.RadioButton();
            this.m_rbRose = new System.Windows.Forms.RadioButton();
            this.m_rbGold = new System.Windows.Forms.RadioButton();
            this.m_rbWood = new System.Windows.Forms.RadioButton();
            this.m_rbSilver = new System.Windows.Forms.RadioButton();
            this.Node6 = new ObriRex.Navigator.Node();
            this.Node3 = new ObriRex.Navigator.Node();
            this.Node4 = new ObriRex.Navigator.Node();
            this.Node5 = new ObriRex.Navigator.Node();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigator1
            // 
            this.navigator1._Theme = ObriRex.Navigator.NavigatorTheme.Classic;
            this.navigator1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.navigator1.GroupImageList = null;
            this.navigator1.Groups.AddRange(new ObriRex.Navigator.Group[] {
            this.Group1,
            this.Group2,
            this.Group4});
            this.navigator1.Location = new System.Drawing.Point(224, 72);
            this.navigator1.Name = "navigator1";
            this.navigator1.PathSeparator = "\\";
            this.navigator1.Size = new System.Drawing.Size(216, 200);
            this.navigator1.Sorted = false;
            navigatorStyle1.BorderColor = System.Drawing.Color.Navy;
            navigatorStyle1.BorderStyle = ObriRex.Navigator.BorderStyle.Solid;
            groupStyle1.BackColor = System.Drawing.Color.CornflowerBlue;
            groupStyle1.BackFadeColor = System.Drawing.Color.LightSteelBlue;
            groupStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold);
            groupStyle1.ForeColor = System.Drawing.Color.Black;
            groupStyle1.HoverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            groupStyle1.HoverBackFadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            groupStyle1.HoverForeColor = System.Drawing.Color.Black;
            groupStyle1.IconBackColor = System.Drawing.Color.Blue;
            groupStyle1.IconBackFadeColor = System.Drawing.Color.CornflowerBlue;
            groupStyle1.IconHoverBackColor = System.Drawing.Color.Orange;
            groupStyle1.IconHoverBackFadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            groupStyle1.IconSelectedBackColor = System.Drawing.Color.DarkOrange;
            groupStyle1.IconSelectedBackFadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            groupStyle1.Parent = null;
            groupStyle1.SelectedBackColor = System.Drawing.Color.Orange;
            groupStyle1.SelectedBackFadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            groupStyle1.SelectedForeColor = System.Drawing.Color.Black;
            treeStyle1.AutoCollapse = false;
            treeStyle1.BackColor = System.Drawing.Color.White;
            treeStyle1.FlashColor = System.Drawing.Color.Red;
            treeStyle1.HighlightSelectedPath = false;
            treeStyle1.LineColor = System.Drawing.Color.Gray;
            treeStyle1.LineStyle = ObriRex.Navigator.LineStyle.Dot;
            treeStyle1.NodeSpace = 0;
            nodeStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            nodeStyle1.ForeColor = System.Drawing.Color.Black;
            nodeStyle1.HoverBackColor = System.Drawing.Color.LightGray;
            nodeStyle1.Parent = null;
            nodeStyle1.SelectedBackColor = System.Drawing.Color.CornflowerBlue;
            nodeStyle1.SelectedBackFadeColor = System.Drawing.Color.Lavender;
            nodeStyle1.SelectedBorderColor = System.Drawing.Color.RoyalBlue;
            nodeStyle1.SelectedFillStyle = ObriRex.Navigator.SelectedFillStyle.Flat;
            nodeStyle1.SelectedForeColor = System.Drawing.Color.Black;
            nodeStyle1.UnderlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            nodeStyle1.UnderlineStyle = ObriRex.Navigator.UnderlineStyle.Solid;
            treeStyle1.NodeStyle = nodeStyle1;
            treeStyle1.Parent = null;
            treeStyle1.ShowLines = true;
            treeStyle1.ShowPlusMinus = true;
            treeStyle1.ShowSubitemsIndicator = false;
            groupStyle1.TreeStyle = treeStyle1;
            groupStyle1.UnderlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            groupStyle1.UnderlineStyle = ObriRex.Navigator.UnderlineStyle.Solid;
            navigatorStyle1.DefaultGroupStyle = groupStyle1;
            navigatorStyle1.FillStyle = ObriRex.Navigator.FillStyle.Flat;
            navigatorStyle1.GroupSize = ObriRex.Navigator.GroupSize.Normal;
            navigatorStyle1.Parent = this.navigator1;
            navigatorStyle1.TrackNodeHover = false;
            this.navigator1.Style = navigatorStyle1;
            this.navigator1.TabIndex = 8;
            this.navigator1.Theme = ObriRex.Navigator.NavigatorTheme.Classic;
            this.navigator1.TooltipPopDelay = 1000;
            this.navigator1.Tooltips = true;
            // 
            // Group1
            // 
            this.Group1.ContextMenu = null;
            this.Group1.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Group1.GroupStyle = null;
            this.Group1.Image = null;
            this.Group1.Navigator = this.navigator1;
            this.Group1.NodeImageList = null;
            this.Group1.Panel = null;
            this.Group1.Tag = null;
            this.Group1.Text = "Calendar";
            this.Group1.Tooltip = "";
            this.Group1.Underline = false;
            this.Group1.UseDefaultStyle = true;
            // 
            // Group2
            // 
            this.Group2.ContextMenu = null;
            this.Group2.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Group2.GroupStyle = null;
            this.Group2.Image = null;
            this.Group2.Navigator = this.navigator1;
            this.Group2.NodeImageList = null;
            this.Group2.Nodes.AddRange(new ObriRex.Navigator.Node[] {
            this.Node1});
            this.Group2.Panel = null;
            this.Group2.Tag = null;
            this.Group2.Text = "Mail";
            this.Group2.Tooltip = "";
            this.Group2.Underline = false;
            this.Group2.UseDefaultStyle = true;
            // 
            // Node1
            // 
            this.Node1._Navigator = this.navigator1;
            this.Node1._Order = 0;
            this.Node1.ContextMenu = null;
            this.Node1.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Node1.Group = this.Group2;
            this.Node1.Image = null;
            this.Node1.Key = null;
            this.Node1.Navigator = this.navigator1;
            nodeStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            nodeStyle2.ForeColor = System.Drawing.Color.Black;
            nodeStyle2.HoverBackColor = System.Drawing.Color.LightGray;
            nodeStyle2.Parent = this.Node1;
            nodeStyle2.SelectedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(175)))), ((int)(((byte)(255)))));
            nodeStyle2.SelectedBackFadeColor = System.Drawing.Color.White;
            nodeStyle2.SelectedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(127)))), ((int)(((byte)(255)))));
            nodeStyle2.SelectedFillStyle = ObriRex.Navigator.SelectedFillStyle.Flat;
            nodeStyle2.SelectedForeColor = System.Drawing.Color.Black;
            nodeStyle2.UnderlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            nodeStyle2.UnderlineStyle = ObriRex.Navigator.UnderlineStyle.Solid;
            this.Node1.NodeStyle = nodeStyle2;
            this.Node1.NodeStyleSource = ObriRex.Navigator.NodeStyleSource.Local;
            this.Node1.Parent = null;
            this.Node1.Tag = null;
            this.Node1.Text = "Inbox (23)";
            this.Node1.Underline = false;
            this.Node1.Visible = true;
            // 
            // Group4
            // 
            this.Group4.ContextMenu = null;
            this.Group4.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Group4.GroupStyle = null;
            this.Group4.Image = null;
            this.Group4.Navigator = this.navigator1;
            this.Group4.NodeImageList = null;
            this.Group4.Panel = null;
            this.Group4.Tag = null;
            this.Group4.Text = "Contacts";
            this.Group4.Tooltip = "";
            this.Group4.Underline = false;
            this.Group4.UseDefaultStyle = true;
            // 
            // Node2
            // 
            this.Node2._Navigator = this.navigator1;
            this.Node2._Order = 0;
            this.Node2.ContextMenu = null;
            this.Node2.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Node2.Group = this.Group2;
            this.Node2.Image = null;
            this.Node2.Key = null;
            this.Node2.Navigator = this.navigator1;
            nodeStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            nodeStyle3.ForeColor = System.Drawing.Color.Black;
            nodeStyle3.HoverBackColor = System.Drawing.Color.LightGray;
            nodeStyle3.Parent = this.Node2;
            nodeStyle3.SelectedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(175)))), ((int)(((byte)(255)))));
            nodeStyle3.SelectedBackFadeColor = System.Drawing.Color.White;
            nodeStyle3.SelectedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(127)))), ((int)(((byte)(255)))));
            nodeStyle3.SelectedFillStyle = ObriRex.Navigator.SelectedFillStyle.Flat;
            nodeStyle3.SelectedForeColor = System.Drawing.Color.Black;
            nodeStyle3.UnderlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            nodeStyle3.UnderlineStyle = ObriRex.Navigator.UnderlineStyle.Solid;
            this.Node2.NodeStyle = nodeStyle3;
            this.Node2.NodeStyleSource = ObriRex.Navigator.NodeStyleSource.Local;
            this.Node2.Parent = this.Node1;
            this.Node2.Tag = null;
            this.Node2.Text = "For Follow Up (7)";
            this.Node2.Underline = false;
            this.Node2.Visible = true;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(216, 6);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 24);
            this.button1.TabIndex = 3;
            this.button1.Text = "OK";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(296, 6);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 24);
            this.button2.TabIndex = 3;
            this.button2.Text = "Cancel";
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(458, 88);
            this.panel1.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.label1.Location = new System.Drawing.Point(88, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(368, 32);
            this.label1.TabIndex = 4;
            this.label1.Text = "Choose the color scheme, you can review the result immediately in the Navigator\'" +
                "s preview.";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(88, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(232, 24);
            this.label3.TabIndex = 11;
            this.label3.Text = "Color Scheme Picker";
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.button2);
            this.panel2.Controls.Add(this.button3);
            this.panel2.Controls.Add(this.chkDark);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 290);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(458, 36);
            this.panel2.TabIndex = 5;
            // 
            // button3
            // 
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(376, 6);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 24);
            this.button3.TabIndex = 3;
            this.button3.Text = "Apply";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // chkDark
            // 
            this.chkDark.BackColor = System.Drawing.Color.Transparent;
            this.chkDark.Location = new System.Drawing.Point(8, 8);
            this.chkDark.Name = "chkDark";
            this.chkDark.TabIndex = 9;
            this.chkDark.Text = "Dark colors";
            // 
            // m_rbDefault
            // 
            this.m_rbDefault.Checked = true;
            this.m_rbDefault.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbDefault.Location = new System.Drawing.Point(100, 94);
            this.m_rbDefault.Name = "m_rbDefault";
            this.m_rbDefault.Size = new System.Drawing.Size(72, 24);
            this.m_rbDefault.TabIndex = 7;
            this.m_rbDefault.TabStop = true;
            this.m_rbDefault.Text = "Default";
            this.m_rbDefault.CheckedChanged += new System.EventHandler(this.m_rbDefault_CheckedChanged);
            // 
            // m_rbSky
            // 
            this.m_rbSky.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbSky.Location = new System.Drawing.Point(100, 114);
            this.m_rbSky.Name = "m_rbSky";
            this.m_rbSky.Size = new System.Drawing.Size(72, 24);
            this.m_rbSky.TabIndex = 7;
            this.m_rbSky.Text = "Sky";
            this.m_rbSky.CheckedChanged += new System.EventHandler(this.m_rbSky_CheckedChanged);
            // 
            // m_rbOcean
            // 
            this.m_rbOcean.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbOcean.Location = new System.Drawing.Point(100, 134);
            this.m_rbOcean.Name = "m_rbOcean";
            this.m_rbOcean.Size = new System.Drawing.Size(72, 24);
            this.m_rbOcean.TabIndex = 7;
            this.m_rbOcean.Text = "Ocean";
            this.m_rbOcean.CheckedChanged += new System.EventHandler(this.m_rbOcean_CheckedChanged);
            // 
            // m_rbForest
            // 
            this.m_rbForest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbForest.Location = new System.Drawing.Point(100, 154);
            this.m_rbForest.Name = "m_rbForest";
            this.m_rbForest.Size = new System.Drawing.Size(72, 24);
            this.m_rbForest.TabIndex = 7;
            this.m_rbForest.Text = "Forest";
            this.m_rbForest.CheckedChanged += new System.EventHandler(this.m_rbForest_CheckedChanged);
            // 
            // m_rbSunset
            // 
            this.m_rbSunset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbSunset.Location = new System.Drawing.Point(100, 174);
            this.m_rbSunset.Name = "m_rbSunset";
            this.m_rbSunset.Size = new System.Drawing.Size(72, 24);
            this.m_rbSunset.TabIndex = 7;
            this.m_rbSunset.Text = "Sunset";
            this.m_rbSunset.CheckedChanged += new System.EventHandler(this.m_rbSunset_CheckedChanged);
            // 
            // m_rbRose
            // 
            this.m_rbRose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbRose.Location = new System.Drawing.Point(100, 194);
            this.m_rbRose.Name = "m_rbRose";
            this.m_rbRose.Size = new System.Drawing.Size(72, 24);
            this.m_rbRose.TabIndex = 7;
            this.m_rbRose.Text = "Rose";
            this.m_rbRose.CheckedChanged += new System.EventHandler(this.m_rbRose_CheckedChanged);
            // 
            // m_rbGold
            // 
            this.m_rbGold.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbGold.Location = new System.Drawing.Point(100, 214);
            this.m_rbGold.Name = "m_rbGold";
            this.m_rbGold.Size = new System.Drawing.Size(72, 24);
            this.m_rbGold.TabIndex = 7;
            this.m_rbGold.Text = "Gold";
            this.m_rbGold.CheckedChanged += new System.EventHandler(this.m_rbGold_CheckedChanged);
            // 
            // m_rbWood
            // 
            this.m_rbWood.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbWood.Location = new System.Drawing.Point(100, 234);
            this.m_rbWood.Name = "m_rbWood";
            this.m_rbWood.Size = new System.Drawing.Size(72, 24);
            this.m_rbWood.TabIndex = 7;
            this.m_rbWood.Text = "Wood";
            this.m_rbWood.CheckedChanged += new System.EventHandler(this.m_rbWood_CheckedChanged);
            // 
            // m_rbSilver
            // 
            this.m_rbSilver.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_rbSilver.Location = new System.Drawing.Point(100, 254);
            this.m_rbSilver.Name = "m_rbSilver";
            this.m_rbSilver.Size = new System.Drawing.Size(72, 24);
            this.m_rbSilver.TabIndex = 7;
            this.m_rbSilver.Text = "Silver";
            this.m_rbSilver.CheckedChanged += new System.EventHandler(this.m_rbSilver_CheckedChanged);
            // 
            // Node6
            // 
            this.Node6._Navigator = this.navigator1;
            this.Node6._Order = 1;
            this.Node6.ContextMenu = null;
            this.Node6.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Node6.Group = this.Group2;
            this.Node6.Image = null;
            this.Node6.Key = null;
            this.Node6.Navigator = this.navigator1;
            this.Node6.NodeStyle = null;
            this.Node6.NodeStyleSource = ObriRex.Navigator.NodeStyleSource.Parent;
            this.Node6.Parent = this.Node1;
            this.Node6.Tag = null;
            this.Node6.Text = "Unread Email (11)";
            this.Node6.Underline = false;
            this.Node6.Visible = true;
            // 
            // Node3
            // 
            this.Node3._Navigator = this.navigator1;
            this.Node3._Order = 2;
            this.Node3.ContextMenu = null;
            this.Node3.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Node3.Group = this.Group2;
            this.Node3.Image = null;
            this.Node3.Key = null;
            this.Node3.Navigator = this.navigator1;
            this.Node3.NodeStyle = null;
            this.Node3.NodeStyleSource = ObriRex.Navigator.NodeStyleSource.Default;
            this.Node3.Parent = this.Node1;
            this.Node3.Tag = null;
            this.Node3.Text = "My Folders";
            this.Node3.Underline = false;
            this.Node3.Visible = true;
            // 
            // Node4
            // 
            this.Node4._Navigator = this.navigator1;
            this.Node4._Order = 0;
            this.Node4.ContextMenu = null;
            this.Node4.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Node4.Group = this.Group2;
            this.Node4.Image = null;
            this.Node4.Key = null;
            this.Node4.Navigator = this.navigator1;
            this.Node4.NodeStyle = null;
            this.Node4.NodeStyleSource = ObriRex.Navigator.NodeStyleSource.Parent;
            this.Node4.Parent = this.Node3;
            this.Node4.Tag = null;
            this.Node4.Text = "Info (128)";
            this.Node4.Underline = false;
            this.Node4.Visible = true;
            // 
            // Node5
            // 
            this.Node5._Navigator = this.navigator1;
            this.Node5._Order = 1;
            this.Node5.ContextMenu = null;
            this.Node5.ContextMenuSource = ObriRex.Navigator.ContextMenuSource.None;
            this.Node5.Group = this.Group2;
            this.Node5.Image = null;
            this.Node5.Key = null;
            this.Node5.Navigator = this.navigator1;
            this.Node5.NodeStyle = null;
            this.Node5.NodeStyleSource = ObriRex.Navigator.NodeStyleSource.Parent;
            this.Node5.Parent = this.Node3;
            this.Node5.Tag = null;
            this.Node5.Text = "Personal (59)";
            this.Node5.Underline = false;
            this.Node5.Visible = true;
            // 
            // ColorSchemePickerForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.ClientSize = new System.Drawing.Size(458, 326);
            this.Controls.Add(this.navigator1);
            this.Controls.Add(this.m_rbDefault);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_rbSky);
            this.Controls.Add(this.m_rbOcean);
            this.Controls.Add(this.m_rbForest);
            this.Controls.Add(this.m_rbSunset);
            this.Controls.Add(this.m_rbRose);
            this.Controls.Add(this.m_rbGold);
            this.Controls.Add(this.m_rbWood);
            this.Controls.Add(this.m_rbSilver);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorSchemePickerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Color Scheme Picker";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion



        /// <summary>
        /// Raised both when this button is checked and when it is cleared, since the handler does
        /// not test Checked. The preview ends up showing whichever scheme handler ran last. Unlike
        /// the other schemes, this one has no dark variant, so chkDark is ignored.
        /// </summary>
        private void m_rbDefault_CheckedChanged(object sender, System.EventArgs e)
        {
            // A new preview style is about to be built, so the next Apply must not be skipped.
            bApplied=false;

			// Both the navigator style and the default group style are replaced with factory
			// objects, which discards every setting on the previous preview style.
			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetDefaultStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetDefaultGroupStyle();
			// The factory style carries its own layout values, so the edited navigator's border,
			// fill, selected-node fill and group size are copied back. This way only colors differ
			// in the preview.
			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;


            // Nodes with a local NodeStyle do not pick up the new group colors by themselves, so
            // their foreground and selection colors are copied from the new tree node style.
            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                // Tagged nodes with Parent or Default style sources have a null NodeStyle and
                // already follow the new style.
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }




			// Setting Style and node colors does not repaint the preview on its own; Invalidate
			// schedules the redraw.
			navigator1.Invalidate();

        }

        /// <summary>
        /// Follows the same steps as the Default handler, using the Sky factory styles.
        /// </summary>
        private void m_rbSky_CheckedChanged(object sender, System.EventArgs e)
        {
            bApplied=false;

			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetSkyStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetSkyGroupStyle();

			// When dark colors are wanted, both the navigator style and the group style are
			// replaced with the dark Sky versions, and the light ones built just above are
			// dropped.
			if (chkDark.Checked)
			{
				navigator1.Style=oFactory.GetDarkSkyStyle();
			    navigator1.Style.DefaultGroupStyle=oFactory.GetDarkSkyGroupStyle();
			}

			// Re-applied after the dark branch so the layout settings survive whichever style was
			// chosen.
			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;


            // Recolors the locally styled preview nodes from the Sky (or dark Sky) node style, as
            // in the Default handler.
            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }




			navigator1.Invalidate();

        }

        /// <summary>
        /// Follows the same steps as the Sky handler, using the Ocean and dark Ocean factory
        /// styles.
        /// </summary>
        private void m_rbOcean_CheckedChanged(object sender, System.EventArgs e)
        {
            bApplied=false;

			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetOceanStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetOceanGroupStyle();

			// The dark Ocean styles replace both light ones when Dark colors is checked.
			if (chkDark.Checked)
			{
				navigator1.Style=oFactory.GetDarkOceanStyle();
			    navigator1.Style.DefaultGroupStyle=oFactory.GetDarkOceanGroupStyle();
			}

			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;


            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }




			navigator1.Invalidate();



        }

        /// <summary>
        /// Follows the same steps as the Sky handler, using the Forest and dark Forest factory
        /// styles.
        /// </summary>
        private void m_rbForest_CheckedChanged(object sender, System.EventArgs e)
        {
            bApplied=false;

			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetForestStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetForestGroupStyle();

			if (chkDark.Checked)
			{
				navigator1.Style=oFactory.GetDarkForestStyle();
			    navigator1.Style.DefaultGroupStyle=oFactory.GetDarkForestGroupStyle();
			}

			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;


            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }







			navigator1.Invalidate();

        }

        /// <summary>
        /// Follows the same steps as the Sky handler, using the Sunset and dark Sunset factory
        /// styles.
        /// </summary>
        private void m_rbSunset_CheckedChanged(object sender, System.EventArgs e)
        {
            bApplied=false;

			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetSunsetStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetSunsetGroupStyle();

			if (chkDark.Checked)
			{
				navigator1.Style=oFactory.GetDarkSunsetStyle();
			    navigator1.Style.DefaultGroupStyle=oFactory.GetDarkSunsetGroupStyle();
			}

			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;



            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }


			navigator1.Invalidate();

        }

        /// <summary>
        /// Follows the same steps as the Sky handler, using the Gold and dark Gold factory styles.
        /// </summary>
        private void m_rbGold_CheckedChanged(object sender, System.EventArgs e)
        {
            bApplied=false;

			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetGoldStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetGoldGroupStyle();

			if (chkDark.Checked)
			{
				navigator1.Style=oFactory.GetDarkGoldStyle();
			    navigator1.Style.DefaultGroupStyle=oFactory.GetDarkGoldGroupStyle();
			}

			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;




            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }






			navigator1.Invalidate();

        }

        /// <summary>
        /// Follows the same steps as the Sky handler, using the Wood and dark Wood factory styles.
        /// </summary>
        private void m_rbWood_CheckedChanged(object sender, System.EventArgs e)
        {
            bApplied=false;

			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetWoodStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetWoodGroupStyle();

			if (chkDark.Checked)
			{
				navigator1.Style=oFactory.GetDarkWoodStyle();
			    navigator1.Style.DefaultGroupStyle=oFactory.GetDarkWoodGroupStyle();
			}

			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;


            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }






			navigator1.Invalidate();

        }

        /// <summary>
        /// Follows the same steps as the Sky handler, using the Silver and dark Silver factory
        /// styles.
        /// </summary>
        private void m_rbSilver_CheckedChanged(object sender, System.EventArgs e)
        {
            bApplied=false;

			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetSilverStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetSilverGroupStyle();

			if (chkDark.Checked)
			{
				navigator1.Style=oFactory.GetDarkSilverStyle();
			    navigator1.Style.DefaultGroupStyle=oFactory.GetDarkSilverGroupStyle();
			}

			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;


            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }






			navigator1.Invalidate();

        }

        /// <summary>
        /// Follows the same steps as the Sky handler, using the Rose and dark Rose factory styles.
        /// </summary>
        private void m_rbRose_CheckedChanged(object sender, System.EventArgs e)
        {
			bApplied=false;

			NavigatorStyleFactory oFactory=NavigatorStyleFactory.GetInstance();
			navigator1.Style=oFactory.GetRoseStyle();
			navigator1.Style.DefaultGroupStyle=oFactory.GetRoseGroupStyle();

			if (chkDark.Checked)
			{
				navigator1.Style=oFactory.GetDarkRoseStyle();
			    navigator1.Style.DefaultGroupStyle=oFactory.GetDarkRoseGroupStyle();
			}


			navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
			navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;
            navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;

			navigator1.Style.GroupSize=m_oNavigator.Style.GroupSize;


            Node[] nodes = navigator1.GetNodesByTag("color nodes");
            foreach (Node nd in nodes)
            {
                if (nd.NodeStyle != null)
                {
                    nd.NodeStyle.ForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor;

                    nd.NodeStyle.SelectedBackColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBackColor;
                    nd.NodeStyle.SelectedForeColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedForeColor;
                    nd.NodeStyle.SelectedBorderColor =
                        navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedBorderColor;
                }
            }


			navigator1.Invalidate();

        }

        /// <summary>
        /// OK button. Its DialogResult is OK, so the dialog closes after this handler returns.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            // Clearing the flag makes button3_Click run in full even right after Apply was
            // pressed, so OK always applies the preview.
            bApplied=false;
			button3_Click(sender,e);
        }

        /// <summary>
        /// Apply button, also called from button1_Click. It applies navigator1.Style to the edited
        /// navigator as one designer change.
        /// </summary>
        private void button3_Click(object sender, System.EventArgs e)
        {
            // Repeated Apply clicks with no scheme change in between do nothing.
            if (bApplied) return;

			bApplied=true;

			// Reference to the edited navigator's style before the change, passed as the old value
			// to InvokeComponentChanged.
			NavigatorStyle oStyle=m_oNavigator.Style;


			// The Style property descriptor lets the change go through the component model, so the
			// designer can serialize and undo it.
			PropertyDescriptorCollection oProperties=TypeDescriptor.GetProperties(m_oNavigator);
			PropertyDescriptor oPD=oProperties.Find("Style",false);


			// Disposing a DesignerTransaction that was never committed cancels it, so an exception
			// before Commit rolls back the grouped change.
			using (System.ComponentModel.Design.DesignerTransaction oTransaction=m_oDesignerHost.CreateTransaction("Applying Navigator style"))
			{
				// Must be raised before the style is modified so the designer can record the state
				// for undo.
				m_oComponentDesigner.InvokeComponentChanging(oPD);


				// The following lines copy the edited navigator's non-color settings (border,
				// fill, hover tracking, fonts, hover and underline settings, tree lines and
				// behavior, selected fill) into the preview style. Only the scheme's colors then
				// change on the target.
				navigator1.Style.BorderStyle=m_oNavigator.Style.BorderStyle;
				navigator1.Style.FillStyle=m_oNavigator.Style.FillStyle;

				navigator1.Style.TrackNodeHover=m_oNavigator.Style.TrackNodeHover;


				// The group font is kept from the edited navigator, so a scheme never changes
				// fonts.
				navigator1.Style.DefaultGroupStyle.Font=m_oNavigator.Style.DefaultGroupStyle.Font;

				navigator1.Style.DefaultGroupStyle.HoverBackColor=m_oNavigator.Style.DefaultGroupStyle.HoverBackColor;
				navigator1.Style.DefaultGroupStyle.HoverForeColor=m_oNavigator.Style.DefaultGroupStyle.HoverForeColor;

				navigator1.Style.DefaultGroupStyle.UnderlineColor=m_oNavigator.Style.DefaultGroupStyle.UnderlineColor;
				navigator1.Style.DefaultGroupStyle.UnderlineStyle=m_oNavigator.Style.DefaultGroupStyle.UnderlineStyle;



                // Tree behavior and line settings are taken from the edited navigator, while the
                // tree colors that are not copied here come from the chosen scheme.
                navigator1.Style.DefaultGroupStyle.TreeStyle.AutoCollapse = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.AutoCollapse;
                navigator1.Style.DefaultGroupStyle.TreeStyle.FlashColor = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.FlashColor;
                navigator1.Style.DefaultGroupStyle.TreeStyle.HighlightSelectedPath = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.HighlightSelectedPath;
                navigator1.Style.DefaultGroupStyle.TreeStyle.LineColor = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.LineColor;
                navigator1.Style.DefaultGroupStyle.TreeStyle.LineStyle = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.LineStyle;
                navigator1.Style.DefaultGroupStyle.TreeStyle.ShowLines = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.ShowLines;
                navigator1.Style.DefaultGroupStyle.TreeStyle.ShowPlusMinus = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.ShowPlusMinus;
                navigator1.Style.DefaultGroupStyle.TreeStyle.ShowSubitemsIndicator = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.ShowSubitemsIndicator;

                // The node font, hover background, underline and selected fill style are kept from
                // the edited navigator; the remaining node colors come from the scheme.
                navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.Font =
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.Font;
                navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.HoverBackColor=
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.HoverBackColor;
                navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.UnderlineColor = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.UnderlineColor;
                navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.UnderlineStyle = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.UnderlineStyle;
                navigator1.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle = 
                        m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.SelectedFillStyle;
				
			
				// Hands the merged preview style and its default group style to the edited
				// navigator.
				m_oNavigator.ApplyStyle(navigator1.Style,navigator1.Style.DefaultGroupStyle);


				// Sets Style through the descriptor rather than directly, so the change passes
				// through the component model.
				oPD.SetValue(m_oNavigator,navigator1.Style);

				// Reports the old and new style values, which the designer uses to mark the
				// component as modified.
				m_oComponentDesigner.InvokeComponentChanged(oPD,oStyle,navigator1.Style); 



				// Commits the grouped change as one undo unit named "Applying Navigator style".
				oTransaction.Commit();
			}
        }

		/// <summary>
		/// Raised when the dialog is shown and again when it is hidden.
		/// </summary>
		protected override void OnVisibleChanged(System.EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Repaints the edited navigator, so styles applied from the dialog show on the design
			// surface after it closes.
			m_oNavigator.Refresh();
		}




      
    }
}
