namespace CourierPlatform.UI
{
    partial class CorrectionForm
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox groupBoxForAll;
        private System.Windows.Forms.GroupBox groupBoxInvoice;
        private System.Windows.Forms.Label labelForAll;
        private System.Windows.Forms.Label labelInvoice;

        private System.Windows.Forms.CheckBox checkBoxCustomsDeclarationNumber;
        private System.Windows.Forms.CheckBox checkBoxTotalSums;

        private System.Windows.Forms.CheckBox checkBoxFileId;
        private System.Windows.Forms.CheckBox checkBoxSenderAndReceiverEdiCodes;
        private System.Windows.Forms.CheckBox checkBoxOperatorEdoInfo;

        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CorrectionForm));

            groupBoxInvoice = new System.Windows.Forms.GroupBox();
            checkBoxCustomsDeclarationNumber = new System.Windows.Forms.CheckBox();
            checkBoxTotalSums = new System.Windows.Forms.CheckBox();
            labelInvoice = new System.Windows.Forms.Label();
            groupBoxForAll = new System.Windows.Forms.GroupBox();
            checkBoxFileId = new System.Windows.Forms.CheckBox();
            checkBoxSenderAndReceiverEdiCodes = new System.Windows.Forms.CheckBox();
            labelForAll = new System.Windows.Forms.Label();
            checkBoxOperatorEdoInfo = new System.Windows.Forms.CheckBox();

            buttonCancel = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();

            groupBoxInvoice.SuspendLayout();
            groupBoxForAll.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxInvoice
            // 
            groupBoxInvoice.Controls.Add(checkBoxCustomsDeclarationNumber);
            groupBoxInvoice.Controls.Add(checkBoxTotalSums);
            groupBoxInvoice.Controls.Add(labelInvoice);
            groupBoxInvoice.Location = new System.Drawing.Point(9, 145);
            groupBoxInvoice.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            groupBoxInvoice.Name = "groupBoxInvoice";
            groupBoxInvoice.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            groupBoxInvoice.Size = new System.Drawing.Size(575, 98);
            groupBoxInvoice.TabIndex = 3;
            groupBoxInvoice.TabStop = false;
            groupBoxInvoice.Text = "УПД";
            // 
            // checkBoxCustomsDeclarationNumber
            // 
            checkBoxCustomsDeclarationNumber.AutoSize = true;
            checkBoxCustomsDeclarationNumber.Location = new System.Drawing.Point(31, 67);
            checkBoxCustomsDeclarationNumber.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            checkBoxCustomsDeclarationNumber.Name = "checkBoxCustomsDeclarationNumber";
            checkBoxCustomsDeclarationNumber.Size = new System.Drawing.Size(87, 17);
            checkBoxCustomsDeclarationNumber.TabIndex = 6;
            checkBoxCustomsDeclarationNumber.Text = "Номер ГТД";
            checkBoxCustomsDeclarationNumber.UseVisualStyleBackColor = true;
            // 
            // checkBoxTotalSums
            // 
            checkBoxTotalSums.AutoSize = true;
            checkBoxTotalSums.Location = new System.Drawing.Point(31, 44);
            checkBoxTotalSums.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            checkBoxTotalSums.Name = "checkBoxTotalSums";
            checkBoxTotalSums.Size = new System.Drawing.Size(121, 17);
            checkBoxTotalSums.TabIndex = 5;
            checkBoxTotalSums.Text = "Итоговые суммы";
            checkBoxTotalSums.UseVisualStyleBackColor = true;
            // 
            // labelInvoice
            // 
            labelInvoice.AutoSize = true;
            labelInvoice.Location = new System.Drawing.Point(7, 23);
            labelInvoice.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            labelInvoice.Name = "labelInvoice";
            labelInvoice.Size = new System.Drawing.Size(102, 13);
            labelInvoice.TabIndex = 2;
            labelInvoice.Text = "Корректировать";
            // 
            // groupBoxForAll
            // 
            groupBoxForAll.Controls.Add(checkBoxFileId);
            groupBoxForAll.Controls.Add(checkBoxSenderAndReceiverEdiCodes);
            groupBoxForAll.Controls.Add(labelForAll);
            groupBoxForAll.Controls.Add(checkBoxOperatorEdoInfo);
            groupBoxForAll.Location = new System.Drawing.Point(9, 5);
            groupBoxForAll.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            groupBoxForAll.Name = "groupBoxForAll";
            groupBoxForAll.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            groupBoxForAll.Size = new System.Drawing.Size(575, 125);
            groupBoxForAll.TabIndex = 2;
            groupBoxForAll.TabStop = false;
            groupBoxForAll.Text = "Общие";
            // 
            // checkBoxFileId
            // 
            checkBoxFileId.AutoSize = true;
            checkBoxFileId.Location = new System.Drawing.Point(31, 90);
            checkBoxFileId.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            checkBoxFileId.Name = "checkBoxFileId";
            checkBoxFileId.Size = new System.Drawing.Size(158, 17);
            checkBoxFileId.TabIndex = 3;
            checkBoxFileId.Text = "Идентификатор файла";
            checkBoxFileId.UseVisualStyleBackColor = true;
            // 
            // checkBoxSenderAndReceiverEdiCodes
            // 
            checkBoxSenderAndReceiverEdiCodes.AutoSize = true;
            checkBoxSenderAndReceiverEdiCodes.Location = new System.Drawing.Point(31, 67);
            checkBoxSenderAndReceiverEdiCodes.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            checkBoxSenderAndReceiverEdiCodes.Name = "checkBoxSenderAndReceiverEdiCodes";
            checkBoxSenderAndReceiverEdiCodes.Size = new System.Drawing.Size(387, 17);
            checkBoxSenderAndReceiverEdiCodes.TabIndex = 2;
            checkBoxSenderAndReceiverEdiCodes.Text = "Идентификаторы участников ЭДО получателя и отправителя";
            checkBoxSenderAndReceiverEdiCodes.UseVisualStyleBackColor = true;
            // 
            // labelForAll
            // 
            labelForAll.AutoSize = true;
            labelForAll.Location = new System.Drawing.Point(7, 23);
            labelForAll.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            labelForAll.Name = "labelForAll";
            labelForAll.Size = new System.Drawing.Size(102, 13);
            labelForAll.TabIndex = 1;
            labelForAll.Text = "Корректировать";
            // 
            // checkBoxOperatorEdoInfo
            // 
            checkBoxOperatorEdoInfo.AutoSize = true;
            checkBoxOperatorEdoInfo.Location = new System.Drawing.Point(31, 44);
            checkBoxOperatorEdoInfo.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            checkBoxOperatorEdoInfo.Name = "checkBoxOperatorEdoInfo";
            checkBoxOperatorEdoInfo.Size = new System.Drawing.Size(183, 17);
            checkBoxOperatorEdoInfo.TabIndex = 0;
            checkBoxOperatorEdoInfo.Text = "Реквизиты оператора ЭДО";
            checkBoxOperatorEdoInfo.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(497, 249);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(87, 23);
            buttonCancel.TabIndex = 4;
            buttonCancel.Text = "Отмена";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += ButtonCancelClick;
            // 
            // buttonOk
            // 
            buttonOk.Location = new System.Drawing.Point(402, 249);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(87, 23);
            buttonOk.TabIndex = 5;
            buttonOk.Text = "ОК";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += ButtonOkClick;
            // 
            // CorrectionForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(594, 283);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(groupBoxInvoice);
            Controls.Add(groupBoxForAll);
            Font = new System.Drawing.Font("Verdana", 8.25F);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "CorrectionForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Корректировка структурированного документа";
            groupBoxInvoice.ResumeLayout(false);
            groupBoxInvoice.PerformLayout();
            groupBoxForAll.ResumeLayout(false);
            groupBoxForAll.PerformLayout();
            ResumeLayout(false);
        }
    }
}
