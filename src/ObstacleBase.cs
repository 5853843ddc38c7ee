/*
 * Obstacle that stores its start local position and raises its child sprites' sorting order by
 * 3500 on Awake. When DestroyAfterCollider is set, a collision on the player layer deactivates it
 * 0.1 s later through ToDestroy, which subclasses can override. ResetData reactivates it, moves it
 * back and stops its rigidbody.
 */
using UnityEngine;

//场景中的障碍物，功能，各种碰撞触发，被攻击反弹和破损。
//不可移动的，大比例放置的物体类。
public class ObstacleBase : MonoBehaviour {

    public bool DestroyAfterCollider = false;
    private Rigidbody SelfBody;

	void Awake () {
        StartLocalPosition = transform.localPosition;
        _InitZorder();
    }

    /// <summary>
    /// The Rigidbody is looked up once and cached; ResetData needs one to be on this object.
    /// </summary>
    Rigidbody _GetBody() {
        if (SelfBody == null) {
            SelfBody = GetComponent<Rigidbody>();
        }
        return SelfBody;
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.PlayerLayerName) && DestroyAfterCollider) {
            // Invoke calls by name, so renaming ToDestroy would stop this call without any compile
            // error.
            Invoke("ToDestroy", 0.1f);
        }
    }

    protected virtual void ToDestroy() {
        gameObject.SetActive(false);
    }
		
    /// <summary>
    /// 重置数据
    /// </summary>
    public void ResetData() {
        gameObject.SetActive(true);
        transform.localPosition = StartLocalPosition;
        // Clears any speed left from earlier physics, so the obstacle stays still after a reset.
        _GetBody().velocity = Vector3.zero;
    }

    /// <summary>
    /// 修改渲染图层
    /// </summary>
    void _InitZorder() {
        SpriteRenderer[] rendererArray = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < rendererArray.Length; i++) {
            // 3500 keeps obstacle sprites below items, which add 4000.
            rendererArray[i].sortingOrder = 3500 + rendererArray[i].sortingOrder;
        }
    }
    Vector3 StartLocalPosition;
}
