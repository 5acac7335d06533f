/*
 * Static helpers that build parts shared by the filter dialogs. AddOkCancel adds a bottom button
 * panel and sets the form's accept and cancel buttons; CodeList and CheckedCodes turn a code list
 * into a CheckedListBox and back through CodeItem, which keeps the code and shows a title;
 * CompanyFinder builds input fields whose button calls FindCompany and hands the found company on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Core;
using Sphere.Shared.Core.Extentions;
using Syletro.Eds.Api;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Общее для диалогов настроек: кнопки ОК/Отмена, списки типов документов, поиск контрагента.
    /// </summary>
    internal static class DialogHelper
    {
        /// <summary>
        /// Every enum member except All, in enum order.
        /// </summary>
        public static IEnumerable<CustomDocumentType> DocumentTypes =>
            Enum.GetValues(typeof(CustomDocumentType)).Cast<CustomDocumentType>().Where(x => x != CustomDocumentType.All);

        /// <summary>
        /// ОК закрывает диалог с DialogResult.OK, только если accept вернул true.
        /// </summary>
        public static void AddOkCancel(Form form, Func<bool> accept)
        {
            // OK has no DialogResult of its own, so the form closes only through accept; Cancel
            // closes directly.
            var ok = new Button { Text = "ОК" };
            ok.Click += (s, e) =>
            {
                if (accept())
                    form.DialogResult = DialogResult.OK;
            };
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            panel.Controls.AddRange(new Control[] { cancel, ok });
            form.Controls.Add(panel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowInTaskbar = form.MinimizeBox = false;
        }

        /// <summary>
        /// Text is the type's description followed by its enum member value in parentheses.
        /// </summary>
        public static string Title(CustomDocumentType type) => $"{type.GetDescription()} ({type.GetEnumMemberValue()})";

        /// <summary>
        /// Список типов документов с отметками; отмеченные коды, которых нет среди типов, добавляются в конец.
        /// </summary>
        public static CheckedListBox CodeList(IEnumerable<CustomDocumentType> types, ICollection<string> checkedCodes)
        {
            var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            // Example: types with codes X and Y and checked codes [Y, Z] give items X, Y and Z
            // (titled Z), with Y and Z checked.
            var items = types.Select(x => new CodeItem(x.GetEnumMemberValue(), Title(x))).ToList();
            items.AddRange((checkedCodes ?? new string[0]).Where(x => items.All(i => i.Code != x)).Select(x => new CodeItem(x, x)));
            foreach (var item in items)
                list.Items.Add(item, checkedCodes?.Contains(item.Code) == true);
            return list;
        }

        /// <summary>
        /// Codes come back in list order, not in checking order.
        /// </summary>
        public static List<string> CheckedCodes(CheckedListBox list) => list.CheckedItems.Cast<CodeItem>().Select(x => x.Code).ToList();

        /// <summary>
        /// Контрагент по ИдУчЭДО, если он указан, иначе по ИНН и КПП; null (с сообщением), если не найден.
        /// </summary>
        public static Company FindCompany(IClientWrapper clientWrapper, string inn, string kpp, string ediCode)
        {
            try
            {
                // With no ИдУчЭДО, INN and KPP are trimmed and searched together.
                var company = string.IsNullOrWhiteSpace(ediCode)
                    ? clientWrapper.GetCompany(inn.Trim(), null, kpp.Trim()).Value
                    : clientWrapper.GetCompanyByEdiCode(ediCode.Trim());
                if (company != null)
                    return company;
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка поиска контрагента.", ex, true);
            }
            // The message appears both when nothing is found and after a logged exception.
            MessageBox.Show("Компания не найдена!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return null;
        }

        /// <summary>
        /// Поля ИНН, КПП и ИдУчЭДО с кнопкой "Добавить контрагента": найденная компания передаётся в add.
        /// </summary>
        public static FlowLayoutPanel CompanyFinder(IClientWrapper clientWrapper, Action<Company, bool> add)
        {
            // CustomTextBox keeps only digits; the lengths are those of INN (up to 12) and KPP
            // (9).
            var inn = new CustomTextBox { MaxLength = 12, Width = 100 };
            var kpp = new CustomTextBox { MaxLength = 9, Width = 80 };
            var ediCode = new TextBox { Width = 200 };
            var button = new Button { Text = "Добавить контрагента", AutoSize = true };
            button.Click += (s, e) =>
            {
                var company = FindCompany(clientWrapper, inn.Text, kpp.Text, ediCode.Text);
                if (company != null)
                    add(company, !string.IsNullOrWhiteSpace(ediCode.Text));
            };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = "ИНН", AutoSize = true, Anchor = AnchorStyles.Left }, inn,
                new Label { Text = "КПП", AutoSize = true, Anchor = AnchorStyles.Left }, kpp,
                new Label { Text = "или ИдУчЭДО", AutoSize = true, Anchor = AnchorStyles.Left }, ediCode, button
            });
            return panel;
        }

        /// <summary>
        /// ToString supplies the text the CheckedListBox shows, while Code is what CheckedCodes
        /// returns.
        /// </summary>
        private sealed class CodeItem
        {
            public CodeItem(string code, string title)
            {
                Code = code;
                Title = title;
            }

            public string Code { get; }

            public string Title { get; }

            public override string ToString() => Title;
        }
    }
}
