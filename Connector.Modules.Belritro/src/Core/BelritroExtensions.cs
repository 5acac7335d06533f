using System;

namespace Connector.Modules.Belritro.Core
{
    public static class BelritroExtensions
    {
        /// <summary>
        /// Возвращает значение признака, указывающего, является ли указанная строка вхождением в данную строку с учетом параметра сравнения.
        /// </summary>
        /// <param name="source">Исходная строка.</param>
        /// <param name="value">Строка для вхождения.</param>
        /// <param name="comparisonType">Одно из значений перечисления, определяющее правила поиска для value.</param>
        public static bool Contains(this string source, string value, StringComparison comparisonType) => source?.IndexOf(value ?? string.Empty, comparisonType) >= 0;
    }
}
