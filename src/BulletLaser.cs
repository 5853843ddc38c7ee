using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Beam of a WeaponLaser: it sits on the launcher's fire point, points where the laser head pointed
/// when fired, hurts each car of the other side it crosses once per shot, and hides after LifeTime (the weapon
/// shows it again for the next shot).
/// </summary>
public class BulletLaser : BulletBase
{
    [HideInInspector]
    public WeaponLaser SelfLauncher;
    public float Length = 30f;
    List<CarBase> HitCars = new List<CarBase>();
    Vector3 Direction;

    public override void ResetData(Vector3 direction, float attack, float forceAddition, CarBase target = null)
    {
        base.ResetData(direction, attack, forceAddition, target);
        HitCars.Clear();
        Direction = SelfLauncher != null ? SelfLauncher.GetCurrentDirection() : Vector3.right;
    }

    protected override void Update()
    {
        LifeCount -= Time.deltaTime;
        if (LifeCount <= 0 || SelfLauncher == null)
        {
            gameObject.SetActive(false);
            return;
        }
        transform.position = SelfLauncher.GetFirePos().position;
        bool isPlayerBullet = gameObject.layer == LayerMask.NameToLayer(DefineLayerName.PlayerBulletName);
        int mask = isPlayerBullet
            ? LayerMask.GetMask(DefineLayerName.ParticipantLayerName, DefineLayerName.ParticipantHeadName, DefineLayerName.ParticipantWheelName)
            : LayerMask.GetMask(DefineLayerName.PlayerLayerName, DefineLayerName.PlayerHeadName, DefineLayerName.PlayerWheelName);
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Direction, out hit, Length, mask))
        {
            CarBase car = hit.transform.GetComponentInParent<CarBase>();
            if (car != null && _IsEnemy(car) && !HitCars.Contains(car))
            {
                HitCars.Add(car);
                car.AddHp(-Attack);
            }
        }
    }

    /// <summary>
    /// The beam passes through what it touches.
    /// </summary>
    protected override void _OnHit(GameObject other)
    {
    }
}
