/*
 * Reads and writes a whole List<T> as an XML file through XmlSerializer. Each file holds a single
 * serialized list as its root.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class MyXML
{
    
    public static List<T> DeserializeFromXML<T>(string path)
    {
        XmlSerializer deserializer = new XmlSerializer(typeof(List<T>));
        using TextReader textReader = new StreamReader(path);
        XmlTextReader xmlReader = new XmlTextReader(textReader);
        // Only significant whitespace is reported, so indentation between elements is dropped.
        xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
        xmlReader.Normalization = true;
        // A null XmlResolver stops the reader from resolving external resources such as DTDs or
        // entities that the file references.
        xmlReader.XmlResolver = null;
        List<T> res = (List<T>)deserializer.Deserialize(xmlReader);
        textReader.Close();
        return res;
    }

    public static void SerializeToXML<T>(List<T> list, string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
        using TextWriter textWriter = new StreamWriter(path);
        serializer.Serialize(textWriter, list);
        textWriter.Close();
    }

}
