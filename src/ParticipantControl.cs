/*
 * Makes a robot car follow the player's position and fire at it. Init must run first, because it
 * caches the player transform, the car and its Rigidbody that Update reads. Each frame, a
 * far-behind robot slides forward kinematically and a near one drives physically and attacks. A
 * robot that falls well below the player is killed and moved back beside it. A cooldown timer
 * decides when firing switches off.
 */
using UnityEngine;

public class ParticipantControl : MonoBehaviour {
    public float SpeedUnRigibody = 50f; 
    Transform PlayerTransform;
    CarBase SelfCar;
    Rigidbody SelfBody;
    bool UseRigibody;
    float Config_AttackCDTime;
    float AttackCDTimeCount;
    bool Attacking;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        _CheackDistanceWithPlayer();
        _CheackFireCDTime();
    }

    void _CheackDistanceWithPlayer()
    {
        // When the robot is more than 30 units from the player on x and behind it, it becomes
        // kinematic and moves forward at SpeedUnRigibody per second, held at the player's height.
        // When it is that far ahead, it is only checked for falling.
        if (Mathf.Abs(SelfBody.transform.position.x - PlayerTransform.position.x) > 30f)
        {
            if (SelfBody.transform.position.x < PlayerTransform.position.x)
            {
                _SetRigibodyState(false);
                SelfBody.transform.position = new Vector3(SelfBody.transform.position.x + SpeedUnRigibody * Time.deltaTime, PlayerTransform.position.y, 0);
            }
        }
        else
        {
            _SetRigibodyState(true);
            if (SelfBody.transform.position.x < PlayerTransform.position.x)
            {
                if (SelfBody.transform.position.x > PlayerTransform.position.x - 30f)
                {
                    _Attack(true, 1);
                }
                else
                {
                    _Attack(false, 1);
                }
            }
            else
            {
                _Attack(false, 1);
            }
            // Within range, the robot always drives forward under physics.
            SelfCar.GetMoveControl().ChangeMove(true);
        }
        _UnderTheTerrain();
    }

    void _SetRigibodyState(bool state)
    {
        // Acting only on a change keeps the rotation and velocity from being reset every frame.
        if (UseRigibody == state)
        {
            return;
        }
        UseRigibody = state;
        SelfBody.isKinematic = !UseRigibody;
        SelfBody.transform.localRotation = Quaternion.Euler(Vector3.zero);
        SelfBody.velocity = Vector3.zero;
    }

    void _UnderTheTerrain()
    {
        // Dropping more than 10 units below the player counts as overturned. The body is then
        // placed 20 units behind or ahead of the player, on the side it was on, and 10 units
        // above.
        if (SelfBody.transform.position.y < PlayerTransform.position.y - 10f)
        {
            SelfCar.ToDie(0, DeathReason.OVER_TURNED);
            if (SelfBody.transform.position.x < PlayerTransform.position.x)
            {
                SelfBody.transform.position = new Vector3(PlayerTransform.position.x - 20, PlayerTransform.position.y + 10, SelfBody.transform.position.z);
            }
            else
            {
                SelfBody.transform.position = new Vector3(PlayerTransform.position.x + 20, PlayerTransform.position.y + 10, SelfBody.transform.position.z);
            }
            
        }
    }

    void _Attack(bool state,int direction)
    {
        // The fire choice is set once per cooldown, and calls made during the cooldown are
        // ignored.
        if (Attacking)
        {
            return;
        }
        AttackCDTimeCount = Config_AttackCDTime;
        SelfCar.ChangeFire(state, direction);
        Attacking = true;
    }

    void _CheackFireCDTime()
    {
        if (!Attacking)
        {
            return;
        }
        if (AttackCDTimeCount > 0)
        {
            AttackCDTimeCount -= Time.deltaTime;
        }
        // When the cooldown runs out, firing is turned off and the next _Attack can choose again.
        if (AttackCDTimeCount <= 0)
        {
            Attacking = false;
            SelfCar.ChangeFire(false, 1);
        }
    }

    public void Init(Transform Player, float AttackCDTime)
    {
        PlayerTransform = Player;
        // AttackCDTime is in milliseconds, so 1500 gives a 1.5 second cooldown.
        Config_AttackCDTime = AttackCDTime / 1000f;
        Attacking = false;
        SelfCar = GetComponentInChildren<CarBase>();
        SelfBody = SelfCar.GetComponent<Rigidbody>();
        SelfCar.SetToParticipant();
        // Mirrors the body's current kinematic flag, so the first state switch only acts on a real
        // change.
        UseRigibody = !SelfBody.isKinematic;
    }

}
