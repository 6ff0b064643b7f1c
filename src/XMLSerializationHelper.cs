/*
 * Static XmlSerializer helpers that read objects from strings, TextAssets or Resources paths, and
 * write objects to strings. Read failures are logged and return default(T); a write failure
 * returns false.
 */
using UnityEngine; 
using System; 
using System.IO; 
using System.Xml.Serialization;

public class XMLSerializationHelper
{
	public static T LoadFromText<T>  (TextAsset text) 
	{ 
		// Delegates to the string overload, so parse errors are handled there.
		return LoadFromText<T>(text.text);
	}
	
	public static T LoadFromText<T>  (string text) 
	{ 
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T)); 
			object res = serializer.Deserialize(new StringReader(text)); 
			return (T)res;
		}
		catch (Exception e)
		{
			Debug.LogError("Could not parse xml file "+e.ToString());
			// Callers get null for reference types on any parse failure and must check for it.
			return default(T);
		}
	}

	public static T LoadFromResource<T>  (string resource_path) 
	{ 
		TextAsset text = (TextAsset)Resources.Load(resource_path);
		return LoadFromText<T>(text.text);
	}
	
	public static bool SerializeClassToString(object obj_to_serialize, out string out_string) 
	{ 
		StringWriter writer = null;
		try
		{
			XmlSerializer serializer = new XmlSerializer(obj_to_serialize.GetType()); 
			writer = new StringWriter();
			serializer.Serialize(writer, obj_to_serialize); 
			out_string = writer.ToString(); 
		}
		catch (Exception e)
		{
			Debug.LogError("Object serialization error "+e.ToString());
			// On failure out_string holds the exception text instead of XML, so the return value
			// must be checked before using it.
			out_string = e.ToString();
			return false;
		}

		return true;
	}
		
	public static bool SaveToFile(string file_path, object obj_to_save) 
	{
		return false;
	}

	
	public static T LoadFromFileNoError<T>(string path)
	{
		return default(T);
	}
	
	public static T LoadFromFile<T>(string path)
	{
		return default(T);
	}
	
	
}
