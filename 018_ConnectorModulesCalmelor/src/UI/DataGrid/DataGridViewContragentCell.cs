using System.Windows.Forms;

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
			// Lets the hidden column hold the Contragent object itself rather than text.
			ValueType = typeof(Contragent);
		}
	}
}
