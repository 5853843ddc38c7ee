/*
 * Parallax effect: each frame the near layer moves to half the far scroll view's x and y, so a far
 * view at (-400, 100) puts it at (-200, 50).
 */
using UnityEngine;

public class UIMenuMove : UIBase
{
    public UIScrollView farView;
    public GameObject nearLayer;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        nearLayer.transform.localPosition = new Vector3(farView.transform.localPosition.x / 2f ,  farView.transform.localPosition.y / 2f, 0);
    }
}
