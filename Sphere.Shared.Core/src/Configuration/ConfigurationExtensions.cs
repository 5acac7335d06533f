/*
 * Fills configuration objects from flat string settings by reflection. Parse creates a new
 * instance and passes it to ApplyTo, which visits the public instance properties marked with
 * PropertyName or PropertyRoot and builds a dotted key for each under a prefix. Scalars and array
 * items are converted from invariant strings with the type's TypeDescriptor converter. Nested
 * IConfigurationProperties values, and arrays of them, are built by calling ApplyTo again with the
 * key as the new prefix.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Sphere.Shared.Core.Configuration
{
	/// <summary>
	/// Provides extensions for the configuration process of objects.
	/// </summary>
	public static class ConfigurationExtensions
	{
		/// <summary>
		/// Parses collection of strings as object with type.
		/// </summary>
		/// <typeparam name="T">The type of object.</typeparam>
		/// <param name="settings">The <see cref="NameValueCollection"/> settings.</param>
		/// <param name="recursive">true if inner properties should be parsed; otherwise false.</param>
		/// <returns>Object of the type with parsed properties.</returns>
		public static T Parse<T>([NotNull] this NameValueCollection settings, bool recursive = true)
			where T : IConfigurationProperties, new()
		{
			var config = new T();
			settings.ApplyTo(config, recursive);
			return config;
		}

		/// <summary>
		/// Parses collection of strings and applies to the object properties.
		/// </summary>
		/// <param name="settings">The <see cref="NameValueCollection"/> settings.</param>
		/// <param name="target">The object to configure properties.</param>
		/// <param name="recursive">true if inner properties should be parsed; otherwise false.</param>
		/// <param name="prefix">The prefix of property.</param>
		public static void ApplyTo([NotNull] this NameValueCollection settings, [NotNull] IConfigurationProperties target, bool recursive = true, string prefix = null)
		{
			Ensure.NotNull(settings, "settings");
			Ensure.NotNull(target, "target");

			var type = target.GetType();
			// Only a null prefix falls back to the type's PropertyRoot name. Nested calls pass
			// their own key, so an empty string is kept as given.
			if (prefix == null)
			{
				var attribute = type.GetCustomAttribute<PropertyRootAttribute>();
				prefix = attribute == null ? string.Empty : attribute.Name;
			}
			foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				var rootProperty = property.GetCustomAttribute<PropertyRootAttribute>();
				var nameProperty = property.GetCustomAttribute<PropertyNameAttribute>();
				if ((nameProperty != null) || (rootProperty != null))
				{
					// A PropertyRoot on the property replaces the whole path and ignores the
					// prefix; otherwise prefix "db" and name "host" give the key "db.host".
					var name = rootProperty != null
									? rootProperty.Name
									: prefix.Length == 0
										? nameProperty.Name
										: prefix + "." + nameProperty.Name;
					var propertyType = property.PropertyType;
					var interfaces = propertyType.GetInterfaces();
					if (propertyType.IsArray)
					{
						var arrayType = propertyType.GetElementType();
						var subConfiguration = Enumerable.Contains(arrayType.GetInterfaces(), typeof(IConfigurationProperties));
						var collection = new List<object>();
						var converter = TypeDescriptor.GetConverter(arrayType);
						var value = settings[name];
						if (!subConfiguration && (value != null))
						{
							// A single value such as "1;2,,3" is split on the attribute's
							// separators, with empty entries dropped, into the items 1, 2 and 3.
							var separator = nameProperty?.Separator ?? ";,".ToCharArray();
							collection.AddRange(value
												.Split(separator, StringSplitOptions.RemoveEmptyEntries)
												.Select(itemValue => converter.ConvertFromInvariantString(itemValue)));
						}
						else
						{
							// Otherwise items are read from the numbered keys name.0, name.1 and
							// so on, and reading stops at the first missing index, so a gap ends
							// the array.
							var index = 0;
							while (true)
							{
								var itemKey = $"{name}.{index}";
								if (subConfiguration)
								{
									// The trailing dot keeps "name.1." from matching keys under
									// "name.10".
									itemKey += ".";
									var itemValues = new NameValueCollection();
									foreach (var itemFullName in settings.AllKeys.Where(k => k.StartsWith(itemKey, StringComparison.Ordinal)))
									{
										// Keys like "name.0.host" are rewritten to "name.host" so
										// the element can be applied with name as its prefix.
										var itemName = name + "." + itemFullName.Substring(itemKey.Length);
										itemValues.Add(itemName, settings[itemFullName]);
									}

									if (itemValues.Count == 0)
									{
										break;
									}

									var subConfig = (IConfigurationProperties)Activator.CreateInstance(arrayType);
									itemValues.ApplyTo(subConfig, recursive, name);
									collection.Add(subConfig);
								}
								else
								{
									var itemValue = settings[itemKey];
									if (itemValue == null)
									{
										break;
									}

									var itemConverted = converter.ConvertFromInvariantString(itemValue);
									collection.Add(itemConverted);
								}

								++index;
							}
						}

						// The list is copied into an array of the element type, so an array
						// property with no matching keys is set to an empty array.
						var values = Array.CreateInstance(arrayType, collection.Count);
						for (var i = 0; i < collection.Count; ++i)
						{
							values.SetValue(collection[i], i);
						}

						property.SetValue(target, values);
					}
					else if (Enumerable.Contains(interfaces, typeof(IConfigurationProperties)))
					{
						// When recursive is false, a nested object property is left unchanged.
						if (recursive)
						{
							var subConfig = (IConfigurationProperties)Activator.CreateInstance(property.PropertyType);
							settings.ApplyTo(subConfig, true, name);
							property.SetValue(target, subConfig);
						}
					}
					else
					{
						var value = settings[name];
						if (value != null)
						{
							var converter = TypeDescriptor.GetConverter(property.PropertyType);
							var converted = converter.ConvertFromInvariantString(value);
							property.SetValue(target, converted);
						}
						else if (nameProperty?.Required == true)
						{
							throw new ConfigurationException("Отсутствует обязательное свойство: " + name);
						}
					}
				}
			}
		}
	}
}
