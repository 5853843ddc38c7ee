using UnityEngine;

/// <summary>
/// Battle camera: follows the player car at an offset, leans ahead or behind on request, shakes,
/// and stops following at the end of a run or while another script moves it. Stopped at the finish
/// (LevelEnd), it takes the controls from the player, lets the car drive out of view and ends the
/// run as finished FinishDelay seconds later.
/// </summary>
public class MainCameraControl : MonoBehaviour
{
    public Camera SelfCamera;
    [HideInInspector]
    public GameObject PlayerCarObj;
    public Vector3 FollowOffset = new Vector3(6, 3, -20);
    /// <summary>
    /// Lean distance of ToOffsetX, reached at LeanSpeed units per second.
    /// </summary>
    public float LeanDistance = 4f;
    public float LeanSpeed = 8f;
    public float FinishDelay = 2f;

    bool IsUpdateField = true;
    bool IsStopOfEnd;
    float LeanCurrent;
    float LeanTarget;
    float ShakeTime;
    float ShakeStrength;
    Vector3 BasePosition;

    /// <summary>
    /// Registers itself with the battle as soon as the scene creates it.
    /// </summary>
    void Awake()
    {
        if (SelfCamera == null)
        {
            SelfCamera = GetComponent<Camera>();
        }
        CInstance<BattleFieldManager>.GetInstance().MainCamera = this;
        BasePosition = transform.position;
    }

    void LateUpdate()
    {
        if (!IsUpdateField)
        {
            return;
        }
        if (!IsStopOfEnd && PlayerCarObj != null)
        {
            LeanCurrent = Vector3.MoveTowards(new Vector3(LeanCurrent, 0, 0), new Vector3(LeanTarget, 0, 0), LeanSpeed * Time.deltaTime).x;
            BasePosition = PlayerCarObj.transform.position + FollowOffset + new Vector3(LeanCurrent, 0, 0);
        }
        Vector3 shake = Vector3.zero;
        if (ShakeTime > 0)
        {
            ShakeTime -= Time.deltaTime;
            shake = new Vector3(Random.Range(-ShakeStrength, ShakeStrength), Random.Range(-ShakeStrength, ShakeStrength), 0);
        }
        transform.position = BasePosition + shake;
        // The scene's CameraFollowLayer goes along, so what sits in it (the boss, the planes) keeps its place in view.
        Transform followLayer = CInstance<BattleFieldManager>.GetInstance().GetFollowCameraLayer();
        if (followLayer != null)
        {
            followLayer.position = new Vector3(BasePosition.x, BasePosition.y, followLayer.position.z);
        }
    }

    public Camera GetCamera()
    {
        return SelfCamera;
    }

    /// <summary>
    /// The camera stays where it is from now on (shakes still play); at the finish the run ends.
    /// </summary>
    public void SetStopOfEnd()
    {
        IsStopOfEnd = true;
        BattleFieldManager battle = CInstance<BattleFieldManager>.GetInstance();
        if (battle.LevelEnd)
        {
            battle.MainUI.CloseOperation();
            battle.GameOver(DeathReason.WIN, FinishDelay, true);
        }
    }

    /// <summary>
    /// False hands the camera to another script (the death zoom); true resumes following.
    /// </summary>
    public void SetUpdateField(bool enable)
    {
        IsUpdateField = enable;
        BasePosition = transform.position;
    }

    public void Shake(float duration = 0.3f, float strength = 0.3f)
    {
        ShakeTime = duration;
        ShakeStrength = strength;
    }

    /// <summary>
    /// -1 leans the view behind the car, 1 ahead of it, 0 recentres.
    /// </summary>
    public void ToOffsetX(int direction)
    {
        LeanTarget = direction * LeanDistance;
    }
}
