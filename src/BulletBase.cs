using UnityEngine;

/// <summary>
/// A fired bullet: launched by an impulse, optionally homing on a target; it hurts the first car of
/// the other side it touches, bursts on terrain, and goes back to the pool after a hit or LifeTime.
/// Player bullets (layer PlayerBullet) hit the other cars; all other bullets hit the player.
/// </summary>
public class BulletBase : MonoBehaviour
{
    /// <summary>
    /// Launch angle (Euler) turned from the weapon's right direction.
    /// </summary>
    public Vector3 FireRadian;
    public float Froce = 10f;
    public DefineEnum.BulletType BulletType = DefineEnum.BulletType.Normal;
    public float LifeTime = 5f;
    /// <summary>
    /// Speed of a Follow bullet flying at its target.
    /// </summary>
    public float FollowSpeed = 15f;
    public GameObject BombEffect;
    [HideInInspector]
    public float Attack;

    protected CarBase Target;
    protected float LifeCount;
    protected bool IsHit;
    Rigidbody SelfBody;
    Vector3 InheritVelocity;

    public DefineEnum.BulletType GetBulletType()
    {
        return BulletType;
    }

    /// <summary>
    /// Velocity taken over from the car, applied by the next ResetData.
    /// </summary>
    public void _SetVelocity(Vector3 velocity)
    {
        InheritVelocity = velocity;
    }

    /// <summary>
    /// Launches the bullet: inherited velocity plus an impulse of direction * Froce * forceAddition.
    /// </summary>
    public virtual void ResetData(Vector3 direction, float attack, float forceAddition, CarBase target = null)
    {
        Attack = attack;
        Target = target;
        LifeCount = LifeTime;
        IsHit = false;
        Rigidbody body = _GetBody();
        if (body != null)
        {
            body.velocity = InheritVelocity;
            body.AddForce(direction * Froce * forceAddition, ForceMode.Impulse);
        }
        InheritVelocity = Vector3.zero;
    }

    protected Rigidbody _GetBody()
    {
        if (SelfBody == null)
        {
            SelfBody = GetComponent<Rigidbody>();
        }
        return SelfBody;
    }

    protected virtual void Update()
    {
        LifeCount -= Time.deltaTime;
        if (LifeCount <= 0)
        {
            _Recycle();
        }
    }

    void FixedUpdate()
    {
        if (BulletType != DefineEnum.BulletType.Follow || Target == null || !Target.isAlive() || _GetBody() == null)
        {
            return;
        }
        _GetBody().velocity = (Target.transform.position - transform.position).normalized * FollowSpeed;
    }

    void OnTriggerEnter(Collider other)
    {
        _OnHit(other.gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        _OnHit(collision.gameObject);
    }

    protected virtual void _OnHit(GameObject other)
    {
        if (IsHit)
        {
            return;
        }
        if (other.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            _Explode();
            return;
        }
        CarBase car = other.GetComponentInParent<CarBase>();
        if (car != null && _IsEnemy(car))
        {
            car.AddHp(-Attack);
            _Explode();
        }
    }

    protected bool _IsEnemy(CarBase car)
    {
        bool isPlayerBullet = gameObject.layer == LayerMask.NameToLayer(DefineLayerName.PlayerBulletName);
        return (car.GetCarControlType() == DefineEnum.CarControlType.Player) != isPlayerBullet;
    }

    protected void _Explode()
    {
        IsHit = true;
        if (BombEffect)
        {
            GameObject bomb = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(BombEffect.name);
            if (bomb == null)
            {
                bomb = GameObject.Instantiate(BombEffect);
                bomb.transform.parent = CInstance<BattleFieldManager>.GetInstance().GetEffectLayer();
            }
            bomb.transform.position = transform.position;
            bomb.layer = DefineLayerName.GetEffectLayer();
            DestroyByTime byTime = bomb.GetComponent<DestroyByTime>();
            if (byTime == null)
            {
                byTime = bomb.AddComponent<DestroyByTime>();
            }
            byTime.Play();
        }
        _Recycle();
    }

    protected virtual void _Recycle()
    {
        CInstance<PrefabRetrieveManager>.GetInstance().AddGameObject(gameObject);
    }
}
