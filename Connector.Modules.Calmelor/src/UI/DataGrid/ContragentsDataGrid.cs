/*
 * Wraps a DataGridView that lists contragents. The constructor adds four read-only text columns, a
 * delete button column and a hidden column that holds each row's Contragent object. AddContragent
 * fills one row, and GetContragents reads the objects back from the hidden column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Connector.Common.Settings;

namespace Connector.Modules.Calmelor.UI.DataGrid
{
	public class ContragentsDataGrid
	{
		private readonly DataGridView _contragentsDataGrid;

		public ContragentsDataGrid(DataGridView dataGridView)
		{
			_contragentsDataGrid = dataGridView;

			var dataGridViewTextBoxColumn =
				new DataGridViewTextBoxColumn { HeaderText = "Наименование", Name = "Name", ReadOnly = true };
			var dataGridViewTextBoxColumn1 =
				new DataGridViewTextBoxColumn { HeaderText = "ИНН", Name = "Inn", ReadOnly = true };
			var dataGridViewTextBoxColumn2 =
				new DataGridViewTextBoxColumn { HeaderText = "КПП", Name = "Kpp", ReadOnly = true };
			var dataGridViewTextBoxColumn3 =
				new DataGridViewTextBoxColumn
					{ HeaderText = "ИУЭДО", Name = "Iuedo", ReadOnly = true };
			var dataGridViewButtonColumn = new DataGridViewButtonColumn
			{
				HeaderText = "Удалить",
				Text = "Удалить",
				UseColumnTextForButtonValue = true
			};
			var dataGridViewContragentColumn = new DataGridViewContragentColumn
			{
				Name = "contragent",
				Visible = false
			};

			_contragentsDataGrid.Columns.Add(dataGridViewTextBoxColumn);
			_contragentsDataGrid.Columns.Add(dataGridViewTextBoxColumn1);
			_contragentsDataGrid.Columns.Add(dataGridViewTextBoxColumn2);
			_contragentsDataGrid.Columns.Add(dataGridViewTextBoxColumn3);
			_contragentsDataGrid.Columns.Add(dataGridViewButtonColumn);
			_contragentsDataGrid.Columns.Add(dataGridViewContragentColumn);
			_contragentsDataGrid.RowHeadersVisible = false;

			// The width sums only the five visible columns and leaves out the hidden one.
			var width = _contragentsDataGrid.Columns[0].Width + _contragentsDataGrid.Columns[1].Width +
			            _contragentsDataGrid.Columns[2].Width + _contragentsDataGrid.Columns[3].Width +
			            _contragentsDataGrid.Columns[4].Width;
			_contragentsDataGrid.Width = width;
		}

		public void AddContragent(Contragent contragent)
		{
			// The button cell gets null because UseColumnTextForButtonValue shows the column's
			// text instead.
			_contragentsDataGrid.Rows.Add(
				contragent.Name,
				contragent.Inn,
				contragent.Kpp,
				contragent.Iuedo,
				null,
				contragent);
		}

		public void DeleteContragent(int index)
		{
			_contragentsDataGrid.Rows.RemoveAt(index);
		}

		/// <summary>
		/// Treats two contragents as duplicates when both Inn and Kpp strings match; name and Iuedo
		/// are ignored.
		/// </summary>
		public bool ExistContragent(Contragent contragent)
		{
			foreach (DataGridViewRow row in _contragentsDataGrid.Rows)
			{
				if (row.Cells["Inn"].Value.ToString() == contragent.Inn &&
				    row.Cells["Kpp"].Value.ToString() == contragent.Kpp)
				{
					return true;
				}
			}

			return false;
		}

		public List<Contragent> GetContragents()
		{
			return _contragentsDataGrid.Rows.Cast<DataGridViewRow>()
				.Select(row => (Contragent)row.Cells["contragent"].Value).ToList();
		}
	}
}
