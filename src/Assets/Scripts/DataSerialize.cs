/*
 * Saves one object of any type to a file with BinaryFormatter and loads it back, casting it to the
 * requested type.
 */
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class DataManager
{
    public static void BinarySerialize<T>(T t, string filePath)
    {
        var ser = new BinaryFormatter();
        // FileMode.Create replaces any existing file, so each save overwrites the previous
        // contents.
        var fileStream = new FileStream(filePath, FileMode.Create);
        ser.Serialize(fileStream, t);
        fileStream.Close();
    }

    public static T BinaryDeserialize<T>(string filePath)
    {
        var ser = new BinaryFormatter();
        // FileMode.Open throws if the file is missing, and the cast throws if the stored type
        // differs; MainMenu's catch handles both.
        using var fileStream = new FileStream(filePath, FileMode.Open);
        var t = (T)ser.Deserialize(fileStream);
        fileStream.Close();
        return t;
    }
}
