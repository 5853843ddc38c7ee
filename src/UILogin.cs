/*
 * Login screen. Start requests login data and plays the intro audio at the saved music volume. The
 * Enter button runs requestLoginData, which resets daily and monthly counters when the date
 * changes, applies the music volume, then sends the player to the battle scene or the menu.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class UILogin : UIBase {

    public AudioSource effectAudio;

    private static Dictionary<string, int> eh;
	void Start () {
        // OnButtonClick receives the clicked button's name; only Enter does anything, while
        // QQLogin and WetChatLogin fall through without action.
        ButtonEvent += OnButtonClick;

        Debug.Log("json data :" + _data["test"].ToString());
        btnEventEable = true;
        
        CInstance<DataManager>.GetInstance().ReceiveData(NetCommand.ELoginUser, null);
        effectAudio.volume = CInstance<DataManager>.GetInstance().playerData.musicValue;
        effectAudio.Play();

	}
    public void OnButtonClick(string name)
    {
        switch (name)
        {
            case "Enter":
                requestLoginData();
                break;
            case "QQLogin":
                break;
            case "WetChatLogin":
                break;
            default:
                break;
        }

    }

    private void requestLoginData()
    {
        DCEvent.onEvent("clickLogin");
        // Only the day number is compared. Example: a last login on day 5 of March and a login now
        // on day 5 of April make this false, so DailyIsReward and monthIsReward are not reset, and
        // only dayCount and FreeRafNum change in the month block.
        bool isNewDayOfMonth = System.DateTime.Now.Day != CInstance<DataManager>.GetInstance().playerData.dayOfMonth;
        if (isNewDayOfMonth)
        {
	    CInstance<DataManager>.GetInstance().playerData.dayCount++;
            CInstance<DataManager>.GetInstance().SaveUser("dayCount",CInstance<DataManager>.GetInstance().playerData.dayCount);
            CInstance<DataManager>.GetInstance().playerData.dayOfMonth = System.DateTime.Now.Day;
            CInstance<DataManager>.GetInstance().SaveUser("dayOfMonth", System.DateTime.Now.Day);

            CInstance<DataManager>.GetInstance().playerData.DailyIsReward = 0;
            CInstance<DataManager>.GetInstance().SaveUser("DailyIsReward", 0);

            CInstance<DataManager>.GetInstance().playerData.monthIsReward = 0;
            CInstance<DataManager>.GetInstance().SaveUser("monthIsReward", 0);

            CInstance<DataManager>.GetInstance().playerData.FreeRafNum = 1;
            CInstance<DataManager>.GetInstance().SaveUser("FreeRafNum", 1);
 
        };
        if (System.DateTime.Now.Month != CInstance<DataManager>.GetInstance().playerData.month)
        {
            // A new month counts the login day here only when the day number did not change.
            if (CInstance<DataManager>.GetInstance().playerData.month != -1 && !isNewDayOfMonth)
            {
                CInstance<DataManager>.GetInstance().playerData.dayCount++;
                CInstance<DataManager>.GetInstance().SaveUser("dayCount", CInstance<DataManager>.GetInstance().playerData.dayCount);
            }
            CInstance<DataManager>.GetInstance().playerData.FreeRafNum = 1;
            CInstance<DataManager>.GetInstance().SaveUser("FreeRafNum", 1);

            CInstance<DataManager>.GetInstance().playerData.month = System.DateTime.Now.Month;
            CInstance<DataManager>.GetInstance().SaveUser("month", System.DateTime.Now.Month);
        };
        float MusicValue = CInstance<DataManager>.GetInstance().playerData.musicValue;
       GameManager.GetInstance().changeValueMusic(MusicValue);
        MusicManager.GetInstance().ChangeVolume(MusicValue);
        // Guidance values 0 through 7 send the player to scene 101 through the battle state; -1 or
        // any value above 7 goes to the menu loading state.
        if (CInstance<DataManager>.GetInstance().playerData.guidance <= 7&& CInstance<DataManager>.GetInstance().playerData.guidance>-1)
        {
            CInstance<DataManager>.GetInstance().SceneID = 101;
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateBattle);
        }
        else
        {
            CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameLoadingMenu);
  
        }
    }
}
