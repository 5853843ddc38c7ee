using UnityEngine;

public class BossHpUIControl : MonoBehaviour
{
	private UISprite BossIcon;
	private UISlider HpBar;
	private UILabel BossName;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	#region  public API

	/// <summary>
	/// Must run before ResetName, ResetHp or RefreshHp, since it looks up the widgets they use; it
	/// leaves the bar hidden.
	/// </summary>
	public void Init()
	{
		BossIcon = transform.FindChild ("Pic_BOSSIcon").GetComponent<UISprite>();
		HpBar = transform.FindChild ("HPFrame/Slid_HPFrame").GetComponent<UISlider>();
		BossName = transform.FindChild ("HPFrame/name").GetComponent<UILabel>();
		// Adventure mode names the boss from the battle data; other modes use the map table's
		// bossName, and a missing map throws here.
		if(CInstance<BattleFieldManager>.GetInstance().GetGameMode()==GameMode.ENDLESS_MODE)
		{
			BossName.text = CInstance<BattleFieldManager>.GetInstance().GetBossData().Name;
		}
		else
		{
			MapData data = CInstance<DataManager>.GetInstance().read.GetMapDataById(CInstance<DataManager>.GetInstance().SceneID);
			BossName.text=data.bossName;
		}
		gameObject.SetActive(false);
	}

	public void ResetName()
	{
		BossName.text = CInstance<BattleFieldManager>.GetInstance().GetBossData().Name;
	}

	public void ResetHp ()
	{
		HpBar.value = 1;
	}

	/// <summary>
	/// percent is the slider value, from 0 for empty to 1 for full.
	/// </summary>
	public void RefreshHp (float percent)
	{
		HpBar.value = percent;
	}

	public void CloseUI ()
	{
		gameObject.SetActive (false);
	}
	#endregion


}
