// Stand-in for Loom, the main-thread dispatcher that ships with the U8 SDK's Unity demo (see README).
using UnityEngine;

// Only its start is called: one Loom object that lives across scenes. Everything here runs on one thread.
public class Loom : MonoBehaviour
{
    private static Loom current;

    public static void Initialize()
    {
        if (current == null)
        {
            GameObject go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            current = go.AddComponent<Loom>();
        }
    }
}
