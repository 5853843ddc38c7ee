// Stand-in for the DataEye analytics SDK's DC* classes (DataEye is not here; see README).
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace DataEye { }

public class DCAgent
{
    private static DCAgent instance;

    public static DCAgent getInstance() { return instance ?? (instance = new DCAgent()); }

    /// <summary>
    /// Only logs here; the DataEye SDK reports to its service, which no call in this stub does.
    /// </summary>
    public void initWithAppIdAndChannelId(string appId, string channelId)
    {
        Debug.Log("DataEye init: app " + appId + ", channel " + channelId);
    }
}

public class DCEvent
{
    public static void onEvent(string eventId) { Debug.Log("DataEye event: " + eventId); }
    public static void onEvent(string eventId, string label) { Debug.Log("DataEye event: " + eventId + " " + label); }

    // The Java map the SDK hands to its Android side.
    public static AndroidJavaObject dicToMap(Dictionary<string, string> dic)
    {
        Debug.Log("DataEye map: " + (dic == null ? "null" : string.Join(", ", dic)));
        // The map comes back empty: the entries of dic are only logged, not put into it as the SDK
        // does.
        return new AndroidJavaObject("java.util.HashMap");
    }
}

public class DCCoin
{
    public static void gain(string reason, string coinType, long gain, long total)
    {
        Debug.Log("DataEye coin gain: " + reason + " " + coinType + " +" + gain + " = " + total);
    }

    public static void lost(string reason, string coinType, long lost, long total)
    {
        Debug.Log("DataEye coin lost: " + reason + " " + coinType + " -" + lost + " = " + total);
    }

    public static void setCoinNum(long total, string coinType) { Debug.Log("DataEye coin total: " + coinType + " = " + total); }
}

public class DCLevels
{
    public static void begin(string levelId) { Debug.Log("DataEye level begin: " + levelId); }
    public static void complete(string levelId) { Debug.Log("DataEye level complete: " + levelId); }
    public static void fail(string levelId, string failPoint) { Debug.Log("DataEye level fail: " + levelId + " " + failPoint); }
}

public class DCVirtualCurrency
{
    public static void paymentSuccess(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType)
    {
        Debug.Log("DataEye payment: " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " " + paymentType);
    }
}

// Remote parameters come from the flat JSON object in the file named by DATAEYE_CONFIG_PARAMS.
public class DCConfigParams
{
    public const string DATAEYE_CONFIG_PARAMS_UPDATE_COMPLETE = "DATAEYE_CONFIG_PARAMS_UPDATE_COMPLETE";

    private static string callbackObjectName, callbackMethod;

    public static void setUpdateCallBack(string gameObjectName, string methodName)
    {
        callbackObjectName = gameObjectName;
        callbackMethod = methodName;
    }

    // The parameters are read at each lookup; the callback set before is told once that they are up to date.
    public static void update()
    {
        if (callbackObjectName == null) return;
        GameObject go = GameObject.Find(callbackObjectName);
        string method = callbackMethod;
        callbackObjectName = callbackMethod = null;
        if (go != null) EngineLoop.Send(go, method, DATAEYE_CONFIG_PARAMS_UPDATE_COMPLETE);
    }

    public static int getParameterInt(string key, int defaultValue)
    {
        string value = Lookup(key);
        int result;
        return value != null && int.TryParse(value, out result) ? result : defaultValue;
    }

    private static string Lookup(string key)
    {
        string path = Environment.GetEnvironmentVariable("DATAEYE_CONFIG_PARAMS");
        if (string.IsNullOrEmpty(path)) return null;
        if (!File.Exists(path))
        {
            Debug.LogWarning("DataEye: no parameter file " + path);
            return null;
        }
        JsonData data = JsonMapper.ToObject(File.ReadAllText(path));
        return data.IsObject && data.ContainsKey(key) ? data[key].ToString() : null;
    }
}
