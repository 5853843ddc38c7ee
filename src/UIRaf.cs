/*
 * Runs an eight-slot prize wheel: on each enable it applies the daily or monthly reset of the free
 * spin, finds the slot highlight objects and loads each tier's weights and prize from the "raf"
 * table. A click on "begin" picks the winning tier before any animation, spending either the daily
 * free spin or UseMoney gold. Two coroutines then move the highlight around the slots, first
 * speeding up and then slowing down, until it stops on the chosen tier. GetGood and AddGood then
 * grant that tier's prize and queue a dialog. Index, WonTier, Choose and IsMoveing are shared by
 * the click handlers and both coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UIRaf : MonoBehaviour
{
    /// <summary>
    /// Highlight objects for the eight slots, filled by SetChooses in grid order.
    /// </summary>
    GameObject[] Chooses;
    /// <summary>
    /// Per-tier weights for paid spins, read from the "odds" column; RollTier treats them as parts
    /// of 10000.
    /// </summary>
    int[] Chances;
    /// <summary>
    /// Per-tier weights for the free spin, read from the "free" column.
    /// </summary>
    int[] FreeChances;
    /// <summary>
    /// 1-based tier (1..8) that the running spin will stop on and pay out.
    /// </summary>
    int WonTier;
    UILabel BeginLabel;
    int UseMoney = 5;
    GameObject Choose = null;
    bool IsMoveing = false;
    /// <summary>
    /// Position of the next slot to light; after each GetChoose it equals the 1-based tier of the
    /// slot that is lit.
    /// </summary>
    int Index = 0;
    void Start()
    {
    }

    void OnEnable()
    {
        // Applies any pending day or month reset before Init reads FreeRafNum to set the button
        // label.
        SetDay();
        Init();
    }

    void OnDisable()
    {
        SetDay();
    }

    //重置每日限免和转盘的档位
    void SetDay()
    {
        // Only the day of the month is compared, so the 5th of one month matches the 5th of
        // another; the month check below resets the free spin in that case.
        if (System.DateTime.Now.Day != CInstance<DataManager>.GetInstance().playerData.dayOfMonth)
        {
            CInstance<DataManager>.GetInstance().playerData.FreeRafNum = 1;
            CInstance<DataManager>.GetInstance().SaveUser("FreeRafNum", 1);
            CInstance<DataManager>.GetInstance().playerData.dayOfMonth = System.DateTime.Now.Day;
            CInstance<DataManager>.GetInstance().SaveUser("dayOfMonth", System.DateTime.Now.Day);
        }
        if (System.DateTime.Now.Month != CInstance<DataManager>.GetInstance().playerData.month)
        {
            CInstance<DataManager>.GetInstance().playerData.FreeRafNum = 1;
            CInstance<DataManager>.GetInstance().SaveUser("FreeRafNum", 1);
            // A stored month of -1 skips the dayCount increment, so dayCount only grows on a month
            // change after a real month has been saved.
            if (CInstance<DataManager>.GetInstance().playerData.month != -1)
            {
                CInstance<DataManager>.GetInstance().playerData.dayCount++;
                CInstance<DataManager>.GetInstance().SaveUser("dayCount", CInstance<DataManager>.GetInstance().playerData.dayCount);
            }
            CInstance<DataManager>.GetInstance().playerData.month = System.DateTime.Now.Month;
            CInstance<DataManager>.GetInstance().SaveUser("month", System.DateTime.Now.Month);
        }
    }

    void Init()
    {
        // Turns off the highlight left over from the last session, so only slot 0 is lit after
        // SetChooses.
        if (Choose)
        {
            Choose.SetActive(false);
            Choose = null;
        }
        SetChooses();
        Choose.SetActive(true);
        GameObject Btn_Begin = this.transform.FindChild("begin").gameObject;
        // Handlers are assigned with '=' rather than added, so enabling the panel again does not
        // stack extra click callbacks.
        UIEventListener.Get(Btn_Begin).onClick = ClickBegin;
        this.BeginLabel = Btn_Begin.transform.GetChild(0).GetComponent<UILabel>();
        if (CInstance<DataManager>.GetInstance().playerData.FreeRafNum == 1)
        {
            this.BeginLabel.text = "每日首次免费";
        }
        GameObject Btn_close = this.transform.FindChild("Btn_Close").gameObject;
        UIEventListener.Get(Btn_close).onClick = ClickClose;
        //从lua表中读取每个档位的概率
        Dictionary<string, Dictionary<string, string>> rafTable = LocalData.GetTable("raf");
        this.FreeChances = new int[8];
        for (int i = 0; i < 8; i++)
        {
            // Rows are keyed "1" to "8"; a missing row or a value that is not a number throws here
            // and stops Init.
            this.FreeChances[i] = Int32.Parse(rafTable[(i + 1) + ""]["free"]);
        }
        this.Chances = new int[8];
        for (int i = 0; i < 8; i++)
        {
            this.Chances[i] = Int32.Parse(rafTable[(i + 1) + ""]["odds"]);
        }
    }


    void SetChooses()
    {
        this.Chooses = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // The third child of each grid cell is the object that gets shown while that slot is
            // lit.
            Chooses[i] = this.transform.FindChild("grid").GetChild(i).GetChild(2).gameObject;
        }
        this.Choose = Chooses[0];
    }

    int GetRandom()
    {
        return UnityEngine.Random.Range(0, 10000);
    }

    /// <summary>
    /// Walks the running total of the weights and returns the first tier whose total is above a
    /// roll in 0..9999. With weights 5000, 3000, … a roll of 6200 fails 5000, passes 8000 and gives
    /// tier 2. A roll at or above the sum of all eight weights falls back to tier 1.
    /// </summary>
    int RollTier(int[] chances)
    {
        int rd = GetRandom();
        int sum = 0;
        for (int i = 0; i < 8; i++)
        {
            sum += chances[i];
            if (rd < sum)
            {
                return (i + 1);
            }
        }
        return 1;
    }



    void ClickBegin(GameObject button)
    {
        // While a spin runs, further clicks are ignored so WonTier cannot change mid-animation.
        if (IsMoveing)
        {
            return;
        }
        UIMainMenu ui = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>();
        // The free spin is spent and saved before the roll, so closing or disabling during the
        // animation does not give it back.
        if (CInstance<DataManager>.GetInstance().playerData.FreeRafNum == 1)
        {
            CInstance<DataManager>.GetInstance().playerData.FreeRafNum = 0;
            CInstance<DataManager>.GetInstance().SaveUser("FreeRafNum", 0);
            WonTier = RollTier(FreeChances);//获得随机到的档
        }
        else
        {
            //判断金砖是否足够
            if (ui.setAddGold(-UseMoney))
            {
                return;
            }
            WonTier = RollTier(Chances);//获得随机到的档
        }
        // The prize is fixed in WonTier before the animation starts, so the animation only has to
        // stop on it.
        StartCoroutine("Begin");
    }


    void ClickClose(GameObject button)
    {
        // Closing is blocked mid-spin because deactivating the GameObject would stop the
        // coroutines and leave IsMoveing true and the prize unpaid.
        if (IsMoveing)
        {
            return;
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The delay between steps starts at 0.4 s and drops by 0.05 s each step until it is at or
    /// below 0.06 s (about 0.05 s after seven steps). After that, each step counts toward sum, and
    /// once more than 50 fast steps have passed the phase hands over to Slow as soon as the lit
    /// slot is the won tier.
    /// </summary>
    IEnumerator Begin()
    {
        IsMoveing = true;
        float time = 0.4f;
        int sum = 0;
        bool isFirst = true;
        while (true)
        {
            if (isFirst)
            {
                isFirst = false;
                // The first step runs on the next frame, so the highlight moves at once instead of
                // after a 0.4 s wait.
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(time);
            }
            Choose.SetActive(false);
            Choose = GetChoose();
            Choose.SetActive(true);
            if (time > 0.06f)
            {
                time -= 0.05f;
            }
            else
            {
                sum++;
                // Handing over only while the winning slot is lit makes the slow phase start from
                // it, so Slow runs whole laps before it stops there.
                if (sum > 50 && Index == WonTier)
                {
                    StartCoroutine(Slow(time));
                    break;
                }
            }
        }

    }


    /// <summary>
    /// Adds 0.025 s to the delay after each step until it reaches 0.25 s, and then stops on the
    /// first step that lights the won tier and pays out. IsMoveing is cleared only after GetGood,
    /// so clicks stay blocked until the prize is granted.
    /// </summary>
    IEnumerator Slow(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);
            Choose.SetActive(false);
            Choose = GetChoose();
            Choose.SetActive(true);
            if (time < 0.25f)
            {
                time += 0.025f;
            }
            else
            {
                if (Index == WonTier)
                {
                    GetGood();
                    IsMoveing = false;
                    break;
                }
            }
        }

    }

    GameObject GetChoose()
    {
        // Wrapping happens before the read, so Index is never 8 when used as an array index, yet
        // it can still equal 8 right after slot 7 is lit, which matches tier 8.
        if (Index == 8)
        {
            Index = 0;
        }
        // Index is post-incremented, so after lighting slot k it holds k+1. That makes Index equal
        // to the 1-based tier number of the lit slot, which is what the WonTier checks compare
        // against. It wraps back to 0 after slot 7.
        return Chooses[Index++];
    }

    public void GetGood()
    {
        // Reads the prize for the won tier from the same table row whose weights chose it.
        Dictionary<string, string> line = LocalData.GetTableLine("raf", WonTier + "");
        int goodID = Int32.Parse(line["goodsID"]);
        int goodNum = Int32.Parse(line["goodsNum"]);
        AddGood(goodID, goodNum);
        // After any spin the label shows the paid cost, replacing the free-spin text that Init may
        // have set.
        this.BeginLabel.text = "消耗" + UseMoney + "金砖";
    }

    /// <summary>
    /// Each goods ID has its own check and an ID that matches none grants nothing and shows no
    /// dialog. 10001 adds money, 10003 adds gold, 10201 and 10301 add to saved part counters, and
    /// 1006 and 30006 grant a car or weapon.
    /// </summary>
    void AddGood(int goodId, int num)
    {
        JsonData diaData = new JsonData();
        if (goodId == 10001)
        {
            UIMainMenu ui = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>();
            ui.setAddMoney(num);
            // The bracketed hex codes are NGUI label color tags; "[-]" in the duplicate messages
            // ends the color.
            diaData["Data"] = "恭喜你获得: " + "\n\n" + "[FFF700FF]" + num + "美金";
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, diaData);
        }
        if (goodId == 10003)
        {
            UIMainMenu ui = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>();
            ui.setAddGold(num);
            diaData["Data"] = "恭喜你获得: " + "\n\n" + "[FFF700FF]" + num + "金砖";
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, diaData);
        }
        if (goodId == 10201)
        {
            CInstance<DataManager>.GetInstance().playerData.CarPart += num;
            CInstance<DataManager>.GetInstance().SaveUser("CarPart", CInstance<DataManager>.GetInstance().playerData.CarPart);
            // The display name comes from the item dictionary, so a goods ID missing there throws
            // after the part count has already been saved.
            string name = CInstance<DataManager>.GetInstance().read.ItemDict[goodId].name;
            diaData["Data"] = "恭喜你获得: " + "\n\n" + "[FFF700FF]" + name + "*" + num;
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, diaData);
        }
        if (goodId == 10301)
        {
            CInstance<DataManager>.GetInstance().playerData.WeaPart += num;
            CInstance<DataManager>.GetInstance().SaveUser("WeaPart", CInstance<DataManager>.GetInstance().playerData.WeaPart);
            string name = CInstance<DataManager>.GetInstance().read.ItemDict[goodId].name;
            diaData["Data"] = "恭喜你获得: " + "\n\n" + "[FFF700FF]" + name + "*" + num;
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, diaData);
        }
        if (goodId == 1006)
        {
            // Ownership is checked first, so a car that is already owned is never added a second
            // time.
            if (CInstance<DataManager>.GetInstance().GetCarByID(goodId) == null)
            {
                CarData newCarData = CInstance<DataManager>.GetInstance().AddCarDataByCarID(goodId);
                diaData["Data"] = "恭喜你获得: " + "\n\n" + "[FFF700FF]" + CInstance<DataManager>.GetInstance().read.CarDataDict[newCarData.CarId].name;
                CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, diaData);
            }
            else
            {
                // A duplicate is converted into gold. The amount comes from the "gold" column of
                // the won tier's row, which is the WonTier field, not the goodId parameter.
                int convertedGold = Int32.Parse(LocalData.GetValue("raf", WonTier + "", "gold"));
                UIMainMenu ui = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>();
                ui.setAddGold(convertedGold);
                CarData ownedCar = CInstance<DataManager>.GetInstance().GetCarByID(goodId);
                diaData["Data"] = "已有[01FF0EFF]" + CInstance<DataManager>.GetInstance().read.CarDataDict[ownedCar.CarId].name + "[-]折算成: " + "\n\n" + "[FFF700FF]" + convertedGold+"金砖";
                CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, diaData);
            }
        }
        if (goodId == 30006)
        {
            if (CInstance<DataManager>.GetInstance().GetWeaponByID(goodId) == null)
            {
                MoutingBase newWeaponData = CInstance<DataManager>.GetInstance().AddWeaponByWeaponID(goodId);
                diaData["Data"] = "恭喜你获得: " + "\n\n" + "[FFF700FF]" + CInstance<DataManager>.GetInstance().read.MountingDict[newWeaponData.ID].name;
                CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, diaData);
            }
            else
            {
                // Same duplicate rule as the car branch: the gold comes from the won tier's "gold"
                // column.
                int convertedGold = Int32.Parse(LocalData.GetValue("raf", WonTier + "", "gold"));
                UIMainMenu ui = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIMainMenu>();
                ui.setAddGold(convertedGold);
                MoutingBase ownedWeapon = CInstance<DataManager>.GetInstance().GetWeaponByID(goodId);
                diaData["Data"] = "已有[01FF0EFF]" + CInstance<DataManager>.GetInstance().read.MountingDict[ownedWeapon.ID].name + "[-]折算成: " + "\n\n" + "[FFF700FF]" + convertedGold + "金砖";
                CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateDiaglg, diaData);
            }
        }


    }

}
