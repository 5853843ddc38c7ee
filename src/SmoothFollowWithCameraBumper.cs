using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Death and revive zoom of the battle camera onto the player car; the times are in real seconds,
/// so it also runs while the game is paused.
/// </summary>
public class SmoothFollowWithCameraBumper : MonoBehaviour
{
    /// <summary>
    /// Camera position relative to the car when zoomed in.
    /// </summary>
    public Vector3 ZoomOffset = new Vector3(0, 1, -10);
    public float ZoomTime = 1f;
    Vector3 PositionBeforeZoom;

    /// <summary>
    /// The component on go, added when missing.
    /// </summary>
    public static SmoothFollowWithCameraBumper Get(GameObject go)
    {
        SmoothFollowWithCameraBumper follow = go.GetComponent<SmoothFollowWithCameraBumper>();
        if (follow == null)
        {
            follow = go.AddComponent<SmoothFollowWithCameraBumper>();
        }
        return follow;
    }

    public void ZoomIn(Action onComplete)
    {
        Transform cam = CInstance<BattleFieldManager>.GetInstance().MainCamera.transform;
        PositionBeforeZoom = cam.position;
        Vector3 target = CInstance<BattleFieldManager>.GetInstance().PlayerCar.transform.position + ZoomOffset;
        StopAllCoroutines();
        StartCoroutine(_MoveCamera(cam, target, onComplete));
    }

    /// <summary>
    /// Back to where the camera was before ZoomIn.
    /// </summary>
    public void ZoomOut(Action onComplete)
    {
        Transform cam = CInstance<BattleFieldManager>.GetInstance().MainCamera.transform;
        StopAllCoroutines();
        StartCoroutine(_MoveCamera(cam, PositionBeforeZoom, onComplete));
    }

    IEnumerator _MoveCamera(Transform cam, Vector3 target, Action onComplete)
    {
        float speed = Vector3.Distance(cam.position, target) / ZoomTime;
        float time = 0;
        while (time < ZoomTime)
        {
            time += Time.unscaledDeltaTime;
            cam.position = Vector3.MoveTowards(cam.position, target, speed * Time.unscaledDeltaTime);
            yield return null;
        }
        cam.position = target;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
