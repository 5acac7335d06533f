using System;

namespace Sphere.Shared.Core.Configuration
{
	/// <summary>
	/// Represents attribute for root of configuration. Used on <see cref="IConfigurationProperties"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class PropertyRootAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the PropertyRootAttribute class using the name of property.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		public PropertyRootAttribute(string name)
		{
			// On a class this is the prefix for its properties; on a property it is an absolute
			// key that ignores any prefix.
			this.Name = name;
		}

		/// <summary>
		/// Gets the <see cref="string"/> value that presents name of property.
		/// </summary>
		public string Name { get; }
	}
}
