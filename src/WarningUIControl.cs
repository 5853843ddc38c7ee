/*
 * Drives two battle warnings, and Init must run before either one. Init finds the boss warning
 * icon and the frame around the vehicle, hides both, and caches two bar transforms.
 * StartBossWarning shows the icon for Duration seconds using an Invoke timer, while Update scrolls
 * the two bars to the right in an endless loop. The vehicle warning switches the frame's
 * visibility every AroundBlinkFrequency seconds. It runs either for a fixed time or, through
 * RepeatWarning, until StopRepeatWarning. Each warning has a running flag, so start calls during a
 * run do nothing.
 */
using UnityEngine;

public class WarningUIControl : MonoBehaviour
{
    public float MoveBarSpeed = 200;
    /// <summary>
    /// This is the interval between visibility switches, not a rate; 0.2 means the frame appears or
    /// disappears every 0.2 s.
    /// </summary>
    public float AroundBlinkFrequency = 0.2f;

    private GameObject BossWarningUI;
    private bool BossWarningRuning;
    public AudioClip BossWaringSound;
    private GameObject AroundWarningUI;
    private bool AroundWarningRuning;
    private Transform[] MoveBarArray;
    private float AroundBlinkCount;
    private bool isRepeatWaring;

    void Update()
    {
        _RollBgBar();
        _AroundWarningBlink();
    }

    public void Init()
    {
        BossWarningUI = transform.FindChild("WarningIcon").gameObject;
        BossWarningUI.SetActive(false);
        BossWarningRuning = false;

        AroundWarningUI = transform.FindChild("Pic_WarningAround").gameObject;
        AroundWarningUI.SetActive(false);
        AroundWarningRuning = false;

        MoveBarArray = new Transform[2];
        MoveBarArray[0] = BossWarningUI.transform.FindChild("Panel_Warning/Pic_Di_01");
        MoveBarArray[1] = BossWarningUI.transform.FindChild("Panel_Warning/Pic_Di_02");
    }

    #region 红色警示
    public void StartBossWarning(float Duration = 3)
    {
        // A second call during a boss warning neither restarts nor extends its timer.
        if (BossWarningRuning)
        {
            return;
        }
        BossWarningUI.SetActive(true);
        BossWarningRuning = true;
        Invoke("_StopBossWarning", Duration);

        if (BossWaringSound != null)
        {
            CInstance<BattleFieldManager>.GetInstance().PlaySound(BossWaringSound, false);
        }
    }

    void _StopBossWarning()
    {
        BossWarningUI.SetActive(false);
        BossWarningRuning = false;
    }

    void _RollBgBar()
    {
        if (BossWarningRuning == false)
        {
            return;
        }

        for (int Tempi = 0; Tempi < MoveBarArray.Length; Tempi++)
        {
            // Moves each bar by speed times frame time. At 200 and 60 fps that is about 3.3 units
            // per frame, independent of frame rate.
            MoveBarArray[Tempi].localPosition = new Vector3(MoveBarArray[Tempi].localPosition.x + MoveBarSpeed * Time.deltaTime, MoveBarArray[Tempi].localPosition.y, MoveBarArray[Tempi].localPosition.z);

            // Once a bar reaches x 510, it jumps to 600 left of the other bar, so the pair forms a
            // continuous strip. For example, if bar 1 is at -88, bar 0 moves to -688. The last bar
            // wraps onto the first.
            if (MoveBarArray[Tempi].transform.localPosition.x >= 510)
            {
                int NextIndex = Tempi + 1;
                if (Tempi == MoveBarArray.Length - 1)
                {
                    NextIndex = 0;
                }
                MoveBarArray[Tempi].transform.localPosition = MoveBarArray[NextIndex].transform.localPosition + new Vector3(-600, 0, 0);
            }
        }
    }
    #endregion

    #region 车辆周边警示
    public void StartAroundWarning(float Duration = 3)
    {
        // The timed warning is also refused while the repeat warning runs, so it cannot end the
        // repeat warning early.
        if(AroundWarningRuning || isRepeatWaring)
        {
            return;
        }
        // Clears any pending stop left from an earlier timed warning, so that stop cannot end this
        // one early.
        CancelInvoke("_StopAroundWarning");

        AroundWarningRuning = true;

        // The first switch comes one interval after the start. The frame begins hidden after Init
        // or a stop, so that first switch shows it.
        this.AroundBlinkCount = AroundBlinkFrequency;

        Invoke("_StopAroundWarning", Duration);
    }

    void _StopAroundWarning()
    {
        AroundWarningRuning = false;
        AroundWarningUI.SetActive(false);
    }

    void _AroundWarningBlink()
    {
        if(AroundWarningRuning == false)
        {
            return;
        }

        AroundBlinkCount -= Time.deltaTime;
        if (AroundBlinkCount <= 0)
        {
            AroundWarningUI.SetActive(!AroundWarningUI.activeSelf);
            // Resetting to the full interval, rather than adding it, drops any time the countdown
            // overshot in this frame.
            AroundBlinkCount = AroundBlinkFrequency;
        }
    }

    /// <summary>
    /// Same as the timed warning, but with no stop timer; it blinks until StopRepeatWarning is
    /// called.
    /// </summary>
    public void RepeatWarning()
    {
        if (isRepeatWaring)
        {
            return;
        }
        isRepeatWaring = true;
        // Cancels a pending timed stop so it cannot end the repeat warning.
        CancelInvoke("_StopAroundWarning");

        AroundWarningRuning = true;

        this.AroundBlinkCount = AroundBlinkFrequency;
    }

    public void StopRepeatWarning()
    {
        if (!isRepeatWaring)
        {
            return;
        }
        isRepeatWaring = false;
        // Stopping hides the frame whatever its blink phase was.
        _StopAroundWarning();
    }
    #endregion
}
