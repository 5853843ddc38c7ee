/*
 * Plays a two-stage flip on this object's local rotation with DOTween. Play turns it to 180
 * degrees around X (FrontAndBack) or Z (LeftAndRight) over 0.25 seconds. Its completion callback
 * turns it on to 350 degrees over another 0.25 seconds, and that tween's completion calls Stop.
 * The isComplete flag makes Play ignore new requests until Stop has run, and _Current carries the
 * chosen axis from Play into the second stage.
 */
using DefineEnum;
using DG.Tweening;
using UnityEngine;

public class AutoRoation : MonoBehaviour
{
    private AutoRotaionState _Current;
    private bool isComplete;
    public Tweener SelfTweener;
    private void Awake()
    {
        isComplete = true;
    }

    public void Play(AutoRotaionState state)
    {
        // While a flip is running, Play returns at once; only Stop sets the flag back to true.
        if (!isComplete)
        {
            return;
        }
        isComplete = false;

        // Saved so _FirstCallBack picks the same axis for the second stage.
        _Current = state;

        switch (state)
        {
            case AutoRotaionState.FrontAndBack:
                {
                    SelfTweener = transform.DOLocalRotate(new Vector3(180, 0, 0), 0.25f, RotateMode.Fast);

                    break;
                }
            case AutoRotaionState.LeftAndRight:
                {
                    SelfTweener = transform.DOLocalRotate(new Vector3(0, 0, 180), 0.25f, RotateMode.Fast);
                    break;
                }
        }

        if (SelfTweener != null)
        {
            transform.localRotation = Quaternion.Euler(Vector3.zero);
            SelfTweener.SetEase(Ease.Linear);
            SelfTweener.OnComplete(_FirstCallBack);
        }
    }

    /// <summary>
    /// Second stage, started from the first tween's OnComplete, so both stages always run in
    /// sequence.
    /// </summary>
    private void _FirstCallBack()
    {
        switch (_Current)
        {
            case AutoRotaionState.FrontAndBack:
                {
                    SelfTweener = transform.DOLocalRotate(new Vector3(350, 0, 0), 0.25f, RotateMode.Fast);
                    break;
                }
            case AutoRotaionState.LeftAndRight:
                {
                    SelfTweener = transform.DOLocalRotate(new Vector3(0, 0, 350), 0.25f, RotateMode.Fast);
                    break;
                }
        }

        if (SelfTweener != null)
        {
            SelfTweener.SetEase(Ease.Linear);
            // Chaining into Stop resets the rotation and lets the next Play start.
            SelfTweener.OnComplete(Stop);
        }
    }

    /// <summary>
    /// Snaps rotation back to zero and marks the flip done; the running tween is killed without
    /// its callback.
    /// </summary>
    public void Stop()
    {
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        isComplete = true;

        if (SelfTweener != null)
        {
            SelfTweener.Kill();
        }
    }

    public bool IsComplete()
    {
        return isComplete;
    }
}
