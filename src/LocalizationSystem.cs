using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by id from the "Localization" table in Resources: one "id&lt;TAB&gt;text" a line. An id
/// with no entry is shown as it is.
/// </summary>
public class LocalizationSystem : MonoBehaviour
{
    private const string c_tableResource = "Localization";

    private Dictionary<string, string> m_strings = new Dictionary<string, string>();

    /// <summary>
    /// Created lazily from the "LocalizationSystem" resource prefab on first access.
    /// </summary>
    private static LocalizationSystem m_instance = null;

    public static LocalizationSystem m_Singleton
    {
        get
        {
            if (m_instance == null)
            {
                GameObject inst = (GameObject)Instantiate(Resources.Load("LocalizationSystem"));
                m_instance = inst.GetComponent<LocalizationSystem>();
            }

            return m_instance;
        }
    }

    void Awake()
    {
        TextAsset table = Resources.Load<TextAsset>(c_tableResource);
        foreach (string line in table.text.Split('\n'))
        {
            int tab = line.IndexOf('\t');
            if (tab > 0)
                m_strings[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r');
        }
    }

    public string GetLocalizedString(string id)
    {
        string str;
        if (m_strings.TryGetValue(id, out str))
            return str;

        return id;
    }

    public bool GetLocalizedStringIfExists(string id, out string str)
    {
        return m_strings.TryGetValue(id, out str);
    }

    /// <summary>
    /// Replaces every occurrence of the named placeholder, e.g. "%num".
    /// </summary>
    public string AddParamToText(string text, string paramName, string value)
    {
        return text.Replace(paramName, value);
    }

    /// <summary>
    /// Replaces the numbered placeholder "{paramIdx}", e.g. "{0}".
    /// </summary>
    public string AddParamToText(string text, int paramIdx, string value)
    {
        return text.Replace("{" + paramIdx + "}", value);
    }
}
