/*
 * Drives a level-select screen with three difficulty tiers, showing three pooled map cards in a
 * looping scroll. Start wires the scroll callbacks and buttons and reads the stored tier, then
 * SetItems fills the cards around the player's next level. ChangeLeft and ChangeRight refill one
 * card as the scroll shifts. The tier in OnState picks the offsets into MapList and LocalMapDict,
 * and SetItem writes each card's lock result into its MapList entry, which EnterGame_Btn later
 * reads to refuse locked levels. Tier buttons slide through MoveToward, and IsMoving blocks tier
 * switches until a slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Challenge : UIBase
{
    UIMainMenu menu;
    int levelID;
    List<MapData> mapList;
    //loop
    UIScrollView mapScrollView;
    UICenterOnChild mapCenter;
    bool isButtonClick;

    int SceneID;
    int mapCount;
    int clearLevelCount = 0;
    //loop functions------------------
    LoopScroll loopScroll;

    /// <summary>
    /// Three card transforms reused by the loop scroll, in child order under map/Scroll; SetItems
    /// starts filling at loopScroll.First and wraps through GetNext.
    /// </summary>
    Transform[] Items;
    /// <summary>
    /// Flat list across all tiers, with GetCacheIndex giving the tier's start; its entries also
    /// carry the state flag written by SetItem.
    /// </summary>
    List<MapData> MapList;

    /// <summary>
    /// Keyed by map id; GetLocalIndex gives the tier's first key, so base plus n is the tier's n-th
    /// level.
    /// </summary>
    Dictionary<int,MapData> LocalMapDict;
    LevelState OnState;
    /// <summary>
    /// Zero-based index, within the current tier, of the leftmost of the three cards; ChangeLeft
    /// and ChangeRight keep it in step with the scroll.
    /// </summary>
    int OnIndex;

    GameObject Easy;
    GameObject Hard;
    GameObject SuperHard;
    /// <summary>
    /// UpY is the easy button's starting y and DownY the hard button's; SetButtonState moves the
    /// chosen button to UpY and the previous one to DownY.
    /// </summary>
    float UpY;
    float DownY;
    UILabel AmountLabel;
    GameObject ChooseButton;


    void Start()
    {
        AmountLabel = transform.Find("TOP/Lab_amount").GetComponent<UILabel>();
        menu = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>(true);
        MapList = CInstance<DataManager>.GetInstance().mapList;
        LocalMapDict = CInstance<DataManager>.GetInstance().read.MapDict;
        loopScroll = transform.FindChild("map/Scroll").GetComponent<LoopScroll>();
        loopScroll.ChangeLeft = ChangeLeft;
        loopScroll.ChangeRight = ChangeRight;
        loopScroll.Change = ChangeIndex;
        Items = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            Items[i] = transform.FindChild("map/Scroll").GetChild(i);
        }
        // OnState has to be loaded before SetItems, because GetLevel and both offset helpers
        // branch on it.
        OnState = CInstance<DataManager>.GetInstance().OnState;
        // SetListen assigns ChooseButton, which ClickByState reads at the end of Start.
        SetListen();
        BeginGuide();
        SetItems(GetLevel());

        // Moves the button of a stored hard or superHard tier into place; easy needs nothing
        // because ChooseButton already starts as Easy.
        ClickByState();
    }

    void OnEnable()
    {
        // Unity stops coroutines when the object is disabled, so a slide cut short would leave
        // IsMoving true and block every tier click; clearing it here reopens them.
        IsMoving = false;
    }

    void ClickByState()
    {
        print(ChooseButton.name);
        if (OnState == LevelState.hard)
        {
            SetButtonState(ChooseButton, Hard);
        }
        if (OnState == LevelState.superHard)
        {
            SetButtonState(ChooseButton, SuperHard);
        }
    }
    public void ChangeIndex(int index)
    {
        print(index);
        // The integer addition runs before the string concatenation, so index 4 shows as 5/50.
        AmountLabel.text = index+1 + "/" + 50;
    }

    private void BeginGuide()
    {
        if (CInstance<DataManager>.GetInstance().playerData.guidance == 15)
        {
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameTalk);
        }
    }
    public void ChangeLeft(Transform item)
    {
        // Scrolling left exposes a new card on the right, so the recycled item gets the level two
        // past the new OnIndex; for example OnIndex 2 becomes 3 and the item shows tier level 5.
        OnIndex++;
        int cacheIndex = GetCacheIndex();
        int localIndex = GetLocalIndex();
        // Both lookups throw once the index runs past the end of MapList or LocalMapDict, so
        // scrolling must stop at the tier's last level.
        SetItem(item, MapList[cacheIndex+OnIndex+2], LocalMapDict[localIndex+ OnIndex+2]);
    }
    public void ChangeRight(Transform item)
    {
        // The recycled item becomes the new leftmost card, so after the decrement it shows the
        // level at OnIndex itself.
        OnIndex--;
        int cacheIndex = GetCacheIndex();
        int localIndex = GetLocalIndex();
        SetItem(item, MapList[cacheIndex+OnIndex], LocalMapDict[localIndex + OnIndex]);
    }
    // for list
    void SetItems(int level)
    {
        // level arrives 1-based from GetLevel. OnIndex is the level one slot to the left. For
        // example, level 4 gives level 3 and OnIndex 2. Both are clamped to the tier's ends.
        level = Mathf.Clamp(level - 1, 0, loopScroll.Count - 1);
        OnIndex = Mathf.Clamp(level - 1, 0, loopScroll.Count - 3);
        // After the scroll is repositioned, First names the slot that holds the leftmost card, and
        // the loop below fills three slots in display order from there.
        loopScroll.SetByOnIndex(level);
        int focus = loopScroll.First;

      
        MapData[] data = GetDatas(level);
        MapData[] localdata = GetLocalDatas(level);

        for (int i = 0; i < 3; i++)
        {
            // Each card gets the flat-list entry for its lock state and the dictionary entry for
            // its text and image.
            SetItem(Items[focus], data[i], localdata[i]);
            focus = GetNext(focus);
        }
    }

    int GetNext(int index)
    {
        // Steps through the three slots cyclically: 0, 1, 2, then back to 0.
        if (index == 2)
            index = 0;
        else
            index++;
        return index;
    }

    MapData[] GetDatas(int level)
    {
        // The window starts one level to the left of the focused one, except at either end.
        // GetLocalDatas must apply the same shift so both arrays stay aligned.
        level = Mathf.Clamp(level - 1, 0, loopScroll.Count - 3);
        MapData[] datas = new MapData[3];
        int cacheIndex = GetCacheIndex();
        for (int i = 0; i < 3; i++)
        {
            // Example: hard tier and level 3 give start 2, so MapList[57], [58] and [59] are read.
            datas[i] = MapList[cacheIndex+level + i];
        }
        return datas;
    }
    MapData[] GetLocalDatas(int level)
    {
        print(level);
        level = Mathf.Clamp(level - 1, 0, loopScroll.Count - 3);
        MapData[] datas = new MapData[3];
        int localIndex = GetLocalIndex();
        for (int i = 0; i < 3; i++)
        {
            // With the easy base 201 and start 2, keys 203, 204 and 205 are read; a missing key
            // makes the dictionary indexer throw.
            datas[i] = LocalMapDict[localIndex + level + i];
        }
        return datas;
    }

    int GetCacheIndex()
    {
        // Start of each tier in MapList, with the tiers 50 entries apart; a state matching none of
        // the three leaves 0.
        int index = 0;
        if (OnState == LevelState.easy)
        {
            index = 5;
        }
        if (OnState == LevelState.hard)
        {
            index = 55;
        }
        if (OnState == LevelState.superHard)
        {
            index = 105;
        }
        return index;
    }

    /// <summary>
    /// Offset of the current tier's map ids in LocalMapDict: 201, 301 or 401. IsLock and
    /// EnterGame_Btn rely on the same bases.
    /// </summary>
    int GetLocalIndex()
    {
        int index = 0;
        if (OnState == LevelState.easy)
        {
            index = 201;
        }
        if (OnState == LevelState.hard)
        {
            index = 301;
        }
        if (OnState == LevelState.superHard)
        {
            index = 401;
        }
        return index;
    }
   
    /// <summary>
    /// Name, sprite, hint and goal come from localData, and only the lock test uses data. Its state
    /// field is set to 0 when locked and 1 when open, and EnterGame_Btn checks that field before
    /// starting a level.
    /// </summary>
    void SetItem(Transform item, MapData data,MapData localData)
    {
        SetName(item, localData.name);
        SetImage(item, localData.smallImg);
        if (IsLock(data.id))
        {
            data.state = 0;
            SetHint(item, GetOpenLockString());
            SetLock(item, true);
        }
        else
        {
            data.state = 1;
            SetHint(item, localData.hint);
            SetLock(item, false);
        }

        SetWin(item, localData.winCondition);
    }

    /// <summary>
    /// Level n of a tier (id minus the tier base) opens when n is at most that tier's ok index;
    /// hard and superHard also need n at most the lower tier's ok index minus one. Example:
    /// HardOkIndex 5 and EasyOkIndex 3 open hard ids 301 to 303 and lock 304. Any other state stays
    /// locked.
    /// </summary>
    bool IsLock(int id)
    {
        if (OnState == LevelState.easy)
        {
            if (id - 201 <= CInstance<DataManager>.GetInstance().playerData.EasyOkIndex)
                return false;
        }
        if (OnState == LevelState.hard)
        {
            if (id - 301 <= CInstance<DataManager>.GetInstance().playerData.HardOkIndex &&
                id - 301 <= CInstance<DataManager>.GetInstance().playerData.EasyOkIndex - 1)
                return false;
        }
        if (OnState == LevelState.superHard)
        {
            if (id - 401 <= CInstance<DataManager>.GetInstance().playerData.SuperHardOkIndex 
                && id - 401 <= CInstance<DataManager>.GetInstance().playerData.HardOkIndex-1)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Gives the locked-card hint for the current tier, or an empty string for any other state.
    /// </summary>
    string GetOpenLockString()
    {
        if (OnState == LevelState.easy)
        {
            return "上一关卡简单关卡完成";
        }
        if (OnState == LevelState.hard)
        {
            return "上一关困难同一关简单关卡完成";
        }
        if (OnState == LevelState.superHard)
        {
            return "上一关炼狱同一关困难关卡完成";
        }
        return string.Empty;
    }

    /// <summary>
    /// These setters find children by fixed paths under each card; if a child is renamed, FindChild
    /// returns null and the GetComponent call throws.
    /// </summary>
    void SetName(Transform item, string name)
    {
        item.FindChild("Pic_name/Lab_name").GetComponent<UILabel>().text = name;
    }

    void SetImage(Transform item, string spriteName)
    {
        item.FindChild(("Pic_Map1")).GetComponent<UISprite>().spriteName = spriteName;

    }

    void SetHint(Transform item, string hint)
    {
        item.FindChild("BestFrame/Lab_prompt").GetComponent<UILabel>().text = hint;
    }

    void SetWin(Transform item, string win)
    {
        item.FindChild("BestFrame/Lab_goal").GetComponent<UILabel>().text = win;
    }

    void SetLock(Transform item, bool isActive)
    {
        item.FindChild("Pic_Lock").gameObject.SetActive(isActive);
    }

    void SetListen()
    {
        //listen return title
        UIButton returnbtn = transform.Find("TOP/Btn_Return").GetComponent<UIButton>();
        UIEventListener.Get(returnbtn.gameObject).onClick = close;

        //listen  enter the game
        UIButton enterGamebtn = transform.transform.Find("Btn_Race").GetComponent<UIButton>();
        UIEventListener.Get(enterGamebtn.gameObject).onClick = EnterGame_Btn;

        Easy = transform.FindChild("pic_di/Button/easy").gameObject;
        // Easy is the initial choice, so its starting height defines the raised position UpY.
        ChooseButton = Easy;
        UpY = Easy.transform.localPosition.y;
        UIEventListener.Get(Easy).onClick = ClickEasy;
        Hard = transform.FindChild("pic_di/Button/hard").gameObject;
        // The hard button's starting height defines the lowered position DownY.
        DownY = Hard.transform.localPosition.y;
        UIEventListener.Get(Hard).onClick = ClickHard;
        SuperHard = transform.FindChild("pic_di/Button/superhard").gameObject;
        UIEventListener.Get(SuperHard).onClick = ClickSuperHard;
    }



    /// <summary>
    /// The focused level comes from loopScroll.OnIndex, not the class's OnIndex field. Example:
    /// easy tier with index 3 gives SceneID 204 and checks MapList[8].
    /// </summary>
    void EnterGame_Btn(GameObject go)
    {
        int localIndex = GetLocalIndex();
        int cacheIndex = GetCacheIndex();
        // SceneID is written before the lock check, so it changes even when the level is locked
        // and nothing starts.
        CInstance<DataManager>.GetInstance().SceneID = localIndex+loopScroll.OnIndex;
        if (MapList[cacheIndex +loopScroll.OnIndex].state == 0)
        {
            return;
        }
        // The map is looked up again by SceneID so that its type can pick the game mode before the
        // battle state is pushed.
        MapData mapdata = CInstance<DataManager>.GetInstance().read.GetMapDataById(CInstance<DataManager>.GetInstance().SceneID);
        if (mapdata.type == 7 || mapdata.type == 8)
        {
            CInstance<DataManager>.GetInstance().mode = GameMode.DISTANCE_MODE;
        }
        else
        {
            CInstance<DataManager>.GetInstance().mode = GameMode.CHALLENGE_MODE;
        }

        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateBattle);
    }
    //listen close
    void close(GameObject go)
    {
        // Shows the main menu and runs its CloseDoor before this panel closes itself.
        menu.gameObject.SetActive(true);
        menu.CloseDoor();
        Close();
    }

    /// <summary>
    /// Returns the 1-based level to focus: the next easy level, or for the higher tiers the next
    /// level of that tier, capped by the tier below. Example: EasyOkIndex 4 and HardOkIndex 2 give
    /// 3; with both at 2 it gives 2.
    /// </summary>
    int GetLevel()
    {
        if(OnState == LevelState.easy)
        {
            return CInstance<DataManager>.GetInstance().playerData.EasyOkIndex+1;
        }
        else 
        {
            if(OnState == LevelState.hard)
            {
                if (CInstance<DataManager>.GetInstance().playerData.EasyOkIndex > CInstance<DataManager>.GetInstance().playerData.HardOkIndex)
                {
                    return CInstance<DataManager>.GetInstance().playerData.HardOkIndex+1;
                }
                else
                {
                    return CInstance<DataManager>.GetInstance().playerData.EasyOkIndex;
                }
            }
            else
            {
                if (CInstance<DataManager>.GetInstance().playerData.HardOkIndex > CInstance<DataManager>.GetInstance().playerData.SuperHardOkIndex)
                {
                    return CInstance<DataManager>.GetInstance().playerData.SuperHardOkIndex+1;
                }
                else
                {
                    return CInstance<DataManager>.GetInstance().playerData.HardOkIndex;
                }
            }
        }
    }

    /// <summary>
    /// Each tier click ignores the tier already chosen and any click during a slide. The state is
    /// stored in DataManager as well, so Start restores it next time, and it must be set before
    /// SetItems because the offsets read OnState.
    /// </summary>
    public void ClickEasy(GameObject button)
    {
        print(ChooseButton.name);
        print(IsMoving);
        if (ChooseButton.name == button.name  )
        {
            return; 
        }
        if(IsMoving)
        {
            return;
        }
        CInstance<DataManager>.GetInstance().OnState = LevelState.easy;
        OnState = LevelState.easy;
        SetItems(GetLevel());
        SetButtonState(ChooseButton, button);
    }

    public void ClickHard(GameObject button)
    {
        print(ChooseButton.name);
        print(IsMoving);
        if (ChooseButton.name == button.name)
        {
            return;
        }
        if (IsMoving)
        {
            return;
        }
        CInstance<DataManager>.GetInstance().OnState = LevelState.hard;
        OnState = LevelState.hard;
        SetItems(GetLevel());
        SetButtonState(ChooseButton, button);
    }

    public void ClickSuperHard(GameObject button)
    {
        print(ChooseButton.name);
        print(IsMoving);
        if (ChooseButton.name == button.name)
        {
            return;
        }
        if (IsMoving)
        {
            return;
        }
        CInstance<DataManager>.GetInstance().OnState = LevelState.superHard;
        OnState = LevelState.superHard;
        SetItems(GetLevel());
        SetButtonState(ChooseButton, button);
    }
    /// <summary>
    /// The old button heads to DownY with direction 3 (+y) and the new one to UpY with direction 2
    /// (-y), both at speed 10.
    /// </summary>
    void SetButtonState(GameObject oldButton,GameObject newButton)
    {
        Vector3 oldPos = new Vector3(oldButton.transform.localPosition.x, DownY, oldButton.transform.localPosition.z);
        MoveToward(oldButton.transform, oldPos, 3, 10);
        Vector3 newPos = new Vector3(newButton.transform.localPosition.x, UpY, newButton.transform.localPosition.z);
        MoveToward(newButton.transform,newPos,2,10);
        ChooseButton = newButton;
    }
    // mmove toward-----------------------------------------------------------------
    // 自动统一方向移动
    public struct MoveOneDirection01
    {
        /// <summary>
        /// Parameters of one slide: the direction code tells GetMoveOverState which axis and sign
        /// mean arrival, and finish runs once the slide ends.
        /// </summary>
        public Transform target;
        public Vector3 endPos;
        public float speed;
        public int direction;
        public Finish finish;
        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="myTransform">物体的Transform组件</param>
        /// <param name="myPos">移动终点位置（只能每轴移动）</param>
        /// <param name="nySpeed">移动速度</param>
        /// <param name="myDirection">只能一个方向移动方向：-1（无限制）、0（-x）、1（+x）、2（-y）、3（+y）、4（-z）、5（+z）</param>
        public MoveOneDirection01(Transform myTransform, Vector3 myPos, float mySpeed, int myDirection,Finish myFinish)
        {
            target = myTransform;
            endPos = myPos;
            speed = mySpeed;
            direction = myDirection;
            finish = myFinish;
        }
    }

    /// <summary>
    /// Only one slide is tracked; each MoveToward call overwrites it and restarts the coroutine by
    /// name.
    /// </summary>
    public MoveOneDirection01 moveData;
    public delegate void Finish();

    /// <summary>
    /// Set from the first frame of a slide until it ends; the tier click handlers refuse to act
    /// while it is true.
    /// </summary>
    bool IsMoving;
    // 移动
    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="target">要移动物体的Transform组件</param>
    /// <param name="pos">移动的终点位置（只能一方向移动）</param>
    /// <param name="speed">移动速度</param>
    /// <param name="direction">只能一个方向移动方向：-1（无限制）、0（-x）、1（+x）、2（-y）、3（+y）、4（-z）、5（+z）</param>
    public void MoveToward(Transform target, Vector3 endPos, int direction, float speed = 10f,Finish finish = null)
    {
        // Speed is scaled by 100, so the default 10 means 1000 local units per second.
        moveData = new MoveOneDirection01(target, endPos, speed * 100, direction,finish);
        StopCoroutine("MoveOneDirection");
        StartCoroutine("MoveOneDirection");
    }
    
    /// <summary>
    /// Each frame steps speed times deltaTime toward endPos. The loop ends when GetMoveOverState
    /// reports arrival or on the sixth frame, then snaps to endPos, runs finish and clears
    /// IsMoving.
    /// </summary>
    IEnumerator MoveOneDirection()
    {
        IsMoving = true;

        int frameCount = 0;
        while (true)
        {
            frameCount++;
            float speedNew = moveData.speed * Time.deltaTime;
            // Vector3.MoveTowards never passes endPos, so the strict comparisons in
            // GetMoveOverState can stay false on arrival, and the frame cap then ends the slide.
            moveData.target.localPosition = Vector3.MoveTowards(moveData.target.localPosition, moveData.endPos, speedNew);
            // 到达后跳出并设置位置
            if (GetMoveOverState(moveData) || frameCount>5)
            {
                moveData.target.localPosition = moveData.endPos;
                if(moveData.finish != null)
                {
                    moveData.finish();
                }
                IsMoving = false;
                yield break;
            }
            yield return null;
        }
    }
    // 判断是否到达，MoveOneDirection01专用
    bool GetMoveOverState(MoveOneDirection01 data)
    {
        // Arrival means passing endPos on one axis: even codes test for below the target, odd
        // codes for above it, and -1 ends after the first step.
        switch (data.direction)
        {
            case -1:
                return true;
            case 0:
                if (data.target.localPosition.x < data.endPos.x)
                    return true;
                else
                    return false;
            case 1:
                if (data.target.localPosition.x > data.endPos.x)
                    return true;
                else
                    return false;
            case 2:
                if (data.target.localPosition.y < data.endPos.y)
                    return true;
                else
                    return false;
            case 3:
                if (data.target.localPosition.y > data.endPos.y)
                    return true;
                else
                    return false;
            case 4:
                if (data.target.localPosition.z < data.endPos.z)
                    return true;
                else
                    return false;
            case 5:
                if (data.target.localPosition.z > data.endPos.z)
                    return true;
                else
                    return false;
        }
        // 为了兼顾错误情况，防止出现方向指令错误导致无限执行本循环
        return true;
    }
    void OnDestroy()
    {
        // Clears the flag in case the object is destroyed in the middle of a slide.
        IsMoving = false;
    }
}
