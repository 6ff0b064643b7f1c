/*
 * Loads two text assets of names into a female list and a male list, and returns random names that
 * avoid the last five picks from each list. The Singleton getter instantiates the NameGenerator
 * prefab from Resources on first use, and Awake keeps that object across scene loads and parses
 * the lists. ReadNextline walks an asset's text with a character pointer, and ParseCountries keeps
 * only the text before the first space on each line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NameGenerator : MonoBehaviour
{
    public TextAsset m_FemaleNameTxt;
    public TextAsset m_MaleNameTxt;
    private List<string> m_FemaleNameList = new List<string>();
    private List<string> m_MaleNameList = new List<string>();

    private static NameGenerator m_singleton;
    private const int c_maxHistoryLength = 5;
    /// <summary>
    /// Holds the indices of recent picks, not the names, oldest first, and is never longer than
    /// c_maxHistoryLength once a call returns.
    /// </summary>
    private List<int> m_maleNamesHistory = new List<int>(c_maxHistoryLength);
    private List<int> m_femaleNamesHistory = new List<int>(c_maxHistoryLength);

    public static NameGenerator Singleton
    {
        get
        {
            if (m_singleton == null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("NameGenerator"));
                m_singleton = go.GetComponent<NameGenerator>();
                m_singleton.ParseCountries();
            }
            return m_singleton;
        }
    }
  
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        ParseCountries();
    }

    private void ParseCountries()
    {
        // Parsed again by Singleton after Awake: the lists start empty, so no name doubles.
        m_FemaleNameList.Clear();
        m_MaleNameList.Clear();
        int prt = 0;
        string line = string.Empty;
        while (ReadNextline(m_FemaleNameTxt, ref prt, ref line))
        {
            // A blank line yields one empty string here, and that empty string is added as a name.
            string[] splitedLine = line.Split(' ');
            string female_name = splitedLine[0];
            m_FemaleNameList.Add(female_name);
        }
        prt = 0;
        line = string.Empty;
        while (ReadNextline(m_MaleNameTxt, ref prt, ref line))
        {
            string[] splitedLine = line.Split(' ');
            string male_name = splitedLine[0];
            m_MaleNameList.Add(male_name);
        }
    }

    bool ReadNextline(TextAsset loc_kit, ref int file_pointer, ref string text)
    {
        char[] delimiters = new char[] { '\r', '\n' };
        // Searches from file_pointer for the next '\r' or '\n'. When neither is left the method
        // returns false, so any text after the last line break is never returned.
        int end = loc_kit.text.IndexOfAny(delimiters, file_pointer);
        if (end == -1)
        {
            text = string.Empty;
            return false;
        }
        else if (loc_kit.text[end] == '\r')
        {
            text = loc_kit.text.Substring(file_pointer, end - file_pointer);
            // A '\r' is taken as the first of a \r\n pair, so the pointer jumps two characters to
            // the start of the next line.
            file_pointer = end + 2;
            return true;
        }
        else if (loc_kit.text[end] == '\n')
        {
            text = loc_kit.text.Substring(file_pointer, end - file_pointer);
            file_pointer = end + 1;
            return true;
        }
        return false;
    }

    public string GetRandomMaleName()
    {
        int index = UnityEngine.Random.Range(0, m_MaleNameList.Count);
        // Redraws until the index is not among the recent picks. Random.Range with int arguments
        // excludes the upper bound, so indices run from 0 to Count-1.
        while (m_maleNamesHistory.Contains(index))
        {
            index = UnityEngine.Random.Range(0, m_MaleNameList.Count);
        }

        m_maleNamesHistory.Add(index);
        // Keeps a sliding window. With history [4,7,1,9,2] and a pick of 5 the list grows to six
        // entries, so index 0 is dropped, leaving [7,1,9,2,5].
        if(m_maleNamesHistory.Count > c_maxHistoryLength)
        {
            m_maleNamesHistory.RemoveAt(0);
        }

        return m_MaleNameList[index];

    }

    public string GetRandomFemaleName()
    {
        int index = UnityEngine.Random.Range(0, m_FemaleNameList.Count);
        while (m_femaleNamesHistory.Contains(index) )
        {
            index = UnityEngine.Random.Range(0, m_FemaleNameList.Count);
        }

        m_femaleNamesHistory.Add(index);
        if (m_femaleNamesHistory.Count > c_maxHistoryLength)
        {
            m_femaleNamesHistory.RemoveAt(0);
        }

        return m_FemaleNameList[index];
    }
}
