/*
 * Loading screen that runs queued work while animating a percentage. Actions queued with AddAction
 * before Start are run one per frame by coDoLoad, which raises _percent, while Update moves the
 * displayed value toward it by one each frame. When the display reaches 100, coFinish plays the
 * finish tweens, hides the effect, runs OnFinishCallBack and asks GameManager to close the loading
 * UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UILoading : UIBase {


    public enum PerType
    { 
        NOON,
        AUTO,
        MANUAL
    }
    public delegate void TestCB();

	public MyVoidDelegate OnStartFunc = null;
	public MyVoidDelegate OnUpdateFunc = null;
    public MyVoidDelegate OnFinishCallBack = null;  //load完成后执行的回调

    public int _percent = 0;
    private int tempPercent = 0;
    public PerType _loadType = PerType.AUTO;
    public UILabel _xtsLabel;
    public UILabel _percentLabel;
    public UISprite _aureoleLight;
    public List<UITweener> finishTweener;

    private bool updateEnable = true;
    private int eventCount;
    private System.Collections.Generic.Queue<MyVoidDelegate> _eventQueue = new System.Collections.Generic.Queue<MyVoidDelegate>();
    public GameObject  effect;

    float WaitToLoad = 1.0f;

	// Use this for initialization
	void Start () {

        GameManager.GetInstance().CloseAllUIExceptLoading();
        Resources.UnloadUnusedAssets();

		_percent = 0;
        tempPercent = 0;

        // eventCount is fixed here as the total used for the AUTO percentage, so actions must be
        // queued before Start runs.
        eventCount = _eventQueue.Count;
        Debug.Log("event count: " + eventCount);

        //start.
		if(OnStartFunc != null)
			OnStartFunc();
        // Range over ints excludes the upper bound, so the bar starts at a random value from 0 to
        // 9.
        _percent = UnityEngine.Random.Range(0, 10);
        StartCoroutine(coDoLoad());


	}

    public void AddAction(MyVoidDelegate action)
    { 
        _eventQueue.Enqueue(action);
    }

	// Update is called once per frame
	void Update () {
        if (!updateEnable)
            return;

        {
            if (tempPercent <= _percent)
            {
                tempPercent++;
                if (tempPercent >= 100)
                {
                    tempPercent = 100;
                    updateEnable = false;
                    CancelInvoke();
                    StopAllCoroutines();
                    StartCoroutine(coFinish());
                }
                _percentLabel.text = tempPercent.ToString() + "%";
                _aureoleLight.alpha = (float)tempPercent / 100;
            }
        }
        if (OnUpdateFunc != null)
            OnUpdateFunc();
	}

    protected IEnumerator coFinish()
    {
        foreach(UITweener tweener in finishTweener)
        {
            tweener.enabled = true;
        }
        // Realtime waits keep the finish sequence going even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1.0f);
        effect.SetActive(false);
        if(OnFinishCallBack != null)
            OnFinishCallBack();
        yield return new WaitForSecondsRealtime(1.0f);
        GameManager.GetInstance().CloseLoadingUI();
    }

    protected IEnumerator coDoLoad()
    {
        
        yield return new WaitForSeconds(WaitToLoad);
        while (_eventQueue.Count > 0)
        {
            if (_loadType == PerType.AUTO)
            {
                // Progress is measured before each dequeue: with four actions the steps are 0, 25,
                // 50 and 75, then 100 after the loop. An empty queue skips the loop, so no
                // division by zero occurs.
                float per = (float)(eventCount - _eventQueue.Count) / eventCount;
                _percent = (int)(per * 100);
            }
            MyVoidDelegate action = _eventQueue.Dequeue();
            action();
            print("----");
            yield return 0;
        }
        _percent = 100;
    }

}
