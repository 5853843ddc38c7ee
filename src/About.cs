/*
 * Wires the close button under pic_bg so a click closes this panel through the inherited Close
 * call.
 */
using UnityEngine;
using LitJson;

public class About : UIBase {
	// Use this for initialization
	void Start () {
        //绑定按键事件
        UIButton closeBut = transform.Find("pic_bg/but_close").GetComponent<UIButton>();
        UIEventListener.Get(closeBut.gameObject).onClick = CloseUI;
	}
    private void CloseUI(GameObject go)
    {
        Close();
    }


}
