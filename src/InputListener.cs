/*
 * Watches each frame for the Home or Escape key; either one calls the platform SDK's exit when
 * U8SDKInterface reports it supports one, and otherwise opens the exit dialog prefab through
 * GameManager. The else-if means only Home is handled in a frame where both keys go down.
 */
using UnityEngine;

public class InputListener : MonoBehaviour
{
    // Use this for initialization
    void Start() { }

    // Update is called once per frame
    void Update()
    {
        //手机输入时间监听
        PhoneInputListener();
    }
    
    //手机输入monitor;
    private void PhoneInputListener()
    {
        if (Input.GetKeyDown(KeyCode.Home))
        {
            if (U8SDKInterface.Instance.IsSupportExit())
            {
                U8SDKInterface.Instance.SDKExit();
            }
            else
            {
                 CInstance<GameManager>.GetInstance().ShowDialog("Prefabs/UI/UI-exit");
            }
            
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (U8SDKInterface.Instance.IsSupportExit())
            {
                U8SDKInterface.Instance.SDKExit();
            }
            else
            {
                CInstance<GameManager>.GetInstance().ShowDialog("Prefabs/UI/UI-exit");
            }
        }
    }
}
