/*
 * Helpers for turning objects into XML text and back, and for reading typed values out of XmlNode
 * trees. SerializeObject writes into a StringBuilder with no XML declaration and no xsi or xsd
 * namespace attributes. DeserializeObject encodes the string as UTF-8 bytes and lets XmlSerializer
 * read them from a MemoryStream. GetObjectFromXmlNode and GetAttributeFromXmlNode find a child
 * element or an attribute and pass its text to DetermineValue. DetermineValue parses that text
 * into one of five types and returns null when the node is missing, the text fails to parse, or
 * the type is not one it handles.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Telririx.Unit.Library
{
    public class Xml
    {
        // http://stackoverflow.com/questions/8360143/convert-utf8-characters-to-string
        static string UTF8ByteArrayToString(Byte[] characters)
        {
            // A default UTF8Encoding replaces invalid byte sequences with a replacement character
            // instead of throwing.
            var encoding = new UTF8Encoding();
            var constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        static Byte[] StringToUTF8ByteArray(string pXmlString)
        {
            var encoding = new UTF8Encoding();
            var byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        // http://stackoverflow.com/questions/964130/omit-xsi-and-xsd-from-serialized-xml-output
        public static string SerializeObject<T>(T obj)
        {
            var stringBuilder = new StringBuilder();

            // The serializer is built from the runtime type, so a derived instance is written with
            // its own members; a null obj throws here.
            var serializer = new XmlSerializer(obj.GetType());
            var ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding
            // xmlns:xsi and xmlns:xsd to the root element.
            ns.Add("", "");
            var xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = Encoding.UTF8;
            xmlWriterSettings.OmitXmlDeclaration = true;
            using(var xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings))
            {
                serializer.Serialize(xmlWriter, obj, ns);
                xmlWriter.Flush();
            }
            // The builder is read only after the using block has disposed the writer, so all
            // buffered output is in it.
            return stringBuilder.ToString();
        }

        public static T DeserializeObject<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));

            // If the XML does not match T, Deserialize throws InvalidOperationException.
            using (var memoryStream = new MemoryStream(StringToUTF8ByteArray(xml)))
            {
                return (T)serializer.Deserialize(memoryStream);
            }
        }

        public static object GetObjectFromXmlNode(XmlNode root, string columnId, Type type)
        {
            // columnId is an XPath expression evaluated relative to root, and only the first
            // matching node is used.
            var elementNode = root.SelectSingleNode(columnId);
            if (elementNode == null)
            {
                return null;
            }
            return DetermineValue(elementNode.InnerText, type);
        }

        public static object GetAttributeFromXmlNode(XmlNode root, string columnId, Type type)
        {
            // The attribute is looked up by name, and a missing attribute yields null rather than
            // an exception.
            var attributeNode = root.Attributes[columnId];
            if (attributeNode == null)
            {
                return null;
            }
            return DetermineValue(attributeNode.InnerText, type);
        }

        static object DetermineValue(string value, Type type)
        {
            // Each supported type is parsed with TryParse, so bad text gives null instead of an
            // exception. For example, "42" as Int32 returns a boxed 42, and "4x" returns null.
            // "9999999999" fails as Int32 because it overflows, but parses as Int64.
            if (type == typeof(Int32))
            {
                var intValue = 0;
                if (Int32.TryParse(value, out intValue))
                {
                    return intValue;
                }
                return null;
            }
            if (type == typeof(Int64))
            {
                var longValue = 0L;
                if (Int64.TryParse(value, out longValue))
                {
                    return longValue;
                }
                return null;
            }
            if (type == typeof(string))
            {
                // Empty text counts as absent, so an empty element such as <x/> yields null rather
                // than "".
                if (value != string.Empty)
                {
                    return value;
                }
                return null;
            }
            if (type == typeof(DateTime))
            {
                var dtm = new DateTime();
                // DateTime.TryParse uses the current culture, so the same text can parse
                // differently on machines with different regional settings.
                if (DateTime.TryParse(value, out dtm))
                {
                    return dtm;
                }
                return null;
            }
            if (type == typeof(DateTimeOffset))
            {
                var dto = new DateTimeOffset();
                if (DateTimeOffset.TryParse(value, out dto)) return dto;
                return null;
            }
            // Any other requested type, such as bool or decimal, yields null whatever the text is.
            return null;
        }
    }
}
