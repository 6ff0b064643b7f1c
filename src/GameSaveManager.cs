/*
 * Keeps the save in memory dictionaries that Awake fills from save.bin, or from save.bak when
 * save.bin is missing or ends early. Resave writes five key-value tables in a fixed order (ints,
 * floats, strings, device ints, device strings) and then the device int array. Load must read them
 * back in that same order. The component is created from a Resources prefab on first access and
 * kept across scenes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's save: ints, floats and strings by key for the player's profile, and the NoProf
/// values kept for the device whatever the profile. Set* change only memory; Resave writes it all
/// to save.bin, keeping the file it replaces as save.bak.
/// </summary>
public class GameSaveManager : MonoBehaviour
{
    /// <summary>
    /// These are slots of the device int array. Count sizes the array, and each slot keeps its
    /// position in the file by its number.
    /// </summary>
    public enum ESavedIntsTypesNoProf
    {
        LastParticipationRewardDate = 0,
        LastParticipationRewardTime,
        Count
    }

    const string c_saveFileName = "save.bin";
    const string c_backupFileName = "save.bak";

    Dictionary<string, int> m_ints = new Dictionary<string, int>();
    Dictionary<string, float> m_floats = new Dictionary<string, float>();
    Dictionary<string, string> m_strings = new Dictionary<string, string>();
    Dictionary<string, int> m_intsNoProf = new Dictionary<string, int>();
    Dictionary<string, string> m_stringsNoProf = new Dictionary<string, string>();
    /// <summary>
    /// Values are stored by enum index rather than by key, so the file holds only a length and the
    /// values in order.
    /// </summary>
    int[] m_savedIntsNoProf = new int[(int)ESavedIntsTypesNoProf.Count];

    private static GameSaveManager m_singleton = null;

    public static GameSaveManager Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("GameSaveManager"));
                m_singleton = inst.GetComponent<GameSaveManager>();
            }
            return m_singleton;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // A save.bin cut short by a crash during Resave falls back to the previous save.
        if (!Load(c_saveFileName))
        {
            Load(c_backupFileName);
        }
    }

    static string GetFilePath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    // A null key reads as the default: callers may ask before their key name is set.
    static T Get<T>(Dictionary<string, T> values, string key, T defaultValue)
    {
        T value;
        if (key != null && values.TryGetValue(key, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return Get(m_ints, key, defaultValue);
    }

    public void SetInt(string key, int value)
    {
        m_ints[key] = value;
    }

    public float GetFloat(string key, float defaultValue)
    {
        return Get(m_floats, key, defaultValue);
    }

    public void SetFloat(string key, float value)
    {
        m_floats[key] = value;
    }

    public string GetString(string key, string defaultValue)
    {
        return Get(m_strings, key, defaultValue);
    }

    public void SetString(string key, string value)
    {
        m_strings[key] = value;
    }

    /// <summary>
    /// Removes the key from the profile tables only; device values under the same key stay.
    /// </summary>
    public void DeleteKey(string key)
    {
        m_ints.Remove(key);
        m_floats.Remove(key);
        m_strings.Remove(key);
    }

    public int GetIntNoProf(string key, int defaultValue)
    {
        return Get(m_intsNoProf, key, defaultValue);
    }

    public void SetIntNoProf(string key, int value)
    {
        m_intsNoProf[key] = value;
    }

    public string GetStringNoProf(string key, string defaultValue)
    {
        return Get(m_stringsNoProf, key, defaultValue);
    }

    public void SetStringNoProf(string key, string value)
    {
        m_stringsNoProf[key] = value;
    }

    public int GetIntNoProfToSave(ESavedIntsTypesNoProf key)
    {
        // The enum value indexes the array directly, so the key must be below Count.
        return m_savedIntsNoProf[(int)key];
    }

    public void SetIntNoProfToSaveNoResave(ESavedIntsTypesNoProf key, int value)
    {
        // A caller can set several slots this way and then write them all with one Resave.
        m_savedIntsNoProf[(int)key] = value;
    }

    public void SetIntNoProfToSave(ESavedIntsTypesNoProf key, int value)
    {
        SetIntNoProfToSaveNoResave(key, value);
        Resave();
    }

    public void Resave()
    {
        string path = GetFilePath(c_saveFileName);
        if (File.Exists(path))
        {
            // The old file becomes the backup before File.Create empties it, so a write cut short
            // still leaves the previous save readable.
            File.Copy(path, GetFilePath(c_backupFileName), true);
        }

        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            // Each method group picks the Write overload that matches T: Write(int), Write(float)
            // or Write(string).
            Write(writer, m_ints, writer.Write);
            Write(writer, m_floats, writer.Write);
            Write(writer, m_strings, writer.Write);
            Write(writer, m_intsNoProf, writer.Write);
            Write(writer, m_stringsNoProf, writer.Write);
            // The length goes first, so a file with fewer slots fills only that many and a longer
            // one is read only up to the array's size.
            writer.Write(m_savedIntsNoProf.Length);
            foreach (int value in m_savedIntsNoProf)
            {
                writer.Write(value);
            }
        }
    }

    static void Write<T>(BinaryWriter writer, Dictionary<string, T> values, System.Action<T> writeValue)
    {
        writer.Write(values.Count);
        foreach (KeyValuePair<string, T> pair in values)
        {
            // BinaryWriter writes each key with a length prefix, which ReadString reads back.
            writer.Write(pair.Key);
            writeValue(pair.Value);
        }
    }

    bool Load(string fileName)
    {
        string path = GetFilePath(fileName);
        if (!File.Exists(path))
        {
            return false;
        }

        try
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                m_ints = Read(reader, reader.ReadInt32);
                m_floats = Read(reader, reader.ReadSingle);
                m_strings = Read(reader, reader.ReadString);
                m_intsNoProf = Read(reader, reader.ReadInt32);
                m_stringsNoProf = Read(reader, reader.ReadString);
                int numSavedInts = reader.ReadInt32();
                // Slots beyond what the file holds keep their current values. Extra values in the
                // file are left unread, and since they come last nothing else follows them.
                for (int i = 0; i < numSavedInts && i < m_savedIntsNoProf.Length; i++)
                {
                    m_savedIntsNoProf[i] = reader.ReadInt32();
                }
            }
        }
        catch (EndOfStreamException)
        {
            // Only a file that ends early is reported as failed; tables already read before the
            // end stay assigned.
            return false;
        }
        return true;
    }

    static Dictionary<string, T> Read<T>(BinaryReader reader, System.Func<T> readValue)
    {
        int count = reader.ReadInt32();
        Dictionary<string, T> values = new Dictionary<string, T>(count);
        for (int i = 0; i < count; i++)
        {
            string key = reader.ReadString();
            // The indexer is used, so a repeated key keeps its last value instead of throwing.
            values[key] = readValue();
        }
        return values;
    }
}
