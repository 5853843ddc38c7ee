/*
 * Mail window; its only wiring is Btn_Exit, which closes it through UIBase.Close.
 */
using UnityEngine;
using LitJson;

public class MailUI : UIBase {
    // Use this for initialization
    void Start () {
        UIButton backBtn = transform.FindChild("Btn_Exit").GetComponent<UIButton>();
        UIEventListener.Get(backBtn.gameObject).onClick = CloseMailUI;
    }

    void CloseMailUI(GameObject go) {
        this.Close();
    }
}
