using System.IO;
using UnityEngine;

/// <summary>
/// File access in the save folder (Application.persistentDataPath), beside LsTools.ReadFile/WriteFile.
/// </summary>
public class FileUtils
{
    static FileUtils _instance;

    public static FileUtils getInstance()
    {
        if (_instance == null)
        {
            _instance = new FileUtils();
        }
        return _instance;
    }

    /// <summary>
    /// Returns false when there was no such file.
    /// </summary>
    public bool DeleteFile(string fileName)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        if (!File.Exists(path))
        {
            return false;
        }
        File.Delete(path);
        return true;
    }
}
