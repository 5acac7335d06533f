using System;

namespace Sphere.Shared.Core.Configuration
{
	/// <summary>
	/// Represents attribute for parsed properties of configuration. Used on <see cref="IConfigurationProperties"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyNameAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the PropertyNameAttribute class using the name of property.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		public PropertyNameAttribute([NotNull] string name)
		{
			// The name is combined with the enclosing prefix using a dot.
			this.Name = name;
		}

		/// <summary>
		/// Gets the <see cref="string"/> value that presents name of property.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this property must be initialized.
		/// </summary>
		public bool Required { get; set; }

		/// <summary>
		/// Gets or sets array of chars that presents separators of parsed properties.
		/// </summary>
		public char[] Separator { get; set; } = (";,").ToCharArray();
	}
}
