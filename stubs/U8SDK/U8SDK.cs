// Stand-in for the U8 SDK's Unity interface (U8SDKInterface, U8SDKCallback, U8PayParams, U8PayResult; the SDK is not here; see README).
using UnityEngine;

public class U8PayParams
{
    public string productId;
    public string productName;
    public int price;
    // This game's own billing fields.
    public int payMode;
    public string egameCode;
    public string meegoCode;
    public string unicomCode;
    public string mmCode;
}

public class U8PayResult
{
}

public abstract class U8SDKInterface
{
    public delegate void PaySucHandler(U8PayResult payResult);

    // Set by the game; the SDK calls it when a payment went through (here only a test does).
    public PaySucHandler OnPaySuc;

    private static U8SDKInterface instance;

    public static U8SDKInterface Instance
    {
        get { return instance ?? (instance = new HeadlessU8SDK()); }
    }

    public abstract void Init();
    public abstract bool IsSuportLogin();
    public abstract void Login();
    public abstract bool IsSupportExit();
    public abstract void SDKExit();
    public abstract int GetChannelId();
    public abstract void Pay(U8PayParams data);
}

// The platform side when there is no device: no login, no SDK exit dialog, and billing answers unpaid.
internal class HeadlessU8SDK : U8SDKInterface
{
    public override void Init() { Debug.Log("U8SDK init (no billing here)"); }
    public override bool IsSuportLogin() { return false; }
    public override void Login() { Debug.Log("U8SDK login: not supported"); }
    public override bool IsSupportExit() { return false; }
    public override void SDKExit() { Debug.Log("U8SDK exit: not supported"); }
    public override int GetChannelId() { return 0; }

    // Logs the order; no payment is made, so OnPaySuc is not called.
    public override void Pay(U8PayParams data)
    {
        Debug.Log("U8SDK pay (unpaid): product " + data.productId + " '" + data.productName + "' price " + data.price
            + " mode " + data.payMode + " codes " + data.egameCode + "/" + data.meegoCode + "/" + data.unicomCode + "/" + data.mmCode);
    }
}

// Receives the SDK's messages on a GameObject that lives across scenes.
public class U8SDKCallback : MonoBehaviour
{
    private static U8SDKCallback instance;

    public static U8SDKCallback InitCallback()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("(u8sdk_callback)");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<U8SDKCallback>();
        }
        return instance;
    }
}
