using UnityEngine;

/// <summary>
/// Bullet of a WeaponOfScreen: appears at a point near the player and flies along FireRadian at
/// Froce speed, e.g. a strike falling from above the screen.
/// </summary>
public class BulletOfScreen : BulletBase
{
    public void Init(float offsetX, float offsetY)
    {
        transform.position = new Vector3(offsetX, offsetY, transform.position.z);
        Target = null;
        LifeCount = LifeTime;
        IsHit = false;
        Rigidbody body = _GetBody();
        if (body != null)
        {
            body.velocity = (Quaternion.Euler(FireRadian) * Vector3.right) * Froce;
        }
    }
}
