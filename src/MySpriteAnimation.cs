/*
 * Plays a list of sprites on this object's SpriteRenderer, one per frame, by having _ResetFrame
 * reschedule itself with Invoke. Awake caches the renderer and frame time, and Start plays once. A
 * non-looping run ends in Stop, which hides the object and calls the callback given to Play.
 */
using UnityEngine;
using System.Collections.Generic;

public class MySpriteAnimation : MonoBehaviour {
    
    //序列图片
    public List<Sprite> SpriteList;

    //持续时间
    public float Duration;

    public bool IsLoop = true;

    private bool isPlaying; 

    private float AFrameDuration;

    private int CurrentFrame;

    private SpriteRenderer SelfSprite;

    public delegate void MyVoidDelegate();

    private MyVoidDelegate OnCompleteFunc;

    void Awake()
    {
        _Init();
    }
    
	// Use this for initialization
	void Start () {

        Play();

	}


    //播放
    public void Play(MyVoidDelegate onComplete = null)
    {

        //播放列表为空，停止播放;正在播放中
        if ( isPlaying || SpriteList.Count == 0 )
        {
            return;
        }
       
        // Each Play replaces the callback, so calling it without one clears the previous callback.
        OnCompleteFunc = onComplete;
        isPlaying = true;

        gameObject.SetActive(true);

        CurrentFrame = 0;

        _ResetFrame();

    }
   

    //重置帧
    void _ResetFrame()
    {
 
        if ( CurrentFrame >= SpriteList.Count )
        {
            if (IsLoop)
            {
                //重置帧号
                CurrentFrame = 0;
            }
            else
            {
                Stop();
                return;
            }
           
        }

        SelfSprite.sprite = SpriteList[CurrentFrame];

        // Advanced after drawing, so the end-of-list check happens on the call after the last
        // sprite.
        CurrentFrame++;

        //递进播放
        Invoke("_ResetFrame",AFrameDuration);


    }

    //停止
    public void Stop()
    {
        isPlaying = false;

        gameObject.SetActive( false );

        if (OnCompleteFunc != null)
        {
            OnCompleteFunc();
        }

    }
    
    void _Init()
    {
        isPlaying = false;

        // Spreads Duration evenly: 1 second over 4 sprites gives 0.25 seconds per frame.
        AFrameDuration = Duration / SpriteList.Count;

        CurrentFrame = 0;

        SelfSprite = GetComponent<SpriteRenderer>();


    }

}
