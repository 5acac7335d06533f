using System;

namespace Sphere.Shared.Core.Xml
{
	/// <summary>
	/// AllowMultiple is left at its default of false, so a type can carry at most one schema name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class XmlSchemaAttribute : Attribute
	{
		public XmlSchemaAttribute(string schemaName)
		{
			SchemaName = schemaName;
		}


		public string SchemaName { get; }
	}
}
