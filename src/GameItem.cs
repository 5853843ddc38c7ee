/*
 * Base behaviour for game units: Unity's callbacks forward to virtual Do hooks that subclasses
 * override, and states reach the unit through a queue rather than direct calls. Start runs
 * DoStart, launches a coroutine that takes one queued state per frame and hands it to SwitchState,
 * then queues normal. Update queues destory whenever _attribute._hp is 0 or below, so lowering hp
 * elsewhere is enough to reach DoDestory. Collision and trigger callbacks reach their hooks only
 * when CheckSrcTag accepts the other collider's tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GameItem : MonoBehaviour
{
	public enum GameItemState {
		noon,
		normal,
		behit,
		destory,
	}
	[System.Serializable]
	public struct GameItemAttribute{
		public int _level;						//	等级
		public int _atk;						//	物理攻击
		public int _def;						//	物理防御
		public int _matk;						//	魔法攻击
		public int _mdef;						//	魔法防御
		public int _exp;						//	已获得经验
		public int _maxExp;						//	最大经验
		public int _hp;							//	当前生命值
		public int maxHp;						//	最大生命值
		public int _mp;							//	当前魔法值
		public int maxMp;						//	最大魔法值
		public float _speed;					//	移动速度

		public bool _isCanBeHit;

		/// <summary>
		/// Sets hp, maxHp and maxExp to 1 rather than 0, so a reset unit is not queued for
		/// destruction by the hp check in Update.
		/// </summary>
		public void reset(){
			_level = 1;
			_atk = 0;
			_def = 0;
			_matk = 0;
			_mdef =0;
			_exp = 0;
			_maxExp=1;
			_hp = 1;
			maxHp = 1;
			_mp = 0;
			maxMp = 0;
			_speed = 0;
		}
	}
	
    public GameItemAttribute _attribute;    // 游戏单位基本信息    
    public Transform _explosionFX; 			// 爆炸效果;
    /// <summary>
    /// Unity does not serialize this queue, so every instance gets its own empty queue from the
    /// field initializer.
    /// </summary>
    [System.NonSerialized]
    public Queue<GameItemState> _itemStateQueue = new Queue<GameItemState>();  //游戏对象状态队列

    protected Transform _transform; 
	
	/// <summary>
	/// Seconds the hit tint stays on before coBeHitAction puts the saved colour back.
	/// </summary>
	public float _beHitColorDelay = .5f;
    Color _color = Color.white;

	void Awake() {
		// Records the material's starting colour so ChangeColor(false) can restore it; without a
		// Renderer it stays white.
		if (GetComponent<Renderer>() && GetComponent<Renderer>().material) {
			_color = GetComponent<Renderer>().material.color;
		}
		_transform = transform;
		DoAwake();
	}

    // 初始化逻辑代码;
	void Start() {
		DoStart();
		// The coroutine is started before normal is queued; it dequeues at most one state per
		// frame, so a burst of AddState calls is handled over several frames in the order they
		// were added.
		StartCoroutine(coItemState());
		AddState(GameItemState.normal);
	}

    /// <summary>
    /// 子类实现此方法;
    /// </summary>
    public virtual void DoAwake() {

    }

    /// <summary>
    /// 固定启动，子类实现此方法;
    /// </summary>
	public virtual void DoStart() {

	}
	
    // 游戏逻辑;
	void Update() {	
		//当角色hp为0时，进入销毁状态
        if (_attribute._hp <= 0) {
            AddState(GameItemState.destory);
        }		
		DoUpdate();
		DoUpdateMove();
	}
	
    ///闪烁效果;
	void ChangeColor(bool isChange){
		// The hit tint is a translucent red with alpha 0.3; the other case puts back the colour
		// saved in Awake.
		Color newColor = isChange? new Color(0.86f,0.08f,0.20f,0.3f): _color;
		GetComponent<Renderer>().material.color = newColor;
	}
	
    ///状态队列添加状态方法;
	public void AddState(GameItemState state) {
		_itemStateQueue.Enqueue(state);
	}

    ///不断检查状态队列，进入相应的状态;
	protected IEnumerator coItemState() {
		while (true) {
			if (_itemStateQueue.Count > 0) {
				GameItemState state = _itemStateQueue.Dequeue();
				SwitchState(state);
			}
			yield return 0;
		}
	}
	
    ///状态方法;
	public virtual void SwitchState(GameItemState state) {
		switch (state) {
		case GameItemState.noon:
			break;
		case GameItemState.normal:
			break;
		case GameItemState.behit:
			DoBeHit();
			break;
		case GameItemState.destory:
			DoDestory();
			break;
		}
	}
	
    ///状态coroutine方法;
	private IEnumerator coBeHitAction() {
		ChangeColor(true);
		yield return new WaitForSeconds(_beHitColorDelay);
		ChangeColor(false);
	}
	
    ///物体移动方法;
	public virtual void DoUpdateMove() {

	}
	
    ///被攻击时实现的方法;
	public virtual void DoBeHit() {
		// Stopped by name, so a flash still running does not restore the colour early.
		StopCoroutine("coBeHitAction");
		StartCoroutine("coBeHitAction");
	}
	
    ///物体死亡销毁方法;
	public virtual void DoDestory() {
        //死亡特效;
		if (_explosionFX) {
			Instantiate(_explosionFX, _transform.position,Quaternion.identity);
		}
        //销毁游戏物体;
		LsTools.SafeDestroy (gameObject);
	}

	///不进行碰撞检测的tag描述;
	public virtual bool CheckSrcTag(string tag) {
		// Accepts every tag by default, so every collision and trigger reaches its hook until a
		// subclass narrows this.
		return true;
	}
	
	///OnTrigger相关方法;
	public virtual void DoTriggerEnter(Collider other) {

	}

	public virtual void DoTriggerExit(Collider other) {

	}

	///OnCollision相关方法;
	public virtual void DoCollisionEnter(Collision other) {

	}
	
	public virtual void DoCollisionStay(Collision other) {
		
	}
	
	public virtual void DoCollisionExit(Collision other) {
		
	}
	
	void OnCollisionEnter(Collision other) {
		if (CheckSrcTag(other.collider.tag)) {
			DoCollisionEnter(other);
		}
	}

	void OnCollisionStay(Collision other) {
		if (CheckSrcTag(other.collider.tag)) {
			DoCollisionStay(other);
		}
	}

	void OnCollisionExit(Collision other) {
		if (CheckSrcTag(other.collider.tag)) {
			DoCollisionExit(other);
		}
	}

	void OnTriggerEnter(Collider other) {
		if (CheckSrcTag(other.tag)) {
			DoTriggerEnter(other);
		}
	}

	void OnTriggerExit(Collider other) {
		if (CheckSrcTag(other.tag)) {
			DoTriggerExit(other);
		}
	}

	//gameitem中原有update作为 全体游戏物体的逻辑处理入口;
    public virtual void DoUpdate() {

	}
	//gameitem中原有lateupdate作为 全体游戏物体的逻辑处理入口;
	public virtual void DoLateUpdate() {

	}
	//gameitem中原有fixupdate作为 全体游戏物体的逻辑处理入口;
	public virtual void DoFixedUpdate() {

	}

	void LateUpdate() {
		DoLateUpdate();
	}
	
	void FixedUpdate() {
		DoFixedUpdate();
	}
}
