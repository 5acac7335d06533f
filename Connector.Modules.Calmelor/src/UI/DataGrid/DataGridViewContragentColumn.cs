/*
 * Column built on DataGridViewContragentCell, so each grid row can hold its Contragent object.
 */
using System.Windows.Forms;

namespace Connector.Modules.Calmelor.UI.DataGrid
{
	/// <summary>
	///     КОНТРАГЕНТ
	/// </summary>
	public sealed class DataGridViewContragentColumn : DataGridViewColumn
	{
		/// <summary>
		///     Constructor.
		/// </summary>
		public DataGridViewContragentColumn()
		{
			CellTemplate = new DataGridViewContragentCell();
		}
	}
}
