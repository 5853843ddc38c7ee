/*
 * Breakable box. A collision with a player or participant body, head, wheel or bullet deactivates
 * it at once. It then places its bomb effect and takes AttackValue HP from the CarBase found on
 * the colliding object or its parents. PlayDestroy breaks it from other code with no damage. Bomb
 * effects come from PrefabRetrieveManager by prefab name; only a new instance is instantiated and
 * parented to the effect layer.
 */
using UnityEngine;

//场景中的障碍物，功能，各种碰撞触发，被攻击反弹和破损。
//不可移动的，大比例放置的物体类。
public class ObstacleBox : ObstacleBase 
{
    public GameObject BombEffect;
    public float AttackValue = 10;
    protected virtual void OnCollisionEnter(Collision collision)
    {
        bool isDestroy = collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.PlayerLayerName) 
            || collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.PlayerHeadName)
            || collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.PlayerWheelName)
            || collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.PlayerBulletName) 
            || collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.ParticipantLayerName)
            || collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.ParticipantWheelName) 
            || collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.ParticipantHeadName) 
            | collision.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.ParticipantBulletName);

        if (isDestroy)
        {
            // Deactivates at once, not after the base class's 0.1 s delay.
            ToDestroy();
            // Reads the speed of the other object's Rigidbody, so that object needs one.
            float ForcePower = collision.rigidbody.velocity.magnitude;
            _PlayDestroyEffect(true, ForcePower);

            //攻击碰撞物体
            collision.gameObject.GetComponentInParent<CarBase>().AddHp(-AttackValue, false);
        }
    }

    /// <summary>
    /// A new instance is parented to the effect layer and given DestroyByTime. Pooled or new, the
    /// effect moves to the box's position and is put on the effect layer.
    /// </summary>
    void _PlayDestroyEffect(bool isLimit, float ForcePower) {
        if (BombEffect) {
            GameObject boomEffect = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(BombEffect.name);
            if (boomEffect == null) {
                boomEffect = GameObject.Instantiate(BombEffect);
                boomEffect.transform.parent = CInstance<BattleFieldManager>.GetInstance().GetEffectLayer();
                if (boomEffect.GetComponent<DestroyByTime>() == null) {
                    boomEffect.AddComponent<DestroyByTime>();
                }
            }
            boomEffect.transform.position = transform.position;
            boomEffect.layer = DefineLayerName.GetEffectLayer();
        }
    }

    /// <summary>
    /// Breaks the box and shows its effect without harming any car; ForcePower defaults to 1.
    /// </summary>
    public void PlayDestroy(float ForcePower = 1) {
        ToDestroy();
        _PlayDestroyEffect(false, ForcePower);
    }
}
