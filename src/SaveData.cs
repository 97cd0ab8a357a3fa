using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Keeps an object as XML in Application.persistentDataPath, in a file named from the save
/// version and the object's type, e.g. "9999_SaveField.xml".
/// </summary>
public static class SaveData
{
	public static void Save(object obj)
	{
		string path = GetPath(obj.GetType());
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (FileStream stream = new FileStream(path, FileMode.Create))
		{
			new XmlSerializer(obj.GetType()).Serialize(stream, obj);
		}
	}

	// Null when nothing was saved yet.
	public static T Load<T>() where T : class
	{
		string path = GetPath(typeof(T));
		if (!File.Exists(path))
		{
			return null;
		}
		using (FileStream stream = new FileStream(path, FileMode.Open))
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
		}
	}

	private static string GetPath(Type type)
	{
		return Path.Combine(Application.persistentDataPath, Property.SaveVersion() + type.Name + ".xml");
	}
}
