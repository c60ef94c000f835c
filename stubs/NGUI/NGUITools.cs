// Stand-in for NGUI (Tasharen): NGUITools helpers and the 2.x-style Localization singleton reading "key = value" language files.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // Instantiates prefab under parent; the copy keeps the prefab's local position, rotation and scale and takes the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform pt = prefab.transform;
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = pt.localPosition;
            t.localRotation = pt.localRotation;
            t.localScale = pt.localScale;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj != null)
        {
            GameObject go = obj as GameObject;
            if (go != null)
                go.transform.parent = null;
            Object.Destroy(obj);
        }
    }

    public static bool GetActive(GameObject go)
    {
        return go && go.activeInHierarchy;
    }

    // The component on go or on its nearest parent that has one.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;
        T comp = go.GetComponent<T>();
        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}

// The language of the texts. A language is the text asset Resources.Load(name) with one "key = value" per line.
public class Localization : MonoBehaviour
{
    static Localization mInstance;

    public string startingLanguage = "English";

    // Project addition: whether the settings screen may switch the language.
    public bool actionChangeLocalization = false;

    Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    string mLanguage;

    // The scene's Localization, or a new one on its own object kept across scene loads.
    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
                if (mInstance == null)
                {
                    GameObject go = new GameObject("_Localization");
                    Object.DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }

    void Awake()
    {
        if (mInstance == null || mInstance == this)
        {
            mInstance = this;
            Object.DontDestroyOnLoad(gameObject);
        }
        else
            Object.Destroy(this);
    }

    void OnDestroy()
    {
        if (mInstance == this)
            mInstance = null;
    }

    // The last chosen language (kept in PlayerPrefs "Language"), else startingLanguage.
    public string currentLanguage
    {
        get
        {
            if (mLanguage == null)
                Load(PlayerPrefs.GetString("Language", startingLanguage));
            return mLanguage;
        }
        set
        {
            if (mLanguage != value)
                Load(value);
        }
    }

    public void Load(string languageName)
    {
        mDictionary = new Dictionary<string, string>();
        TextAsset asset = Resources.Load(languageName, typeof(TextAsset)) as TextAsset;
        if (asset != null)
            ReadDictionary(asset.text, mDictionary);
        else
            UnityEngine.Debug.LogWarning("Localization: no language file " + languageName);

        mLanguage = languageName;
        PlayerPrefs.SetString("Language", languageName);
        UIRoot.Broadcast("OnLocalize", this);
    }

    // The text for key in the current language, or the key itself when it has none.
    public string Get(string key)
    {
        if (mLanguage == null)
            Load(PlayerPrefs.GetString("Language", startingLanguage));
        string val;
        if (key != null && mDictionary.TryGetValue(key, out val))
            return val;
        return key;
    }

    // Lines "key = value"; blank lines and lines starting with // are skipped, "\n" in a value is a line break.
    static void ReadDictionary(string text, Dictionary<string, string> dict)
    {
        foreach (string raw in text.TrimStart('\uFEFF').Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//"))
                continue;
            int eq = line.IndexOf('=');
            if (eq <= 0)
                continue;
            string key = line.Substring(0, eq).Trim();
            string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            dict[key] = val;
        }
    }
}
