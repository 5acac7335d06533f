/*
 * Edits two settings: whether documents load in type order, and the ordered list of type codes.
 * The list box serves as a draft: it is filled from the settings in the constructor and written
 * back only in ButtonOkClick, while Cancel closes without touching them. Adding a code goes
 * through AddDocumentType with the current items, so duplicates are rejected. The Up and Down
 * buttons move the selected code by one position.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ExpressPlatform.Settings;

namespace ExpressPlatform.UI
{
	/// <summary>
	/// Очерёдность загрузки по типу документа: включение (ByTypeCodesPriority) и порядок кодов
	/// (TypeCodesPriority). Изменения пишутся в настройки по OK; в файл их сохраняет форма настроек.
	/// </summary>
	public class DownloadDocumentPriorityForm : Form
	{
		private readonly IExpressSettings _expressSettings;
		private readonly CheckBox checkBoxEnabled = new CheckBox();
		private readonly ListBox listBoxTypeCodes = new ListBox();
		private readonly Button buttonAdd = new Button();
		private readonly Button buttonDelete = new Button();
		private readonly Button buttonUp = new Button();
		private readonly Button buttonDown = new Button();
		private readonly Button buttonOk = new Button();
		private readonly Button buttonCancel = new Button();

		public DownloadDocumentPriorityForm(IExpressSettings expressSettings)
		{
			_expressSettings = expressSettings;
			InitializeComponent();
			checkBoxEnabled.Checked = _expressSettings.ByTypeCodesPriority;
			// The codes are copied into the list box, so edits stay local until OK.
			listBoxTypeCodes.Items.AddRange(_expressSettings.TypeCodesPriority.Cast<object>().ToArray());
		}

		private void ButtonAddClick(object sender, EventArgs e)
		{
			using (var addDocumentType = new AddDocumentType(listBoxTypeCodes.Items.Cast<string>()))
			{
				if (addDocumentType.ShowDialog(this) == DialogResult.OK)
				{
					// Add returns the new index, and selecting it lets the user move the new code
					// at once.
					listBoxTypeCodes.SelectedIndex = listBoxTypeCodes.Items.Add(addDocumentType.Result);
				}
			}
		}

		private void ButtonDeleteClick(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected.
			if (listBoxTypeCodes.SelectedIndex >= 0)
			{
				listBoxTypeCodes.Items.RemoveAt(listBoxTypeCodes.SelectedIndex);
			}
		}

		private void MoveSelected(int shift)
		{
			var index = listBoxTypeCodes.SelectedIndex;
			// For example, with 3 items, moving index 2 by +1 would give 3, which is out of range,
			// so nothing happens; index 0 by -1 is ignored the same way.
			if (index < 0 || index + shift < 0 || index + shift >= listBoxTypeCodes.Items.Count)
				return;
			// Removing and then inserting at index + shift swaps the item with its neighbour:
			// index 1 with shift -1 ends up at 0.
			var item = listBoxTypeCodes.Items[index];
			listBoxTypeCodes.Items.RemoveAt(index);
			listBoxTypeCodes.Items.Insert(index + shift, item);
			// The moved item is reselected, so repeated clicks keep moving the same code.
			listBoxTypeCodes.SelectedIndex = index + shift;
		}

		private void ButtonOkClick(object sender, EventArgs e)
		{
			_expressSettings.ByTypeCodesPriority = checkBoxEnabled.Checked;
			// The new list replaces the old one, with the top item first in priority.
			_expressSettings.TypeCodesPriority = listBoxTypeCodes.Items.Cast<string>().ToList();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			checkBoxEnabled.AutoSize = true;
			checkBoxEnabled.Location = new Point(12, 12);
			checkBoxEnabled.Text = "Загружать документы в порядке типов";
			listBoxTypeCodes.Location = new Point(12, 38);
			listBoxTypeCodes.Size = new Size(200, 186);
			foreach (var (button, text, y, handler) in new (Button, string, int, EventHandler)[]
			{
				(buttonAdd, "Добавить", 38, ButtonAddClick),
				(buttonDelete, "Удалить", 67, ButtonDeleteClick),
				(buttonUp, "Выше", 110, (s, e) => MoveSelected(-1)),
				(buttonDown, "Ниже", 139, (s, e) => MoveSelected(1)),
				(buttonOk, "OK", 230, ButtonOkClick),
				(buttonCancel, "Отмена", 230, (s, e) => Close()),
			})
			{
				button.Text = text;
				button.Size = new Size(87, 23);
				button.Location = new Point(button == buttonOk ? 125 : 218, y);
				button.UseVisualStyleBackColor = true;
				button.Click += handler;
				Controls.Add(button);
			}
			Controls.Add(checkBoxEnabled);
			Controls.Add(listBoxTypeCodes);
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			AutoScaleDimensions = new SizeF(7f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(317, 265);
			Font = new Font("Verdana", 8.25f);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Очередность загрузки по типу документа";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
