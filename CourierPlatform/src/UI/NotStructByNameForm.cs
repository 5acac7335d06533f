/*
 * A dialog for editing a list of NotStructByNameFolder entries, each holding an enabled flag, a
 * folder path, a file-name mask and a date format, as one grid row per entry. The constructor
 * loads the given entries into rows, and the add button appends a row whose path is the default
 * path passed in. Finished edits to Mask or FormatDate are checked first for that cell and then
 * across all rows, and the OK button is enabled or disabled to match. OK turns the rows back into
 * the Folders list, refuses duplicate paths, creates any missing directories and closes the
 * dialog. The grid also uses custom cell borders and tooltips.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using CourierPlatform.Core;
using Connector.Common.Settings.UploadSettings;

namespace CourierPlatform.UI
{
    public partial class NotStructByNameForm : Form
    {
        private readonly string _path;
        /// <summary>
        /// The pattern checks only which characters appear, not their order, and the `*` lets an
        /// empty string match, so callers test IsNullOrEmpty separately. For example, "dd.MM.yyyy"
        /// passes, while "HH:mm" fails because neither 'H' nor ':' is in the set.
        /// </summary>
        private const string PatternDate = @"^[dDFfGgMmOoRrstTuUYy~@#$%\^\-_\(\)\{\}+=\[\];«,.' ]*$";

        /// <summary>
        /// InitializeComponent must run before the loop because AddFolder writes into the grid it
        /// creates; path is kept as the starting path for rows added later with the button.
        /// </summary>
        public NotStructByNameForm(IEnumerable<NotStructByNameFolder> folders, string path)
        {
            InitializeComponent();
            this._path = path;
            foreach (var folder in folders)
            {
                this.AddFolder(folder);
            }
        }

        /// <summary>
        /// Creates each path that does not exist yet; it is called only after OkButtonClick has
        /// rejected duplicate paths.
        /// </summary>
        private static void CreateFolders(IEnumerable<NotStructByNameFolder> folders)
        {
            foreach (var folder in folders)
            {
                if (!Directory.Exists(folder.Path))
                {
                    Directory.CreateDirectory(folder.Path);
                }
            }
        }

        /// <summary>
        /// Click handler for the add button: the new row gets only the default path, and no check
        /// runs until one of its cells is edited.
        /// </summary>
        private void AddFolder(object sender, EventArgs e)
        {
            var folder = new NotStructByNameFolder
            {
                Path = this._path
            };

            this.AddFolder(folder);
        }

        /// <summary>
        /// Rows.Add() returns the new row's index. The cells are then filled by column name, so
        /// these strings must match the column Name values set in InitializeComponent.
        /// </summary>
        private void AddFolder(NotStructByNameFolder folder)
        {
            var index = this._grid.Rows.Add();
            var row = this._grid.Rows[index];
            row.Cells["Activity"].Value = folder.Enabled;
            row.Cells["Mask"].Value = folder.Mask;
            row.Cells["Path"].Value = folder.Path;
            row.Cells["FormatDate"].Value = folder.FormatDate;
            // The button column shows this shared value as the caption of every row's browse
            // button.
            row.Cells["PathView"].Value = NotStructByNameFolder.PathView;
        }

        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog closes it.
        /// </summary>
        private void CancelButtonClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// OK is enabled first and then disabled by the first row whose mask or date format fails.
        /// Checking stops there, so only one message is shown and later rows keep their current
        /// colour. Both masks and date formats are checked here.
        /// </summary>
        private void CheckDataGrid()
        {
            _okButton.Enabled = true;
            for (var index = 0; index < _grid.Rows.Count; index++)
            {
                // A cell that was never filled holds null; the cast gives null and IsNullOrEmpty
                // catches it.
                var mask = (string)_grid.Rows[index].Cells[Mask.Index].Value;
                if (string.IsNullOrEmpty(mask))
                {
                    MessageBox.Show($@"Строка {index + 1}. Маска не может быть пустой", @"Ошибка");
                    _okButton.Enabled = false;
                    return;
                }

                // A null result means the mask is accepted; anything else is the message to show.
                var msg = Helper.MaskValidation(mask);
                var style = new DataGridViewCellStyle();
                if (msg is null)
                {
                    // Resetting to black clears the red left on a mask that failed an earlier
                    // check.
                    style.ForeColor = System.Drawing.Color.Black;
                    _grid.Rows[index].Cells[Mask.Index].Style = style;
                    var format = (string)_grid.Rows[index].Cells[FormatDate.Index].Value;
                    if (string.IsNullOrEmpty(format) || !Regex.IsMatch(format, PatternDate))
                    {
                        MessageBox.Show($@"Строка {index + 1}. Формат даты содержит недопустимые символы или пустой", @"Ошибка");
                        _okButton.Enabled = false;
                        return;
                    }

                    continue;
                }

                MessageBox.Show(msg);
                style.ForeColor = System.Drawing.Color.Red;
                _grid.Rows[index].Cells[Mask.Index].Style = style;
                _okButton.Enabled = false;
                return;
            }
        }

        private void DataGridViewCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Index -1 marks header cells, which keep the default drawing.
            if (!(e.ColumnIndex > -1 & e.RowIndex > -1))
            {
                return;
            }

            // gridBrush draws in the cell's own back colour to hide an edge, gridLinePen draws a
            // visible grid line, and gridBorderPen outlines a selected cell.
            using (var gridBrush = new Pen(e.CellStyle.BackColor, 1))
            using (var gridLinePen = new Pen(_grid.GridColor, 1))
            using (var gridBorderPen = new Pen(System.Drawing.Color.FromArgb(0, 120, 215), 1))
            {
                // Right and Bottom lie just outside the cell, so the far corners use Right - 1 and
                // Bottom - 1 to stay inside it.
                var upLeft = new System.Drawing.Point(e.CellBounds.Left, e.CellBounds.Top);
                var upRight = new System.Drawing.Point(e.CellBounds.Right - 1, e.CellBounds.Top);
                var downRight = new System.Drawing.Point(e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                var downLeft = new System.Drawing.Point(e.CellBounds.Left, e.CellBounds.Bottom - 1);
                if (_grid[e.ColumnIndex, e.RowIndex].Selected)
                {
                    // Border is left out of the paint parts, so the grid's own borders are never
                    // drawn and only the lines below appear.
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ErrorIcon | DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground);
                    e.Graphics.DrawRectangle(gridBorderPen, new System.Drawing.Rectangle(e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Width - 1, e.CellBounds.Height - 1));
                    e.Handled = true;
                    return;
                }
                // For cells that are not selected, the top and left edges of interior cells carry
                // the separators, while the bottom and right edges are hidden with the back colour
                // except on the last row and column. In a 2×2 grid, cell (0,0) draws all four
                // edges in its back colour, and cell (1,1) draws all four as grid lines.
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ErrorIcon | DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground);
                if (e.RowIndex == 0) e.Graphics.DrawLine(gridBrush, upLeft, upRight);
                if (e.ColumnIndex == 0) e.Graphics.DrawLine(gridBrush, upLeft, downLeft);
                e.Graphics.DrawLine(e.RowIndex == _grid.RowCount - 1 ? gridLinePen : gridBrush, downRight, downLeft);
                e.Graphics.DrawLine(e.ColumnIndex == _grid.ColumnCount - 1 ? gridLinePen : gridBrush, downRight, upRight);
                if (e.RowIndex > 0) e.Graphics.DrawLine(gridLinePen, upLeft, upRight);
                if (e.ColumnIndex > 0) e.Graphics.DrawLine(gridLinePen, upLeft, downLeft);
                // Handled stops the grid from painting the cell again over this drawing.
                e.Handled = true;
            }
        }

        private void GridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // After a row is removed the whole grid is checked again, since the removed row may
            // have been the one keeping OK disabled. Control then reaches the PathView test below,
            // which returns because the column differs.
            if (e.ColumnIndex == Delete.Index)
            {
                _grid.Rows.RemoveAt(e.RowIndex);
                this.CheckDataGrid();
            }

            if (e.ColumnIndex != PathView.Index)
            {
                return;
            }

            // The Path column is read-only, so this folder dialog is the only way to change a
            // row's path; the new path is not checked until OK is pressed.
            var path = (string)_grid.Rows[e.RowIndex].Cells["Path"].Value;
            using (var folderBrowserDialog = new FolderBrowserDialog
            {
                SelectedPath = path
            })
            {
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    _grid.Rows[e.RowIndex].Cells["Path"].Value = folderBrowserDialog.SelectedPath;
                }
            }
        }

        private void GridCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == Mask.Index)
            {
                var mask = (string)_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                if (string.IsNullOrEmpty(mask))
                {
                    MessageBox.Show($@"Строка {e.RowIndex + 1}. Маска не может быть пустой", @"Ошибка");
                    _okButton.Enabled = false;
                    // These early returns leave OK disabled without running the grid-wide check.
                    return;
                }

                // LastIndexOfAny reports the last offending character; for example, a mask "a/b"
                // on Windows names '/'. This file-name character check appears only here, not in
                // CheckDataGrid.
                var Invalid = System.IO.Path.GetInvalidFileNameChars();
                var index = mask.LastIndexOfAny(Invalid);
                if (index != -1)
                {
                    MessageBox.Show("В маске файла не может присутствовать символ " + mask[index]);
                    _okButton.Enabled = false;
                    return;
                }
            }

            if (e.ColumnIndex == FormatDate.Index)
            {
                var format = (string)_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

                if (string.IsNullOrEmpty(format) || !Regex.IsMatch(format, PatternDate))
                {
                    MessageBox.Show($@"Строка {e.RowIndex + 1}. Формат даты содержит недопустимые символы или пустой", @"Ошибка");
                    _okButton.Enabled = false;
                    return;
                }
            }

            // Reached only when the edited cell passed its own checks; CheckDataGrid may still
            // disable OK because of another row.
            this.CheckDataGrid();
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // The list is rebuilt on every press and stays assigned even when the duplicate check
            // below fails.
            this.Folders = new List<NotStructByNameFolder>();
            var count = _grid.Rows.Count;
            for (var i = 0; i < count; i++)
            {
                var row = _grid.Rows[i];
                // Activity holds the bool written by AddFolder. The mask is trimmed, and the `as`
                // cast keeps a null value null instead of throwing.
                var folder = new NotStructByNameFolder
                {
                    Enabled = (bool)row.Cells["Activity"].Value,
                    Mask = (row.Cells["Mask"].Value as string)?.Trim(),
                    Path = (string)row.Cells["Path"].Value,
                    FormatDate = (string)row.Cells["FormatDate"].Value
                };

                this.Folders.Add(folder);
            }

            // Paths are grouped with the default string comparison, so paths that differ only in
            // letter case count as different folders. For example, two rows with the same path and
            // masks A and B produce one group, and the message lists both masks under that path.
            var groups = this.Folders
                .GroupBy(x => x.Path)
                .Where(g => g.Count() > 1)
                .ToList();

            if (groups.Any())
            {
                var message = new StringBuilder();
                message.AppendLine("Для одного каталога указано несколько масок имени файла.");
                foreach (var group in groups)
                {
                    message.AppendLine();
                    message.AppendLine("Для каталога " + group.Key + " указаны маски имени файла:");
                    message.AppendLine(string.Join(Environment.NewLine, group.Select(x => x.Mask)));
                }

                message.AppendLine();
                message.AppendLine("Для одного каталога может быть указана только одна маска имени файла.");

                MessageBox.Show(message.ToString(), @"Ошибка", MessageBoxButtons.OK);
                // Returning here keeps the dialog open so the user can fix the duplicates.
                return;
            }

            // Directories are created only once the list is accepted, and only then is the dialog
            // closed with OK.
            CreateFolders(this.Folders);
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Assigned only by OkButtonClick, so it is null until OK has been pressed at least once.
        /// </summary>
        public List<NotStructByNameFolder> Folders { get; private set; }

        /// <summary>
        /// Runs on every CellFormatting event and sets the tooltip on each Mask or FormatDate cell
        /// it formats. The `?.Index` gives null when a column is missing, so that comparison then
        /// fails.
        /// </summary>
        private void ShowMaskToolTip(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == _grid.Columns[nameof(Mask)]?.Index)
            {
                var cell = _grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                var str = new StringBuilder();
                str.AppendLine("Маски должны быть разделены двумя нижними подчеркиваниями: " + UploadNotStructByName.Delimiter);
                str.AppendLine(string.Empty);
                // The triple braces in the interpolated string produce literal braces around the
                // placeholder value.
                str.AppendLine($"{{{NotStructByNameMask.EdoId}}} - ИдЭдо получателя");
                str.AppendLine($"{{{NotStructByNameMask.Inn}}} - ИНН и КПП получателя");
                str.AppendLine($"{{{NotStructByNameMask.DocNumber}}} - Номер документа.");
                str.AppendLine($"{{{NotStructByNameMask.DocDate}}} - Дата документа");
                str.AppendLine($"{{{NotStructByNameMask.DocType}}} - Код типа документа");
                str.AppendLine($"{{{NotStructByNameMask.Comment}}} - Комментарий к документу");
                str.AppendLine($"{{{NotStructByNameMask.NeedSignRec}}} - Запросить подпись у получателя");
                str.AppendLine($"{{{NotStructByNameMask.Attributes}}} - Атрибуты к документу");
                str.AppendLine($"{{{NotStructByNameMask.Custom}}} - произвольные символы");
                str.AppendLine(string.Empty);
                str.AppendLine("Больше масок в инструкции");
                cell.ToolTipText = str.ToString();
            }

            if (e.ColumnIndex == _grid.Columns[nameof(FormatDate)]?.Index)
            {
                var cell = _grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                var str = new StringBuilder();
                str.AppendLine("Допустимые символы:");
                str.AppendLine(string.Empty);
                // This list repeats the characters allowed by PatternDate, and the letters below
                // match its letter set, so both must be changed together.
                str.AppendLine(@"~@#$%^-_(){}+=[];«,.' и пробел");
                str.AppendLine(string.Empty);
                str.AppendLine("Любой другой символ выдаст ошибку");
                str.AppendLine("Допустимые буквы:");
                str.AppendLine(string.Empty);
                str.AppendLine("'d' - Короткий шаблон даты");
                str.AppendLine("'D' - Полный шаблон даты");
                str.AppendLine("'F','f' - Полный шаблон даты и времени");
                str.AppendLine("'G','g' - Общий шаблон даты и времени");
                str.AppendLine("'M', 'm' - Шаблон дней месяца.");
                str.AppendLine("'O', 'o' - Шаблон обратного преобразования даты и времени.");
                str.AppendLine("'R', 'r' - Шаблон RFC1123");
                str.AppendLine("'s' - Сортируемый шаблон времени и даты");
                str.AppendLine("'t' - Короткий шаблон времени");
                str.AppendLine("'T' - Полный шаблон времени");
                str.AppendLine("'u' - Универсальный сортируемый шаблон времени и даты");
                str.AppendLine("'U' - Универсальный полный шаблон даты и времени");
                str.AppendLine("'Y', 'y' - Шаблон месяца года");
                str.AppendLine(string.Empty);                
                str.AppendLine("Любая другая буква выдаст ошибку");
                cell.ToolTipText = str.ToString();
            }
        }
    }
}
