using LitJson;

/// <summary>
/// Base of the save records (CarData, PlayerData) that fill themselves from a JSON object.
/// </summary>
public abstract class Data
{
    public abstract void SetJsonData(JsonData jData);
}
