using System;

namespace Sphere.Shared.Core.Xml
{
	/// <summary>
	/// AllowMultiple lets one type carry several schema names.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
	public class SchematronAttribute : Attribute
	{
		public SchematronAttribute(string schemaName)
		{
			SchemaName = schemaName;
		}

		public string SchemaName { get; }
	}
}
