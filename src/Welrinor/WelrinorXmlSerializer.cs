/*
 * Converts objects to and from compact XML strings with XmlSerializer, using no indentation, no
 * XML declaration and no namespace declarations. Output from Serialize reads back through
 * Deserialize with the same type.
 */
namespace Welrinor
{
	using System.Xml.Serialization;
	using System.Text;
	using System.IO;
	using System.Xml;

	public class WelrinorXmlSerializer
	{
		public static string Serialize<T>(T obj)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			StringBuilder sb = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings()
			{
				Indent = false,			
				OmitXmlDeclaration = true,
			}))
			{
				// The empty namespace list keeps the default xsi and xsd declarations off the root
				// element.
				xmlSerializer.Serialize(writer, obj,
				                        new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty })
				                       );
			}
			WelrinorLog.Dbg("[success] Xml Serializing object " + obj.GetType().ToString() + " size: " + sb.Length);
			return sb.ToString();
		}	

		public static T Deserialize<T>(string objString)
		{
			WelrinorLog.Dbg("Xml De Serializing object of " + typeof(T).ToString());
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			using (TextReader reader = new StringReader(objString))
			using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings() { XmlResolver = null }))
			{
				return (T)xmlSerializer.Deserialize(xmlReader);
			}
		}
	}
}
