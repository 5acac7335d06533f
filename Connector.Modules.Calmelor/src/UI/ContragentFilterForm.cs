/*
 * A dialog that edits the counterparty filter held in CalmelorSettings. The grid starts with the
 * saved counterparties. Each new one is looked up on the server through IClientWrapper by INN and
 * an optional KPP before it is added. Rows are deleted with the grid's button column. The settings
 * object is written only when OK is pressed, so Cancel leaves it unchanged.
 */
using System.Drawing;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using Connector.Modules.Calmelor.UI.DataGrid;

namespace Connector.Modules.Calmelor.UI
{
	/// <summary>
	/// Фильтр контрагентов: при включённом фильтре загружаются только документы продавцов из списка
	/// (сравнение по ИУЭДО). По OK значения записываются в переданные настройки.
	/// </summary>
	public class ContragentFilterForm : Form
	{
		private readonly IClientWrapper _clientWrapper;
		private readonly ContragentsDataGrid _contragents;
		private readonly CheckBox _useFilter = new CheckBox { Text = "Использовать фильтр контрагентов", AutoSize = true, Location = new Point(12, 12) };
		private readonly TextBox _inn = new TextBox { Location = new Point(50, 41), Width = 120 };
		private readonly TextBox _kpp = new TextBox { Location = new Point(215, 41), Width = 100 };

		public ContragentFilterForm(IClientWrapper clientWrapper, CalmelorSettings settings)
		{
			_clientWrapper = clientWrapper;
			Text = "Фильтр контрагентов";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			var grid = new DataGridView { Location = new Point(12, 75), Height = 200, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
			_contragents = new ContragentsDataGrid(grid);
			settings.Contragents.ForEach(_contragents.AddContragent);
			// A RowIndex of -1 means a header cell was clicked. Only clicks on a data row's button
			// column delete that row.
			grid.CellContentClick += (s, e) =>
			{
				if (e.RowIndex >= 0 && grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
					_contragents.DeleteContragent(e.RowIndex);
			};
			_useFilter.Checked = settings.UseContragentFilter;

			var add = new Button { Text = "Добавить", Location = new Point(325, 39), Width = 90 };
			add.Click += (s, e) => AddContragent();
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(grid.Right - 170, 285) };
			// Runs before the dialog closes with the OK result. It replaces the Contragents list
			// with the one the grid builds, rather than editing the old list.
			ok.Click += (s, e) =>
			{
				settings.UseContragentFilter = _useFilter.Checked;
				settings.Contragents = _contragents.GetContragents();
			};
			var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(grid.Right - 80, 285) };
			AcceptButton = ok;
			CancelButton = cancel;

			Controls.AddRange(new Control[]
			{
				_useFilter, new Label { Text = "ИНН", AutoSize = true, Location = new Point(12, 44) }, _inn,
				new Label { Text = "КПП", AutoSize = true, Location = new Point(180, 44) }, _kpp, add, grid, ok, cancel
			});
			// The width follows the grid's right edge plus the same 12-pixel margin the grid has
			// on its left. The OK and Cancel buttons are placed from that same edge.
			ClientSize = new Size(grid.Right + 12, 320);
		}

		/// <summary>
		/// Ищет контрагента на сервере по ИНН и КПП и добавляет его в список.
		/// </summary>
		private void AddContragent()
		{
			// The second argument is always null, and a KPP box holding only blanks is sent as
			// null.
			var (failed, message, company) = _clientWrapper.GetCompany(_inn.Text.Trim(), null,
				string.IsNullOrWhiteSpace(_kpp.Text) ? null : _kpp.Text.Trim());
			if (failed || company == null)
			{
				// If the server gives no message, for example when the call succeeded but found no
				// company, the default text is shown instead.
				MessageBox.Show(this, message ?? "Контрагент не найден.", Text);
				return;
			}

			// Name, INN and KPP that come back null are stored as empty strings. Iuedo takes the
			// company's Code as it is.
			var contragent = new Contragent { Name = company.Name ?? string.Empty, Inn = company.Inn ?? string.Empty, Kpp = company.Kpp ?? string.Empty, Iuedo = company.Code };
			// The grid's ExistContragent decides what counts as a duplicate; a duplicate is
			// reported and not added.
			if (_contragents.ExistContragent(contragent))
			{
				MessageBox.Show(this, "Контрагент уже есть в списке.", Text);
				return;
			}

			_contragents.AddContragent(contragent);
		}
	}
}
