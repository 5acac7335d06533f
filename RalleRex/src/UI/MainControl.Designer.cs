namespace RalleRex.UI
{
	partial class MainControl
	{
		/// <summary> 
		/// Требуется переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором компонентов

		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.partnerIlnFilter = new System.Windows.Forms.ComboBox();
			this.partnerIlnFilterLabel = new System.Windows.Forms.Label();
			this.dtgrdMetaData = new System.Windows.Forms.DataGridView();
			this.dcLocalID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dcDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dcStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dcTrackerID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dcFilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.lblExchangeIteration = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.prgbrExchangeIteration = new System.Windows.Forms.ProgressBar();
			this.ShowLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dtgrdMetaData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Location = new System.Drawing.Point(34, -94);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(249, 91);
			this.panel1.TabIndex = 5;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label1.Location = new System.Drawing.Point(16, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(252, 26);
			this.label1.TabIndex = 0;
			this.label1.Text = "Просмотр не доступен.\r\nВыберите тип документа из списка слева\r\n";
			// 
			// panel2
			// 
			this.panel2.AutoSize = true;
			this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(0, 439);
			this.panel2.TabIndex = 7;
			// 
			// treeView1
			// 
			this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeView1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.treeView1.HideSelection = false;
			this.treeView1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.treeView1.ItemHeight = 24;
			this.treeView1.Location = new System.Drawing.Point(5, 29);
			this.treeView1.Margin = new System.Windows.Forms.Padding(5, 8, 5, 3);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(329, 347);
			this.treeView1.TabIndex = 5;
			this.treeView1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeViewBeforeSelect);
			this.treeView1.DoubleClick += new System.EventHandler(this.OpenSelectedDirectory);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(32, 19);
			this.toolStripMenuItem1.Text = "Логи";
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.IsSplitterFixed = true;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.button2);
			this.splitContainer2.Panel1.Controls.Add(this.button1);
			this.splitContainer2.Panel1.Controls.Add(this.treeView1);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.partnerIlnFilter);
			this.splitContainer2.Panel2.Controls.Add(this.partnerIlnFilterLabel);
			this.splitContainer2.Panel2.Controls.Add(this.dtgrdMetaData);
			this.splitContainer2.Panel2.Controls.Add(this.panel1);
			this.splitContainer2.Size = new System.Drawing.Size(1094, 376);
			this.splitContainer2.SplitterDistance = 334;
			this.splitContainer2.TabIndex = 0;
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(131, 3);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(120, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "Запуск обмена";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.ExchangeMenuItemClick);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(5, 3);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(120, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "Конфигурация";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.ConfigMenuItemClick);
			// 
			// partnerIlnFilter
			// 
			this.partnerIlnFilter.FormattingEnabled = true;
			this.partnerIlnFilter.Location = new System.Drawing.Point(618, 5);
			this.partnerIlnFilter.Name = "partnerIlnFilter";
			this.partnerIlnFilter.Size = new System.Drawing.Size(135, 21);
			this.partnerIlnFilter.TabIndex = 16;
			this.partnerIlnFilter.SelectionChangeCommitted += new System.EventHandler(this.PartnerIlnFilterSelectionChangeCommitted);
			// 
			// partnerIlnFilterLabel
			// 
			this.partnerIlnFilterLabel.AutoSize = true;
			this.partnerIlnFilterLabel.Location = new System.Drawing.Point(583, 8);
			this.partnerIlnFilterLabel.Name = "partnerIlnFilterLabel";
			this.partnerIlnFilterLabel.Size = new System.Drawing.Size(29, 13);
			this.partnerIlnFilterLabel.TabIndex = 17;
			this.partnerIlnFilterLabel.Text = "ГЛН";
			// 
			// dtgrdMetaData
			// 
			this.dtgrdMetaData.AllowUserToAddRows = false;
			this.dtgrdMetaData.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dtgrdMetaData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dtgrdMetaData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dcLocalID,
            this.dcDate,
            this.dcStatus,
            this.dcTrackerID,
            this.dcFilePath});
			this.dtgrdMetaData.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.dtgrdMetaData.Location = new System.Drawing.Point(0, 29);
			this.dtgrdMetaData.Name = "dtgrdMetaData";
			this.dtgrdMetaData.RowHeadersVisible = false;
			this.dtgrdMetaData.Size = new System.Drawing.Size(756, 347);
			this.dtgrdMetaData.TabIndex = 6;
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
			this.dcTrackerID.HeaderText = "ID в системе DALNERIX EDI";
			this.dcTrackerID.Name = "dcTrackerID";
			// 
			// dcFilePath
			// 
			this.dcFilePath.DataPropertyName = "FilePath";
			this.dcFilePath.HeaderText = "Файл";
			this.dcFilePath.Name = "dcFilePath";
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.IsSplitterFixed = true;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.lblExchangeIteration);
			this.splitContainer1.Panel2.Controls.Add(this.label2);
			this.splitContainer1.Panel2.Controls.Add(this.prgbrExchangeIteration);
			this.splitContainer1.Size = new System.Drawing.Size(1094, 439);
			this.splitContainer1.SplitterDistance = 376;
			this.splitContainer1.TabIndex = 7;
			// 
			// lblExchangeIteration
			// 
			this.lblExchangeIteration.AutoSize = true;
			this.lblExchangeIteration.Location = new System.Drawing.Point(4, 4);
			this.lblExchangeIteration.Name = "lblExchangeIteration";
			this.lblExchangeIteration.Size = new System.Drawing.Size(102, 13);
			this.lblExchangeIteration.TabIndex = 2;
			this.lblExchangeIteration.Text = "Процесс обмена";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(4, 4);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(0, 13);
			this.label2.TabIndex = 1;
			// 
			// prgbrExchangeIteration
			// 
			this.prgbrExchangeIteration.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.prgbrExchangeIteration.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.prgbrExchangeIteration.Location = new System.Drawing.Point(0, 36);
			this.prgbrExchangeIteration.Name = "prgbrExchangeIteration";
			this.prgbrExchangeIteration.Size = new System.Drawing.Size(1094, 23);
			this.prgbrExchangeIteration.Step = 0;
			this.prgbrExchangeIteration.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.prgbrExchangeIteration.TabIndex = 0;
			this.prgbrExchangeIteration.Visible = false;
			// 
			// ShowLogMenuItem
			// 
			this.ShowLogMenuItem.Name = "ShowLogMenuItem";
			this.ShowLogMenuItem.Size = new System.Drawing.Size(32, 19);
			// 
			// MainControl
			// 
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel2);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.Name = "MainControl";
			this.Size = new System.Drawing.Size(1094, 439);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dtgrdMetaData)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripMenuItem ShowLogMenuItem;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ProgressBar prgbrExchangeIteration;
		private System.Windows.Forms.DataGridView dtgrdMetaData;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcLocalID;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcDate;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcStatus;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcTrackerID;
		private System.Windows.Forms.DataGridViewTextBoxColumn dcFilePath;
		private System.Windows.Forms.Label lblExchangeIteration;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ComboBox partnerIlnFilter;
        private System.Windows.Forms.Label partnerIlnFilterLabel;
    }
}
