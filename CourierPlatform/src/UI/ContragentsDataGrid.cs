/*
 * Builds and drives a WinForms grid that lists counterparty rules, one row per ContragentRule
 * added through AddContragent. The constructor creates the columns, adds four processing-settings
 * columns only when useSettingsForProcessing is true, records where each column landed, and sizes
 * the grid. Each row keeps its ContragentRule object in a hidden last column. The setter methods
 * change that object directly, so GetContragents returns the same objects with the user's edits
 * applied. The row values in AddContragent must follow the same order in which the constructor
 * adds the columns.
 */
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Connector.Common.Settings.FilterSettings;
using Syletro.Eds.Core;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CourierPlatform.UI
{
	public class ContragentsDataGrid
	{
		/// <summary>
		/// Column positions are fixed in the constructor; those of columns added only with
		/// processing settings stay -1 when settings are off.
		/// </summary>
		public readonly int DeleteButtonColumnIndex;

        public readonly int DirectionInCheckBoxColumnIndex;

		public readonly int DirectionOutCheckBoxColumnIndex;

		public readonly int EditDocumentsButtonColumnIndex;

		public readonly int DaysBeforeColumnIndex;

		public readonly int UseGeneralFiltersColumnIndex;

		public int DocumentColumnIndex => this._documentColumnIndex;

		public DataGridView DataGridView { get; set; }

		public int Width { get; set; }

		/// <summary>
		/// Prefix put before the document list when the mode is Exclude and the list is not empty.
		/// </summary>
		private const string NotAllowedText = "кроме ";

		private readonly int _contragentColumnIndex;

		private readonly int _documentColumnIndex;

		/// <summary>
		/// Chooses whether the documents, button, days-before and general-filter columns exist, and
		/// which row layout AddContragent writes.
		/// </summary>
		private readonly bool _useSettingsForProcessing;

		public ContragentsDataGrid(DataGridView dataGridView, bool useSettingsForProcessing)
		{
			DataGridView = dataGridView;
			_useSettingsForProcessing = useSettingsForProcessing;

			DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn
			{
				HeaderText = "Наименование",
				Name = "Name",
				ReadOnly = true,
				Width = 150
			};
			
			DataGridViewTextBoxColumn innColumn = new DataGridViewTextBoxColumn
			{
				HeaderText = "ИНН",
				Name = "Inn",
				ReadOnly = true,
				Width = 95
			};

			DataGridViewTextBoxColumn kppColumn = new DataGridViewTextBoxColumn
			{
				HeaderText = "КПП",
				Name = "Kpp",
				ReadOnly = true,
				Width = 75
			};

			DataGridViewTextBoxColumn edocExchColumn = new DataGridViewTextBoxColumn
			{
				HeaderText = "ИдУчЭДО",
				Name = "EdiCode",
				ReadOnly = true
			};

			DataGridViewCheckBoxColumn incomingColumn = new DataGridViewCheckBoxColumn
			{
				HeaderText = "Входящие",
				Name = "DirectionIn",
				Width = 75
			};

			DataGridViewCheckBoxColumn outgoingColumn = new DataGridViewCheckBoxColumn
			{
				HeaderText = "Исходящие",
				Name = "DirectionOut",
				Width = 80
			};

			DataGridViewTextBoxColumn documentColumn = new DataGridViewTextBoxColumn
			{
				HeaderText = "Документы",
				Name = "Documents",
				ReadOnly = true,
				Width = 150,
			};

			DataGridViewButtonColumn documentButtonColumn = new DataGridViewButtonColumn
			{
				HeaderText = string.Empty,
				Name = "DocumentsButton",
				Width = 50
			};

			DataGridViewCheckBoxColumn useGeneralFiltersColumn = new DataGridViewCheckBoxColumn
			{
				HeaderText = "Использовать общие фильтры",
				Name = "UseGeneralFilters",
				Width = 100
			};

			DataGridViewImageColumn deleteColumn = new DataGridViewImageColumn
			{
				HeaderText = "Удалить",
				Image = Properties.Resources.delete_icon,
				Width = 80
			};

			// Hidden column whose cells hold the row's ContragentRule object, not text.
			DataGridViewContragentColumn dataGridViewContragentColumn = new DataGridViewContragentColumn
			{
				Name = "Contragent",
				Visible = false
			};

            // Cells store a preset Key, because ValueMember is "Key"; SetContragentDaysBefore maps
            // that key back to its preset Value.
            DataGridViewComboBoxColumn daysBeforeColumn = new DataGridViewComboBoxColumn
            {
                HeaderText = "Обработка документов выполняется",
                Name = "DaysBefore",
                Width = 210,
                DataSource = CommonHelper.DaysBeforePresets,
                ValueMember = "Key",
			};

			DataGridView.Columns.Add(nameColumn);
			DataGridView.Columns.Add(innColumn);
			DataGridView.Columns.Add(kppColumn);
			DataGridView.Columns.Add(edocExchColumn);
			DataGridView.Columns.Add(incomingColumn);
			DataGridView.Columns.Add(outgoingColumn);
			
			// These four columns sit between the direction and delete columns; AddContragent
			// passes its values in this same order.
			if(_useSettingsForProcessing)
			{
				DataGridView.Columns.Add(documentColumn);
				DataGridView.Columns.Add(documentButtonColumn);
				DataGridView.Columns.Add(daysBeforeColumn);
				DataGridView.Columns.Add(useGeneralFiltersColumn);
			}

			DataGridView.Columns.Add(deleteColumn);
			DataGridView.Columns.Add(dataGridViewContragentColumn);
			DataGridView.RowHeadersVisible = false;

			// IndexOf gives -1 for a column that was not added, which is what the guards in the
			// edit and get methods test for.
			_documentColumnIndex = DataGridView.Columns.IndexOf(documentColumn);
			_contragentColumnIndex = DataGridView.Columns.IndexOf(dataGridViewContragentColumn);
			EditDocumentsButtonColumnIndex = DataGridView.Columns.IndexOf(documentButtonColumn);
			DeleteButtonColumnIndex = DataGridView.Columns.IndexOf(deleteColumn);
			DirectionInCheckBoxColumnIndex = DataGridView.Columns.IndexOf(incomingColumn);
			DirectionOutCheckBoxColumnIndex = DataGridView.Columns.IndexOf(outgoingColumn);
            DaysBeforeColumnIndex = DataGridView.Columns.IndexOf(daysBeforeColumn);
			UseGeneralFiltersColumnIndex = DataGridView.Columns.IndexOf(useGeneralFiltersColumn);

			// Adds up the widths of every column except the last one, which is the hidden
			// contragent column. Without processing settings this is 150+95+75+100+75+80+80 = 655,
			// where the ИдУчЭДО column keeps the default width of 100.
			int grdWidth = 0;
			for(int i=0; i<DataGridView.Columns.Count-1; i++)
				grdWidth += DataGridView.Columns[i].Width ;

			DataGridView.Width = Width = grdWidth;
		}

		public void AddContragent(ContragentRule contragent)
		{
			if(_useSettingsForProcessing)
			{
                // Builds the display prefix. For example, codes ["A","B"] in Exclude mode display
                // as "кроме A;B". Null or empty codes display as an empty string.
                var mode = contragent.DocumentTypeCodes?.Any() == true && contragent.DocumentTypesMode == DocumentTypesProcessingMode.Exclude ? NotAllowedText : string.Empty;
				var documentTypes = contragent.DocumentTypeCodes == null ? string.Empty : string.Join(";", contragent.DocumentTypeCodes);
                // Twelve values, one per column. "Выбор" is the button caption, and the
                // days-before value becomes the first preset key with a matching Value. If no
                // preset matches, FirstOrDefault returns a default pair, so the cell gets a null
                // key. The delete image cell gets null and the rule object goes last.
                DataGridView.Rows.Add(contragent.Name, contragent.Inn, contragent.Kpp, contragent.NeedCheckEdiCode ? contragent.EdiCode : "Все ИдУчЭДО",
                    contragent.DirectionIn, contragent.DirectionOut, mode + documentTypes,
                    "Выбор", CommonHelper.DaysBeforePresets.FirstOrDefault(x => x.Value == contragent.DaysBefore).Key,
					contragent.UseGeneralFilters, null, contragent);
			}
			else
			{
				// Eight values for the eight columns present when processing settings are off.
				DataGridView.Rows.Add(contragent.Name, contragent.Inn, contragent.Kpp, contragent.NeedCheckEdiCode ? contragent.EdiCode : "Все ИдУчЭДО", 
                    contragent.DirectionIn, contragent.DirectionOut,
                    null, contragent);
			}
		}

		/// <summary>
		/// Direction.ToMe sets DirectionIn, and any other direction sets DirectionOut. The cast
		/// fails if the row's hidden cell does not hold a ContragentRule.
		/// </summary>
		public void SetContragentDirection(int rowIndex, Direction direction, bool enabled)
		{
			var contragent = (ContragentRule)DataGridView.Rows[rowIndex].Cells[_contragentColumnIndex].Value;

			if(direction == Direction.ToMe)
				contragent.DirectionIn = enabled;
			else
				contragent.DirectionOut = enabled;
		}

        /// <summary>
        /// An unknown key matches no preset, so DaysBefore gets the default of the preset value
        /// type.
        /// </summary>
        public void SetContragentDaysBefore(int rowIndex, string daysBeforeKey)
        {
            var contragent = (ContragentRule)DataGridView.Rows[rowIndex].Cells[_contragentColumnIndex].Value;
            contragent.DaysBefore = CommonHelper.DaysBeforePresets.FirstOrDefault(x => x.Key == daysBeforeKey).Value;
        }

		public void SetContragentUseGeneralFilters(int rowIndex, bool useGeneralFilters)
		{
			var contragent = (ContragentRule)DataGridView.Rows[rowIndex].Cells[_contragentColumnIndex].Value;
			contragent.UseGeneralFilters = useGeneralFilters;
		}

		/// <summary>
		/// Indexes out of range are ignored instead of throwing.
		/// </summary>
		public void DeleteContragent(int index)
		{
			if(index >= 0 && index < DataGridView.RowCount)
				DataGridView.Rows.RemoveAt(index);
		}

        /// <summary>
        /// Does nothing when the documents column was not added. It otherwise rewrites the cell
        /// text in the same format AddContragent uses. The rule gets a copy of the list, so later
        /// changes to the caller's list do not reach it.
        /// </summary>
        public void EditDocumentTypeCodes(int index, List<string> documents, DocumentTypesProcessingMode mode)
        {
            if(_documentColumnIndex >= 0 && _contragentColumnIndex >= 0)
            {
                DataGridView.Rows[index].Cells[_documentColumnIndex].Value = (documents.Any() && mode == DocumentTypesProcessingMode.Exclude ? NotAllowedText : string.Empty) + string.Join(";", documents);
                ((ContragentRule)DataGridView.Rows[index].Cells[_contragentColumnIndex].Value).DocumentTypeCodes = new List<string>(documents);
				((ContragentRule)DataGridView.Rows[index].Cells[_contragentColumnIndex].Value).DocumentTypesMode = mode;
            }
        }

        /// <summary>
        /// Returns the row objects themselves, in row order, so changes made to them affect the
        /// grid's rules.
        /// </summary>
        public List<ContragentRule> GetContragents()
        {
            if(_contragentColumnIndex >= 0)
                return DataGridView.Rows.Cast<DataGridViewRow>().Select(row => (ContragentRule)row.Cells[_contragentColumnIndex].Value).ToList();

            return new List<ContragentRule>();
        }

        /// <summary>
        /// Returns the rule's own list, not a copy, and it is null when the rule has no codes.
        /// </summary>
        public List<string> GetDocumentTypeCodes(int index)
        {
            if(_contragentColumnIndex >= 0)
                return ((ContragentRule)DataGridView.Rows[index].Cells[_contragentColumnIndex].Value).DocumentTypeCodes;

            return new List<string>();
		}

		public DocumentTypesProcessingMode GetDocumentTypesMode(int index)
		{
			if(_contragentColumnIndex >= 0)
				return ((ContragentRule)DataGridView.Rows[index].Cells[_contragentColumnIndex].Value).DocumentTypesMode;

			return DocumentTypesProcessingMode.Default;
		}

        /// <summary>
        /// Column type whose cell template lets a row carry a ContragentRule as its cell value.
        /// </summary>
        public sealed class DataGridViewContragentColumn : DataGridViewColumn
        {
            public DataGridViewContragentColumn() : base(new DataGridViewContragentCell()) {}
        }

        /// <summary>
        /// Cell that declares ContragentRule as its value type, so the grid stores the object as it
        /// is.
        /// </summary>
        public sealed class DataGridViewContragentCell : DataGridViewCell
        {
            public DataGridViewContragentCell() : base() 
            {
                this.ValueType = typeof(ContragentRule);
	        }
        }
	}
}
