/*
 * Collapses runs of whitespace and underscores to one space, trims, NFC-normalizes, and folds Ё/ё
 * to Е/е.
 */
using System.Text.RegularExpressions;

namespace Sphere.Shared.Core.Extensions
{
	public static class DistinguishedNameExtension
	{
		public static string NormalizeName(this string name)
			=> Regex.Replace(name, @"[\s_]+", " ")
					.Trim()
					.Normalize(System.Text.NormalizationForm.FormC)
					.Replace('Ё', 'Е')
					.Replace('ё', 'е');
	}
}
