using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace RALRAREX.DeDuplicator
{
    public partial class FormMain : Form
    {
        #region Private Section

        // internal methods
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            System.Windows.Forms.Panel panelButtons1;
            this._buttonScan = new RALRAREX.WinForms.SplitButton();
            this._contextMenuScan = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._miScanRemovable = new System.Windows.Forms.ToolStripMenuItem();
            this._buttonNew = new System.Windows.Forms.Button();
            this._buttonLoad = new System.Windows.Forms.Button();
            this._textBoxProjectFile = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label labelDbFile;
            System.Windows.Forms.GroupBox groupBoxOptions;
            this._cbStrongHash = new System.Windows.Forms.CheckBox();
            this._cbHashMethod = new System.Windows.Forms.ComboBox();
            this._cbKeepFileInfo = new System.Windows.Forms.CheckBox();
            this._cbExcludeSystem = new System.Windows.Forms.CheckBox();
            this._cbExcludeSmallFiles = new System.Windows.Forms.CheckBox();
            this._tbSmallFileLength = new System.Windows.Forms.TextBox();
            this._cbExcludeHidden = new System.Windows.Forms.CheckBox();
            this._cbFuzzyImageSearch = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.GroupBox groupBoxSelectedFolders;
            this._gridScanPaths = new System.Windows.Forms.DataGridView();
            this._colDirectoryPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colDirectoryRemove = new System.Windows.Forms.DataGridViewButtonColumn();
            System.Windows.Forms.GroupBox groupBoxExcludePatterns;
            this._gridExcludePatterns = new System.Windows.Forms.DataGridView();
            this._colExcludeInverse = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this._colExcludePattern = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colExcludeRemove = new System.Windows.Forms.DataGridViewButtonColumn();
            System.Windows.Forms.SplitContainer splitContainer2;
            System.Windows.Forms.SplitContainer splitContainer1;
            System.Windows.Forms.GroupBox groupBoxTreeView;
            this._tvDirectories = new FormMain.FixedTreeView();
            System.Windows.Forms.ImageList imageListTreeView;
            System.Windows.Forms.Label label5;
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Label label6;
            System.Windows.Forms.Label label4;
            System.Windows.Forms.Label label7;
            System.Windows.Forms.Label label8;
            System.Windows.Forms.Label label9;
            System.Windows.Forms.Label label10;
            System.Windows.Forms.Label label21;
            System.Windows.Forms.Label label11;
            System.Windows.Forms.Label label12;
            System.Windows.Forms.Label label13;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label14;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
            this._tbStatLTotal = new System.Windows.Forms.TextBox();
            this._tbStatQTotal = new System.Windows.Forms.TextBox();
            this._tbStatLAudioVideo = new System.Windows.Forms.TextBox();
            this._panelStatFileQuantity = new System.Windows.Forms.Panel();
            this._panelStatFileLength = new System.Windows.Forms.Panel();
            this._panelStatFileTypes = new System.Windows.Forms.Panel();
            this._tbStatQClones = new System.Windows.Forms.TextBox();
            this._tbStatQOriginals = new System.Windows.Forms.TextBox();
            this._tbStatQUnique = new System.Windows.Forms.TextBox();
            this._tbStatLClones = new System.Windows.Forms.TextBox();
            this._tbStatLOriginals = new System.Windows.Forms.TextBox();
            this._tbStatLUnique = new System.Windows.Forms.TextBox();
            this._tbStatLExecutable = new System.Windows.Forms.TextBox();
            this._tbStatLImages = new System.Windows.Forms.TextBox();
            this._tbStatLOther = new System.Windows.Forms.TextBox();
            System.Windows.Forms.SplitContainer splitContainer3;
            System.Windows.Forms.GroupBox groupBoxFiles;
            this._gridFiles = new System.Windows.Forms.DataGridView();
            this._colFileAction = new System.Windows.Forms.DataGridViewImageColumn();
            this._colFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colFileLength = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colFileDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colFileNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colFilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.Panel panel2;
            this._buttonMark = new RALRAREX.WinForms.SplitButton();
            this._buttonView = new RALRAREX.WinForms.SplitButton();
            this._buttonDeleteFiles = new RALRAREX.WinForms.SplitButton();
            this._buttonReportFiles = new RALRAREX.WinForms.SplitButton();
            System.Windows.Forms.ContextMenuStrip contextMenuMark;
            System.Windows.Forms.ToolStripMenuItem miMarkHold;
            System.Windows.Forms.ToolStripMenuItem miMarkDelete;
            System.Windows.Forms.ToolStripMenuItem miMarkHardLink;
            System.Windows.Forms.ToolStripMenuItem miClearAllMarks;
            System.Windows.Forms.ContextMenuStrip contextMenuView;
            System.Windows.Forms.ToolStripMenuItem miShowPreview;
            System.Windows.Forms.ToolStripMenuItem miShowOpenFile;
            System.Windows.Forms.ToolStripMenuItem miShowOpenDirectory;
            System.Windows.Forms.ContextMenuStrip contextMenuPutToTrash;
            System.Windows.Forms.ToolStripMenuItem miMoveToRBin;
            System.Windows.Forms.ToolStripMenuItem miDeleteFiles;
            System.Windows.Forms.ContextMenuStrip contextMenuReport;
            System.Windows.Forms.ToolStripMenuItem miReportDuplicate;
            System.Windows.Forms.ToolStripMenuItem miReportUnique;
            System.Windows.Forms.GroupBox groupBoxPreview;
            System.Windows.Forms.GroupBox groupBoxFilter;
            this._tbFileFilter = new System.Windows.Forms.TextBox();
            System.Windows.Forms.GroupBox groupBox3;
            this._listRules = new System.Windows.Forms.ListView();
            System.Windows.Forms.ColumnHeader columnHeader1;
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
            System.Windows.Forms.Panel panelButtons2;
            this._buttonResolve = new RALRAREX.WinForms.SplitButton();
            this._buttonStop = new System.Windows.Forms.Button();
            System.Windows.Forms.ContextMenuStrip contextMenuResolve;
            System.Windows.Forms.ToolStripMenuItem miResolveCurrent;
            System.Windows.Forms.ToolStripMenuItem miResolveAll;
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanelAbout;
            this._labelProductName = new System.Windows.Forms.Label();
            this._labelVersion = new System.Windows.Forms.Label();
            this._labelCopyright = new System.Windows.Forms.Label();
            this._labelCompanyName = new System.Windows.Forms.Label();
            this._linkLabelNewVersion = new System.Windows.Forms.LinkLabel();
            this._linkSendMessage = new System.Windows.Forms.LinkLabel();
            this._linkVisitHomepage = new System.Windows.Forms.LinkLabel();
            System.Windows.Forms.GroupBox groupBoxOverview;
            this._gridVolumes = new System.Windows.Forms.DataGridView();
            System.Windows.Forms.GroupBox groupBoxVolumes;
            this._colVolumeDrive = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colVolumeLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colVolumeSerialNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colVolumeLastSeen = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this._colVolumeNumberOfFiles = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this._colVolumeLengthOfFiles = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colVolumeActionRemove = new System.Windows.Forms.DataGridViewButtonColumn();
            this._boxMessages = new System.Windows.Forms.GroupBox();
            this._lbMessages = new System.Windows.Forms.ListBox();
            this._buttonApplyRules = new System.Windows.Forms.Button();
            this._tabPageProgress = new System.Windows.Forms.TabPage();
            this._dialogSaveFile = new System.Windows.Forms.SaveFileDialog();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabPageConfig = new System.Windows.Forms.TabPage();
            this._tabPageDuplicates = new System.Windows.Forms.TabPage();
            this._tabPageAutomation = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this._tabPageAbout = new System.Windows.Forms.TabPage();
            this._textBoxHelp = new System.Windows.Forms.RichTextBox();
            this._dialogOpenFile = new System.Windows.Forms.OpenFileDialog();
            this._dialogSaveReport = new System.Windows.Forms.SaveFileDialog();
            System.Windows.Forms.ToolStripMenuItem miReportAll;
            System.Windows.Forms.ToolStripMenuItem miScanAll;

            panelButtons1 = new System.Windows.Forms.Panel();
            miScanAll = new System.Windows.Forms.ToolStripMenuItem();
            labelDbFile = new System.Windows.Forms.Label();
            groupBoxOptions = new System.Windows.Forms.GroupBox();
            groupBoxSelectedFolders = new System.Windows.Forms.GroupBox();
            groupBoxExcludePatterns = new System.Windows.Forms.GroupBox();
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            groupBoxTreeView = new System.Windows.Forms.GroupBox();
            imageListTreeView = new System.Windows.Forms.ImageList(this.components);
            label5 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            label21 = new System.Windows.Forms.Label();
            label11 = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label14 = new System.Windows.Forms.Label();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            splitContainer3 = new System.Windows.Forms.SplitContainer();
            groupBoxFiles = new System.Windows.Forms.GroupBox();
            panel2 = new System.Windows.Forms.Panel();
            contextMenuMark = new System.Windows.Forms.ContextMenuStrip(this.components);
            miMarkHold = new System.Windows.Forms.ToolStripMenuItem();
            miMarkDelete = new System.Windows.Forms.ToolStripMenuItem();
            miMarkHardLink = new System.Windows.Forms.ToolStripMenuItem();
            miClearAllMarks = new System.Windows.Forms.ToolStripMenuItem();
            contextMenuView = new System.Windows.Forms.ContextMenuStrip(this.components);
            miShowPreview = new System.Windows.Forms.ToolStripMenuItem();
            miShowOpenFile = new System.Windows.Forms.ToolStripMenuItem();
            miShowOpenDirectory = new System.Windows.Forms.ToolStripMenuItem();
            contextMenuPutToTrash = new System.Windows.Forms.ContextMenuStrip(this.components);
            miMoveToRBin = new System.Windows.Forms.ToolStripMenuItem();
            miDeleteFiles = new System.Windows.Forms.ToolStripMenuItem();
            contextMenuReport = new System.Windows.Forms.ContextMenuStrip(this.components);
            miReportDuplicate = new System.Windows.Forms.ToolStripMenuItem();
            miReportAll = new System.Windows.Forms.ToolStripMenuItem();
            miReportUnique = new System.Windows.Forms.ToolStripMenuItem();
            groupBoxPreview = new System.Windows.Forms.GroupBox();
            groupBoxFilter = new System.Windows.Forms.GroupBox();
            groupBox3 = new System.Windows.Forms.GroupBox();
            columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            panelButtons2 = new System.Windows.Forms.Panel();
            contextMenuResolve = new System.Windows.Forms.ContextMenuStrip(this.components);
            miResolveCurrent = new System.Windows.Forms.ToolStripMenuItem();
            miResolveAll = new System.Windows.Forms.ToolStripMenuItem();
            flowLayoutPanelAbout = new System.Windows.Forms.FlowLayoutPanel();
            flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            groupBoxOverview = new System.Windows.Forms.GroupBox();
            groupBoxVolumes = new System.Windows.Forms.GroupBox();
            panelButtons1.SuspendLayout();
            this._contextMenuScan.SuspendLayout();
            groupBoxOptions.SuspendLayout();
            groupBoxSelectedFolders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridScanPaths)).BeginInit();
            groupBoxExcludePatterns.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridExcludePatterns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(splitContainer2)).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer1)).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            groupBoxTreeView.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer3)).BeginInit();
            splitContainer3.Panel1.SuspendLayout();
            splitContainer3.Panel2.SuspendLayout();
            splitContainer3.SuspendLayout();
            groupBoxFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridFiles)).BeginInit();
            panel2.SuspendLayout();
            contextMenuMark.SuspendLayout();
            contextMenuView.SuspendLayout();
            contextMenuPutToTrash.SuspendLayout();
            contextMenuReport.SuspendLayout();
            groupBoxFilter.SuspendLayout();
            groupBox3.SuspendLayout();
            panelButtons2.SuspendLayout();
            contextMenuResolve.SuspendLayout();
            flowLayoutPanelAbout.SuspendLayout();
            flowLayoutPanel3.SuspendLayout();
            groupBoxOverview.SuspendLayout();
            groupBoxVolumes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridVolumes)).BeginInit();
            this._boxMessages.SuspendLayout();
            this._tabPageProgress.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._tabPageConfig.SuspendLayout();
            this._tabPageDuplicates.SuspendLayout();
            this._tabPageAutomation.SuspendLayout();
            this.panel1.SuspendLayout();
            this._tabPageAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // miReportAll
            // 
            miReportAll.Name = "miReportAll";
            miReportAll.Size = new System.Drawing.Size(162, 22);
            miReportAll.Text = "Report All";
            miReportAll.Click += new System.EventHandler(this.OnReportAll);
            // 
            // miScanAll
            // 
            miScanAll.Name = "miScanAll";
            miScanAll.Size = new System.Drawing.Size(174, 22);
            miScanAll.Text = "Scan and compare";
            miScanAll.Click += new System.EventHandler(this.OnScan);
            // 
            // _miScanRemovable
            // 
            this._miScanRemovable.Name = "_miScanRemovable";
            this._miScanRemovable.Size = new System.Drawing.Size(174, 22);
            this._miScanRemovable.Text = "Catalog removable";
            this._miScanRemovable.Click += new System.EventHandler(this.OnScan);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._buttonApplyRules);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 564);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(810, 69);
            this.panel1.TabIndex = 8;
            // 
            // panelButtons1
            // 
            panelButtons1.Controls.Add(this._buttonScan);
            panelButtons1.Controls.Add(this._buttonNew);
            panelButtons1.Controls.Add(this._buttonLoad);
            panelButtons1.Controls.Add(this._textBoxProjectFile);
            panelButtons1.Controls.Add(labelDbFile);
            panelButtons1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelButtons1.Location = new System.Drawing.Point(3, 561);
            panelButtons1.Name = "panelButtons1";
            panelButtons1.Size = new System.Drawing.Size(804, 69);
            panelButtons1.TabIndex = 0;
            // 
            // _buttonScan
            // 
            this._buttonScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonScan.DropDownMenu = this._contextMenuScan;
            this._buttonScan.FollowDropDownClickedItem = true;
            this._buttonScan.FollowDropDownItem = miScanAll;
            this._buttonScan.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_find;
            this._buttonScan.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._buttonScan.Location = new System.Drawing.Point(612, 12);
            this._buttonScan.Margin = new System.Windows.Forms.Padding(3, 7, 23, 3);
            this._buttonScan.Name = "_buttonScan";
            this._buttonScan.Size = new System.Drawing.Size(172, 43);
            this._buttonScan.TabIndex = 4;
            this._buttonScan.Text = "Scan and compare";
            this._buttonScan.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonScan.UseVisualStyleBackColor = true;
            this._buttonScan.Click += new System.EventHandler(this.OnSplitButtonClicked);
            // 
            // _contextMenuScan
            // 
            this._contextMenuScan.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            miScanAll,
            this._miScanRemovable});
            this._contextMenuScan.Name = "contextMenuReport";
            this._contextMenuScan.Size = new System.Drawing.Size(175, 48);
            // 
            // _buttonNew
            // 
            this._buttonNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonNew.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_db_add;
            this._buttonNew.Location = new System.Drawing.Point(496, 12);
            this._buttonNew.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this._buttonNew.Name = "_buttonNew";
            this._buttonNew.Size = new System.Drawing.Size(100, 43);
            this._buttonNew.TabIndex = 3;
            this._buttonNew.Text = "&New";
            this._buttonNew.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonNew.UseVisualStyleBackColor = true;
            this._buttonNew.Click += new System.EventHandler(this.OnButtonNew);
            // 
            // _buttonLoad
            // 
            this._buttonLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonLoad.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_db_upload;
            this._buttonLoad.Location = new System.Drawing.Point(380, 12);
            this._buttonLoad.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this._buttonLoad.Name = "_buttonLoad";
            this._buttonLoad.Size = new System.Drawing.Size(100, 43);
            this._buttonLoad.TabIndex = 2;
            this._buttonLoad.Text = "&Load";
            this._buttonLoad.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonLoad.UseVisualStyleBackColor = true;
            this._buttonLoad.Click += new System.EventHandler(this.OnButtonLoad);
            // 
            // _textBoxProjectFile
            // 
            this._textBoxProjectFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxProjectFile.Location = new System.Drawing.Point(92, 23);
            this._textBoxProjectFile.Name = "_textBoxProjectFile";
            this._textBoxProjectFile.ReadOnly = true;
            this._textBoxProjectFile.Size = new System.Drawing.Size(270, 21);
            this._textBoxProjectFile.TabIndex = 1;
            // 
            // labelDbFile
            // 
            labelDbFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            labelDbFile.Location = new System.Drawing.Point(17, 21);
            labelDbFile.Name = "labelDbFile";
            labelDbFile.Size = new System.Drawing.Size(68, 24);
            labelDbFile.TabIndex = 0;
            labelDbFile.Text = "&Database";
            labelDbFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxOptions
            // 
            groupBoxOptions.Controls.Add(this._cbStrongHash);
            groupBoxOptions.Controls.Add(this._cbHashMethod);
            groupBoxOptions.Controls.Add(this._cbKeepFileInfo);
            groupBoxOptions.Controls.Add(this._cbExcludeSystem);
            groupBoxOptions.Controls.Add(this._cbExcludeSmallFiles);
            groupBoxOptions.Controls.Add(this._tbSmallFileLength);
            groupBoxOptions.Controls.Add(this._cbExcludeHidden);
            groupBoxOptions.Controls.Add(this._cbFuzzyImageSearch);
            groupBoxOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
            groupBoxOptions.Location = new System.Drawing.Point(0, 363);
            groupBoxOptions.Name = "groupBoxOptions";
            groupBoxOptions.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxOptions.Size = new System.Drawing.Size(504, 195);
            groupBoxOptions.TabIndex = 0;
            groupBoxOptions.TabStop = false;
            groupBoxOptions.Text = "Options";
            // 
            // _cbStrongHash
            // 
            this._cbStrongHash.Location = new System.Drawing.Point(7, 157);
            this._cbStrongHash.Name = "_cbStrongHash";
            this._cbStrongHash.Size = new System.Drawing.Size(198, 21);
            this._cbStrongHash.TabIndex = 6;
            this._cbStrongHash.Text = "Use strong hash function";
            this._cbStrongHash.UseVisualStyleBackColor = true;
            this._cbStrongHash.Click += new System.EventHandler(this.OnUseStrongHashMethod);
            // 
            // _cbHashMethod
            // 
            this._cbHashMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbHashMethod.Enabled = false;
            this._cbHashMethod.FormattingEnabled = true;
            this._cbHashMethod.Items.AddRange(new object[] {
            "SHA256",
            "SHA384",
            "SHA512"});
            this._cbHashMethod.Location = new System.Drawing.Point(234, 157);
            this._cbHashMethod.Name = "_cbHashMethod";
            this._cbHashMethod.Size = new System.Drawing.Size(73, 23);
            this._cbHashMethod.TabIndex = 7;
            // 
            // _cbKeepFileInfo
            // 
            this._cbKeepFileInfo.Checked = true;
            this._cbKeepFileInfo.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbKeepFileInfo.Location = new System.Drawing.Point(7, 103);
            this._cbKeepFileInfo.Name = "_cbKeepFileInfo";
            this._cbKeepFileInfo.Size = new System.Drawing.Size(424, 21);
            this._cbKeepFileInfo.TabIndex = 4;
            this._cbKeepFileInfo.Text = "Keep file information for removable media (CD-ROM, USB Stick)";
            this._cbKeepFileInfo.UseVisualStyleBackColor = true;
            // 
            // _cbExcludeSystem
            // 
            this._cbExcludeSystem.Checked = true;
            this._cbExcludeSystem.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbExcludeSystem.Location = new System.Drawing.Point(7, 76);
            this._cbExcludeSystem.Name = "_cbExcludeSystem";
            this._cbExcludeSystem.Size = new System.Drawing.Size(300, 21);
            this._cbExcludeSystem.TabIndex = 3;
            this._cbExcludeSystem.Text = "Exclude system files and directories";
            this._cbExcludeSystem.UseVisualStyleBackColor = true;
            // 
            // _cbExcludeSmallFiles
            // 
            this._cbExcludeSmallFiles.Checked = true;
            this._cbExcludeSmallFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbExcludeSmallFiles.Location = new System.Drawing.Point(7, 22);
            this._cbExcludeSmallFiles.Name = "_cbExcludeSmallFiles";
            this._cbExcludeSmallFiles.Size = new System.Drawing.Size(198, 21);
            this._cbExcludeSmallFiles.TabIndex = 0;
            this._cbExcludeSmallFiles.Text = "Exclude small files less then";
            this._cbExcludeSmallFiles.UseVisualStyleBackColor = true;
            // 
            // _tbSmallFileLength
            // 
            this._tbSmallFileLength.Location = new System.Drawing.Point(234, 22);
            this._tbSmallFileLength.Name = "_tbSmallFileLength";
            this._tbSmallFileLength.Size = new System.Drawing.Size(73, 21);
            this._tbSmallFileLength.TabIndex = 1;
            this._tbSmallFileLength.Text = "4 K";
            this._tbSmallFileLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _cbExcludeHidden
            // 
            this._cbExcludeHidden.Checked = true;
            this._cbExcludeHidden.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbExcludeHidden.Location = new System.Drawing.Point(7, 49);
            this._cbExcludeHidden.Name = "_cbExcludeHidden";
            this._cbExcludeHidden.Size = new System.Drawing.Size(300, 21);
            this._cbExcludeHidden.TabIndex = 2;
            this._cbExcludeHidden.Text = "Exclude hidden files and directories";
            this._cbExcludeHidden.UseVisualStyleBackColor = true;
            // 
            // _cbFuzzyImageSearch
            // 
            this._cbFuzzyImageSearch.Location = new System.Drawing.Point(7, 130);
            this._cbFuzzyImageSearch.Name = "_cbFuzzyImageSearch";
            this._cbFuzzyImageSearch.Size = new System.Drawing.Size(300, 21);
            this._cbFuzzyImageSearch.TabIndex = 5;
            this._cbFuzzyImageSearch.Text = "Search similar images ( jpg, png, gif etc.)";
            this._cbFuzzyImageSearch.UseVisualStyleBackColor = true;
            // 
            // groupBoxSelectedFolders
            // 
            groupBoxSelectedFolders.Controls.Add(this._gridScanPaths);
            groupBoxSelectedFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBoxSelectedFolders.Location = new System.Drawing.Point(0, 0);
            groupBoxSelectedFolders.Name = "groupBoxSelectedFolders";
            groupBoxSelectedFolders.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxSelectedFolders.Size = new System.Drawing.Size(504, 207);
            groupBoxSelectedFolders.TabIndex = 0;
            groupBoxSelectedFolders.TabStop = false;
            groupBoxSelectedFolders.Text = "Selected source directories";
            // 
            // _gridScanPaths
            // 
            this._gridScanPaths.AllowDrop = true;
            this._gridScanPaths.AllowUserToAddRows = false;
            this._gridScanPaths.AllowUserToResizeColumns = false;
            this._gridScanPaths.AllowUserToResizeRows = false;
            this._gridScanPaths.BackgroundColor = System.Drawing.SystemColors.Window;
            this._gridScanPaths.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._gridScanPaths.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._gridScanPaths.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._colDirectoryPath,
            this._colDirectoryRemove});
            this._gridScanPaths.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridScanPaths.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this._gridScanPaths.Location = new System.Drawing.Point(4, 28);
            this._gridScanPaths.MultiSelect = false;
            this._gridScanPaths.Name = "_gridScanPaths";
            this._gridScanPaths.RowHeadersVisible = false;
            this._gridScanPaths.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this._gridScanPaths.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._gridScanPaths.Size = new System.Drawing.Size(496, 176);
            this._gridScanPaths.TabIndex = 0;
            this._gridScanPaths.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnGridCellPreventChanges);
            this._gridScanPaths.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridScanPathsCellContentClick);
            this._gridScanPaths.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridRowUserChanged);
            this._gridScanPaths.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.OnGridRowUserChanged);
            this._gridScanPaths.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.OnGridRowPreventChanges);
            this._gridScanPaths.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnGridScanPathsDragDrop);
            this._gridScanPaths.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnGridScanPathsDragEnter);
            // 
            // _colDirectoryPath
            // 
            this._colDirectoryPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this._colDirectoryPath.HeaderText = "Path";
            this._colDirectoryPath.Name = "_colDirectoryPath";
            // 
            // _colDirectoryRemove
            // 
            this._colDirectoryRemove.HeaderText = "";
            this._colDirectoryRemove.MinimumWidth = 30;
            this._colDirectoryRemove.Name = "_colDirectoryRemove";
            this._colDirectoryRemove.ReadOnly = true;
            this._colDirectoryRemove.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._colDirectoryRemove.Width = 30;
            // 
            // groupBoxExcludePatterns
            // 
            groupBoxExcludePatterns.Controls.Add(this._gridExcludePatterns);
            groupBoxExcludePatterns.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBoxExcludePatterns.Location = new System.Drawing.Point(0, 0);
            groupBoxExcludePatterns.Name = "groupBoxExcludePatterns";
            groupBoxExcludePatterns.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxExcludePatterns.Size = new System.Drawing.Size(504, 150);
            groupBoxExcludePatterns.TabIndex = 0;
            groupBoxExcludePatterns.TabStop = false;
            groupBoxExcludePatterns.Text = "Exclude patterns";
            // 
            // _gridExcludePatterns
            // 
            this._gridExcludePatterns.AllowDrop = true;
            this._gridExcludePatterns.AllowUserToAddRows = false;
            this._gridExcludePatterns.AllowUserToResizeColumns = false;
            this._gridExcludePatterns.AllowUserToResizeRows = false;
            this._gridExcludePatterns.BackgroundColor = System.Drawing.SystemColors.Window;
            this._gridExcludePatterns.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._gridExcludePatterns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._gridExcludePatterns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._colExcludeInverse,
            this._colExcludePattern,
            this._colExcludeRemove});
            this._gridExcludePatterns.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridExcludePatterns.Location = new System.Drawing.Point(4, 28);
            this._gridExcludePatterns.MultiSelect = false;
            this._gridExcludePatterns.Name = "_gridExcludePatterns";
            this._gridExcludePatterns.RowHeadersVisible = false;
            this._gridExcludePatterns.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this._gridExcludePatterns.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._gridExcludePatterns.Size = new System.Drawing.Size(496, 119);
            this._gridExcludePatterns.TabIndex = 0;
            this._gridExcludePatterns.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnGridCellPreventChanges);
            this._gridExcludePatterns.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridExcludePatternsCellContentClick);
            this._gridExcludePatterns.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridExcludePatternsValueChanged);
            this._gridExcludePatterns.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnGridExcludePatternsRowValidating);
            this._gridExcludePatterns.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.OnGridRowUserChanged);
            this._gridExcludePatterns.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.OnGridRowPreventChanges);
            this._gridExcludePatterns.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnGridExcludePatternsDragDrop);
            this._gridExcludePatterns.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnGridExcludePatternsDragEnter);
            // 
            // _colExcludeInverse
            // 
            this._colExcludeInverse.Frozen = true;
            this._colExcludeInverse.HeaderText = "^";
            this._colExcludeInverse.MinimumWidth = 50;
            this._colExcludeInverse.Name = "_colExcludeInverse";
            this._colExcludeInverse.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._colExcludeInverse.ToolTipText = "Inverse selection. Take only files matching the pattern.";
            this._colExcludeInverse.Width = 50;
            // 
            // _colExcludePattern
            // 
            this._colExcludePattern.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this._colExcludePattern.HeaderText = "Pattern";
            this._colExcludePattern.Name = "_colExcludePattern";
            // 
            // _colExcludeRemove
            // 
            this._colExcludeRemove.HeaderText = "";
            this._colExcludeRemove.MinimumWidth = 30;
            this._colExcludeRemove.Name = "_colExcludeRemove";
            this._colExcludeRemove.ReadOnly = true;
            this._colExcludeRemove.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._colExcludeRemove.Width = 30;
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.Location = new System.Drawing.Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(groupBoxSelectedFolders);
            splitContainer2.Panel1MinSize = 100;
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(groupBoxExcludePatterns);
            splitContainer2.Panel2MinSize = 100;
            splitContainer2.Size = new System.Drawing.Size(504, 363);
            splitContainer2.SplitterDistance = 207;
            splitContainer2.SplitterWidth = 6;
            splitContainer2.TabIndex = 0;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(3, 3);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(groupBoxTreeView);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(splitContainer2);
            splitContainer1.Panel2.Controls.Add(groupBoxOptions);
            splitContainer1.Size = new System.Drawing.Size(804, 558);
            splitContainer1.SplitterDistance = 294;
            splitContainer1.SplitterWidth = 6;
            splitContainer1.TabIndex = 1;
            // 
            // groupBoxTreeView
            // 
            groupBoxTreeView.Controls.Add(this._tvDirectories);
            groupBoxTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBoxTreeView.Location = new System.Drawing.Point(0, 0);
            groupBoxTreeView.Name = "groupBoxTreeView";
            groupBoxTreeView.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxTreeView.Size = new System.Drawing.Size(294, 558);
            groupBoxTreeView.TabIndex = 0;
            groupBoxTreeView.TabStop = false;
            groupBoxTreeView.Text = "Directories";
            // 
            // _tvDirectories
            // 
            this._tvDirectories.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tvDirectories.CausesValidation = false;
            this._tvDirectories.CheckBoxes = true;
            this._tvDirectories.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tvDirectories.ImageIndex = 3;
            this._tvDirectories.ImageList = imageListTreeView;
            this._tvDirectories.Location = new System.Drawing.Point(4, 28);
            this._tvDirectories.Name = "_tvDirectories";
            this._tvDirectories.SelectedImageIndex = 0;
            this._tvDirectories.Size = new System.Drawing.Size(286, 527);
            this._tvDirectories.TabIndex = 0;
            this._tvDirectories.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeViewDirectoriesBeforeCheck);
            this._tvDirectories.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewDirectoriesAfterCheck);
            this._tvDirectories.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeViewDirectoriesCollapse);
            this._tvDirectories.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeViewDirectoriesExpand);
            // 
            // imageListTreeView
            // 
            imageListTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeView.ImageStream")));
            imageListTreeView.TransparentColor = System.Drawing.Color.Transparent;
            imageListTreeView.Images.SetKeyName(0, "harddisk.png");
            imageListTreeView.Images.SetKeyName(1, "diskdrive.png");
            imageListTreeView.Images.SetKeyName(2, "harddisk_network.png");
            imageListTreeView.Images.SetKeyName(3, "folder_closed.png");
            imageListTreeView.Images.SetKeyName(4, "folder.png");
            // 
            // label5
            // 
            label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label5.AutoSize = true;
            label5.ForeColor = System.Drawing.Color.CornflowerBlue;
            label5.Location = new System.Drawing.Point(70, 193);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(47, 20);
            label5.TabIndex = 8;
            label5.Text = "Unique";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label1.AutoSize = true;
            label1.ForeColor = System.Drawing.Color.DarkOrchid;
            label1.Location = new System.Drawing.Point(61, 213);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(56, 22);
            label1.TabIndex = 11;
            label1.Text = "Originals";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(348, 173);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(34, 20);
            label3.TabIndex = 17;
            label3.Text = "Total";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label6.AutoSize = true;
            label6.ForeColor = System.Drawing.Color.CornflowerBlue;
            label6.Location = new System.Drawing.Point(335, 193);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(47, 20);
            label6.TabIndex = 21;
            label6.Text = "Unique";
            label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label4.AutoSize = true;
            label4.ForeColor = System.Drawing.Color.Tomato;
            label4.Location = new System.Drawing.Point(337, 235);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(45, 18);
            label4.TabIndex = 26;
            label4.Text = "Clones";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label7.AutoSize = true;
            label7.ForeColor = System.Drawing.Color.SeaGreen;
            label7.Location = new System.Drawing.Point(599, 213);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(48, 22);
            label7.TabIndex = 3;
            label7.Text = "Images";
            label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label8
            // 
            label8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label8.AutoSize = true;
            label8.ForeColor = System.Drawing.Color.SlateBlue;
            label8.Location = new System.Drawing.Point(564, 193);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(83, 20);
            label8.TabIndex = 0;
            label8.Text = "Audio & Video";
            label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label8.UseMnemonic = false;
            // 
            // label9
            // 
            label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label9.AutoSize = true;
            label9.ForeColor = System.Drawing.Color.Brown;
            label9.Location = new System.Drawing.Point(574, 235);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(73, 18);
            label9.TabIndex = 6;
            label9.Text = "Applications";
            label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(610, 173);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(37, 20);
            label10.TabIndex = 28;
            label10.Text = "Other";
            label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label21
            // 
            label21.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label21.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(label21, 2);
            label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label21.Location = new System.Drawing.Point(3, 0);
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size(259, 30);
            label21.TabIndex = 0;
            label21.Text = "Total number of files by category";
            label21.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // label11
            // 
            label11.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label11.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(label11, 2);
            label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label11.Location = new System.Drawing.Point(268, 0);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(259, 30);
            label11.TabIndex = 2;
            label11.Text = "Total file length by category";
            label11.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // label12
            // 
            label12.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label12.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(label12, 2);
            label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label12.Location = new System.Drawing.Point(533, 0);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(260, 30);
            label12.TabIndex = 4;
            label12.Text = "Total file length by file type";
            label12.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // label13
            // 
            label13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label13.AutoSize = true;
            label13.ForeColor = System.Drawing.Color.DarkOrchid;
            label13.Location = new System.Drawing.Point(326, 213);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(56, 22);
            label13.TabIndex = 24;
            label13.Text = "Originals";
            label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label2.AutoSize = true;
            label2.ForeColor = System.Drawing.Color.Tomato;
            label2.Location = new System.Drawing.Point(72, 235);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(45, 18);
            label2.TabIndex = 13;
            label2.Text = "Clones";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label14
            // 
            label14.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(83, 173);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(34, 20);
            label14.TabIndex = 6;
            label14.Text = "Total";
            label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 6;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            tableLayoutPanel2.Controls.Add(label12, 4, 0);
            tableLayoutPanel2.Controls.Add(label11, 2, 0);
            tableLayoutPanel2.Controls.Add(this._tbStatLTotal, 3, 2);
            tableLayoutPanel2.Controls.Add(this._tbStatQTotal, 1, 2);
            tableLayoutPanel2.Controls.Add(label3, 2, 2);
            tableLayoutPanel2.Controls.Add(label8, 4, 3);
            tableLayoutPanel2.Controls.Add(this._tbStatLAudioVideo, 5, 3);
            tableLayoutPanel2.Controls.Add(this._panelStatFileQuantity, 0, 1);
            tableLayoutPanel2.Controls.Add(this._panelStatFileLength, 2, 1);
            tableLayoutPanel2.Controls.Add(this._panelStatFileTypes, 4, 1);
            tableLayoutPanel2.Controls.Add(label21, 0, 0);
            tableLayoutPanel2.Controls.Add(label14, 0, 2);
            tableLayoutPanel2.Controls.Add(this._tbStatQClones, 1, 5);
            tableLayoutPanel2.Controls.Add(label2, 0, 5);
            tableLayoutPanel2.Controls.Add(label1, 0, 4);
            tableLayoutPanel2.Controls.Add(this._tbStatQOriginals, 1, 4);
            tableLayoutPanel2.Controls.Add(this._tbStatQUnique, 1, 3);
            tableLayoutPanel2.Controls.Add(label5, 0, 3);
            tableLayoutPanel2.Controls.Add(label4, 2, 5);
            tableLayoutPanel2.Controls.Add(this._tbStatLClones, 3, 5);
            tableLayoutPanel2.Controls.Add(label13, 2, 4);
            tableLayoutPanel2.Controls.Add(this._tbStatLOriginals, 3, 4);
            tableLayoutPanel2.Controls.Add(label6, 2, 3);
            tableLayoutPanel2.Controls.Add(this._tbStatLUnique, 3, 3);
            tableLayoutPanel2.Controls.Add(label9, 4, 5);
            tableLayoutPanel2.Controls.Add(this._tbStatLExecutable, 5, 5);
            tableLayoutPanel2.Controls.Add(label7, 4, 4);
            tableLayoutPanel2.Controls.Add(this._tbStatLImages, 5, 4);
            tableLayoutPanel2.Controls.Add(label10, 4, 2);
            tableLayoutPanel2.Controls.Add(this._tbStatLOther, 5, 2);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(4, 28);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 8;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel2.Size = new System.Drawing.Size(796, 273);
            tableLayoutPanel2.TabIndex = 1;
            // 
            // _tbStatLTotal
            // 
            this._tbStatLTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatLTotal.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatLTotal.Location = new System.Drawing.Point(386, 176);
            this._tbStatLTotal.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatLTotal.Name = "_tbStatLTotal";
            this._tbStatLTotal.ReadOnly = true;
            this._tbStatLTotal.Size = new System.Drawing.Size(143, 14);
            this._tbStatLTotal.TabIndex = 19;
            this._tbStatLTotal.TabStop = false;
            this._tbStatLTotal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatQTotal
            // 
            this._tbStatQTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatQTotal.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatQTotal.Location = new System.Drawing.Point(121, 176);
            this._tbStatQTotal.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatQTotal.Name = "_tbStatQTotal";
            this._tbStatQTotal.ReadOnly = true;
            this._tbStatQTotal.Size = new System.Drawing.Size(143, 14);
            this._tbStatQTotal.TabIndex = 7;
            this._tbStatQTotal.TabStop = false;
            this._tbStatQTotal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatLAudioVideo
            // 
            this._tbStatLAudioVideo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatLAudioVideo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatLAudioVideo.Location = new System.Drawing.Point(651, 196);
            this._tbStatLAudioVideo.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatLAudioVideo.Name = "_tbStatLAudioVideo";
            this._tbStatLAudioVideo.ReadOnly = true;
            this._tbStatLAudioVideo.Size = new System.Drawing.Size(144, 14);
            this._tbStatLAudioVideo.TabIndex = 2;
            this._tbStatLAudioVideo.TabStop = false;
            this._tbStatLAudioVideo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _panelStatFileQuantity
            // 
            this._panelStatFileQuantity.BackColor = System.Drawing.SystemColors.Control;
            tableLayoutPanel2.SetColumnSpan(this._panelStatFileQuantity, 2);
            this._panelStatFileQuantity.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelStatFileQuantity.Location = new System.Drawing.Point(3, 33);
            this._panelStatFileQuantity.Name = "_panelStatFileQuantity";
            this._panelStatFileQuantity.Size = new System.Drawing.Size(259, 137);
            this._panelStatFileQuantity.TabIndex = 1;
            this._panelStatFileQuantity.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPanelStatFileQuantityPaint);
            // 
            // _panelStatFileLength
            // 
            this._panelStatFileLength.BackColor = System.Drawing.SystemColors.Control;
            tableLayoutPanel2.SetColumnSpan(this._panelStatFileLength, 2);
            this._panelStatFileLength.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelStatFileLength.Location = new System.Drawing.Point(268, 33);
            this._panelStatFileLength.Name = "_panelStatFileLength";
            this._panelStatFileLength.Size = new System.Drawing.Size(259, 137);
            this._panelStatFileLength.TabIndex = 3;
            this._panelStatFileLength.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPanelStatFileLengthPaint);
            // 
            // _panelStatFileTypes
            // 
            this._panelStatFileTypes.BackColor = System.Drawing.SystemColors.Control;
            tableLayoutPanel2.SetColumnSpan(this._panelStatFileTypes, 2);
            this._panelStatFileTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelStatFileTypes.Location = new System.Drawing.Point(533, 33);
            this._panelStatFileTypes.Name = "_panelStatFileTypes";
            this._panelStatFileTypes.Size = new System.Drawing.Size(260, 137);
            this._panelStatFileTypes.TabIndex = 5;
            this._panelStatFileTypes.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPanelStatFileTypesPaint);
            // 
            // _tbStatQClones
            // 
            this._tbStatQClones.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatQClones.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatQClones.Location = new System.Drawing.Point(121, 237);
            this._tbStatQClones.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatQClones.Name = "_tbStatQClones";
            this._tbStatQClones.ReadOnly = true;
            this._tbStatQClones.Size = new System.Drawing.Size(143, 14);
            this._tbStatQClones.TabIndex = 15;
            this._tbStatQClones.TabStop = false;
            this._tbStatQClones.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatQOriginals
            // 
            this._tbStatQOriginals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatQOriginals.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatQOriginals.Location = new System.Drawing.Point(121, 217);
            this._tbStatQOriginals.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatQOriginals.Name = "_tbStatQOriginals";
            this._tbStatQOriginals.ReadOnly = true;
            this._tbStatQOriginals.Size = new System.Drawing.Size(143, 14);
            this._tbStatQOriginals.TabIndex = 12;
            this._tbStatQOriginals.TabStop = false;
            this._tbStatQOriginals.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatQUnique
            // 
            this._tbStatQUnique.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatQUnique.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatQUnique.Location = new System.Drawing.Point(121, 196);
            this._tbStatQUnique.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatQUnique.Name = "_tbStatQUnique";
            this._tbStatQUnique.ReadOnly = true;
            this._tbStatQUnique.Size = new System.Drawing.Size(143, 14);
            this._tbStatQUnique.TabIndex = 10;
            this._tbStatQUnique.TabStop = false;
            this._tbStatQUnique.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatLClones
            // 
            this._tbStatLClones.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatLClones.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatLClones.Location = new System.Drawing.Point(386, 237);
            this._tbStatLClones.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatLClones.Name = "_tbStatLClones";
            this._tbStatLClones.ReadOnly = true;
            this._tbStatLClones.Size = new System.Drawing.Size(143, 14);
            this._tbStatLClones.TabIndex = 27;
            this._tbStatLClones.TabStop = false;
            this._tbStatLClones.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatLOriginals
            // 
            this._tbStatLOriginals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatLOriginals.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatLOriginals.Location = new System.Drawing.Point(386, 217);
            this._tbStatLOriginals.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatLOriginals.Name = "_tbStatLOriginals";
            this._tbStatLOriginals.ReadOnly = true;
            this._tbStatLOriginals.Size = new System.Drawing.Size(143, 14);
            this._tbStatLOriginals.TabIndex = 25;
            this._tbStatLOriginals.TabStop = false;
            this._tbStatLOriginals.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatLUnique
            // 
            this._tbStatLUnique.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatLUnique.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatLUnique.Location = new System.Drawing.Point(386, 196);
            this._tbStatLUnique.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatLUnique.Name = "_tbStatLUnique";
            this._tbStatLUnique.ReadOnly = true;
            this._tbStatLUnique.Size = new System.Drawing.Size(143, 14);
            this._tbStatLUnique.TabIndex = 23;
            this._tbStatLUnique.TabStop = false;
            this._tbStatLUnique.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatLExecutable
            // 
            this._tbStatLExecutable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatLExecutable.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatLExecutable.Location = new System.Drawing.Point(651, 237);
            this._tbStatLExecutable.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatLExecutable.Name = "_tbStatLExecutable";
            this._tbStatLExecutable.ReadOnly = true;
            this._tbStatLExecutable.Size = new System.Drawing.Size(144, 14);
            this._tbStatLExecutable.TabIndex = 7;
            this._tbStatLExecutable.TabStop = false;
            this._tbStatLExecutable.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatLImages
            // 
            this._tbStatLImages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatLImages.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatLImages.Location = new System.Drawing.Point(651, 217);
            this._tbStatLImages.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatLImages.Name = "_tbStatLImages";
            this._tbStatLImages.ReadOnly = true;
            this._tbStatLImages.Size = new System.Drawing.Size(144, 14);
            this._tbStatLImages.TabIndex = 4;
            this._tbStatLImages.TabStop = false;
            this._tbStatLImages.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // _tbStatLOther
            // 
            this._tbStatLOther.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatLOther.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbStatLOther.Location = new System.Drawing.Point(651, 176);
            this._tbStatLOther.Margin = new System.Windows.Forms.Padding(1);
            this._tbStatLOther.Name = "_tbStatLOther";
            this._tbStatLOther.ReadOnly = true;
            this._tbStatLOther.Size = new System.Drawing.Size(144, 14);
            this._tbStatLOther.TabIndex = 29;
            this._tbStatLOther.TabStop = false;
            this._tbStatLOther.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // splitContainer3
            // 
            splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainer3.Location = new System.Drawing.Point(0, 58);
            splitContainer3.Name = "splitContainer3";
            splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            splitContainer3.Panel1.Controls.Add(groupBoxFiles);
            splitContainer3.Panel1MinSize = 120;
            // 
            // splitContainer3.Panel2
            // 
            splitContainer3.Panel2.Controls.Add(groupBoxPreview);
            splitContainer3.Panel2Collapsed = true;
            splitContainer3.Panel2MinSize = 80;
            splitContainer3.Size = new System.Drawing.Size(810, 575);
            splitContainer3.SplitterDistance = 120;
            splitContainer3.SplitterWidth = 8;
            splitContainer3.TabIndex = 1;
            // 
            // groupBoxFiles
            // 
            groupBoxFiles.Controls.Add(this._gridFiles);
            groupBoxFiles.Controls.Add(panel2);
            groupBoxFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBoxFiles.Location = new System.Drawing.Point(0, 0);
            groupBoxFiles.Name = "groupBoxFiles";
            groupBoxFiles.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxFiles.Size = new System.Drawing.Size(810, 575);
            groupBoxFiles.TabIndex = 0;
            groupBoxFiles.TabStop = false;
            groupBoxFiles.Text = "Files";
            // 
            // _gridFiles
            // 
            this._gridFiles.AllowUserToAddRows = false;
            this._gridFiles.AllowUserToDeleteRows = false;
            this._gridFiles.AllowUserToOrderColumns = true;
            this._gridFiles.AllowUserToResizeRows = false;
            this._gridFiles.BackgroundColor = System.Drawing.SystemColors.Window;
            this._gridFiles.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._gridFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._gridFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._colFileAction,
            this._colFileName,
            this._colFileLength,
            this._colFileDate,
            this._colFileNo,
            this._colFilePath});
            this._gridFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridFiles.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this._gridFiles.Location = new System.Drawing.Point(4, 28);
            this._gridFiles.Name = "_gridFiles";
            this._gridFiles.ReadOnly = true;
            this._gridFiles.RowHeadersVisible = false;
            this._gridFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._gridFiles.Size = new System.Drawing.Size(802, 475);
            this._gridFiles.StandardTab = true;
            this._gridFiles.TabIndex = 0;
            this._gridFiles.VirtualMode = true;
            this._gridFiles.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnGridFilesCellFormatting);
            this._gridFiles.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnGridFilesCellValueNeeded);
            this._gridFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridFilesKeyDown);
            // 
            // _colFileAction
            // 
            this._colFileAction.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = "null";
            this._colFileAction.DefaultCellStyle = dataGridViewCellStyle1;
            this._colFileAction.HeaderText = "";
            this._colFileAction.MinimumWidth = 30;
            this._colFileAction.Name = "_colFileAction";
            this._colFileAction.ReadOnly = true;
            this._colFileAction.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._colFileAction.Width = 30;
            // 
            // _colFileName
            // 
            this._colFileName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this._colFileName.HeaderText = "Name";
            this._colFileName.Name = "_colFileName";
            this._colFileName.ReadOnly = true;
            this._colFileName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._colFileName.Width = 140;
            // 
            // _colFileLength
            // 
            this._colFileLength.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._colFileLength.DefaultCellStyle = dataGridViewCellStyle2;
            this._colFileLength.HeaderText = "Length";
            this._colFileLength.Name = "_colFileLength";
            this._colFileLength.ReadOnly = true;
            this._colFileLength.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._colFileLength.Width = 120;
            // 
            // _colFileDate
            // 
            this._colFileDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this._colFileDate.HeaderText = "Last Modified";
            this._colFileDate.Name = "_colFileDate";
            this._colFileDate.ReadOnly = true;
            this._colFileDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._colFileDate.Width = 140;
            // 
            // _colFileNo
            // 
            this._colFileNo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._colFileNo.DefaultCellStyle = dataGridViewCellStyle3;
            this._colFileNo.HeaderText = "File #";
            this._colFileNo.Name = "_colFileNo";
            this._colFileNo.ReadOnly = true;
            this._colFileNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // _colFilePath
            // 
            this._colFilePath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this._colFilePath.HeaderText = "Path";
            this._colFilePath.Name = "_colFilePath";
            this._colFilePath.ReadOnly = true;
            this._colFilePath.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // panel2
            // 
            panel2.Controls.Add(this._buttonMark);
            panel2.Controls.Add(this._buttonView);
            panel2.Controls.Add(this._buttonDeleteFiles);
            panel2.Controls.Add(this._buttonReportFiles);
            panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel2.Location = new System.Drawing.Point(4, 503);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(802, 69);
            panel2.TabIndex = 1;
            // 
            // _buttonMark
            // 
            this._buttonMark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonMark.DropDownMenu = contextMenuMark;
            this._buttonMark.Enabled = false;
            this._buttonMark.FollowDropDownClickedItem = true;
            this._buttonMark.FollowDropDownItem = miMarkHold;
            this._buttonMark.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_signpost;
            this._buttonMark.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._buttonMark.Location = new System.Drawing.Point(247, 12);
            this._buttonMark.Margin = new System.Windows.Forms.Padding(3, 7, 13, 3);
            this._buttonMark.Name = "_buttonMark";
            this._buttonMark.Size = new System.Drawing.Size(157, 43);
            this._buttonMark.TabIndex = 1;
            this._buttonMark.Text = "Hold";
            this._buttonMark.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonMark.UseVisualStyleBackColor = true;
            this._buttonMark.Click += new System.EventHandler(this.OnSplitButtonClicked);
            // 
            // contextMenuMark
            // 
            contextMenuMark.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            miMarkHold,
            miMarkDelete,
            miMarkHardLink,
            miClearAllMarks});
            contextMenuMark.Name = "contextMenuReport";
            contextMenuMark.Size = new System.Drawing.Size(145, 92);
            // 
            // miMarkHold
            // 
            miMarkHold.Name = "miHold";
            miMarkHold.ShortcutKeyDisplayString = "F5";
            miMarkHold.Size = new System.Drawing.Size(144, 22);
            miMarkHold.Text = "Hold";
            miMarkHold.Click += new System.EventHandler(this.OnMarkHold);
            // 
            // miMarkDelete
            // 
            miMarkDelete.Name = "miDelete";
            miMarkDelete.ShortcutKeyDisplayString = "F6";
            miMarkDelete.Size = new System.Drawing.Size(144, 22);
            miMarkDelete.Text = "Delete";
            miMarkDelete.Click += new System.EventHandler(this.OnMarkDelete);
            // 
            // miMarkHardLink
            // 
            miMarkHardLink.Name = "miHardLink";
            miMarkHardLink.ShortcutKeyDisplayString = "F8";
            miMarkHardLink.Size = new System.Drawing.Size(144, 22);
            miMarkHardLink.Text = "Hard Link";
            miMarkHardLink.Click += new System.EventHandler(this.OnMarkHardLink);
            // 
            // miClearAllMarks
            // 
            miClearAllMarks.Name = "miClearAll";
            miClearAllMarks.Size = new System.Drawing.Size(144, 22);
            miClearAllMarks.Text = "Clear All";
            miClearAllMarks.Click += new System.EventHandler(this.OnClearAllMarks);
            // 
            // _buttonView
            // 
            this._buttonView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonView.DropDownMenu = contextMenuView;
            this._buttonView.Enabled = false;
            this._buttonView.FollowDropDownClickedItem = true;
            this._buttonView.FollowDropDownItem = miShowOpenFile;
            this._buttonView.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_binoculars;
            this._buttonView.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._buttonView.Location = new System.Drawing.Point(74, 12);
            this._buttonView.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this._buttonView.Name = "_buttonView";
            this._buttonView.Size = new System.Drawing.Size(157, 43);
            this._buttonView.TabIndex = 0;
            this._buttonView.Text = "Open";
            this._buttonView.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonView.UseVisualStyleBackColor = true;
            this._buttonView.Click += new System.EventHandler(this.OnSplitButtonClicked);
            // 
            // contextMenuView
            // 
            contextMenuView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            miShowPreview,
            miShowOpenFile,
            miShowOpenDirectory});
            contextMenuView.Name = "contextMenuReport";
            contextMenuView.Size = new System.Drawing.Size(173, 70);
            // 
            // miShowPreview
            // 
            miShowPreview.Name = "miShowPreview";
            miShowPreview.ShortcutKeyDisplayString = "F2";
            miShowPreview.Size = new System.Drawing.Size(172, 22);
            miShowPreview.Text = "Preview";
            miShowPreview.Click += new System.EventHandler(this.OnShowPreview);
            // 
            // miShowOpenFile
            // 
            miShowOpenFile.Name = "miShowOpenFile";
            miShowOpenFile.ShortcutKeyDisplayString = "F3";
            miShowOpenFile.Size = new System.Drawing.Size(172, 22);
            miShowOpenFile.Text = "Open";
            miShowOpenFile.Click += new System.EventHandler(this.OnShowFile);
            // 
            // miShowOpenDirectory
            // 
            miShowOpenDirectory.Name = "miShowOpenDirectory";
            miShowOpenDirectory.ShortcutKeyDisplayString = "F4";
            miShowOpenDirectory.Size = new System.Drawing.Size(172, 22);
            miShowOpenDirectory.Text = "Open directory";
            miShowOpenDirectory.Click += new System.EventHandler(this.OnShowFileDirectory);
            // 
            // _buttonDeleteFiles
            // 
            this._buttonDeleteFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonDeleteFiles.DropDownMenu = contextMenuPutToTrash;
            this._buttonDeleteFiles.Enabled = false;
            this._buttonDeleteFiles.FollowDropDownClickedItem = true;
            this._buttonDeleteFiles.FollowDropDownItem = miMoveToRBin;
            this._buttonDeleteFiles.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_recycle_bin;
            this._buttonDeleteFiles.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._buttonDeleteFiles.Location = new System.Drawing.Point(617, 12);
            this._buttonDeleteFiles.Margin = new System.Windows.Forms.Padding(3, 3, 23, 3);
            this._buttonDeleteFiles.Name = "_buttonDeleteFiles";
            this._buttonDeleteFiles.Size = new System.Drawing.Size(171, 43);
            this._buttonDeleteFiles.TabIndex = 3;
            this._buttonDeleteFiles.Text = "Put to recycle bin";
            this._buttonDeleteFiles.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonDeleteFiles.UseVisualStyleBackColor = true;
            this._buttonDeleteFiles.Click += new System.EventHandler(this.OnSplitButtonClicked);
            // 
            // contextMenuPutToTrash
            // 
            contextMenuPutToTrash.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            miMoveToRBin,
            miDeleteFiles});
            contextMenuPutToTrash.Name = "contextMenuReport";
            contextMenuPutToTrash.Size = new System.Drawing.Size(166, 48);
            // 
            // miMoveToRBin
            // 
            miMoveToRBin.Name = "miPutInRBin";
            miMoveToRBin.ShortcutKeyDisplayString = "";
            miMoveToRBin.Size = new System.Drawing.Size(165, 22);
            miMoveToRBin.Text = "Put in recycle bin";
            miMoveToRBin.Click += new System.EventHandler(this.OnMoveFilesToRecycleBin);
            // 
            // miDeleteFiles
            // 
            miDeleteFiles.Name = "miRemove";
            miDeleteFiles.ShortcutKeyDisplayString = "";
            miDeleteFiles.Size = new System.Drawing.Size(165, 22);
            miDeleteFiles.Text = "Remove";
            miDeleteFiles.Click += new System.EventHandler(this.OnDeleteFiles);
            // 
            // _buttonReportFiles
            // 
            this._buttonReportFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonReportFiles.DropDownMenu = contextMenuReport;
            this._buttonReportFiles.Enabled = false;
            this._buttonReportFiles.FollowDropDownClickedItem = true;
            this._buttonReportFiles.FollowDropDownItem = miReportDuplicate;
            this._buttonReportFiles.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_document_pulse;
            this._buttonReportFiles.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._buttonReportFiles.Location = new System.Drawing.Point(420, 12);
            this._buttonReportFiles.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this._buttonReportFiles.Name = "_buttonReportFiles";
            this._buttonReportFiles.Size = new System.Drawing.Size(181, 43);
            this._buttonReportFiles.TabIndex = 2;
            this._buttonReportFiles.Text = "Report Duplicate";
            this._buttonReportFiles.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonReportFiles.UseVisualStyleBackColor = true;
            this._buttonReportFiles.Click += new System.EventHandler(this.OnSplitButtonClicked);
            // 
            // contextMenuReport
            // 
            contextMenuReport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            miReportDuplicate,
            miReportAll,
            miReportUnique});
            contextMenuReport.Name = "contextMenuReport";
            contextMenuReport.Size = new System.Drawing.Size(163, 70);
            // 
            // miReportDuplicate
            // 
            miReportDuplicate.Name = "miReportDuplicate";
            miReportDuplicate.Size = new System.Drawing.Size(162, 22);
            miReportDuplicate.Text = "Report Duplicate";
            miReportDuplicate.Click += new System.EventHandler(this.OnReportDuplicate);
            // 
            // miReportUnique
            // 
            miReportUnique.Name = "miReportUnique";
            miReportUnique.Size = new System.Drawing.Size(162, 22);
            miReportUnique.Text = "Report Unique";
            miReportUnique.Click += new System.EventHandler(this.OnReportUnique);
            // 
            // groupBoxPreview
            // 
            groupBoxPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBoxPreview.Location = new System.Drawing.Point(0, 0);
            groupBoxPreview.Name = "groupBoxPreview";
            groupBoxPreview.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxPreview.Size = new System.Drawing.Size(96, 100);
            groupBoxPreview.TabIndex = 3;
            groupBoxPreview.TabStop = false;
            groupBoxPreview.Text = "Preview";
            // 
            // groupBoxFilter
            // 
            groupBoxFilter.Controls.Add(this._tbFileFilter);
            groupBoxFilter.Dock = System.Windows.Forms.DockStyle.Top;
            groupBoxFilter.Location = new System.Drawing.Point(0, 0);
            groupBoxFilter.Name = "groupBoxFilter";
            groupBoxFilter.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxFilter.Size = new System.Drawing.Size(810, 58);
            groupBoxFilter.TabIndex = 0;
            groupBoxFilter.TabStop = false;
            groupBoxFilter.Text = "Filter";
            groupBoxFilter.Visible = false;
            // 
            // _tbFileFilter
            // 
            this._tbFileFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this._tbFileFilter.Location = new System.Drawing.Point(4, 28);
            this._tbFileFilter.Name = "_tbFileFilter";
            this._tbFileFilter.Size = new System.Drawing.Size(802, 21);
            this._tbFileFilter.TabIndex = 0;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(this._listRules);
            groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox3.Location = new System.Drawing.Point(0, 0);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBox3.Size = new System.Drawing.Size(810, 564);
            groupBox3.TabIndex = 2;
            groupBox3.TabStop = false;
            groupBox3.Text = "Decision rules in applience order for automatic action";
            // 
            // _listRules
            // 
            this._listRules.AllowDrop = true;
            this._listRules.BackColor = System.Drawing.SystemColors.Window;
            this._listRules.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._listRules.CheckBoxes = true;
            this._listRules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1});
            this._listRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listRules.FullRowSelect = true;
            this._listRules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._listRules.HideSelection = false;
            this._listRules.LabelEdit = true;
            this._listRules.LabelWrap = false;
            this._listRules.Location = new System.Drawing.Point(4, 28);
            this._listRules.MultiSelect = false;
            this._listRules.Name = "_listRules";
            this._listRules.ShowGroups = false;
            this._listRules.Size = new System.Drawing.Size(802, 533);
            this._listRules.TabIndex = 1;
            this._listRules.UseCompatibleStateImageBehavior = false;
            this._listRules.View = System.Windows.Forms.View.Details;
            this._listRules.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnListViewRulesAfterLabelEdit);
            this._listRules.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.OnListViewRulesBeforeLabelEdit);
            this._listRules.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnListViewRulesItemCheck);
            this._listRules.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnListViewRulesItemDrag);
            this._listRules.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnListViewRulesDragDrop);
            this._listRules.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnListViewRulesDragEnter);
            this._listRules.DragOver += new System.Windows.Forms.DragEventHandler(this.OnListViewRulesDragOver);
            this._listRules.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnListViewRulesKeyDown);
            // 
            // columnHeader1
            // 
            columnHeader1.Width = 625;
            // 
            // panelButtons2
            // 
            panelButtons2.Controls.Add(this._buttonResolve);
            panelButtons2.Controls.Add(this._buttonStop);
            panelButtons2.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelButtons2.Location = new System.Drawing.Point(3, 561);
            panelButtons2.Name = "panelButtons2";
            panelButtons2.Size = new System.Drawing.Size(804, 69);
            panelButtons2.TabIndex = 3;
            // 
            // _buttonResolve
            // 
            this._buttonResolve.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonResolve.DropDownMenu = contextMenuResolve;
            this._buttonResolve.Enabled = false;
            this._buttonResolve.FollowDropDownClickedItem = true;
            this._buttonResolve.FollowDropDownItem = miResolveCurrent;
            this._buttonResolve.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_parts;
            this._buttonResolve.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._buttonResolve.Location = new System.Drawing.Point(505, 12);
            this._buttonResolve.Margin = new System.Windows.Forms.Padding(3, 7, 23, 3);
            this._buttonResolve.Name = "_buttonResolve";
            this._buttonResolve.Size = new System.Drawing.Size(147, 43);
            this._buttonResolve.TabIndex = 0;
            this._buttonResolve.Text = "Compare";
            this._buttonResolve.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonResolve.UseVisualStyleBackColor = true;
            this._buttonResolve.Click += new System.EventHandler(this.OnButtonResolve);
            // 
            // contextMenuResolve
            // 
            contextMenuResolve.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            miResolveCurrent,
            miResolveAll});
            contextMenuResolve.Name = "contextMenuReport";
            contextMenuResolve.Size = new System.Drawing.Size(139, 48);
            // 
            // miResolveCurrent
            // 
            miResolveCurrent.Name = "miCompare";
            miResolveCurrent.Size = new System.Drawing.Size(138, 22);
            miResolveCurrent.Text = "Compare";
            miResolveCurrent.Click += new System.EventHandler(this.OnButtonResolve);
            // 
            // miResolveAll
            // 
            miResolveAll.Name = "miCompareAll";
            miResolveAll.Size = new System.Drawing.Size(138, 22);
            miResolveAll.Tag = "True";
            miResolveAll.Text = "Compare all";
            miResolveAll.Click += new System.EventHandler(this.OnButtonResolve);
            // 
            // _buttonStop
            // 
            this._buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonStop.Enabled = false;
            this._buttonStop.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_stop;
            this._buttonStop.Location = new System.Drawing.Point(678, 12);
            this._buttonStop.Margin = new System.Windows.Forms.Padding(3, 7, 23, 3);
            this._buttonStop.Name = "_buttonStop";
            this._buttonStop.Size = new System.Drawing.Size(100, 43);
            this._buttonStop.TabIndex = 1;
            this._buttonStop.Text = "&Stop";
            this._buttonStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonStop.UseVisualStyleBackColor = true;
            this._buttonStop.Click += new System.EventHandler(this.OnButtonStopScan);
            // 
            // flowLayoutPanelAbout
            // 
            flowLayoutPanelAbout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            flowLayoutPanelAbout.Controls.Add(this._labelProductName);
            flowLayoutPanelAbout.Controls.Add(this._labelVersion);
            flowLayoutPanelAbout.Controls.Add(this._labelCopyright);
            flowLayoutPanelAbout.Controls.Add(this._labelCompanyName);
            flowLayoutPanelAbout.Controls.Add(this._linkLabelNewVersion);
            flowLayoutPanelAbout.Location = new System.Drawing.Point(16, 8);
            flowLayoutPanelAbout.Name = "flowLayoutPanelAbout";
            flowLayoutPanelAbout.Padding = new System.Windows.Forms.Padding(10);
            flowLayoutPanelAbout.Size = new System.Drawing.Size(776, 46);
            flowLayoutPanelAbout.TabIndex = 35;
            flowLayoutPanelAbout.WrapContents = false;
            // 
            // _labelProductName
            // 
            this._labelProductName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._labelProductName.AutoSize = true;
            this._labelProductName.Location = new System.Drawing.Point(10, 10);
            this._labelProductName.Margin = new System.Windows.Forms.Padding(0);
            this._labelProductName.Name = "_labelProductName";
            this._labelProductName.Padding = new System.Windows.Forms.Padding(3);
            this._labelProductName.Size = new System.Drawing.Size(110, 24);
            this._labelProductName.TabIndex = 19;
            this._labelProductName.Text = "Product Name";
            this._labelProductName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._labelProductName.UseMnemonic = false;
            // 
            // _labelVersion
            // 
            this._labelVersion.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._labelVersion.AutoSize = true;
            this._labelVersion.Location = new System.Drawing.Point(120, 10);
            this._labelVersion.Margin = new System.Windows.Forms.Padding(0);
            this._labelVersion.Name = "_labelVersion";
            this._labelVersion.Padding = new System.Windows.Forms.Padding(3);
            this._labelVersion.Size = new System.Drawing.Size(64, 24);
            this._labelVersion.TabIndex = 0;
            this._labelVersion.Text = "Version";
            this._labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._labelVersion.UseMnemonic = false;
            // 
            // _labelCopyright
            // 
            this._labelCopyright.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._labelCopyright.AutoSize = true;
            this._labelCopyright.Location = new System.Drawing.Point(184, 10);
            this._labelCopyright.Margin = new System.Windows.Forms.Padding(0);
            this._labelCopyright.Name = "_labelCopyright";
            this._labelCopyright.Padding = new System.Windows.Forms.Padding(3);
            this._labelCopyright.Size = new System.Drawing.Size(96, 24);
            this._labelCopyright.TabIndex = 21;
            this._labelCopyright.Text = "Copyright by";
            this._labelCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._labelCopyright.UseMnemonic = false;
            // 
            // _labelCompanyName
            // 
            this._labelCompanyName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._labelCompanyName.AutoSize = true;
            this._labelCompanyName.Location = new System.Drawing.Point(280, 10);
            this._labelCompanyName.Margin = new System.Windows.Forms.Padding(0);
            this._labelCompanyName.Name = "_labelCompanyName";
            this._labelCompanyName.Padding = new System.Windows.Forms.Padding(3);
            this._labelCompanyName.Size = new System.Drawing.Size(122, 24);
            this._labelCompanyName.TabIndex = 22;
            this._labelCompanyName.Text = "Company Name";
            this._labelCompanyName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._labelCompanyName.UseMnemonic = false;
            // 
            // _linkLabelNewVersion
            // 
            this._linkLabelNewVersion.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._linkLabelNewVersion.AutoSize = true;
            this._linkLabelNewVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._linkLabelNewVersion.LinkArea = new System.Windows.Forms.LinkArea(0, 31);
            this._linkLabelNewVersion.Location = new System.Drawing.Point(402, 13);
            this._linkLabelNewVersion.Margin = new System.Windows.Forms.Padding(0);
            this._linkLabelNewVersion.Name = "_linkLabelNewVersion";
            this._linkLabelNewVersion.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this._linkLabelNewVersion.Size = new System.Drawing.Size(211, 18);
            this._linkLabelNewVersion.TabIndex = 38;
            this._linkLabelNewVersion.TabStop = true;
            this._linkLabelNewVersion.Text = "A new version {0} is available.";
            this._linkLabelNewVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._linkLabelNewVersion.Visible = false;
            this._linkLabelNewVersion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkDownloadNewVersionClicked);
            // 
            // flowLayoutPanel3
            // 
            flowLayoutPanel3.Controls.Add(this._linkSendMessage);
            flowLayoutPanel3.Controls.Add(this._linkVisitHomepage);
            flowLayoutPanel3.Location = new System.Drawing.Point(16, 60);
            flowLayoutPanel3.Name = "flowLayoutPanel3";
            flowLayoutPanel3.Padding = new System.Windows.Forms.Padding(10);
            flowLayoutPanel3.Size = new System.Drawing.Size(776, 68);
            flowLayoutPanel3.TabIndex = 37;
            // 
            // groupBoxOverview
            // 
            groupBoxOverview.Controls.Add(tableLayoutPanel2);
            groupBoxOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBoxOverview.Location = new System.Drawing.Point(3, 3);
            groupBoxOverview.Name = "groupBoxOverview";
            groupBoxOverview.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxOverview.Size = new System.Drawing.Size(804, 304);
            groupBoxOverview.TabIndex = 0;
            groupBoxOverview.TabStop = false;
            groupBoxOverview.Text = "Catalog\'s statistics";
            // 
            // _linkSendMessage
            // 
            this._linkSendMessage.AutoSize = true;
            this._linkSendMessage.LinkArea = new System.Windows.Forms.LinkArea(77, 6);
            this._linkSendMessage.Location = new System.Drawing.Point(10, 10);
            this._linkSendMessage.Margin = new System.Windows.Forms.Padding(0);
            this._linkSendMessage.Name = "_linkSendMessage";
            this._linkSendMessage.Size = new System.Drawing.Size(576, 22);
            this._linkSendMessage.TabIndex = 28;
            this._linkSendMessage.TabStop = true;
            this._linkSendMessage.Text = "If you found a bug or just have something to share with us please send us an E-Ma" +
    "il";
            this._linkSendMessage.UseCompatibleTextRendering = true;
            this._linkSendMessage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkSendMessageClicked);
            // 
            // _linkVisitHomepage
            // 
            this._linkVisitHomepage.AutoSize = true;
            this._linkVisitHomepage.LinkArea = new System.Windows.Forms.LinkArea(13, 8);
            this._linkVisitHomepage.Location = new System.Drawing.Point(586, 10);
            this._linkVisitHomepage.Margin = new System.Windows.Forms.Padding(0);
            this._linkVisitHomepage.Name = "_linkVisitHomepage";
            this._linkVisitHomepage.Size = new System.Drawing.Size(158, 22);
            this._linkVisitHomepage.TabIndex = 29;
            this._linkVisitHomepage.TabStop = true;
            this._linkVisitHomepage.Text = "or visit our homepage.";
            this._linkVisitHomepage.UseCompatibleTextRendering = true;
            this._linkVisitHomepage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkVisitHomepageClicked);
            // 
            // groupBoxVolumes
            // 
            groupBoxVolumes.Controls.Add(this._gridVolumes);
            groupBoxVolumes.Dock = System.Windows.Forms.DockStyle.Bottom;
            groupBoxVolumes.Location = new System.Drawing.Point(3, 307);
            groupBoxVolumes.Name = "groupBoxVolumes";
            groupBoxVolumes.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            groupBoxVolumes.Size = new System.Drawing.Size(804, 133);
            groupBoxVolumes.TabIndex = 1;
            groupBoxVolumes.TabStop = false;
            groupBoxVolumes.Text = "Volumes";
            // 
            // _gridVolumes
            // 
            this._gridVolumes.AllowUserToAddRows = false;
            this._gridVolumes.AllowUserToResizeRows = false;
            this._gridVolumes.BackgroundColor = System.Drawing.SystemColors.Window;
            this._gridVolumes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._gridVolumes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._colVolumeDrive,
            this._colVolumeLabel,
            this._colVolumeSerialNum,
            this._colVolumeLastSeen,
            this._colVolumeNumberOfFiles,
            this._colVolumeLengthOfFiles,
            this._colVolumeActionRemove});
            this._gridVolumes.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridVolumes.Location = new System.Drawing.Point(4, 28);
            this._gridVolumes.MultiSelect = false;
            this._gridVolumes.Name = "_gridVolumes";
            this._gridVolumes.RowHeadersVisible = false;
            this._gridVolumes.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this._gridVolumes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._gridVolumes.Size = new System.Drawing.Size(796, 102);
            this._gridVolumes.TabIndex = 0;
            this._gridVolumes.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridVolumesCellContentClick);
            // 
            // _colVolumeDrive
            // 
            this._colVolumeDrive.HeaderText = "Drive";
            this._colVolumeDrive.Name = "_colVolumeDrive";
            this._colVolumeDrive.ReadOnly = true;
            this._colVolumeDrive.Width = 114;
            // 
            // _colVolumeLabel
            // 
            this._colVolumeLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this._colVolumeLabel.HeaderText = "Label";
            this._colVolumeLabel.Name = "_colVolumeLabel";
            this._colVolumeLabel.ReadOnly = true;
            // 
            // _colVolumeSerialNum
            // 
            this._colVolumeSerialNum.HeaderText = "Serial #";
            this._colVolumeSerialNum.Name = "_colVolumeSerialNum";
            this._colVolumeSerialNum.ReadOnly = true;
            this._colVolumeSerialNum.Width = 80;
            // 
            // _colVolumeLastSeen
            // 
            this._colVolumeLastSeen.HeaderText = "Recent scan";
            this._colVolumeLastSeen.Name = "_colVolumeLastSeen";
            this._colVolumeLastSeen.ReadOnly = true;
            this._colVolumeLastSeen.Width = 140;
            // 
            // _colVolumeNumberOfFiles
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N0";
            this._colVolumeNumberOfFiles.DefaultCellStyle = dataGridViewCellStyle4;
            this._colVolumeNumberOfFiles.HeaderText = "Number of files";
            this._colVolumeNumberOfFiles.Name = "_colVolumeNumberOfFiles";
            this._colVolumeNumberOfFiles.ReadOnly = true;
            this._colVolumeNumberOfFiles.Width = 114;
            // 
            // _colVolumeLengthOfFiles
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N0";
            dataGridViewCellStyle5.NullValue = null;
            this._colVolumeLengthOfFiles.DefaultCellStyle = dataGridViewCellStyle5;
            this._colVolumeLengthOfFiles.HeaderText = "Length of files";
            this._colVolumeLengthOfFiles.Name = "_colVolumeLengthOfFiles";
            this._colVolumeLengthOfFiles.ReadOnly = true;
            this._colVolumeLengthOfFiles.Width = 113;
            // 
            // _colVolumeActionRemove
            // 
            this._colVolumeActionRemove.HeaderText = "";
            this._colVolumeActionRemove.MinimumWidth = 30;
            this._colVolumeActionRemove.Name = "_colVolumeActionRemove";
            this._colVolumeActionRemove.ReadOnly = true;
            this._colVolumeActionRemove.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._colVolumeActionRemove.Width = 40;
            // 
            // _boxMessages
            // 
            this._boxMessages.Controls.Add(this._lbMessages);
            this._boxMessages.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._boxMessages.Location = new System.Drawing.Point(3, 440);
            this._boxMessages.Name = "_boxMessages";
            this._boxMessages.Padding = new System.Windows.Forms.Padding(4, 14, 4, 3);
            this._boxMessages.Size = new System.Drawing.Size(804, 121);
            this._boxMessages.TabIndex = 2;
            this._boxMessages.TabStop = false;
            this._boxMessages.Text = "Log messages";
            this._boxMessages.Visible = false;
            // 
            // _lbMessages
            // 
            this._lbMessages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._lbMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lbMessages.FormattingEnabled = true;
            this._lbMessages.ItemHeight = 15;
            this._lbMessages.Items.AddRange(new object[] {
            "..."});
            this._lbMessages.Location = new System.Drawing.Point(4, 28);
            this._lbMessages.Name = "_lbMessages";
            this._lbMessages.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this._lbMessages.Size = new System.Drawing.Size(796, 90);
            this._lbMessages.TabIndex = 0;
            this._lbMessages.TabStop = false;
            // 
            // _buttonApplyRules
            // 
            this._buttonApplyRules.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonApplyRules.Enabled = false;
            this._buttonApplyRules.Image = global::RALRAREX.DeDuplicator.Properties.Resources.x32_wiz;
            this._buttonApplyRules.Location = new System.Drawing.Point(678, 12);
            this._buttonApplyRules.Margin = new System.Windows.Forms.Padding(3, 7, 13, 3);
            this._buttonApplyRules.Name = "_buttonApplyRules";
            this._buttonApplyRules.Size = new System.Drawing.Size(100, 43);
            this._buttonApplyRules.TabIndex = 5;
            this._buttonApplyRules.Text = "&Apply";
            this._buttonApplyRules.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._buttonApplyRules.UseVisualStyleBackColor = true;
            this._buttonApplyRules.Click += new System.EventHandler(this.OnButtonApplyRules);
            // 
            // _tabPageProgress
            // 
            this._tabPageProgress.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageProgress.Controls.Add(groupBoxOverview);
            this._tabPageProgress.Controls.Add(groupBoxVolumes);
            this._tabPageProgress.Controls.Add(this._boxMessages);
            this._tabPageProgress.Controls.Add(panelButtons2);
            this._tabPageProgress.Location = new System.Drawing.Point(24, 4);
            this._tabPageProgress.Name = "_tabPageProgress";
            this._tabPageProgress.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageProgress.Size = new System.Drawing.Size(810, 633);
            this._tabPageProgress.TabIndex = 1;
            this._tabPageProgress.Text = "Overall status";
            // 
            // _dialogSaveFile
            // 
            this._dialogSaveFile.DefaultExt = "bdd.db";
            this._dialogSaveFile.Filter = "Deduplicator database|*.bdd.db|All files|*.*";
            this._dialogSaveFile.OverwritePrompt = false;
            this._dialogSaveFile.SupportMultiDottedExtensions = true;
            this._dialogSaveFile.Title = "Store scan information into database";
            // 
            // _tabControl
            // 
            this._tabControl.Alignment = System.Windows.Forms.TabAlignment.Left;
            this._tabControl.Controls.Add(this._tabPageConfig);
            this._tabControl.Controls.Add(this._tabPageProgress);
            this._tabControl.Controls.Add(this._tabPageDuplicates);
            this._tabControl.Controls.Add(this._tabPageAutomation);
            this._tabControl.Controls.Add(this._tabPageAbout);
            this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabControl.Location = new System.Drawing.Point(0, 0);
            this._tabControl.Multiline = true;
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(838, 641);
            this._tabControl.TabIndex = 0;
            // 
            // _tabPageConfig
            // 
            this._tabPageConfig.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageConfig.Controls.Add(splitContainer1);
            this._tabPageConfig.Controls.Add(panelButtons1);
            this._tabPageConfig.Location = new System.Drawing.Point(24, 4);
            this._tabPageConfig.Name = "_tabPageConfig";
            this._tabPageConfig.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageConfig.Size = new System.Drawing.Size(810, 633);
            this._tabPageConfig.TabIndex = 0;
            this._tabPageConfig.Text = "Settings ";
            // 
            // _tabPageDuplicates
            // 
            this._tabPageDuplicates.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageDuplicates.Controls.Add(splitContainer3);
            this._tabPageDuplicates.Controls.Add(groupBoxFilter);
            this._tabPageDuplicates.Location = new System.Drawing.Point(24, 4);
            this._tabPageDuplicates.Name = "_tabPageDuplicates";
            this._tabPageDuplicates.Size = new System.Drawing.Size(810, 633);
            this._tabPageDuplicates.TabIndex = 2;
            this._tabPageDuplicates.Text = "Duplicates";
            // 
            // _tabPageAutomation
            // 
            this._tabPageAutomation.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageAutomation.Controls.Add(groupBox3);
            this._tabPageAutomation.Controls.Add(this.panel1);
            this._tabPageAutomation.Location = new System.Drawing.Point(24, 4);
            this._tabPageAutomation.Name = "_tabPageAutomation";
            this._tabPageAutomation.Size = new System.Drawing.Size(810, 633);
            this._tabPageAutomation.TabIndex = 3;
            this._tabPageAutomation.Text = "Automation";
            // 
            // _tabPageAbout
            // 
            this._tabPageAbout.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageAbout.Controls.Add(flowLayoutPanel3);
            this._tabPageAbout.Controls.Add(this._textBoxHelp);
            this._tabPageAbout.Controls.Add(flowLayoutPanelAbout);
            this._tabPageAbout.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tabPageAbout.Location = new System.Drawing.Point(24, 4);
            this._tabPageAbout.Name = "_tabPageAbout";
            this._tabPageAbout.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageAbout.Size = new System.Drawing.Size(810, 633);
            this._tabPageAbout.TabIndex = 4;
            this._tabPageAbout.Text = "About";
            this._tabPageAbout.Paint += new System.Windows.Forms.PaintEventHandler(this.OnTabPageAboutPaint);
            // 
            // _textBoxHelp
            // 
            this._textBoxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textBoxHelp.Location = new System.Drawing.Point(16, 127);
            this._textBoxHelp.Margin = new System.Windows.Forms.Padding(13);
            this._textBoxHelp.Name = "_textBoxHelp";
            this._textBoxHelp.ReadOnly = true;
            this._textBoxHelp.Size = new System.Drawing.Size(776, 488);
            this._textBoxHelp.TabIndex = 36;
            this._textBoxHelp.Text = "";
            // 
            // _dialogOpenFile
            // 
            this._dialogOpenFile.DefaultExt = "bdd.db";
            this._dialogOpenFile.Filter = "Deduplicator database|*.bdd.db|All files|*.*";
            this._dialogOpenFile.SupportMultiDottedExtensions = true;
            this._dialogOpenFile.Title = "Keep scan information in database";
            // 
            // _dialogSaveReport
            // 
            this._dialogSaveReport.DefaultExt = "csv";
            this._dialogSaveReport.Filter = "CSV Report|*.csv|Text export|*.txt|Batch file|*.bat";
            this._dialogSaveReport.SupportMultiDottedExtensions = true;
            this._dialogSaveReport.Title = "Save report";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(838, 641);
            this.Controls.Add(this._tabControl);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "FormMain";
            this.Text = "RALRAREX DeDuplicator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyDown);
            panelButtons1.ResumeLayout(false);
            panelButtons1.PerformLayout();
            this._contextMenuScan.ResumeLayout(false);
            groupBoxOptions.ResumeLayout(false);
            groupBoxOptions.PerformLayout();
            groupBoxSelectedFolders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridScanPaths)).EndInit();
            groupBoxExcludePatterns.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridExcludePatterns)).EndInit();
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainer2)).EndInit();
            splitContainer2.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainer1)).EndInit();
            splitContainer1.ResumeLayout(false);
            groupBoxTreeView.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            splitContainer3.Panel1.ResumeLayout(false);
            splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainer3)).EndInit();
            splitContainer3.ResumeLayout(false);
            groupBoxFiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridFiles)).EndInit();
            panel2.ResumeLayout(false);
            contextMenuMark.ResumeLayout(false);
            contextMenuView.ResumeLayout(false);
            contextMenuPutToTrash.ResumeLayout(false);
            contextMenuReport.ResumeLayout(false);
            groupBoxFilter.ResumeLayout(false);
            groupBoxFilter.PerformLayout();
            groupBox3.ResumeLayout(false);
            panelButtons2.ResumeLayout(false);
            contextMenuResolve.ResumeLayout(false);
            flowLayoutPanelAbout.ResumeLayout(false);
            flowLayoutPanelAbout.PerformLayout();
            flowLayoutPanel3.ResumeLayout(false);
            flowLayoutPanel3.PerformLayout();
            groupBoxOverview.ResumeLayout(false);
            groupBoxVolumes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridVolumes)).EndInit();
            this._boxMessages.ResumeLayout(false);
            this._tabPageProgress.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this._tabPageConfig.ResumeLayout(false);
            this._tabPageDuplicates.ResumeLayout(false);
            this._tabPageAutomation.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this._tabPageAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private RALRAREX.WinForms.SplitButton _buttonScan;
        private System.Windows.Forms.ContextMenuStrip _contextMenuScan;
        private System.Windows.Forms.ToolStripMenuItem _miScanRemovable;
        private System.Windows.Forms.Button _buttonNew;
        private System.Windows.Forms.Button _buttonLoad;
        private System.Windows.Forms.TextBox _textBoxProjectFile;
        private System.Windows.Forms.CheckBox _cbStrongHash;
        private System.Windows.Forms.ComboBox _cbHashMethod;
        private System.Windows.Forms.CheckBox _cbKeepFileInfo;
        private System.Windows.Forms.CheckBox _cbExcludeSystem;
        private System.Windows.Forms.CheckBox _cbExcludeSmallFiles;
        private System.Windows.Forms.TextBox _tbSmallFileLength;
        private System.Windows.Forms.CheckBox _cbExcludeHidden;
        private System.Windows.Forms.CheckBox _cbFuzzyImageSearch;
        private System.Windows.Forms.DataGridView _gridScanPaths;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colDirectoryPath;
        private System.Windows.Forms.DataGridViewButtonColumn _colDirectoryRemove;
        private System.Windows.Forms.DataGridView _gridExcludePatterns;
        private System.Windows.Forms.DataGridViewCheckBoxColumn _colExcludeInverse;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colExcludePattern;
        private System.Windows.Forms.DataGridViewButtonColumn _colExcludeRemove;
        private FormMain.FixedTreeView _tvDirectories;
        private System.Windows.Forms.TextBox _tbStatLTotal;
        private System.Windows.Forms.TextBox _tbStatQTotal;
        private System.Windows.Forms.TextBox _tbStatLAudioVideo;
        private System.Windows.Forms.Panel _panelStatFileQuantity;
        private System.Windows.Forms.Panel _panelStatFileLength;
        private System.Windows.Forms.Panel _panelStatFileTypes;
        private System.Windows.Forms.TextBox _tbStatQClones;
        private System.Windows.Forms.TextBox _tbStatQOriginals;
        private System.Windows.Forms.TextBox _tbStatQUnique;
        private System.Windows.Forms.TextBox _tbStatLClones;
        private System.Windows.Forms.TextBox _tbStatLOriginals;
        private System.Windows.Forms.TextBox _tbStatLUnique;
        private System.Windows.Forms.TextBox _tbStatLExecutable;
        private System.Windows.Forms.TextBox _tbStatLImages;
        private System.Windows.Forms.TextBox _tbStatLOther;
        private System.Windows.Forms.DataGridView _gridFiles;
        private System.Windows.Forms.DataGridViewImageColumn _colFileAction;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colFileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colFileLength;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colFileDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colFileNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colFilePath;
        private RALRAREX.WinForms.SplitButton _buttonMark;
        private RALRAREX.WinForms.SplitButton _buttonView;
        private RALRAREX.WinForms.SplitButton _buttonDeleteFiles;
        private RALRAREX.WinForms.SplitButton _buttonReportFiles;
        private System.Windows.Forms.TextBox _tbFileFilter;
        private System.Windows.Forms.ListView _listRules;
        private RALRAREX.WinForms.SplitButton _buttonResolve;
        private System.Windows.Forms.Button _buttonStop;
        private System.Windows.Forms.Label _labelProductName;
        private System.Windows.Forms.Label _labelVersion;
        private System.Windows.Forms.Label _labelCopyright;
        private System.Windows.Forms.Label _labelCompanyName;
        private System.Windows.Forms.LinkLabel _linkLabelNewVersion;
        private System.Windows.Forms.LinkLabel _linkSendMessage;
        private System.Windows.Forms.LinkLabel _linkVisitHomepage;
        private System.Windows.Forms.DataGridView _gridVolumes;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colVolumeDrive;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colVolumeLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colVolumeSerialNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colVolumeLastSeen;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colVolumeNumberOfFiles;
        private System.Windows.Forms.DataGridViewTextBoxColumn _colVolumeLengthOfFiles;
        private System.Windows.Forms.DataGridViewButtonColumn _colVolumeActionRemove;
        private System.Windows.Forms.GroupBox _boxMessages;
        private System.Windows.Forms.ListBox _lbMessages;
        private System.Windows.Forms.Button _buttonApplyRules;
        private System.Windows.Forms.TabPage _tabPageProgress;
        private System.Windows.Forms.SaveFileDialog _dialogSaveFile;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabPageConfig;
        private System.Windows.Forms.TabPage _tabPageDuplicates;
        private System.Windows.Forms.TabPage _tabPageAutomation;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabPage _tabPageAbout;
        private System.Windows.Forms.RichTextBox _textBoxHelp;
        private System.Windows.Forms.OpenFileDialog _dialogOpenFile;
        private System.Windows.Forms.SaveFileDialog _dialogSaveReport;

        #endregion
    }
}
