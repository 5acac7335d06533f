/*
 * Message-only exception that, inside this namespace, takes precedence over
 * System.Xml.XmlException.
 */
namespace CourierPlatform.Core
{
    using System;
    using System.Xml;

    public class XmlException : Exception
    {
        public XmlException(string message) : base(message)
        { }
    }
}
