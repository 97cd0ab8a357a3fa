using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Keeps an object as XML in Application.persistentDataPath, in a file named from the save
/// version and the object's type, e.g. "9999_SaveField.xml".
/// </summary>
public static class SaveData
{
	public static void Save(object obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException("obj");
		}

		Type type = obj.GetType();
		string path = GetPath(type);
		Directory.CreateDirectory(Path.GetDirectoryName(path));

		// Written beside the file first, so a failed write leaves the old save in place.
		string tempPath = path + ".tmp";
		XmlSerializer serializer = new XmlSerializer(type);
		using (FileStream stream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
		{
			serializer.Serialize(stream, obj);
		}
		File.Move(tempPath, path, true);
	}

	public static T Load<T>() where T : class
	{
		string path = GetPath(typeof(T));
		if (!File.Exists(path))
		{
			return null;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(T));
		try
		{
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				return (T)serializer.Deserialize(stream);
			}
		}
		catch (InvalidOperationException e)
		{
			// A damaged file counts as no save.
			Debug.Log("SaveData: cannot read " + path + ": " + e.Message);
			return null;
		}
	}

	private static string GetPath(Type type)
	{
		return Path.Combine(Application.persistentDataPath, Property.SaveVersion() + type.Name + ".xml");
	}
}
