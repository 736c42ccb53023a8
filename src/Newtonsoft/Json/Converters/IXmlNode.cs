namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Base of the XML node interfaces in JsonXml.cs; the package keeps its own copy internal.
    /// </summary>
    internal interface IXmlNode
    {
    }
}
