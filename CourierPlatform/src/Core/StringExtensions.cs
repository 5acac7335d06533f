namespace CourierPlatform.Core
{
    public static class StringExtensions
    {
        /// <summary>
        /// Сравнение строк, в котором null и пустая строка равны.
        /// </summary>
        public static bool EqualsIgnoreNull(this string value, string other) => (value ?? string.Empty) == (other ?? string.Empty);
    }
}
