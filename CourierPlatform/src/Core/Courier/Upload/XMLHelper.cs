/*
 * Reads XML serialization attributes by reflection to get the tag name of a class or of one of its
 * properties.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using Connector.Common;

namespace CourierPlatform.Core.Courier.Upload
{
    public static class XmlHelper
    {
        /// <summary>
        /// Without propertyName, returns T's XmlRoot element name; with it, returns the XmlElement
        /// name of that property, looked up on the parent property's type when parentPropertyName
        /// is given. Example: GetXmlName&lt;LocalDocumentCard&gt;(nameof(ReceiverEdiCode)) returns
        /// "ReceiverIuedo". If the property does not exist, the attribute lookup throws and an
        /// empty string is returned.
        /// </summary>
        public static string GetXmlName<T>(string propertyName = null, string parentPropertyName = null)
            where T : class
        {
            var xmlName = string.Empty;

            try
            {
                var name = string.IsNullOrEmpty(propertyName)
                               ? (Attribute.GetCustomAttribute(typeof(T), typeof(XmlRootAttribute)) as XmlRootAttribute)?.ElementName
                               : string.IsNullOrEmpty(parentPropertyName)
                                   ? (Attribute.GetCustomAttribute(typeof(T).GetProperty(propertyName), typeof(XmlElementAttribute)) as XmlElementAttribute)?.ElementName
                                   : (Attribute.GetCustomAttribute(typeof(T).GetProperty(parentPropertyName)?.PropertyType.GetProperty(propertyName),
                                                                   typeof(XmlElementAttribute)) as XmlElementAttribute)?.ElementName;

                xmlName = name ?? propertyName ?? nameof(T);
            }
            catch (Exception exception)
            {
                Logger.Error("Ошибка при получении наименования тега в xml для класса или свойства класса T.", exception);
            }
            
            return xmlName;
        }
    }
}
