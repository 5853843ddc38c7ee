// Stand-in for NGUI's UIScrollView, SpringPanel, UICenterOnChild and UICamera (NGUI is not here; see
// README). A scroll view moves by the drags it gets; UICenterOnChild then centres the nearest child.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    // How far (world units) drags and centring have moved the view off the spot its panel shows.
    Vector3 mMoved;

    internal Vector3 viewCenter { get { return transform.position - mMoved; } }

    internal void MoveRelative(Vector3 relative)
    {
        Vector3 before = transform.position;
        transform.localPosition += relative;
        mMoved += transform.position - before;
    }

    internal void MoveWorld(Vector3 delta)
    {
        transform.position += delta;
        mMoved += delta;
    }

    // The drag is over: a UICenterOnChild below the view centres on the nearest child.
    internal void DragFinished()
    {
        foreach (UICenterOnChild c in GetComponentsInChildren<UICenterOnChild>())
            c.Recenter();
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
}

public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;

    public GameObject centeredObject { get; private set; }

    void Start() { Recenter(); }

    // Moves the scroll view so that the active child nearest its centre sits on it, then reports.
    internal void Recenter()
    {
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view == null) return;
        Vector3 center = view.viewCenter;
        Transform best = null;
        float bestDist = float.MaxValue;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            Vector3 d = t.position - center;
            float dist = d.x * d.x + d.y * d.y;
            if (dist < bestDist) { bestDist = dist; best = t; }
        }
        if (best == null) return;
        Vector3 move = center - best.position;
        view.MoveWorld(new Vector3(move.x, move.y, 0f));
        centeredObject = best.gameObject;
        if (onFinished != null) onFinished();
    }
}

public class UICamera : MonoBehaviour
{
    // The camera of the UI that handles the touches.
    public static Camera currentCamera;

    void OnEnable() { Take(); }
    void Update() { Take(); }

    void Take()
    {
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }
}
