/*
 * Runs the battle results screen. Start records the level completion with DCLevels and fetches the
 * clearing data. It then turns off the background UI object and starts coRefreshNum. That
 * coroutine tweens the top numbers for 1 s, then the gold for 1 s, and then calls _ToComplete.
 * Update redraws every label from the *_Num fields each frame. _ToComplete does its work only
 * once: it applies the map's percentage bonuses, snaps the numbers to their targets, and saves
 * score, distance, best endless score, money and level progress. A button click also calls
 * _ToComplete. A Back or Next click that arrives before completion only finishes the count, and a
 * later click leaves the battle with a mode name.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIBattleClearing : UIBase 
{
    UILabel HistoryMaxScore;
    int HistoryMaxScore_Num;

    UILabel Score;
    int Score_Num;

    UILabel Distance;
    int Distance_Num;

    UILabel RewardGold;
    int RewardGold_Num;

    BattleClearingData MyData;

    /// <summary>
    /// Guards the one-time bonus and saving in _ToComplete. Without it, every call would multiply
    /// the score again and save the money again.
    /// </summary>
    bool RefreshComplete;

    void Start()
    {
        DCLevels.complete(CInstance<DataManager>.GetInstance().read.GetMapDataById(CInstance<DataManager>.GetInstance().SceneID).name);

        MyData = CInstance<BattleFieldManager>.GetInstance().GetClearingData();

        // 关闭背景音乐
        CInstance<GameManager>.GetInstance()._uiBg.gameObject.SetActive(false);

        RefreshComplete = false;
        // The labels are looked up further down in Start. Update, which writes them, only runs
        // after Start has finished.
        StartCoroutine(coRefreshNum());

        // Guidance step 7 queues the talk state over the results screen.
        if (_IsGuidance())
        {
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameTalk);
        }

        #region 获取Label
        string TOPCanvasPath = "FinishFrame/MIDFrame/TOP/";
        string MIDCanvasPath = "FinishFrame/MIDFrame/MID/";
        string BOTCanvasPath = "FinishFrame/MIDFrame/BOT/";

        //TOP
        HistoryMaxScore = transform.FindChild(TOPCanvasPath + "Pic_BestScore/Lab_NumBestScore").GetComponent<UILabel>();
        Score = transform.FindChild(TOPCanvasPath + "Pic_ThisScore/Lab_NumThisScore").GetComponent<UILabel>();
        Distance = transform.FindChild(TOPCanvasPath + "Pic_Distance/Lab_NumDistance").GetComponent<UILabel>();
        
        //BOT
        RewardGold = transform.FindChild(BOTCanvasPath + "Pic_Jiangli/Lab_NumJiangli").GetComponent<UILabel>();
        #endregion
    }

    void Update()
    {
        _NumUpdate();
    }

    public override void ButtonClick(GameObject go)
    {
        base.ButtonClick(go);


        LitJson.JsonData exitParams = new LitJson.JsonData();

        if (go.name == "Btn_Back")
        {
            // At guidance step 8, Back ends the tutorial dialogue instead of leaving the battle.
            if (CInstance<DataManager>.GetInstance().playerData.guidance == 8)
            {
                CInstance<GameManager>.GetInstance().uiGuidance.GetComponent<TalkMsg>().SetEndData();
            }
            else
            {
                // _ToComplete returns false on the call that does the final work. So a Back click
                // during the count only completes it, and the next Back click exits.
                if (_ToComplete())
                {
                    exitParams["name"] = "None";
                    CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateExitFight, exitParams);
                }
            }
        }
        else if (go.name == "Btn_Next")
        {
            if (_ToComplete())
            {
                // Next passes the current mode's name so the exit state can return to that mode.
                if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.ENDLESS_MODE)
                {
                    exitParams["name"] = "ENDLESS_MODE";
                }
                else
                {
                    exitParams["name"] = "CHALLENGE_MODE";
                }

                CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateExitFight, exitParams);
            }
        }


        // The vehicle unlock check runs on every click, even one that only finished the count-up.
        // Each click unlocks at most the first qualifying vehicle not yet owned, in dictionary order.
        if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.ENDLESS_MODE)
        {
            foreach (CarSeverData sever_data in CInstance<DataManager>.GetInstance().read.CarDataDict.Values)
            {
                if (sever_data.buyType == (int)BUYTYPE.ZUIGAODEFEN)
                {
                    if (sever_data.buy <= MyData.Score && CInstance<DataManager>.GetInstance().GetCarByID(sever_data.carID) == null)
                    {
                        CInstance<DataManager>.GetInstance().AddCarDataByCarID(sever_data.carID);
                        break;
                    }
                }
            }
        }
        else if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.CHALLENGE_MODE)
        {
            foreach (CarSeverData sever_data in CInstance<DataManager>.GetInstance().read.CarDataDict.Values)
            {
                if (sever_data.buyType == (int)BUYTYPE.ZHANYIYEMIAN)
                {
                    if (sever_data.buy <= CInstance<DataManager>.GetInstance().SceneID && CInstance<DataManager>.GetInstance().GetCarByID(sever_data.carID) == null)
                    {
                        CInstance<DataManager>.GetInstance().AddCarDataByCarID(sever_data.carID);
                        break;
                    }
                }
            }
        }

        // This and the time-scale reset run on every click, including a click that only finished
        // the count-up.
        CInstance<BattleFieldManager>.GetInstance().ClearAllData();
        Time.timeScale = 1;
    }

    System.Collections.IEnumerator coRefreshNum()
    {
        _RefreshTop();
        // Realtime waits match the tweens' SetUpdate(true), so the sequence also advances when
        // timeScale is 0.
        yield return new WaitForSecondsRealtime(1);
        _RefreshBot();
        yield return new WaitForSecondsRealtime(1.0f);
        // If a click already completed the screen, this call finds RefreshComplete set and returns
        // true without doing anything.
        _ToComplete();
    }

    void _RefreshTop()
    {
        Tweener tempTweener = DG.Tweening.DOTween.To(() => HistoryMaxScore_Num, x => HistoryMaxScore_Num = x, MyData.HistoryMaxScore, 1.0f);
        // SetUpdate(true) ignores time scale so the count-up runs during a paused battle; the id
        // lets _ToComplete kill it.
        tempTweener.SetUpdate(true).SetId(this);

        tempTweener = DG.Tweening.DOTween.To(() => Score_Num, x => Score_Num = x, MyData.Score, 1.0f);
        tempTweener.SetUpdate(true).SetId(this);

        tempTweener = DG.Tweening.DOTween.To(() => Distance_Num, x => Distance_Num = x, MyData.Distance, 1.0f);
        tempTweener.SetUpdate(true).SetId(this);
    }

    void _RefreshMid()
    {

    }

    void _RefreshBot()
    {
        Tweener tempTweener = DG.Tweening.DOTween.To(() => RewardGold_Num, x => RewardGold_Num = x, MyData.RewardGold, 1.0f);
        tempTweener.SetUpdate(true).SetId(this);
    }

    bool _ToComplete()
    {
        if (!RefreshComplete)
        {
            int sceneID = CInstance<BattleFieldManager>.GetInstance().battleConfig.SceneId;
            MapData mapData = CInstance<DataManager>.GetInstance().read.MapDict[sceneID];
            // Integer arithmetic truncates. For example, score 1234 with addScore 10 gives 1234 *
            // 110 / 100 = 1357.
            MyData.Score = MyData.Score * (100 + mapData.addScore) / 100;
            // The gold bonus uses the same truncating formula with the map's AddDollar percentage.
            MyData.RewardGold = MyData.RewardGold * (100 + mapData.AddDollar) / 100;

            CancelInvoke();
            RefreshComplete = true;
            // Stops the count-up tweens still running and jumps the displayed values straight to
            // their targets, which now include the bonus.
            DOTween.Kill(this);
            HistoryMaxScore_Num = MyData.HistoryMaxScore;
            Score_Num = MyData.Score;
            Distance_Num = MyData.Distance;
            RewardGold_Num = MyData.RewardGold;

            CInstance<DataManager>.GetInstance().SaveLevelScore(CInstance<BattleFieldManager>.GetInstance().battleConfig.SceneId, MyData.Score, MyData.Distance);

            // The saved best endless score only rises, and only in endless mode; in other modes it
            // is left untouched.
            if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() == GameMode.ENDLESS_MODE && MyData.Score > CInstance<DataManager>.GetInstance().playerData.MaxEndlessScore)
            {
                CInstance<DataManager>.GetInstance().playerData.MaxEndlessScore = MyData.Score;
                CInstance<DataManager>.GetInstance().SaveUser("MaxEndlessScore", CInstance<DataManager>.GetInstance().playerData.MaxEndlessScore);
                Debug.Log("最高得分: " + CInstance<DataManager>.GetInstance().playerData.MaxEndlessScore);
            }
            CInstance<DataManager>.GetInstance().SaveMoney(MyData.RewardGold);
            // Only non-endless battles advance the player's level progress.
            if (CInstance<BattleFieldManager>.GetInstance().GetGameMode() != GameMode.ENDLESS_MODE)
            {
                CInstance<DataManager>.GetInstance().AddLevel();
            }
            return false;
        }
        return true;
    }

    void _NumUpdate()
    {
        // MapDict's indexer throws KeyNotFoundException for a scene id it lacks, and this lookup
        // runs every frame.
        int sceneID = CInstance<BattleFieldManager>.GetInstance().battleConfig.SceneId;
        MapData mapData = CInstance<DataManager>.GetInstance().read.MapDict[sceneID];

        HistoryMaxScore.text = HistoryMaxScore_Num.ToString();
        // This label choice reads DataManager.mode, while the rest of the class reads
        // BattleFieldManager.GetGameMode(). In endless mode the map bonus percentage is shown next
        // to the number.
        if (CInstance<DataManager>.GetInstance().mode == GameMode.ENDLESS_MODE)
        {
            Score.text = Score_Num + "(+" + mapData.addScore + "%)";
        }
        else
        {
            Score.text = Score_Num.ToString();
        }
        Distance.text = Distance_Num.ToString() + " 米";
        if (CInstance<DataManager>.GetInstance().mode == GameMode.ENDLESS_MODE)
        {
            RewardGold.text = RewardGold_Num.ToString() + "(+" + mapData.AddDollar + "%)";
        }
        else
        {
            RewardGold.text = RewardGold_Num.ToString();
        }
    }

    bool _IsGuidance()
    {
        if (CInstance<DataManager>.GetInstance().playerData.guidance == 7)
        {
            return true;
        }
        return false;
    }
}
