/*
 * Shows a score on the UILabel of the same object and animates each increase. AddScore either
 * takes a ScoreAddEffect from the PrefabRetrieveManager pool or creates one; that effect calls
 * RefreshScore when its flight ends. Without a prefab, AddScore calls RefreshScore directly.
 * RefreshScore adds to FinalScore at once and tweens the displayed CurrentScore towards it over
 * 0.2 s, and Update writes the label while that tween runs.
 */
using UnityEngine;
using DG.Tweening;

public class ScoreAddControl : MonoBehaviour
{
    public GameObject AdditionPrefab;
    public AudioClip AdditionAudio;
    
    private UILabel SelfLabel;
    private int CurrentScore;
    private bool IsRuning;
    private Tweener SelfTweener;

    /// <summary>
    /// The real total, returned by GetScore. CurrentScore is only the value shown on the label
    /// partway through a tween.
    /// </summary>
    private int FinalScore;
	
    void Awake()
    {
        SelfLabel = GetComponent<UILabel>();
        CurrentScore = 0;
        FinalScore = 0;
        this._RefreshScore();
    }

    void Update()
    {
        if (IsRuning == true)
        {
            this._RefreshScore();
        }
    }

    public void AddScore(int addNum)
    {
        if (AdditionPrefab)
        {
            GameObject nGameObject = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(AdditionPrefab.name);
            if (nGameObject == null)
            {
                // Only a newly created effect gets Init, so pooled effects keep the controller
                // they were given when first made.
                nGameObject = NGUITools.AddChild(this.transform.parent.gameObject, AdditionPrefab);
                nGameObject.GetComponent<ScoreAddEffect>().Init(this);
            }
            nGameObject.GetComponent<ScoreAddEffect>().ResetData(addNum);
        }
        else
        {
            RefreshScore(addNum);
        }
    }

    public void RefreshScore(int addNum)
    {
        if (IsRuning)
        {
            // A new addition restarts the count from wherever the display reached. For example, if
            // 0→100 is at 40 and 50 more is added, the new tween runs 40→150.
            SelfTweener.Kill();
        }
        if (AdditionAudio)
        {
            CInstance<BattleFieldManager>.GetInstance().PlaySound(AdditionAudio, false);
        }
        this.FinalScore += addNum;
        SelfTweener = DOTween.To(() => CurrentScore, x => CurrentScore = x, this.FinalScore, 0.2f);
        SelfTweener.OnComplete(_AddCallBack);
        IsRuning = true;
        // The label is enlarged while counting, and _AddCallBack puts it back to normal size.
        this.SelfLabel.transform.localScale = new Vector3(1.2f,1.2f,1);
    }

    void _AddCallBack()
    {
        IsRuning = false;
        this.SelfLabel.transform.localScale = new Vector3(1, 1, 1);
        // Snaps the display to the exact total once the tween ends.
        this.CurrentScore = this.FinalScore;
        this._RefreshScore();
    }

    void _RefreshScore()
    {
        SelfLabel.text = CurrentScore.ToString();
    }

    public int GetScore()
    {
        return this.FinalScore;
    }
}
