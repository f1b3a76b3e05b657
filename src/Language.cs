/*
 * Loads two-language text from a CSV keyed by string and returns the text for the selected
 * language. Index 0 is chosen for any Chinese system language and 1 for any other, and a saved
 * choice in PlayerPrefs overrides this on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Language
{
    static Language s_share = null;

    Dictionary<string, List<string>> m_languages = new Dictionary<string, List<string>>();

    private int m_localIndex;

    public static Language Instance()
    {
        if (s_share == null)
        {
            s_share = new Language();
            s_share.Init();
        }

        return s_share;
    }


    public void Init()
    {
        List<List<string>> s = CSVFileHelper.Parse("configs/language", true);
        if (s == null)
        {
            Debug.LogError("language config load err!");
            return;
        }

        for (int i = 1; i < s.Count; i++)
        {
            List<string> row = s[i];
            // Rows need exactly a key and two texts; Dictionary.Add below throws on a repeated
            // key.
            if (row[0] == string.Empty || row.Count != 3)
            {
                Debug.Log(String.Format("language row {0} invalid!", i));
                continue;
            }

            String key = row[0];
            // Dropping the key leaves the two texts at indexes 0 and 1, matching m_localIndex.
            row.RemoveAt(0);

            m_languages.Add(key, row);
        }

        m_localIndex = 1;

        if (Application.systemLanguage == SystemLanguage.ChineseSimplified
            || Application.systemLanguage == SystemLanguage.ChineseTraditional
            || Application.systemLanguage == SystemLanguage.Chinese)

            m_localIndex = 0;

        if (PlayerPrefs.HasKey("local_language"))
        {
            m_localIndex = PlayerPrefs.GetInt("local_language");
            m_localIndex = Mathf.Clamp(m_localIndex, 0, 1);
        }
    }

    public string GetValue(string key)
    {
        if (m_languages.ContainsKey(key))
        {
            return m_languages[key][m_localIndex];
        }

        // Unknown keys are returned unchanged, so missing text shows the key itself.
        return key;
    }

    public int GetLanguageIndex()
    {
        return m_localIndex;
    }

    public void SetLanguage(string language)
    {
        // Only "en" selects index 1; any other value selects 0.
        if (language == "en")
        {
            PlayerPrefs.SetInt("local_language", 1);
            m_localIndex = 1;
        }
        else
        {
            PlayerPrefs.SetInt("local_language", 0);
            m_localIndex = 0;
        }
    }

    public string GetLanguage()
    {
        // Prefers the saved value over the current index, without clamping it.
        int localIndex = m_localIndex;
        if (PlayerPrefs.HasKey("local_language"))
        {
            localIndex = PlayerPrefs.GetInt("local_language");
        }

        if (localIndex == 0)
            return "cn";
        return "en";
    }
}
