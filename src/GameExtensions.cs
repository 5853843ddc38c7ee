using LitJson;
using UnityEngine;

/// <summary>
/// Helper extensions on engine, NGUI and LitJson types.
/// </summary>
public static class GameExtensions
{
    /// <summary>
    /// Stores the value as text on the object; GetUserData gives it back as that text.
    /// </summary>
    public static void SetUserData(this GameObject go, object data)
    {
        UserData ud = go.GetComponent<UserData>();
        if (ud == null)
        {
            ud = go.AddComponent<UserData>();
        }
        ud.Value = data == null ? null : data.ToString();
    }

    public static void SetUserData(this Component c, object data)
    {
        c.gameObject.SetUserData(data);
    }

    /// <summary>
    /// Null when nothing was stored.
    /// </summary>
    public static string GetUserData(this GameObject go)
    {
        UserData ud = go.GetComponent<UserData>();
        return ud == null ? null : ud.Value;
    }

    public static string GetUserData(this Component c)
    {
        return c.gameObject.GetUserData();
    }

    /// <summary>
    /// Adds T, or returns the T the object already has; the number is not used.
    /// </summary>
    public static T AddComponent<T>(this GameObject go, int index) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    /// <summary>
    /// The text of data[key], or null when the key is missing.
    /// </summary>
    public static string GetString(this JsonData data, string key)
    {
        if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
        {
            return null;
        }
        return data[key].ToString();
    }
}
