/*
 * Base class for the game's NGUI screens. Once BeforAwake has subscribed ButtonClick to every
 * UIButton under the object, each click is forwarded through ButtonEvent as the button's
 * GameObject name, unless btnEventEable is false. OnClose raises CloseEvent with this object's
 * name. The class also offers atlas loaders, child helpers built on LsTools and NGUITools, and
 * Close, which asks GameManager to close whichever UI slot holds this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class UIBase : MonoBehaviour
{
    public delegate void MyVoidDelegate();

    /// <summary>
    /// Each read calls Resources.Load again; the as cast gives null when the asset is missing or is
    /// not a UIAtlas.
    /// </summary>
    public UIAtlas CarViewAtlas
    {
        get
        {
            return Resources.Load("Atlases/CarView/CarView", typeof(UIAtlas)) as UIAtlas;
        }
    }


    public UIAtlas itemAtlas
    {
        get
        {
            return Resources.Load("Atlases/shopUI/shopUI", typeof(UIAtlas)) as UIAtlas;
        }
    }

    public UIAtlas weaponAtlas
    {
        get
        {
            return Resources.Load("Atlases/WeaponUI/WeaponUI", typeof(UIAtlas)) as UIAtlas;
        }
    }

    /// <summary>
    /// NonSerialized keeps these runtime values out of Unity's serialization, so they are not saved
    /// with the scene or prefab.
    /// </summary>
    [NonSerialized]
    public JsonData _data;

    [NonSerialized]
    public UnityEngine.Object _userObject;

    /// <summary>
    /// 按鈕點擊事件
    /// </summary>
    public event System.Action<string> ButtonEvent;

    /// <summary>
    /// 界面關閉事件
    /// </summary>
    public event System.Action<string> CloseEvent;

	public bool btnEventEable = true;//判斷按鈕是否可點擊

    /// <summary>
    /// Must run for button clicks to reach ButtonEvent. Calling it twice subscribes ButtonClick
    /// twice, so each click would then be forwarded twice.
    /// </summary>
    public void BeforAwake()
    {
        InitBg();
        InitButtonEvent();
        if(_data != null){
            Debug.Log("data: "+ _data.ToJson());
        }
    }

    #region 初始化

    private void InitBg()
    {
    }

    protected virtual void InitButtonEvent()
    {
        // true includes inactive children, so buttons hidden at setup time are wired as well.
        UIButton[] buttons = gameObject.GetComponentsInChildren<UIButton>(true);
        if (buttons.Length <= 0)
        {
            return;
        }
        foreach (UIButton button in buttons)
        {
            UIEventListener listener = UIEventListener.Get(button.gameObject);
            listener.onClick += ButtonClick;
        }

        Debug.Log("InitButtonEvent:" + this.gameObject.name);
    }

    #endregion

    #region 事件

    /// <summary>
    /// Subscribers receive only the button name, so buttons need distinct names to be told apart.
    /// </summary>
    public virtual void ButtonClick(GameObject go)
    {
        if (!btnEventEable)
        {
            return;
        }
        Debug.Log("click name:" + go.name);
        if (ButtonEvent != null)
        {
            ButtonEvent(go.name);
        }
    }

    public virtual void OnClose()
    {
        Debug.Log("close name:" + this.gameObject.name);
        if (CloseEvent != null)
        {
            CloseEvent(this.gameObject.name);
        }
    }

    #endregion

    #region UI控制接口

    public GameObject AddChild(string path)
    {
        return AddChild(LsTools.LoadPrefab(path));
    }
    public GameObject AddChild(GameObject go)
    {
        GameObject temp = null;
        // Returns null and logs an error when go is null.
        if (this.gameObject != null && go != null)
        {
            temp = LsTools.AddChild(this.gameObject, go);
        }
        else
        {
            Debug.LogError("Error In addChild: go:"+go+" parent:" + this.gameObject);
        }
        return temp;
    }

    /// <summary>
    /// 获取所有子对象
    /// </summary>
    /// <returns></returns>
    public List<Transform> GetChildren()
    {
        // Only direct children, in hierarchy order; the list is a fresh copy, so changing it does
        // not change the hierarchy.
        List<Transform> childrenView = new List<Transform>();
        childrenView.Clear();
        foreach (Transform child in this.gameObject.transform)
        {
            childrenView.Add(child);
        }
        return childrenView;
    }

    /// <summary>
    /// 移除所有子对象
    /// </summary>
    public void RemoveAllChildren()
    {
        LsTools.DestroyAllChildren(this.gameObject);
    }

    /// <summary>
    /// 移除一个子对象
    /// </summary>
    /// <param name="go"></param>
    public void RemoveChild(GameObject go)
    {
        LsTools.SafeDestroy(go);
    }

    public void RemoveChildByName(string name) 
    {
        RemoveChild(LsTools.GetGameObjectInChild(this.gameObject, name));
    }

    #endregion
    #region UIBase控制接口

    public void SetActive(bool state)
    {
        NGUITools.SetActive(this.gameObject,state);
    }

    public bool GetActive() {
        return NGUITools.GetActive(this.gameObject);
    }
    #endregion
    #region 关闭掉这个界面
    //CLOSE
    public void Close() {
        // Checks the GameManager slots in this order and closes the first that holds this object;
        // an object in none of them is left open.
        if(this.gameObject == CInstance<GameManager>.GetInstance().uiMain)
        {
            CInstance<GameManager>.GetInstance().CloseMainUI();
        }
        else if(this.gameObject == CInstance<GameManager>.GetInstance().uiSecond)
        {
            CInstance<GameManager>.GetInstance().CloseSecondUI();
        }
        else if (this.gameObject == CInstance<GameManager>.GetInstance().uiThird)
        {
            CInstance<GameManager>.GetInstance().CloseThirdUI();
        }
        else if (this.gameObject == CInstance<GameManager>.GetInstance().uiGuidance)
        {
            CInstance<GameManager>.GetInstance().CloseGuidance();
        }
        else if (this.gameObject == CInstance<GameManager>.GetInstance().uiDialog)
        {
            CInstance<GameManager>.GetInstance().CloseDialogUI();
        }
        else if (this.gameObject == CInstance<GameManager>.GetInstance().uiLoading)
        {
            CInstance<GameManager>.GetInstance().CloseLoadingUI();
        }
    }
    #endregion
}
