/*
 * Dialog that edits a list of delivery points in a grid and returns the rows that have a positive
 * Id.
 */
using Connector.Modules.Valrolia.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Connector.Modules.Valrolia.UI
{
    public partial class DeliveryPointForm : Form
    {
        private BindingList<DeliveryPoint> _points;

        public DeliveryPointForm()
        {
            InitializeComponent();

            dataGridView1.AutoGenerateColumns = false;
        }

        /// <summary>
        /// This constructor copies the given points into a BindingList, so grid edits change those
        /// same objects and new rows are added only to the binding list.
        /// </summary>
        public DeliveryPointForm(List<DeliveryPoint> points)
        {
            _points = new BindingList<DeliveryPoint>();

            InitializeComponent();

            dataGridView1.AutoGenerateColumns = false;

            // Lets the grid's new-row line create DeliveryPoint objects through its parameterless
            // constructor.
            _points.AllowNew = true;

            if (points.Count > 0)
            {
                foreach (DeliveryPoint p in points)
                {
                    _points.Add(p);
                }
            }

            dataGridView1.DataSource = _points;
        }

        public List<DeliveryPoint> GetValues()
        {
            Core.ValroliaLogger.Logger.Trace("Получить список точек доставки.");
            // Rows with Id 0 or below are left out. A row added in the grid without an Id keeps
            // the default 0, so it is excluded.
            return _points.Where(x => x.Id > 0).ToList();
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Commits the edited cell value to the bound DeliveryPoint as soon as editing of that
            // cell ends.
            this.dataGridView1.EndEdit();
        }

        private void dataGridView1_CellToolTipTextChanged(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Raised when cell text cannot be converted to the property type, for example letters
            // typed into the long-typed Number or Id column.
            MessageBox.Show(@"Некорректные данные, возможно надо вводить число.", @"Ошибка ввода данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
