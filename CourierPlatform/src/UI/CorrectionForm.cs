/*
 * Dialog for choosing which parts of a structured document to correct. The constructor takes the
 * result of DeepClone on the passed settings and shows its five flags in check boxes: three in the
 * general group and two in the invoice group. OK writes the boxes back into that object and closes
 * with DialogResult.OK. Cancel closes without writing anything.
 */
using Connector.Common.Settings;
using UploadSettings = Connector.Common.Settings.UploadSettings;
using System;
using System.Windows.Forms;

namespace CourierPlatform.UI
{
    public partial class CorrectionForm : Form
    {
        public UploadSettings.CorrectionStruct CorrectionStructDocument { get; }

        public CorrectionForm(UploadSettings.CorrectionStruct correctionStructDocument)
        {
            InitializeComponent();

            // Edits go to the DeepClone result, not the argument, so after Cancel this property
            // still holds its starting values.
            CorrectionStructDocument = correctionStructDocument.DeepClone();

            checkBoxOperatorEdoInfo.Checked = CorrectionStructDocument.OperatorEdoInfo;
            checkBoxSenderAndReceiverEdiCodes.Checked = CorrectionStructDocument.SenderAndReceiverEdiCodes;
            checkBoxFileId.Checked = CorrectionStructDocument.FileId;

            checkBoxTotalSums.Checked = CorrectionStructDocument.TotalSums;
            checkBoxCustomsDeclarationNumber.Checked = CorrectionStructDocument.CustomsDeclarationNumber;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            CorrectionStructDocument.OperatorEdoInfo = checkBoxOperatorEdoInfo.Checked;
            CorrectionStructDocument.SenderAndReceiverEdiCodes = checkBoxSenderAndReceiverEdiCodes.Checked;
            CorrectionStructDocument.FileId = checkBoxFileId.Checked;

            CorrectionStructDocument.TotalSums = checkBoxTotalSums.Checked;
            CorrectionStructDocument.CustomsDeclarationNumber = checkBoxCustomsDeclarationNumber.Checked;

            // ShowDialog then returns OK, and only then does CorrectionStructDocument hold the
            // user's choices.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
