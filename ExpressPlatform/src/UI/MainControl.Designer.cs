namespace ExpressPlatform.UI
{
	partial class MainControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (System.Windows.Forms.TreeNode node in treeView1.Nodes)
				{
					(node.Tag as System.IDisposable)?.Dispose();
				}
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.buttonExchange = new System.Windows.Forms.Button();
			this.buttonConfig = new System.Windows.Forms.Button();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.partnerIlnFilter = new System.Windows.Forms.ComboBox();
			this.partnerIlnFilterLabel = new System.Windows.Forms.Label();
			this.dtgrdMetaData = new System.Windows.Forms.DataGridView();
			this.dcLocalID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dcDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dcStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dcTrackerID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dcFilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lblExchangeIteration = new System.Windows.Forms.Label();
			this.prgbrExchangeIteration = new System.Windows.Forms.ProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dtgrdMetaData)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.IsSplitterFixed = true;
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
			this.splitContainer1.Panel2.Controls.Add(this.lblExchangeIteration);
			this.splitContainer1.Panel2.Controls.Add(this.prgbrExchangeIteration);
			this.splitContainer1.Size = new System.Drawing.Size(1094, 439);
			this.splitContainer1.SplitterDistance = 376;
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.IsSplitterFixed = true;
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Panel1.Controls.Add(this.buttonExchange);
			this.splitContainer2.Panel1.Controls.Add(this.buttonConfig);
			this.splitContainer2.Panel1.Controls.Add(this.treeView1);
			this.splitContainer2.Panel2.Controls.Add(this.partnerIlnFilter);
			this.splitContainer2.Panel2.Controls.Add(this.partnerIlnFilterLabel);
			this.splitContainer2.Panel2.Controls.Add(this.dtgrdMetaData);
			this.splitContainer2.Size = new System.Drawing.Size(1094, 376);
			this.splitContainer2.SplitterDistance = 334;
			// 
			// buttonConfig
			// 
			this.buttonConfig.Location = new System.Drawing.Point(5, 3);
			this.buttonConfig.Name = "buttonConfig";
			this.buttonConfig.Size = new System.Drawing.Size(120, 23);
			this.buttonConfig.Text = "Конфигурация";
			this.buttonConfig.UseVisualStyleBackColor = true;
			this.buttonConfig.Click += new System.EventHandler(this.ConfigButtonClick);
			// 
			// buttonExchange
			// 
			this.buttonExchange.Location = new System.Drawing.Point(131, 3);
			this.buttonExchange.Name = "buttonExchange";
			this.buttonExchange.Size = new System.Drawing.Size(120, 23);
			this.buttonExchange.Text = "Запуск обмена";
			this.buttonExchange.UseVisualStyleBackColor = true;
			this.buttonExchange.Click += new System.EventHandler(this.ExchangeButtonClick);
			// 
			// treeView1
			// 
			this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeView1.HideSelection = false;
			this.treeView1.ItemHeight = 24;
			this.treeView1.Location = new System.Drawing.Point(5, 29);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(326, 344);
			this.treeView1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeViewBeforeSelect);
			this.treeView1.DoubleClick += new System.EventHandler(this.OpenSelectedDirectory);
			// 
			// partnerIlnFilterLabel
			// 
			this.partnerIlnFilterLabel.AutoSize = true;
			this.partnerIlnFilterLabel.Location = new System.Drawing.Point(5, 8);
			this.partnerIlnFilterLabel.Name = "partnerIlnFilterLabel";
			this.partnerIlnFilterLabel.Text = "ГЛН";
			// 
			// partnerIlnFilter
			// 
			this.partnerIlnFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.partnerIlnFilter.Location = new System.Drawing.Point(40, 5);
			this.partnerIlnFilter.Name = "partnerIlnFilter";
			this.partnerIlnFilter.Size = new System.Drawing.Size(160, 21);
			this.partnerIlnFilter.SelectionChangeCommitted += new System.EventHandler(this.PartnerIlnFilterSelectionChangeCommitted);
			// 
			// dtgrdMetaData
			// 
			this.dtgrdMetaData.AllowUserToAddRows = false;
			this.dtgrdMetaData.AllowUserToDeleteRows = false;
			this.dtgrdMetaData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dtgrdMetaData.AutoGenerateColumns = false;
			this.dtgrdMetaData.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dtgrdMetaData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.dcLocalID,
			this.dcDate,
			this.dcStatus,
			this.dcTrackerID,
			this.dcFilePath});
			this.dtgrdMetaData.Location = new System.Drawing.Point(0, 29);
			this.dtgrdMetaData.Name = "dtgrdMetaData";
			this.dtgrdMetaData.ReadOnly = true;
			this.dtgrdMetaData.RowHeadersVisible = false;
			this.dtgrdMetaData.Size = new System.Drawing.Size(756, 347);
			// 
			// dcLocalID
			// 
			this.dcLocalID.DataPropertyName = "LocalID";
			this.dcLocalID.HeaderText = "№ док. в лок. БД";
			this.dcLocalID.Name = "dcLocalID";
			// 
			// dcDate
			// 
			this.dcDate.DataPropertyName = "Date";
			this.dcDate.HeaderText = "Дата обработки док.";
			this.dcDate.Name = "dcDate";
			// 
			// dcStatus
			// 
			this.dcStatus.DataPropertyName = "Status";
			this.dcStatus.HeaderText = "Статус";
			this.dcStatus.Name = "dcStatus";
			// 
			// dcTrackerID
			// 
			this.dcTrackerID.DataPropertyName = "TrackerID";
			this.dcTrackerID.HeaderText = "ID в системе СФЕРА EDI";
			this.dcTrackerID.Name = "dcTrackerID";
			// 
			// dcFilePath
			// 
			this.dcFilePath.DataPropertyName = "FilePath";
			this.dcFilePath.HeaderText = "Файл";
			this.dcFilePath.Name = "dcFilePath";
			// 
			// lblExchangeIteration
			// 
			this.lblExchangeIteration.AutoSize = true;
			this.lblExchangeIteration.Location = new System.Drawing.Point(4, 4);
			this.lblExchangeIteration.Name = "lblExchangeIteration";
			this.lblExchangeIteration.Text = "Процесс обмена";
			// 
			// prgbrExchangeIteration
			// 
			this.prgbrExchangeIteration.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.prgbrExchangeIteration.Name = "prgbrExchangeIteration";
			this.prgbrExchangeIteration.Size = new System.Drawing.Size(1094, 23);
			this.prgbrExchangeIteration.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.prgbrExchangeIteration.Visible = false;
			// 
			// MainControl
			// 
			this.Controls.Add(this.splitContainer1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.Name = "MainControl";
			this.Size = new System.Drawing.Size(1094, 439);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dtgrdMetaData)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.Button buttonExchange;
		private System.Windows.Forms.Button buttonConfig;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.ComboBox partnerIlnFilter;
		private System.Windows.Forms.Label partnerIlnFilterLabel;
		private System.Windows.Forms.DataGridView dtgrdMetaData;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcLocalID;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcDate;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcStatus;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcTrackerID;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcFilePath;
		private System.Windows.Forms.Label lblExchangeIteration;
		private System.Windows.Forms.ProgressBar prgbrExchangeIteration;
	}
}
