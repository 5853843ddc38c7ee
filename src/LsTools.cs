using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Shared helpers: save files, bundled JSON tables, and adding or removing UI objects.
/// </summary>
public static class LsTools
{
    #region 文件读写

    static string _SavePath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    /// <summary>
    /// Text of a save file, or null when it does not exist.
    /// </summary>
    public static string ReadFile(string fileName)
    {
        string path = _SavePath(fileName);
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllText(path);
    }

    public static void WriteFile(string fileName, string content)
    {
        string path = _SavePath(fileName);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
    }

    /// <summary>
    /// Writes the whole tree afresh: ToJson() keeps the text of its first call, so a later change
    /// inside a nested value (carDict[i]["state"]) would not be saved.
    /// </summary>
    public static void WriteFile(string fileName, JsonData data)
    {
        StringWriter sw = new StringWriter();
        data.ToJson(new JsonWriter(sw));
        WriteFile(fileName, sw.ToString());
    }

    /// <summary>
    /// Parses a bundled table, e.g. "Data/Car" for Resources/Data/Car.json; null when missing.
    /// </summary>
    public static JsonData GetJsonByPath(string resourcesPath)
    {
        TextAsset text = Resources.Load<TextAsset>(resourcesPath);
        if (text == null)
        {
            Debug.LogError("Not Find Json: " + resourcesPath);
            return null;
        }
        return JsonMapper.ToObject(text.text);
    }

    #endregion

    #region UI操作

    public static GameObject LoadPrefab(string path)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Not Find Prefab: " + path);
        }
        return prefab;
    }

    /// <summary>
    /// Instantiates the prefab at a Resources path under parent; null when it does not load.
    /// </summary>
    public static GameObject AddChild(GameObject parent, string prefabPath)
    {
        GameObject prefab = LoadPrefab(prefabPath);
        if (prefab == null)
        {
            return null;
        }
        return AddChild(parent, prefab);
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return NGUITools.AddChild(parent, prefab);
    }

    public static void SafeDestroy(GameObject go)
    {
        if (go != null)
        {
            NGUITools.Destroy(go);
        }
    }

    public static void DestroyAllChildren(GameObject parent)
    {
        if (parent != null)
        {
            parent.transform.DestroyChildren();
        }
    }

    /// <summary>
    /// The T on the child at the given path below root, or null.
    /// </summary>
    public static T GetComponentInChildByPath<T>(GameObject root, string childPath) where T : Component
    {
        if (root == null)
        {
            return null;
        }
        Transform child = root.transform.Find(childPath);
        return child == null ? null : child.GetComponent<T>();
    }

    /// <summary>
    /// First descendant with the given name, searching depth first; null if none.
    /// </summary>
    public static GameObject GetGameObjectInChild(GameObject root, string name)
    {
        if (root == null)
        {
            return null;
        }
        foreach (Transform child in root.transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
            GameObject found = GetGameObjectInChild(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Gives a button a BoxCollider so it receives clicks.
    /// </summary>
    public static void ButtonAddBoxCollider(GameObject button)
    {
        if (button != null && button.GetComponent<BoxCollider>() == null)
        {
            button.AddComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// Widens a 1280x720 background to cover a screen wider than 16:9 (the UI root keeps a height
    /// of 720); narrower screens keep scale 1.
    /// </summary>
    public static void BgFullToScreen(UISprite bg)
    {
        if (bg == null)
        {
            return;
        }
        Vector2 screen = RealScreenSize();
        float scale = screen.y > 0 ? System.Math.Max(1f, 720f * screen.x / screen.y / 1280f) : 1f;
        bg.transform.localScale = new Vector3(scale, scale, 1);
    }

    public static Vector2 RealScreenSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    #endregion
}
