/*
 * Grid cell whose value type is Contragent, used as the cell template of the hidden contragent
 * column.
 */
using System.Windows.Forms;
using Connector.Common.Settings;

namespace Connector.Modules.Calmelor.UI.DataGrid
{
	/// <summary>
	///     Контрагент
	/// </summary>
	public sealed class DataGridViewContragentCell : DataGridViewCell
	{
		/// <summary>
		///     Constructor.
		/// </summary>
		public DataGridViewContragentCell()
		{
			ValueType = typeof(Contragent);
		}
	}
}
