/*
 * Shows a pay dialog that either button hides; cancel is wired in Start, while confirm gets wired
 * only when addConfirmCB runs, so the confirm button does nothing before that call.
 */
using UnityEngine;


public class SDKPayDialog : MonoBehaviour
{
    public GameObject confirmBtn;
    public GameObject cancleBtn;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(cancleBtn).onClick = ButtonCancle;
    }

    void ButtonOK(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    void ButtonCancle(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    public void SetVisible(bool b)
    {
        this.gameObject.SetActive(b);
    }

    public void addConfirmCB(VoidDelegateGameObject cb)
    {
        //添加新回调代理前先清空之前添加的代理
        UIEventListener.Get(confirmBtn).onClick = ButtonOK;
        // The delegate chain calls ButtonOK first and then cb, so the dialog is already hidden
        // when cb runs.
        UIEventListener.Get(confirmBtn).onClick += cb;
    }
}
