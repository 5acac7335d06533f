/*
 * Edits a TelvovikSettings object through a WinForms user control. Init stores the object and
 * calls LoadSettings to fill the controls, and GetSettings writes the control values back into
 * that same object and returns it, so Init must run before GetSettings. Combo boxes backed by
 * enums are filled through BindEnumToCombobox, each with its own fixed set of allowed roles or
 * statuses. The three owner-drawn combo boxes share ComboBoxDrawItem, which draws each item and
 * shows a tooltip when the selected text is long.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using Connector.Modules.Telvovik.Core;
using UpdAcceptInfo = Connector.Common.UpdAcceptInfo;

namespace Connector.Modules.Telvovik.UI
{
    public partial class SettingControl : UserControl
    {
        /// <summary>
        /// Roles offered in the general authority-scope combo box; only these three members are
        /// passed to BindEnumToCombobox.
        /// </summary>
        private readonly ISet<UpdAcceptInfo.SignerRole> _supportedAuthorityScope = new HashSet<UpdAcceptInfo.SignerRole>() { UpdAcceptInfo.SignerRole.MemberOrgInvoicer, UpdAcceptInfo.SignerRole.MemberOrgInvoice, UpdAcceptInfo.SignerRole.MemberOrgCollect};
        /// <summary>
        /// Roles offered in the УКД 736 authority-scope combo box, a different set from the general
        /// scope above.
        /// </summary>
        private readonly ISet<UpdAcceptInfo.SignerRole> _supportedUcdAuthorityScope = new HashSet<UpdAcceptInfo.SignerRole>() { UpdAcceptInfo.SignerRole.BuyerInformationFile, UpdAcceptInfo.SignerRole.MemberOrgCollect, UpdAcceptInfo.SignerRole.SellerAqcuiring, UpdAcceptInfo.SignerRole.Buyer };

        private readonly ISet<UpdAcceptInfo.SignerStatus> _supportedUpd820SignerStatus =
                new HashSet<UpdAcceptInfo.SignerStatus>()
                {
                    UpdAcceptInfo.SignerStatus.AuthorizedOfAnotherOrganization,
                    UpdAcceptInfo.SignerStatus.AuthorizedIndividual,
                    UpdAcceptInfo.SignerStatus.GoodsBuyer,
                    UpdAcceptInfo.SignerStatus.BuyerInformationFile
                };

        /// <summary>
        /// Uses the module's own Ucd736SignerStatus enum instead of UpdAcceptInfo.SignerStatus, so
        /// its values are bound separately from the УПД 820 statuses.
        /// </summary>
        private readonly ISet<Ucd736SignerStatus> _supportedUcd736SignerStatus =
                new HashSet<Ucd736SignerStatus>()
                {
                    Ucd736SignerStatus.AuthorizedEntity,
                    Ucd736SignerStatus.AuthorizedIndividual,
                    Ucd736SignerStatus.GoodsBuyer,
                    Ucd736SignerStatus.BuyerInformationFile
                };

        private readonly ISet<UpdAcceptInfo.SignerStatus> _supportedSignerStatus =
                new HashSet<UpdAcceptInfo.SignerStatus>()
                {
                    UpdAcceptInfo.SignerStatus.MemberOrgBuyer,
                    UpdAcceptInfo.SignerStatus.MemberOrgInvoicer,
                    UpdAcceptInfo.SignerStatus.AuthorizedOfAnotherOrganization,
                    UpdAcceptInfo.SignerStatus.AuthorizedIndividual };

        /// <summary>
        /// Assigned only in Init; GetSettings reads it, so calling GetSettings first would
        /// dereference null.
        /// </summary>
        private TelvovikSettings _setting;
        public SettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The two deal-summary fields keep the selected index, the route stage keeps the visible
        /// text, and the enum-backed combos keep SelectedValue as a string.
        /// </summary>
        public TelvovikSettings GetSettings()
        {
            _setting.EnableProcess = chbEnable.Checked;
            _setting.DealSummaryUpd = comboBoxDealSummaryUdp.SelectedIndex;
            _setting.DealSummaryUcd = comboBoxDealSummaryUcd.SelectedIndex;
            _setting.AuthorityScope = comboBoxAuthorityScope.SelectedValue.ToString();
            _setting.Ucd736AuthorityScope = comboBoxUcd736AuthorityScope.SelectedValue.ToString();
            _setting.Condition = comboBoxCondition.SelectedValue.ToString();
            _setting.Ucd736Condition = comboBoxUcd736Condition.SelectedValue.ToString();
            _setting.Upd820Condition = comboBoxUpd820Condition.SelectedValue.ToString();
            _setting.Authority = textBoxAuthority.Text;
            _setting.AuthorityOrg = textBoxAuthorityOrg.Text;
            _setting.RouteStage = comboBoxRuoteStage.Text;
            return _setting;
        }

        public void Init(TelvovikSettings setting)
        {
            _setting = setting;

            LoadSettings();
        }

        /// <summary>
        /// Handler for the combo boxes whose DrawMode is OwnerDrawFixed in the designer.
        /// </summary>
        private void ComboBoxDrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;

            // A negative index means there is no item to draw, so only the background is painted.
            if (e.Index < 0)
            {
                e.DrawBackground();
                return;
            }

            string text = comboBox.GetItemText(comboBox.Items[e.Index]);

            // Рисуем фон в соответствии с соестоянием
            e.DrawBackground();

            // Рисуем текст
            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                // The text is drawn within e.Bounds, so text wider than the item is cut off; the
                // tooltip below shows the full string.
                e.Graphics.DrawString(text, e.Font, brush, e.Bounds);
            }

            // когда ширина текста больше ширины ComboBox'а - показываем ToolTip
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                // для того чтобы проверить что весь текст не вмещается, можно посчитать
                // количество строк и данный костыль:
                // comboBox.Size.Width / 8 - количество символов в одной строчке
                // text.Length - количество символов в строке
                if (text.Length > Math.Round(Convert.ToDecimal(comboBox.Size.Width / 8)))
                {
                       // The width check allows about one character per 8 pixels, using integer
                       // division. For example, a 550-pixel combo box gives 550 / 8 = 68, so a
                       // selected item longer than 68 characters gets a tooltip at the item's
                       // lower-right corner.
                       toolTip1.Show(text, comboBox, e.Bounds.Right, e.Bounds.Bottom);
                }
            }
            else
            {
                // Hides the tooltip when the item being drawn is not the selected one, so it does
                // not stay visible after the highlight moves.
                toolTip1.Hide(comboBox);
            }

            // Рисуем прямоугольник на пункте
            e.DrawFocusRectangle();
        }

        private void LoadSettings()
        {
            chbEnable.Checked = _setting.EnableProcess;

            // The items must be added before SelectedIndex is set below, because WinForms throws
            // when the index is outside the Items count.
            foreach (var item in TelvovikSettings.DealSummaryUpdList)
            {
                comboBoxDealSummaryUdp.Items.Add(item);
            }

            foreach (var item in TelvovikSettings.DealSummaryUcdList)
            {
                comboBoxDealSummaryUcd.Items.Add(item);
            }

            comboBoxDealSummaryUdp.SelectedIndex = _setting.DealSummaryUpd;
            comboBoxDealSummaryUcd.SelectedIndex = _setting.DealSummaryUcd;

            // Each set is copied with ToHashSet before it is passed, so the readonly fields are
            // not handed over directly.
            comboBoxAuthorityScope.BindEnumToCombobox(
                _setting.AuthorityScope,
                _supportedAuthorityScope.ToHashSet());

            comboBoxUcd736AuthorityScope.BindEnumToCombobox(
                _setting.Ucd736AuthorityScope,
                _supportedUcdAuthorityScope.ToHashSet());

            comboBoxUcd736Condition.BindEnumToCombobox(
                _setting.Ucd736Condition,
                _supportedUcd736SignerStatus.ToHashSet());

            comboBoxCondition.BindEnumToCombobox(
                _setting.Condition,
                _supportedSignerStatus.ToHashSet());

            comboBoxUpd820Condition.BindEnumToCombobox(
                _setting.Upd820Condition,
                _supportedUpd820SignerStatus.ToHashSet());

            textBoxAuthority.Text = _setting.Authority;
            textBoxAuthorityOrg.Text = _setting.AuthorityOrg;
            // FindStringExact returns -1 when the saved stage is not one of N, N-1 or N-2, which
            // leaves the combo box with no selection.
            comboBoxRuoteStage.SelectedIndex = comboBoxRuoteStage.FindStringExact(_setting.RouteStage);
        }
    }
}
