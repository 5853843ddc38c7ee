/*
 * Base class for pickups. On Awake it stores the child sprite's resting position, raises every
 * child sprite's sorting order by 4000, hides the shared reminder UI and resets the float state;
 * each frame Update bobs the sprite up and down. When a collider on the player layer enters the
 * trigger, the overridable ItemFeature runs with the car, the optional sound plays, and _Destroy
 * places a destroy effect and hands the item to PrefabRetrieveManager. Destroy effects and target
 * effects are taken from that manager by prefab name before new copies are instantiated. ResetData
 * restores the float state and reactivates the object.
 */
using UnityEngine;

//道具的基类
public class ItemBase : MonoBehaviour {

    /// <summary>
    /// DestroyEffect is placed where the item was picked up; TargetEffect is attached to the car's
    /// effect control in ItemFeature.
    /// </summary>
    public GameObject DestroyEffect;
    public GameObject TargetEffect;
    public AudioClip ColliderSound;
    /// <summary>
    /// When false, _Destroy still plays the effect but does not hand the item to
    /// PrefabRetrieveManager, so it stays in the scene.
    /// </summary>
    public bool CanDestroyByCollided = true;

    /// <summary>
    /// x is the lower and y the upper offset from the sprite's resting local y; resting y 1.0 gives
    /// a band of 0.8 to 1.2.
    /// </summary>
    public Vector2 FloatingDistance = new Vector2(-0.2f, 0.2f);
    /// <summary>
    /// Units per second; zero turns floating off.
    /// </summary>
    public float FloatingSpeed = 0.7f;
    protected Transform SelfSpr;

    /// <summary>
    /// Subclasses set this to run one-time effects once; ResetData clears it.
    /// </summary>
    protected bool HadUse = false;
    private float FloatDirection = 1;//浮动方向 1 --> -1
    /// <summary>
    /// Working position written to the sprite each frame; only its y changes after ResetData seeds
    /// it.
    /// </summary>
    private Vector3 ChangePosTemp;

    Vector3 StartLocalPosition;

    Vector3 SprPosition;
    Transform itemFly;
    Animator itemAnimator;

    void Awake()
    {
        // Destroy is deferred by Unity, so the rest of Awake still runs on this object.
        if (CInstance<GameManager>.GetInstance().uiMain == null) {
            Destroy(gameObject);
        }

        //把SelfSpr给赋值一下
        if (SelfSpr == null) {
            // GetComponentInChildren also checks this object itself and returns the first
            // SpriteRenderer found.
            SelfSpr = GetComponentInChildren<SpriteRenderer>().transform;
        }
        
        //存储精灵的位置
        if (SelfSpr != null) {
            SprPosition = SelfSpr.transform.localPosition;
        }

        StartLocalPosition = this.transform.localPosition;

        itemAnimator = null;

        //给item的flyFX添加赋值作用
        try {
            // Any exception from the lookup is swallowed, leaving itemFly null.
            itemFly = CInstance<GameManager>.GetInstance().uiMain.transform.Find("BattleRemindUI");
        } catch {  }

        if (itemFly)
        {
            // The reminder stays hidden until SetItemAnimator shows it.
            itemFly.gameObject.SetActive(false);
        }

        _InitZorder();
        // Puts the sprite at its resting position and seeds ChangePosTemp, so floating starts from
        // there.
        ResetData();
    }

    // Update is called once per frame
    void Update () {
        _Floating();
	}

    /// <summary>
    /// Maps the car's position from the battle camera to screen space, then through the UI camera
    /// back to world space, and moves the reminder there. "HP" shows the HP child; any other name
    /// shows the N2O child. Needs itemFly to have been found in Awake.
    /// </summary>
    public void SetItemAnimator(CarBase car, string itemName)
    {
        //把图片位置对应到相应汽车里
        Vector3 uiLocation = CInstance<BattleFieldManager>.GetInstance().MainCamera.SelfCamera.WorldToScreenPoint(car.transform.position);
        // Depth is dropped so only the screen x and y carry into the UI camera conversion.
        uiLocation.z = 0;
        Vector3 vPoint = UICamera.currentCamera.ScreenToWorldPoint(uiLocation);
        itemFly.position = vPoint;
        itemFly.gameObject.SetActive(true);

        //设置道具动画
        if (itemName == "HP")
        {
            itemFly.Find("RemindUIPanel/HP").gameObject.SetActive(true);
            itemFly.Find("RemindUIPanel/N2O").gameObject.SetActive(false);
            itemAnimator = itemFly.Find("RemindUIPanel/HP/Pic_HP").GetComponent<Animator>();
        }
        else
        {
            itemFly.Find("RemindUIPanel/HP").gameObject.SetActive(false);
            itemFly.Find("RemindUIPanel/N2O").gameObject.SetActive(true);
            itemAnimator = itemFly.Find("RemindUIPanel/N2O/Pic_N2O").GetComponent<Animator>();
        }
        
        itemAnimator.Play("Battle-RemindUI");
    }

