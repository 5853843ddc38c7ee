using UnityEngine;

/// <summary>
/// Text attached to a GameObject by SetUserData (e.g. the id a button or toggle stands for).
/// </summary>
public class UserData : MonoBehaviour
{
    public string Value;
}
