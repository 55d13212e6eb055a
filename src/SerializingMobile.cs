using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Turns saved data objects into XML text and back, for storing them in the prefs.
/// </summary>
public static class SerializingMobile
{
    public static string XmlSerializeToString(object value)
    {
        XmlSerializer serializer = new XmlSerializer(value.GetType());
        using (StringWriter writer = new StringWriter())
        {
            serializer.Serialize(writer, value);
            return writer.ToString();
        }
    }

    public static T XmlDeserializeFromString<T>(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(xml))
        {
            return (T)serializer.Deserialize(reader);
        }
    }
}
