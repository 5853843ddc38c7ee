/*
 * Runs the step-by-step tutorial overlay. Each talk record from DataManager is typed into a dialog
 * label, optionally with the NPC model and a pointing finger, and the UI element the record names
 * is lifted out of the current screen into this overlay so it draws above the shade. PlayTalkByID
 * sets up a step, TypewriterEffect calls TalkEnd when typing finishes, and CompleteButton then
 * restores the highlighted element, advances playId and hands off to SendGuidance. SendGuidance
 * saves progress and either closes the overlay at a stop point or plays the next step. playId,
 * StateGo, tempGo and the saved depth lists carry one step's state between these calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalkMsg : UIBase {
	//手指
	private GameObject finger;
	//NPC
	private GameObject NPC;
	//NPC区域没有
	private GameObject NoneDialog;
	//NPC左下
	private GameObject NPCModelLB;
	//NPC右上
	private GameObject NPCModelRM;
	//NPC左上
	private GameObject NPCModelLM;


	/// <summary>
	/// Set by TalkEnd when typing finishes; CompleteButton only advances while it is true and
	/// otherwise speeds up the typing.
	/// </summary>
	private bool isTalkEnd;

	private Animator npcAni;

	/// <summary>
	/// Current talk id, mirrored into playerData.guidance; -1 marks the tutorial as finished.
	/// </summary>
	private int playId;

	private UIButton ShadeButton;
	private GameObject tempGo;
	/// <summary>
	/// Screen the highlighted element is taken from and returned to: uiSecond when one is open,
	/// otherwise uiMain.
	/// </summary>
	private GameObject StateGo;

	private TypewriterEffect tempLabelEffect;

	/// <summary>
	/// Collider of a highlighted element that acts as the continue button; it stays disabled until
	/// TalkEnd, so it cannot be clicked while text is still typing.
	/// </summary>
	private BoxCollider NextButton;

    public System.Action onCompleteTalk;

    //判断存储临时gameObject状态
    private bool wasActive;
    //存储layer层级
    private List<int> SprorderList = new List<int>();
    /// <summary>
    /// Raised depths recorded in setActivitePic; CompleteButton restores each label's depth from
    /// this list by index, so the labels must come back in the same order when the step ends.
    /// </summary>
    private List<int> LaborderList = new List<int>(); 

	// Use this for initialization
	void Start () {
		// Resumes from the step saved in playerData.guidance.
		playId = CInstance<DataManager>.GetInstance ().playerData.guidance;
		finger = transform.Find ("Pic_Shouzhi").gameObject;
		NoneDialog = transform.Find("Lab_Dialog").gameObject;
		NPCModelLB = transform.Find("NPCModelLB").gameObject;
		NPCModelRM = transform.Find("NPCModelRM").gameObject;
		NPCModelLM = transform.Find("NPCModelLM").gameObject;
		// The NPC model is created once and reparented under whichever NPC panel a step uses.
		GameObject npc = Instantiate(Resources.Load("Prefabs/NPC/yingdao")) as GameObject;

		npcAni = npc.GetComponentInChildren<Animator>();
		Renderer[] arrRen = npcAni.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < arrRen.Length; i ++)
		{
			// Raising each renderer's sortingOrder by 50 lets the 3D model draw over the UI panels
			// it is placed in.
			arrRen[i].sortingOrder += 50;
		}

		ShadeButton = transform.Find("Pic_Shade").GetComponent<UIButton>();

		PlayTalkByID(playId);
	}

	void TalkEnd () {
		// Unhooks itself so a later step's onFinished does not call it for an old label.
		EventDelegate.Remove(tempLabelEffect.onFinished, TalkEnd);

		if(NextButton) {
			NextButton.enabled = true;
		}
		isTalkEnd = true;
	}

	private void PlayTalkByID(int id)
	{
		// Ids run up to talkDict.Count; with 20 talks, an id of 21 or more does nothing.
		if(id >= CInstance<DataManager>.GetInstance().read.talkDict.Count + 1){
			return;
		}
		finger.SetActive(false);
		NoneDialog.SetActive(false);
		NPCModelLB.SetActive(false);
		NPCModelRM.SetActive(false);
		NPCModelLM.SetActive(false);
		GameObject playNpcGo = null;
		Talk talk = CInstance<DataManager>.GetInstance().read.GetTalkByID(id);
		isTalkEnd = false;

		// If neither screen exists, StateGo keeps its previous value.
		if(CInstance<GameManager>.GetInstance().uiSecond) {
			StateGo = CInstance<GameManager>.GetInstance().uiSecond;
		}
		else if(CInstance<GameManager>.GetInstance().uiMain) {
			StateGo = CInstance<GameManager>.GetInstance().uiMain;
		}

		UILabel label;
		// npcToward "0" means no NPC: the text goes into the floating Lab_Dialog with the finger
		// shown. Otherwise npcToward is the name of the NPC panel child to use.
		if(talk.npcToward.Trim() == "0")
		{
			finger.SetActive(true);
			playNpcGo = NoneDialog;
			label = NoneDialog.GetComponent<UILabel>();
			tempLabelEffect = NoneDialog.GetComponent<TypewriterEffect>();
			npcAni.gameObject.SetActive(false);
			NoneDialog.SetActive(true);
		}
		else
		{
			// isButton 0 means a click anywhere on the shade continues, so the finger is hidden.
			if(talk.isButton == 0)
			{
				finger.SetActive(false);
				EventDelegate.Add(ShadeButton.onClick, CompleteButton);
			}
			else
			{
				finger.SetActive(true);
			}

			playNpcGo = transform.Find(talk.npcToward).gameObject;
			label = playNpcGo.transform.Find("Lab_Dialog").GetComponent<UILabel>();
			// The shared NPC model moves under the chosen panel and takes a fixed local scale and
			// offset there; npcAni "0" keeps it hidden for this step.
			npcAni.transform.parent = playNpcGo.transform;
            if (talk.npcAni == "0")
            {
                npcAni.gameObject.SetActive(false);
            }
            else
            {
                npcAni.gameObject.SetActive(true);
            }

			npcAni.transform.localScale = Vector3.one * 100;
            npcAni.transform.localPosition = new Vector3(173, -2, playNpcGo.transform.localPosition.z);

			playNpcGo.SetActive(true);
			tempLabelEffect = label.GetComponent<TypewriterEffect>();
		}
		// Typing starts slow; CompleteButton raises the speed to 45 if clicked before it ends.
		tempLabelEffect.charsPerSecond = 10;

		setActivitePic(talk);

		EventDelegate.Add(tempLabelEffect.onFinished, TalkEnd);
		// Setting the text last starts the typewriter only after TalkEnd is already hooked.
		label.text = talk.info;
	}

	/// <summary>
	/// Sets the activite pic.
	/// </summary>
	/// <param name="talk">Talk.</param>
	private void setActivitePic(Talk talk)
	{
		// Finger rotation about z is T 0, L 90, D 180 and R -90 degrees; any other letter keeps
		// the previous rotation.
		if(talk.direction == "T")
		{
			finger.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
		else if(talk.direction == "L")
		{
			finger.transform.localRotation = Quaternion.Euler(0, 0, 90);
		}
		else if(talk.direction == "D")
		{
			finger.transform.localRotation = Quaternion.Euler(0, 0, 180);
		}
		else if(talk.direction == "R")
		{
			finger.transform.localRotation = Quaternion.Euler(0, 0, -90);
		}
		// UIimg "0" means no element is highlighted, so tempGo is cleared and CompleteButton skips
		// the restore.
		if(talk.UIimg == "0")
		{
			tempGo = null;
			return;
		}

		print(StateGo);
		print(talk.UIimg);
		Transform t = StateGo.transform.Find(talk.UIimg);
		// Falls back to uiMain when the element is not on the current screen. StateGo stays
		// uiMain, so the restore later goes to the same place.
		if(t == null){
			StateGo = CInstance<GameManager>.GetInstance().uiMain;
		}
		t = StateGo.transform.Find(talk.UIimg);
		print(StateGo);
		print(talk.UIimg);
		print(t);
		// Reparenting under this overlay puts the element above the shade; its old active state is
		// kept in wasActive for the restore.
		t.parent = transform;
        wasActive = t.gameObject.activeSelf;
		t.gameObject.SetActive (true);
		UISprite[] arrSprite = t.GetComponentsInChildren<UISprite>();

        SprorderList.Clear();
        LaborderList.Clear();

		for(int i = 0; i < arrSprite.Length; i ++)
		{
			// Sprites go up 700 and labels 800 so they sort above the overlay. Toggling enabled
			// off and on makes NGUI register the widget again with its new depth. CompleteButton
			// subtracts the same amounts.
			arrSprite[i].depth = arrSprite[i].depth + 700;
            SprorderList.Add(arrSprite[i].depth);
			arrSprite[i].enabled = false;
			arrSprite[i].enabled = true;
		}
		UILabel[] arrLabel = t.GetComponentsInChildren<UILabel>();
		for(int i = 0; i < arrLabel.Length; i ++)
		{
			arrLabel[i].depth = 800 + arrLabel[i].depth;
            LaborderList.Add(arrLabel[i].depth);
			arrLabel[i].enabled = false;
			arrLabel[i].enabled = true;
		}

        // On the battle screen the element's own buttons are disabled, so clicking the highlight
        // does not also trigger a game action.
        if (StateGo.name == "BattleFieldMainUI(Clone)")
        {
            UIButton[] btnArr = t.GetComponentsInChildren<UIButton>();
            for (int j = 0; j < btnArr.Length; j++)
            {
                btnArr[j].GetComponent<BoxCollider>().enabled = false;
            }
        }
		// isButton 1 makes the highlighted element itself the continue button. A UIButton gets
		// CompleteButton on onClick; anything else gets OnTargetClick, which replaces its
		// listener's onClick.
		if(talk.isButton == 1) {
			NextButton = t.GetComponent<BoxCollider>();
			NextButton.enabled = false;
			if(NextButton.GetComponent<UIButton>()) {
				EventDelegate.Add(t.GetComponent<UIButton>().onClick, CompleteButton);
			}
			else {
				UIEventListener.Get(t.gameObject).onClick = OnTargetClick;
			}
		}
		else {
			EventDelegate.Add(ShadeButton.onClick, CompleteButton);
		}
		if(t.gameObject) {
			tempGo = t.gameObject;
		}
        // t now sits under this overlay like the finger, so both positions share one space: a
        // target at (100, 50) with arrows (0, -80) puts the finger at (100, -30).
        finger.transform.localPosition = new Vector3(t.localPosition.x + talk.arrows.x, t.localPosition.y + talk.arrows.y, 0);
		if(talk.npcToward.Trim() == "0")
		{
            // Without an NPC, the floating text is placed at the finger position plus the frame
            // offset.
            NoneDialog.transform.localPosition = new Vector3(finger.transform.localPosition.x + talk.frame.x, finger.transform.localPosition.y + talk.frame.y, 0);
		}
	}

    private void OnTargetClick(GameObject go)
    {
        CompleteButton();
    }
	/// <summary>
	/// Shared by the shade click, the target's UIButton and OnTargetClick.
	/// </summary>
	private void CompleteButton() {
		if(isTalkEnd) {
			EventDelegate.Remove(ShadeButton.onClick, CompleteButton);
			if(tempGo) {
                string parentPath = string.Empty;
                Talk talk = CInstance<DataManager>.GetInstance().read.GetTalkByID(playId);

                // The element goes back under its original parent. UIimg "A/B/C" gives parent path
                // "A/B" under StateGo, and a name with no slash goes straight under StateGo.
                int index = talk.UIimg.LastIndexOf('/');

                if (index == -1)
                {
                    tempGo.transform.parent = StateGo.transform;
                }
                else
                {
                    parentPath = talk.UIimg.Substring(0, index);
                    tempGo.transform.parent = StateGo.transform.Find(parentPath);
                }

				// Undoes the +700 sprite and +800 label depth raise from setActivitePic.
				UISprite[] arrSprite = tempGo.GetComponentsInChildren<UISprite>();
				for(int i = 0 ; i < arrSprite.Length ; i ++)
				{
                    arrSprite[i].depth = arrSprite[i].depth- 700;
					arrSprite[i].enabled = false;
					arrSprite[i].enabled = true;
				}
				UILabel[] arrLabel = tempGo.GetComponentsInChildren<UILabel>();
				for(int j = 0 ; j < arrLabel.Length ; j ++)
				{
                    arrLabel[j].depth = LaborderList[j] - 800;
					arrLabel[j].enabled = false;
					arrLabel[j].enabled = true;
				}
                if (StateGo.name == "BattleFieldMainUI(Clone)")
                {
                    UIButton[] btnArr = tempGo.GetComponentsInChildren<UIButton>();
                    for (int j = 0; j < btnArr.Length; j++)
                    {
                        btnArr[j].GetComponent<BoxCollider>().enabled = true;
                    }
                }
                // Returns the element to the active state it had before it was highlighted.
                tempGo.gameObject.SetActive(wasActive);
				if(tempGo.GetComponent<UIButton>()) {
					EventDelegate.Remove(tempGo.GetComponent<UIButton>().onClick, CompleteButton);
				}
				else if(tempGo.GetComponent<UIEventListener>()) {
					UIEventListener.Get(tempGo).onClick -= OnTargetClick;
				}
			}

			isTalkEnd = false;

			// Progress is stored before saving; past the last talk, playId becomes -1, which
			// SendGuidance treats as finished.
			playId ++;

			CInstance<DataManager>.GetInstance().playerData.guidance = playId;

			LitJson.JsonData data = new LitJson.JsonData();
			if(playId >= CInstance<DataManager>.GetInstance().read.talkDict.Count + 1){
				data["guidance"] = -1;
				this.playId = -1;
			}
			else{
				data["guidance"] = playId;
			}
			SendGuidance(null);
		}
		else
		{
			// A click before typing ends only speeds it up to 45 characters per second; the next
			// click after TalkEnd advances.
			tempLabelEffect.charsPerSecond = 45;
		}
	}

	/// <summary>
	/// Saves and acts on the current playId as if a step had just been completed, without advancing
	/// it.
	/// </summary>
	public void SetEndData(){
		SendGuidance(null);
	}

	void SetNameUI(int currentLevel){
        UIMainMenu top = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>();
        top.AddStateComplete(currentLevel);
	}

	/// <summary>
	/// Sends the guidance.
	/// </summary>
	/// <param name="data">Data.</param>
	private void SendGuidance(LitJson.JsonData data)
	{
        // Always saves the guidance index first; for -1 it is then overwritten with -1 in both
        // playerData and the save.
        CInstance<DataManager>.GetInstance().SaveUser("guidance", CInstance<DataManager>.GetInstance().playerData.guidance);

		if(this.playId == -1)
		{
            CInstance<DataManager>.GetInstance().playerData.guidance = -1;
			CInstance<DataManager>.GetInstance().SaveUser("guidance", -1);
			Close();
			return;
		} else if(playId==16||playId==17){
			Close();
			return;
		}else if(playId==8){
			Close();
            LitJson.JsonData json = new LitJson.JsonData();
            json["name"] = "None";
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateExitFight, json);
            return;
		}else if(StateGo != null){
			// Stop points per screen: on the main UI, ids 3 to 7 and 9 to 15 close the overlay; on
			// UI-Copy, any id above 5; in battle, 6 closes, while 7 first runs onCompleteTalk.
			// Closing keeps the saved id, so a new overlay's Start resumes from that step.
			if(StateGo.name == "UI-Main(Clone)"){
				if(playId ==3||playId ==4||playId ==5||playId ==6||playId ==7||
					playId ==9||playId ==10||playId ==11||playId ==12||playId==13||playId==14||playId==15
					){
					Close();
					return;	
				}
			}else if(StateGo.name == "UI-Copy(Clone)"){
				if(playId > 5
					){
					Close();
					return;	
				}
			}else if(StateGo.name == "BattleFieldMainUI(Clone)"){
				if(playId ==6){
					Close();
					return;
				}else if(playId ==7){
                    if (onCompleteTalk != null)
                    {
                        onCompleteTalk();
                    }
					Close();
					return;
				}
			}
		}
		// No stop point matched, so the next step plays at once in this same overlay.
		PlayTalkByID(playId);
	}
}
