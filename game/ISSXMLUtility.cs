/*
 * Static XmlSerializer helpers that write an object to a file and read one back from either a file
 * or a string. Save opens with FileMode.Create, which replaces any existing file.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class ISSXMLUtility {
	
	public ISSXMLUtility() {
	}
	
	public static void Save<T>(T typeToSave, string path)
	{
		var serializer = new XmlSerializer(typeof(T));
		
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, typeToSave);

		}
	}
	
	public static T Load<T>(string path){
	
		var serializer = new XmlSerializer(typeof(T));
		
		using(var stream = new FileStream(path, FileMode.Open)){
			return (T)serializer.Deserialize(XmlReader.Create(stream, CreateReaderSettings()));
		}
		
	}
	
	public static T LoadFromText<T>(string text){
		var serializer = new XmlSerializer(typeof(T));
		return (T)serializer.Deserialize(XmlReader.Create(new StringReader(text), CreateReaderSettings()));
		
	}
	
	private static XmlReaderSettings CreateReaderSettings()
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		// With no resolver, the reader does not fetch external DTDs or entities referenced by the
		// XML. Both loaders share these settings.
		settings.XmlResolver = null;
		return settings;
	}
}
