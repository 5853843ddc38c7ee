/*
 * Runs a garage screen with four panels (Carport, CarRefit, CarScrawl, CarWeapon) switched by four
 * tab toggles, plus an unlock dialog. Start gathers the panels into PortList, wires the exit and
 * dialog buttons, hides every panel and slides Carport up. Tab changes go through OnToggleChange
 * to changeState, which shows the panel whose name equals the toggle's name. CarPortBotton opens
 * the dialog through UnLockFrame and locks the tabs with SetEnable. UnLockFrame stores a callback
 * that the buy button later calls, so it must run before confirm_Btn.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using LitJson;
using DG.Tweening;
public class CarPort : UIBase
{

    /// <summary>
    /// Tab toggles under LabFrame; each one's object name matches the panel it opens in PortList,
    /// which is how changeState pairs them.
    /// </summary>
    private UIToggle Btn_Refit;          //改造
    private UIToggle Btn_Scrawl;         //涂装
    private UIToggle Btn_Port;           //选车窗口
    private UIToggle Btn_Weapon;         //武器
    /// <summary>
    /// Purchase callback stored by UnLockFrame and invoked with 0 by the unlock dialog's buy
    /// button.
    /// </summary>
    private Action<int> action;


    /// <summary>
    /// 四个菜单
    /// </summary>
    List<GameObject> PortList = new List<GameObject>();

    /// <summary>
    /// Public, but Start replaces it with the InfoFrame child; changeState hides it on every tab
    /// switch.
    /// </summary>
    public GameObject InfoFrame;
    /// <summary>
    /// Local Y that panels not being shown are tweened to; the shown panel rises from here to 0.
    /// </summary>
    private float MinBottomY = -203;
    /// <summary>
    /// UI左侧菜单的名称
    /// </summary>
    public string portFrameName;

    /// <summary>
    /// Duration in seconds of each panel slide.
    /// </summary>
    private float moveTime = 1f;

    void Start()
    {
        // PortList order is Carport, CarRefit, CarScrawl, CarWeapon; matching is by name, so the
        // order only sets iteration order.
        GameObject carportFrame = transform.Find("Carport").gameObject;
        PortList.Add(carportFrame);
        PortList.Add(transform.Find("CarRefit").gameObject);
        PortList.Add(transform.Find("CarScrawl").gameObject);
        PortList.Add(transform.Find("CarWeapon").gameObject);
        InfoFrame = transform.Find("InfoFrame").gameObject;



        // While the player's guidance value is 9, opening this screen adds the EGameTalk game
        // state.
        if (CInstance<DataManager>.GetInstance().playerData.guidance == 9)
        {
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameTalk);
        }
        UIButton btncp = transform.Find("Carport/BOTFrame/RightFrame/Btn_Exit").GetComponent<UIButton>();
        UIButton btncr = transform.Find("CarRefit/BOTFrame/RightFrame/Btn_Exit").GetComponent<UIButton>();
        UIButton btncs = transform.Find("CarScrawl/BOTFrame/RightFrame/Btn_Exit").GetComponent<UIButton>();
        UIButton btncw = transform.Find("CarWeapon/BOTFrame/RightFrame/Btn_Exit").GetComponent<UIButton>();

        // Each panel has its own exit button, and all four close the whole screen.
        UIEventListener.Get(btncp.gameObject).onClick = CloseUI;
        UIEventListener.Get(btncr.gameObject).onClick = CloseUI;
        UIEventListener.Get(btncs.gameObject).onClick = CloseUI;
        UIEventListener.Get(btncw.gameObject).onClick = CloseUI;



        Btn_Refit = transform.Find("LabFrame/CarRefit").GetComponent<UIToggle>();
        Btn_Scrawl = transform.Find("LabFrame/CarScrawl").GetComponent<UIToggle>();
        Btn_Port = transform.Find("LabFrame/Carport").GetComponent<UIToggle>();
        Btn_Weapon = transform.Find("LabFrame/CarWeapon").GetComponent<UIToggle>();

        // All four tabs share one handler, which reads UIToggle.current to learn which one fired.
        EventDelegate.Add(Btn_Refit.onChange, OnToggleChange);

        EventDelegate.Add(Btn_Scrawl.onChange, OnToggleChange);

        EventDelegate.Add(Btn_Port.onChange, OnToggleChange);

        EventDelegate.Add(Btn_Weapon.onChange, OnToggleChange);

        // Cancel hides the dialog and re-enables the tabs, while buy runs the stored callback.
        UIButton btnclose= transform.Find("UnLockFrame/Btn_Quxiao").GetComponent<UIButton>();
        UIEventListener.Get(btnclose.gameObject).onClick = closeLock_Btn;
        UIButton btnconfirm = transform.Find("UnLockFrame/Btn_Goumai").GetComponent<UIButton>();
        UIEventListener.Get(btnconfirm.gameObject).onClick = confirm_Btn;



        // Every panel starts hidden, then only Carport is shown and slides up to Y 0 with an
        // elastic ease.
        for (int i = 0; i < PortList.Count; i++)
        {
            PortList[i].SetActive(false);
        }
        carportFrame.SetActive(true);
        carportFrame.transform.DOLocalMoveY(0, moveTime).SetEase(Ease.InOutElastic);
    }

    /// <summary>
    /// Signature fits UIEventListener's onClick delegate; the clicked object is ignored.
    /// </summary>
    void CloseUI( GameObject go )
    {
        Close();
    }




    /// <summary>
    /// 设置菜单按钮能否点击
    /// </summary>
    /// <param name="enable"></param>
    public void SetEnable( bool enable )
    {
        // Turning off the UIToggle components stops the tabs reacting while the unlock dialog is
        // open; CarPortBotton turns them off, and closeLock_Btn or a finished purchase turns them
        // back on.
        if (!enable)
        {
            Btn_Weapon.enabled = false;
            Btn_Refit.enabled = false;
            Btn_Scrawl.enabled = false;
            Btn_Port.enabled = false;
        }
        else
        {
            Btn_Weapon.enabled = true;
            Btn_Refit.enabled = true;
            Btn_Scrawl.enabled = true;
            Btn_Port.enabled = true;
        }
    }

    /// <summary>
    /// Besides the base handling, a button named Btn_Exit closes the screen; the exit buttons also
    /// get direct listeners in Start.
    /// </summary>
    public override void ButtonClick(GameObject go)
    {
        base.ButtonClick(go);
        switch (go.name)
        {
            case "Btn_Exit":
                Close();
                break;
        }
    }

    public void CloseUI()
    {
        Close();
    }

    /// <summary>
    /// Cancel in the unlock dialog, which also gives the tabs back.
    /// </summary>
    private void closeLock_Btn(GameObject go )
    {
        transform.Find("UnLockFrame").gameObject.SetActive(false);
        SetEnable(true);
    }
    private void confirm_Btn(GameObject go )
    {
        // CarPortBotton passes callBackComplete here, which ignores the 0.
        action(0);
    }

    /// <summary>
    /// 更改画面锁定提示
    /// </summary>
    public void UnLockFrame(int type,Action<int> func,string config )
    {
        // Type 1 returns before anything is shown, so the frame and the stored callback stay as
        // they were.
        if (type == 1)
            return;
        GameObject Frame = transform.Find("UnLockFrame").gameObject;
        Frame.SetActive(true);
        // Stored before the switch, so every type other than 1 replaces the callback, even types
        // that hide the buy button.
        action = func;
        UISprite Pic = Frame.transform.Find("Lab_UnLock/Pic_UnLockNeed").GetComponent<UISprite>();
        UILabel UnLockNeed = Frame.transform.Find("Lab_UnLock/Lab_UnLockNeed").GetComponent<UILabel>();
        UILabel UnLockDec = Frame.transform.Find("Lab_UnLock/Lab_UnLockNeedText").GetComponent<UILabel>();
        // Types 2 and 3 show a currency icon, the cost text from config and the buy button; type 5
        // and the two BUYTYPE cases show config as a description with no buy button, leaving only
        // cancel. Any other type shows the frame with the labels as the last call left them.
        switch (type)
        {
            case 1://当前车辆状态
                break;
            case 2://解锁对方车辆花费
                Pic.spriteName = "MainUI_Dollar";
                UnLockDec.gameObject.SetActive(false);
                UnLockNeed.gameObject.SetActive(true);
                Pic.gameObject.SetActive(true);
                UnLockNeed.text = config;
                Frame.transform.Find("Btn_Goumai").gameObject.SetActive(true);
                break;
            case 3:
                Pic.spriteName = "MainUI_GoldBar";
                UnLockDec.gameObject.SetActive(false);
                UnLockNeed.gameObject.SetActive(true);
                Pic.gameObject.SetActive(true);
                UnLockNeed.text = config;
                Frame.transform.Find("Btn_Goumai").gameObject.SetActive(true);
                break;
            case 5:
                Pic.gameObject.SetActive(false);
                UnLockNeed.gameObject.SetActive(false);
                UnLockDec.gameObject.SetActive(true);
                UnLockDec.text = config;
                Frame.transform.Find("Btn_Goumai").gameObject.SetActive(false);
                break;
            case (int)BUYTYPE.ZUIGAODEFEN:
                Pic.gameObject.SetActive(false);
                UnLockNeed.gameObject.SetActive(false);
                UnLockDec.gameObject.SetActive(true);
                UnLockDec.text = config;
                Frame.transform.Find("Btn_Goumai").gameObject.SetActive(false);
                break;
            case (int)BUYTYPE.ZHANYIYEMIAN:
                Pic.gameObject.SetActive(false);
                UnLockNeed.gameObject.SetActive(false);
                UnLockDec.gameObject.SetActive(true);
                UnLockDec.text = config;
                Frame.transform.Find("Btn_Goumai").gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// UIPanel控制
    /// </summary>
    public void OnToggleChange()
    {
        // onChange fires for the toggle turning off as well as the one turning on; only the one
        // whose value is now true is handled, so changeState runs once per switch.
        UIToggle tog = UIToggle.current;
        if (tog.value)
        {
            changeState(tog);
        }
    }




    public void changeState(UIToggle tog)
    {
        // While guidance is from 8 to 11 inclusive, panels are only shown and hidden, with no
        // slide tweens.
        if (CInstance<DataManager>.GetInstance().playerData.guidance >= 8 && CInstance<DataManager>.GetInstance().playerData.guidance <= 11)
        {
            for (int i = 0; i < PortList.Count; i++)
            {
                // Matching is by object name, so a toggle whose name matches no panel hides all
                // four.
                if (PortList[i].transform.name == tog.name)
                {
                    PortList[i].SetActive(true);
                }
                else
                {
                    PortList[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < PortList.Count; i++)
            {
                if (PortList[i].transform.name == tog.name)
                {
                    PortList[i].SetActive(true);
                    PortList[i].transform.DOLocalMoveY(0, moveTime).SetEase(Ease.InOutElastic);
                }
                else
                {
                    // Hidden panels are sent back to MinBottomY, so the next time one is chosen
                    // its tween to 0 rises from below.
                    PortList[i].transform.DOLocalMoveY(MinBottomY, moveTime);
                    PortList[i].SetActive(false);
                }
            }
        }


        // Choosing CarRefit clears its toggles and reloads its refit settings, and CarWeapon only
        // clears its toggles.
        portFrameName = tog.name;
        if (portFrameName == "CarRefit")
        {
            transform.Find("CarRefit").GetComponent<CarRefit>().AllUItoggleSetFalse();
            transform.Find("CarRefit").GetComponent<CarRefit>().SetRefitConfig();
        }
        else if (portFrameName == "CarWeapon")
        {
            transform.Find("CarWeapon").GetComponent<CarWeapon>().AllUItoggleSetFalse();
        }
        InfoFrame.SetActive(false);
    }
}
