using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Sphere.Shared.Core.Extentions
{
	public static class InternalExtensions
	{
		/// <summary>
		/// The text of the member's [EnumMember(Value)], or its name when it has none.
		/// </summary>
		public static string GetEnumMemberValue<T>(this T value) where T : Enum
		{
			var name = value.ToString();
			var attribute = value.GetType().GetField(name)?.GetCustomAttribute<EnumMemberAttribute>();
			return attribute?.Value ?? name;
		}

		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
			{
				action(item);
			}
		}
	}
}
