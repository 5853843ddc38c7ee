/*
 * Animates a floating "+ N p" label through a chain of steps, each started by the completion of
 * the previous one. It pops from scale 0.1 to 5 and settles to 3, then holds for Duration03. It
 * then flies to (300, -50) while shrinking and fading out through TweenAlpha. Only after that
 * flight does it pass the amount to ScoreAddControl.RefreshScore and put itself back in the pool.
 * Init must run before ResetData because it caches the label, the alpha tween and the owner.
 */
using UnityEngine;
using DG.Tweening;

public class ScoreAddEffect : MonoBehaviour 
{
    public float Duration01 = 0.15f;
    public float Duration02 = 0.1f;
    public float Duration03 = 0.4f;
    public float Duration04 = 0.4f;
    private ScoreAddControl TargetScoreContrl;
    private UILabel SelfLabel;
    private int ScoreCache;
    private TweenAlpha AlphaTween;

    private Tweener SelfTweener;

    public void Init(ScoreAddControl ctr)
    {
        TargetScoreContrl = ctr;

        SelfLabel = GetComponent<UILabel>();
        AlphaTween = GetComponent<TweenAlpha>();
        // The fade is given the same length as the fly-out, so the label is fully faded as it
        // arrives.
        AlphaTween.duration = Duration04;
    }

    public void ResetData(int addScore)
    {
        ScoreCache = addScore;
        SelfLabel.text = "+ " + ScoreCache + " p";

        // Every reuse starts from the same local position and a tiny scale, whatever state the
        // pooled object was left in.
        this.transform.localPosition = new Vector3(468, -174, 0);
        this.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        SelfTweener = transform.DOScale(new Vector3(5f, 5f, 5f), Duration01);
        SelfTweener.OnComplete(_CallBack01);
    }

    void _CallBack01()
    {
        SelfTweener = transform.DOScale(new Vector3(3f, 3f, 3f), Duration02);
        SelfTweener.OnComplete(_CallBack02);
    }

    void _CallBack02()
    {
        // Keeps the label still at scale 3 for Duration03 seconds before it flies away.
        Invoke("_CallBack03", Duration03);
    }

    void _CallBack03()
    {
        SelfTweener = transform.DOLocalMove(new Vector3(300, -50, 0), Duration04);
        // This scale tween is not kept; only the move tween's completion moves the chain on to
        // _CallBack04.
        transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), Duration04);

        SelfTweener.OnComplete(_CallBack04);
        AlphaTween.ResetToBeginning();
        AlphaTween.PlayForward();
    }

    void _CallBack04()
    {
        TargetScoreContrl.RefreshScore(ScoreCache);
        // The score is credited before the object goes back to the pool, so the total updates as
        // the label arrives.
        CInstance<PrefabRetrieveManager>.GetInstance().AddGameObject(this.gameObject);
    }
}
