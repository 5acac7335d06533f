/*
 * DateTimePicker that can look empty: a custom format of one space blanks the text while the
 * control still holds a date. _isNull tracks the empty state, and Format is kept in _format and
 * applied only while a date is shown.
 */
using System;
using System.Windows.Forms;

namespace CourierPlatform.UI.Custom
{
    /// <summary>
    /// Поле даты, которое может быть пустым: значение раньше MinDate (например, DateTime.MinValue) очищает поле,
    /// выбор даты или ввод заполняет его снова, Delete очищает.
    /// </summary>
    public class NullableDateTimePicker : DateTimePicker
    {
        private bool _isNull;
        private DateTimePickerFormat _format = DateTimePickerFormat.Long;

        public new DateTimePickerFormat Format
        {
            get => _format;
            set
            {
                _format = value;
                if (!_isNull)
                    base.Format = value;
            }
        }

        public new DateTime Value
        {
            get => base.Value;
            set
            {
                // Example: DateTime.MinValue is before MinDate, so the field blanks and base.Value
                // keeps its old date.
                _isNull = value < MinDate;
                if (_isNull)
                {
                    CustomFormat = " ";
                    base.Format = DateTimePickerFormat.Custom;
                }
                else
                {
                    base.Format = _format;
                    base.Value = value;
                }
            }
        }

        /// <summary>
        /// Дата без времени или null, если поле пустое.
        /// </summary>
        public DateTime? GetValue() => _isNull ? (DateTime?)null : base.Value.Date;

        protected override void OnValueChanged(EventArgs eventargs)
        {
            // A date chosen in an empty field reassigns the current value, which clears _isNull
            // and restores the format.
            if (_isNull)
                Value = base.Value;
            base.OnValueChanged(eventargs);
        }

        protected override void OnCloseUp(EventArgs eventargs)
        {
            // Closing the drop-down fills an empty field even without a change.
            if (_isNull)
                Value = base.Value;
            base.OnCloseUp(eventargs);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                Value = DateTime.MinValue;
            base.OnKeyDown(e);
        }
    }
}
