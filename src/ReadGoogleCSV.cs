/*
 * Downloads one spreadsheet per language as CSV, saves each one as key=value lines under the
 * persistent data path, then loads those files into per-language dictionaries. loadDictionary is a
 * coroutine that fetches the languages one after another and writes files only after every
 * download succeeds. createLocalDicitonary rebuilds the in-memory table from whatever files exist,
 * and readLocalDictionary reads from that table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ReadGoogleCSV
{
    /// <summary>
    /// Maps each language name to its spreadsheet key; the language names also name the saved
    /// files.
    /// </summary>
    Dictionary<string, string> keyCodes;
    Dictionary<string, Dictionary<string, string>> dictionary;
    private string url = "https://docs.google.com/spreadsheet/ccc?key={0}&output=csv";

    public ReadGoogleCSV()
    {
        keyCodes = new Dictionary<string, string>();


        keyCodes.Add("English", "YOUR_ENGLISH_SHEET_KEY");
        keyCodes.Add("Chinese", "YOUR_CHINESE_SHEET_KEY");
        keyCodes.Add("Russian", "YOUR_RUSSIAN_SHEET_KEY");
    }

    public IEnumerator loadDictionary()
    {
        Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();

        foreach (var item in keyCodes)
        {
            WWW loadWWW = new WWW(string.Format(url, item.Value));
            while (!loadWWW.isDone)
                yield return null;
            // Any failed download ends the coroutine, so no file is written and the in-memory
            // table stays as it was.
            if (!loadWWW.isDone || !string.IsNullOrEmpty(loadWWW.error))
                yield break;

            List<string> dic = new List<string>();
            string[] lines = loadWWW.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string itemKey = lines[i];
                string itemValue = lines[i];
                if (lines[i].Length > 0)
                {
                    // The key is everything before the first comma and the value is everything
                    // after it, with trailing commas from empty columns trimmed: "title,Hello,,"
                    // becomes "title=Hello". Lines with no comma are skipped.
                    int index = lines[i].IndexOf(",");
                    if (index != -1)
                    {
                        itemKey = itemKey.Substring(0, index);
                        itemValue = itemValue.Substring(index + 1, itemValue.Length - index - 1);

                        int idx = 0;
                        for (int j = itemValue.Length - 1; j >= 0; j--)
                        {
                            if (itemValue[j] == ',')
                            {
                                idx++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        itemValue = itemValue.Substring(0, itemValue.Length - idx);

                        dic.Add(itemKey + "=" + itemValue);
                    }
                }
            }
            yield return loadWWW;

            dictionary.Add(item.Key, dic);
        }

        writeNewDictionary(dictionary);
        createLocalDicitonary();
    }

    public void createLocalDicitonary()
    {
        dictionary = new Dictionary<string, Dictionary<string, string>>();
        foreach (var item in keyCodes)
        {
            Dictionary<string, string> dicTemp = readDictionary(getPath(item.Key));
            if (dicTemp != null)
                dictionary.Add(item.Key, dicTemp);
        }
    }



    private void writeNewDictionary(Dictionary<string, List<string>> dictionary)
    {
        foreach (var item in dictionary)
        {
            string path = Application.persistentDataPath + "/Localization_" + item.Key + ".txt";
            using (StreamWriter outputFile = new StreamWriter(path))
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    outputFile.WriteLine(item.Value[i]);
                }
            }
        }


        // Stores the write time as an OLE Automation date string.
        PlayerPrefs.SetString("PokerFace.LastUpdate.Localization", DateTime.Now.ToOADate() + System.String.Empty);

    }

    private string getPath(string language)
    {
        string path = Application.persistentDataPath + "/Localization_" + language + ".txt";
        return path;
    }
    //пользоваться только при инициализации системы!!!  далее инфу можно вытаскивать из класса
    public Dictionary<string, string> readLocalDictionary(string language)
    {
        // Throws KeyNotFoundException until createLocalDicitonary has loaded that language.
        return dictionary[language];
    }

    public Dictionary<string, string> readDictionary(string path)
    {
        if (File.Exists(path))
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            using (StreamReader sr = new StreamReader(path))
            {
                String line = null;
                while ((line = sr.ReadLine()) != null)
                {
                    // Only the text between the first and second '=' is kept as the value, and the
                    // first line for a key wins. The two-character sequence backslash-n becomes a
                    // newline.
                    string[] str = line.Split('=');
                    if (str.Length > 0 && !dictionary.ContainsKey(str[0]))
                    {
                        str[1] = str[1].Replace("\\n", "\n");
                        dictionary.Add(str[0], str[1]);
                    }
                }
            }

            return dictionary;
        }

        // A null result tells createLocalDicitonary to leave that language out.
        return null;
    }
}
