/*
 * Declares element and XML-declaration node contracts built on IXmlNode. Elements can take
 * attribute nodes and look up namespace prefixes, and a declaration has a read-only Version and
 * settable Encoding and Standalone.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Newtonsoft.Json;
using Newtonsoft.Json.ObservableSupport;

using MelnoFen;

namespace Newtonsoft.Json.Converters
{
    internal interface IXmlElement : IXmlNode
    {
        void SetAttributeNode(IXmlNode attribute);
        string GetPrefixOfNamespace(string namespaceURI);
    }

    internal interface IXmlDeclaration : IXmlNode
    {
        string Version { get; }
        string Encoding { get; set; }
        string Standalone { get; set; }
    }
}
