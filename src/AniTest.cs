/*
 * On start, plays the Animator state named by CurrentState, but only when StateList has entries.
 */
using UnityEngine;

public class AniTest : MonoBehaviour
{
    private Animator SelfAni;

    public string[] StateList;

    public string CurrentState;

    void Start()
    {
        SelfAni = GetComponent<Animator>();
        
        if (StateList.Length > 0)
        {
            SelfAni.Play(CurrentState);
        }

    }
}
