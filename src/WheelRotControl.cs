/*
 * Keeps a wheel's display node matched to its WheelCollider pose, tracks terrain contact through
 * trigger events, and drives a slip particle effect. Entering or staying in a terrain-layer
 * trigger marks the wheel grounded, and leaving it marks the wheel airborne, which
 * IsBreakAwayTerrain reports. For the player car, slip is on while grounded, spinning above the
 * config's SlipRPM yet moving slower than SlipSpeed on x, with left or right pressed.
 */
using UnityEngine;

public class WheelRotControl : MonoBehaviour
{
    private Vector3 TempPos = Vector3.zero;
    public WheelCollider SelfWheel;
    public GameObject DisplayNode;
    private Vector3 WheelPos;
    private Quaternion WheelRotation;
    public GameObject SlipEffect;
    private ParticleSystem slipPS;
    private CarBase SelfCar;
    private bool isSlip;
    /// <summary>
    /// Starts true, so the wheel counts as airborne until its first terrain trigger.
    /// </summary>
    private bool _IsBreakAwayTerrain = true;
    void Start()
    {
        _GetCar();
        // Without a SlipEffect, slipPS stays null and the slip check always returns early.
        if (SlipEffect == null) return;
        SlipEffect.SetActive(false);
        slipPS = SlipEffect.GetComponent<ParticleSystem>();
    }
    void Update()
    {
        _CheakSelfRotation();
        _CheakSlip();
    }

    void _CheakSlip()
    {
        if (SlipEffect == null || slipPS == null)
        {
            return;
        }
        if (SelfCar.GetCarControlType() == DefineEnum.CarControlType.Player && IsConformToSlip())
        {
            if (CInstance<BattleFieldManager>.GetInstance().MainUI.isPressLeft() || CInstance<BattleFieldManager>.GetInstance().MainUI.isPressRight())
            {
                isSlip = true;
                // The effect object is switched on here but never switched off by this code. The
                // particle cap below fades it instead.
                SlipEffect.SetActive(true);
            }
            else
            {
                isSlip = false;
            }
        }
        else
        {
            isSlip = false;
        }
        // The particle cap moves by one per frame, toward 100 while slipping and toward 0
        // otherwise. For example, from 40, ten frames of slip give 50.
        int count = slipPS.maxParticles;
        if (isSlip)
        {
            count += 1;
        }
        else
        {
            count -= 1;
        }
        count = Mathf.Clamp(count, 0, 100);
        slipPS.maxParticles = count;
    }

    CarBase _GetCar()
    {
        if (SelfCar == null)
        {
            SelfCar = this.GetComponentInParent<CarBase>();
        }
        return SelfCar;
    }


    void _CheakSelfRotation()
    {
        SelfWheel.GetWorldPose(out WheelPos, out WheelRotation);
        DisplayNode.transform.rotation = WheelRotation;
        // The position is copied into the reused TempPos field before being assigned.
        TempPos.x = WheelPos.x;
        TempPos.y = WheelPos.y;
        TempPos.z = WheelPos.z;
        DisplayNode.transform.position = TempPos;
    }

    bool IsConformToSlip()
    {
        return !_IsBreakAwayTerrain && Mathf.Abs(SelfWheel.rpm) > SelfCar.GetConfig().SlipRPM && Mathf.Abs(SelfCar.GetRigidBody().velocity.x) < SelfCar.GetConfig().SlipSpeed;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            _IsBreakAwayTerrain = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            _IsBreakAwayTerrain = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            _IsBreakAwayTerrain = true;
        }
    }

    public bool IsBreakAwayTerrain()
    {
        return _IsBreakAwayTerrain;
    }

}
