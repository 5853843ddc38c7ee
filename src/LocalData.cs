using System.Collections.Generic;
using LitJson;

/// <summary>
/// Small lookup tables (banned words, raffle, rank) from Resources/Data/&lt;Name&gt;.json, each a
/// JSON object of row key to an object of column to value, kept as text in file order.
/// </summary>
public static class LocalData
{
    static readonly string[] TableNames = { "Dirty", "raf", "rank", "rankDay" };
    static Dictionary<string, Dictionary<string, Dictionary<string, string>>> Tables =
        new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

    public static void ReadLocalData()
    {
        Tables.Clear();
        foreach (string name in TableNames)
        {
            GetTable(name);
        }
    }

    /// <summary>
    /// Read on first use; a missing file gives an empty table.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> GetTable(string tableName)
    {
        Dictionary<string, Dictionary<string, string>> table;
        if (Tables.TryGetValue(tableName, out table))
        {
            return table;
        }
        table = new Dictionary<string, Dictionary<string, string>>();
        JsonData json = LsTools.GetJsonByPath("Data/" + tableName);
        if (json != null && json.IsObject)
        {
            foreach (string rowKey in json.Keys)
            {
                Dictionary<string, string> line = new Dictionary<string, string>();
                JsonData row = json[rowKey];
                if (row != null && row.IsObject)
                {
                    foreach (string column in row.Keys)
                    {
                        line[column] = row[column] == null ? string.Empty : row[column].ToString();
                    }
                }
                table[rowKey] = line;
            }
        }
        Tables[tableName] = table;
        return table;
    }

    /// <summary>
    /// Null when the row does not exist.
    /// </summary>
    public static Dictionary<string, string> GetTableLine(string tableName, string rowId)
    {
        Dictionary<string, string> line;
        return GetTable(tableName).TryGetValue(rowId, out line) ? line : null;
    }

    /// <summary>
    /// Null when the row or column does not exist.
    /// </summary>
    public static string GetValue(string tableName, string rowId, string column)
    {
        Dictionary<string, string> line = GetTableLine(tableName, rowId);
        string value;
        return line != null && line.TryGetValue(column, out value) ? value : null;
    }
}
