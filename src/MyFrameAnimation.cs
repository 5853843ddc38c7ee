/*
 * Plays a frame-by-frame sprite animation from an NGUI atlas. On the first Play, _Init builds an
 * ordered list of sprite names. Each name is FirstName followed by a frame number formatted with
 * LastName as a numeric format string, counting across StartAndEndFrame in either direction.
 * _ResetFrame then shows one name, advances CurrentFrame and reschedules itself through Invoke
 * every AFrameDuration seconds. Meanwhile DOTween fades CurrentColor.a or grows CurrentScale, and
 * Update copies those values onto the sprite. When the list is used up, Stop hides the object and
 * calls the delegate given to Play.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;

public class MyFrameAnimation : MonoBehaviour 
{
    public AudioClip Sound;
    public UISprite _Sprite;
    public UIAtlas CountTimeAtlas;
    public string FirstName;
    public string LastName;
    public Vector2 StartAndEndFrame;
    public float Duration;
    public bool ChangeAlpha;
    public bool ChangeScale;
    public bool LastToFirst;
    
    private List<string> NameList;
    private bool isPlaying;
    /// <summary>
    /// Seconds each frame stays on screen. It is computed once in _Init and reused by the Invoke
    /// delay and by both tweens.
    /// </summary>
    private float AFrameDuration;
    
    private int CurrentFrame;
    private Color CurrentColor;
    private float CurrentScale;

    private MyVoidDelegate OnCompleteFunc;

    /// <summary>
    /// The tweens only write CurrentColor and CurrentScale, so this per-frame copy is what makes
    /// fade and scale visible on the sprite.
    /// </summary>
    private void Update()
    {
        if (ChangeAlpha)
        {
            _Sprite.color = CurrentColor;
        }
        if (ChangeScale)
        {
            _Sprite.transform.localScale = new Vector3(CurrentScale, CurrentScale, CurrentScale);
        }
    }

    public void Play(MyVoidDelegate onComplete)
    {
        // Initialisation is lazy and happens once, so inspector changes to the frame range, names
        // or Duration after the first Play are not picked up.
        if (NameList == null)
        {
            this._Init();
        }
        // A Play call during playback is ignored, and its onComplete is dropped rather than
        // replacing the current one.
        if (isPlaying == true || NameList.Count == 0)
        {
            return;
        }
        OnCompleteFunc = onComplete;
        this.isPlaying = true;

        this.gameObject.SetActive(true);
        this.CurrentFrame = 0;
        // Shows the first frame at once; each later frame comes from the Invoke chain that this
        // call starts.
        _ResetFrame();

        if (Sound)
        {
            CInstance<BattleFieldManager>.GetInstance().PlaySound(Sound, false);
        }
    }

    private void _ResetFrame()
    {
        // The call after the last frame fires only after that frame has had its full
        // AFrameDuration, so the last frame is not cut short.
        if (CurrentFrame >= NameList.Count)
        {
            Stop();
            return;
        }
        _Sprite.spriteName = NameList[CurrentFrame];
        _Sprite.MakePixelPerfect();
        CurrentFrame++;

        Invoke("_ResetFrame", AFrameDuration);
        if (ChangeAlpha)
        {
            CurrentColor = Color.white;
            CurrentColor.a = 1;

            // Ending the fade 0.05 s early lets alpha reach 0 before the next frame resets it to
            // 1. For example, a 0.5 s frame fades over 0.45 s.
            DOTween.To(() => CurrentColor.a, x => CurrentColor.a = x, 0, AFrameDuration - 0.05f);
        }
        if (ChangeScale)
        {
            CurrentScale = 1;

            // Each frame restarts at scale 1 and grows towards 1.8 over the same shortened span as
            // the fade.
            DOTween.To(() => CurrentScale, x => CurrentScale = x, 1.8f, AFrameDuration - 0.05f);
        }
    }

    public void Stop()
    {
        this.isPlaying = false;
        this.gameObject.SetActive(false);

        if (OnCompleteFunc != null)
        {
            OnCompleteFunc();
        }
    }

    private void _Init()
    {
        this.isPlaying = false;
        // The divisor is the span, not the frame count: frames 1 to 5 give 5 frames but a divisor
        // of 4, so 2 s over 1..5 sets each frame to 0.5 s. A single frame takes the whole Duration.
        this.AFrameDuration = Duration / Mathf.Max(1, Mathf.Abs(StartAndEndFrame.y - StartAndEndFrame.x));
        this.CurrentFrame = 0;

        // Without an assigned sprite, a child object with a UISprite on CountTimeAtlas is created
        // to draw the frames.
        if (_Sprite == null)
        {
            GameObject nGameObject = new GameObject();
            nGameObject.transform.parent = this.transform;
            this._Sprite = nGameObject.AddComponent<UISprite>();
            this._Sprite.atlas = this.CountTimeAtlas;
        }

        this.NameList = new List<string>();

        if (LastToFirst == false)
        {
            // Both ends are inclusive, and x is truncated to int. For example, FirstName "n",
            // LastName "00" and range 1..3 look up n01, n02 and n03 in that order.
            for (int i = (int)StartAndEndFrame.x; i <= StartAndEndFrame.y; i++)
            {
                UISpriteData mSpriteData = this.CountTimeAtlas.GetSprite(FirstName + i.ToString(LastName));
                this.NameList.Add(mSpriteData.name);
            }
        }
        else
        {
            // Same lookup in reverse, from y down to x, so the sequence plays backwards.
            for (int i = (int)StartAndEndFrame.y; i >= StartAndEndFrame.x; i--)
            {
                UISpriteData mSpriteData = this.CountTimeAtlas.GetSprite(FirstName + i.ToString(LastName));
                this.NameList.Add(mSpriteData.name);
            }
        }
    }

    public delegate void MyVoidDelegate();
}
