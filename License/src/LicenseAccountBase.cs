using System;
using System.Collections.Generic;
using Connector.Common;

namespace License
{
    /// <summary>
    /// Base for licence accounts. Validity is kept as a list of intervals sorted by start that
    /// never overlap. ExtendRange keeps that order, and TimeRange relies on it.
    /// </summary>
    public class LicenseAccountBase :ILicenseAccountBase
    {
        protected List<Tuple<DateTime,DateTime>> _workRange = new List<Tuple<DateTime, DateTime>>();

        internal LicenseAccountBase()
        {
        }

        /// <summary>
        /// Свойство, содержащее данные о интервалах действия лицензии представленные в виде кортежа (начало интервала действия, конец интервала).
        /// </summary>
        public List<Tuple<DateTime, DateTime>> WorkRange
        {
            get => _workRange;
            set => _workRange = value;
        }

        /// <summary>
        /// Метод добавляет новый диапазон действия лицензии. Если новый диапазон пересекается с уже существующими, то новый объединяется со старыми.
        /// </summary>
        /// <param name="r">Кортеж. Первый элемен указывает на начало диапазона действия лицензии, второй на конец.</param>
        public void ExtendRange(Tuple<DateTime, DateTime> r)
        {
            // Empty or reversed ranges are rejected, so every stored interval has a start strictly
            // before its end.
            if (r.Item1 >= r.Item2)
                throw new Exception("Диапазон задан неверно. Первый элемент кортежа должен быть строго меньше второго.");

            var j = 0;

            // After a merge the matched interval is removed and j stays put, so the grown range is
            // compared with the next interval in the same slot.
            while (j < _workRange.Count)
            {
                var w = _workRange[j];

                //Если новый кортеж слева от старой, то выходим.
                if (w.Item1 > r.Item2)
                {
                    // Inserting before the first interval that starts after r ends keeps the list
                    // sorted. For example, with [Mar..Apr] stored, adding [Jan..Feb] puts it
                    // first.
                    _workRange.Insert(j, r);
                    return;
                }
                
                //Если старый диапазон слева от кортежа нового диапазона, ничего не делаем. 
                if (r.Item1 > w.Item2)
                {
                    j++;
                }
                else
                {
                    // Overlapping or touching intervals are merged into their union, e.g. [1..5]
                    // and [3..8] give [1..8]. Since the test is ">", a range that ends exactly
                    // where another starts is merged too.
                    var s = r.Item1 > w.Item1 ? w.Item1 : r.Item1;
                    var e = r.Item2 > w.Item2 ? r.Item2 : w.Item2;
                    r = new Tuple<DateTime, DateTime>(s, e);
                    _workRange.RemoveAt(j);
                }
            }

            // Reached when r lies after every stored interval or has absorbed all the remaining
            // ones.
            _workRange.Add(r);
        }
        
        

        /// <summary>
        /// Метод проверяет нахождение текущей даты и времени в пределах действия лицензии.
        /// </summary>
        /// <returns>Возвращает 0 если время входит в зону действия лицензии, 1 если время текущее меньше чем начальное время действия лицензии, -1 если время текущее больше чем конечное время действия лицензии.</returns>
        public int TimeRange()
        {
            // Uses local time.
            var now = DateTime.Now;

            // Since the list is sorted, the first interval that has not yet ended decides the
            // result. If now falls in a gap between intervals, the result is 1.
            foreach (var w in _workRange)
            {
                if (w.Item1 > now) //если границы интервала действия лицензии больше чем текущее время.
                    return 1;
                if (w.Item2 > now) return 0;
            }

            // An empty list also gives -1.
            return -1;
        }
    }
}
