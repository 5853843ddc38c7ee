using UnityEngine;

/// <summary>
/// Hands a pooled effect back to PrefabRetrieveManager (which hides it) Duration seconds after it
/// is enabled or Play is called.
/// </summary>
public class DestroyByTime : MonoBehaviour
{
    public float Duration = 2f;
    float TimeCount;

    void OnEnable()
    {
        Play();
    }

    /// <summary>
    /// Restarts the countdown from Duration.
    /// </summary>
    public void Play()
    {
        TimeCount = Duration;
    }

    void Update()
    {
        TimeCount -= Time.deltaTime;
        if (TimeCount <= 0)
        {
            CInstance<PrefabRetrieveManager>.GetInstance().AddGameObject(gameObject);
        }
    }
}