    //该物体被角色捡到之后执行的动作
    void OnTriggerEnter(Collider other) {
        // Colliders on any other layer are ignored.
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.PlayerLayerName)) {
            // GetComponentInParent finds the CarBase on the collider's object or any ancestor.
            ItemFeature(other.gameObject.GetComponentInParent<CarBase>());

            if (ColliderSound)
            {
                CInstance<BattleFieldManager>.GetInstance().PlaySound(ColliderSound, false);
            }
            
            _Destroy();
        }
    }

    /// <summary>
    /// A pooled effect keeps its parent; only a new instance is parented to the effect layer.
    /// Either way DestroyByTime is added if missing and started.
    /// </summary>
    void _Destroy() {
        if (DestroyEffect) {
            GameObject destroyEffect = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(DestroyEffect.name);
            if (destroyEffect == null) {
                destroyEffect = GameObject.Instantiate(DestroyEffect);
                destroyEffect.transform.parent = CInstance<BattleFieldManager>.GetInstance().GetEffectLayer();
            }
            destroyEffect.transform.position = transform.position;
            DestroyByTime destoryByTime = destroyEffect.GetComponent<DestroyByTime>();
            if (destoryByTime) {
                destroyEffect.GetComponent<DestroyByTime>().Play();
            }
            else {
                destroyEffect.AddComponent<DestroyByTime>().Play();
            }
        }

        if (CanDestroyByCollided)
        {
            // The item goes back to the pool instead of being destroyed.
            CInstance<PrefabRetrieveManager>.GetInstance().AddGameObject(gameObject);
        }
    }

    /// <summary>
    /// Ping-pong motion. Resting y 1.0, band (-0.2, 0.2), speed 0.7: rising reaches 1.2 in about
    /// 0.29 s, then falling to 0.8 takes about 0.57 s. The bound is checked before moving, so the
    /// sprite can pass it by one step of speed times deltaTime.
    /// </summary>
    void _Floating() {
        if (SelfSpr == null) {
            return;
        }
        if (FloatingSpeed == 0) {
            return;
        }
        // ChangePosTemp starts at the sprite's stored position, and the bounds are taken from it.
        if (FloatDirection > 0) {
            if (SelfSpr.localPosition.y < SprPosition.y + FloatingDistance.y) {
                ChangePosTemp.y += FloatingSpeed * FloatDirection * Time.deltaTime;
                SelfSpr.localPosition = ChangePosTemp;
            }
            else {
                FloatDirection = -1;
            }
        }
        else {
            if (SelfSpr.localPosition.y > SprPosition.y + FloatingDistance.x) {
                ChangePosTemp.y += FloatingSpeed * FloatDirection * Time.deltaTime;
                SelfSpr.localPosition = ChangePosTemp;
            }
            else {
                FloatDirection = 1;
            }
        }
    }

    /// <summary>
    /// 道具的功能
    /// </summary>
    protected virtual void ItemFeature(CarBase car) {
        // Subclasses call this first. The effect is attached to the car's effect control with zero
        // local position and rotation, so it follows the car.
        if (TargetEffect) {
            GameObject targetEffect = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(TargetEffect.name);
            if (targetEffect == null) {
                targetEffect = GameObject.Instantiate(TargetEffect);
            }
            targetEffect.transform.parent = car.GetEffectControl().transform;
            targetEffect.transform.localPosition = Vector3.zero;
            targetEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
            DestroyByTime destoryByTime = targetEffect.GetComponent<DestroyByTime>();
            if (destoryByTime) {
                targetEffect.GetComponent<DestroyByTime>().Play();
            } else {
                targetEffect.AddComponent<DestroyByTime>().Play();
            }
        }
    }

    /// <summary>
    /// 修改渲染图层
    /// </summary>
    void _InitZorder() {
        // Adds to each sprite's own order, so their order relative to one another is kept; 4000 is
        // above the 3500 that ObstacleBase adds.
        SpriteRenderer[] rendererArray = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < rendererArray.Length; i++) {
            rendererArray[i].sortingOrder = 4000 + rendererArray[i].sortingOrder;
        }
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    public void ResetData() {
        // Needs SelfSpr to be set; Awake sets it from the first child SpriteRenderer.
        SelfSpr.localPosition = SprPosition;
        FloatDirection = 1;
        ChangePosTemp = SprPosition;
        HadUse = false;
        gameObject.SetActive(true);
    }

}
