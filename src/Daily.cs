/*
 * Builds the daily login reward panel and grants a claimed reward. Start walks every DayReward and
 * sets each day's icon from whichever of the car, weapon or item tables knows the reward id. It
 * marks days up to playerData.dailyRewardCount as claimed and, if today's reward is still
 * unclaimed, wires the next day's button and adds a glow effect. rewardButton consumes that button
 * once: it saves the new count and the claimed flag, then grants the reward through DataManager or
 * the main menu.
 */
using UnityEngine;
using DG.Tweening;

public class Daily : UIBase
{
    /// <summary>
    /// Holds the glow added to the claimable day so that rewardButton can destroy it.
    /// </summary>
    private GameObject effect;
    
        void Start()
		{
            // The order of the dictionary values does not matter, since each entry writes only to
            // the pic_ node named by its weekOfDay.
            foreach (DayReward data in CInstance<DataManager>.GetInstance().read.dayRewardDict.Values)
            {
                int dailyCount = CInstance<DataManager>.GetInstance().playerData.dailyRewardCount;
                CarSeverData carData = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(data.RewardId);
                Mountig weaponData = CInstance<DataManager>.GetInstance().read.GetMountingById(data.RewardId);
                ItemData itemData = CInstance<DataManager>.GetInstance().read.GetItemById(data.RewardId);
                // A reward id is tried as a car first, then a weapon, then an item; the first
                // table that returns data sets the atlas and sprite.
                if (carData != null)
                {
                    UISprite img = transform.Find("pic_darly/pic_" + data.weekOfDay + "/award").GetComponent<UISprite>();
                    img.atlas = CarViewAtlas;
                    img.spriteName = carData.imgName;
                }

                else if (weaponData != null)
                {
                    UISprite img = transform.Find("pic_darly/pic_" + data.weekOfDay + "/award").GetComponent<UISprite>();
                    img.atlas = weaponAtlas;
                    img.spriteName = weaponData.img;
                }
                else if (itemData != null)
                {
                    UISprite img = transform.Find("pic_darly/pic_" + data.weekOfDay + "/award").GetComponent<UISprite>();
                    img.atlas = itemAtlas;
                    img.spriteName = itemData.img;
                }

                // Days up to the claimed count show the claimed stamp; for example, a count of 3
                // stamps days 1 to 3.
                if (dailyCount >=data.weekOfDay)
                {
                    transform.Find("pic_darly/pic_" + data.weekOfDay + "/pic_get").gameObject.SetActive(true);

                }
                else
                {
                    // Only the day right after the claimed count is clickable, and only when
                    // DailyIsReward is not 1; its day number is stored on the button for
                    // rewardButton to parse.
                    if (dailyCount + 1 == data.weekOfDay && CInstance<DataManager>.GetInstance().playerData.DailyIsReward!=1) 
                    {
                        UIButton button = transform.Find("pic_darly/pic_" + (dailyCount + 1)).GetComponentInChildren<UIButton>(false);
                        UIEventListener.Get(button.gameObject).onClick = rewardButton;
                        button.gameObject.SetUserData(data.weekOfDay);
                        if (dailyCount + 1 == 7)
                        {
                            effect = LsTools.AddChild(transform.Find("pic_darly/pic_" + (dailyCount + 1)).gameObject, "Effect/UIEffect/effect_denglujiangli1");
                            effect.transform.localPosition = new Vector3(-1.5f, 5, 0);
                            effect.transform.localScale = new Vector3(500, 500, 0);
                        }
                        else
                        {
                            effect = LsTools.AddChild(transform.Find("pic_darly/pic_" + (dailyCount + 1)).gameObject, "Effect/UIEffect/effect_denglujiangli");
                            effect.transform.localPosition = new Vector3(0, 7, 0);
                            effect.transform.localScale = new Vector3(700, 700, 0);
                        }
                    }
                    transform.Find("pic_darly/pic_" + data.weekOfDay + "/pic_get").gameObject.SetActive(false);
                }
            }

            if (CInstance<DataManager>.GetInstance ().playerData.guidance  == 17) 
            {
                CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameTalk);
            }
		}

    private void rewardButton(GameObject go)
    {
        Destroy(effect);
        // Disabling the collider stops a second click from granting the reward again.
        go.GetComponent<BoxCollider>().enabled = false;
        go.transform.Find("pic_get").gameObject.SetActive(true);
        // From() plays the stamp from scale 6 down to its current scale over half a second.
        go.transform.Find("pic_get").DOScale(6, 0.5f).From().SetEase(Ease.InOutQuint);
        // The += inside the argument updates playerData first, and the new count is what SaveUser
        // receives.
        CInstance<DataManager>.GetInstance().SaveUser("dailyRewardCount",CInstance<DataManager>.GetInstance().playerData.dailyRewardCount+=1);
        CInstance<DataManager>.GetInstance().playerData.DailyIsReward=1;
        CInstance<DataManager>.GetInstance().SaveUser("DailyIsReward",1);

        // The day number set in Start through SetUserData selects which DayReward to grant.
        int rewardId = int.Parse(go.GetUserData());
        DCEvent.onEvent("button","daily reward id : "+rewardId);
        DayReward data = CInstance<DataManager>.GetInstance().read.GetDayRewardByDayCount(rewardId);
        CarSeverData carData = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(data.RewardId);
        Mountig weaponData = CInstance<DataManager>.GetInstance().read.GetMountingById(data.RewardId);
        ItemData itemData = CInstance<DataManager>.GetInstance().read.GetItemById(data.RewardId);
        // Uses the same car, weapon, item precedence as Start. For items, only ids 10001 and 10003
        // are credited, through setAddMoney and setAddGold; other item ids grant nothing here.
        if (carData != null)
        {
            CInstance<DataManager>.GetInstance().AddCarDataByCarID(data.RewardId);
        }
        else if (weaponData != null)
        {
            CInstance<DataManager>.GetInstance().AddWeaponByWeaponID(data.RewardId);
        }
        else if (itemData != null)
        {
            UIMainMenu uimain = CInstance<GameManager>.GetInstance()._panelMain.GetComponentInChildren<UIMainMenu>();
            if (data.RewardId == 10001)
            {
                uimain.setAddMoney(data.RewardCount, "每日登陆");
            }
            else if (data.RewardId == 10003)
            {
                uimain.setAddGold(data.RewardCount, "每日登陆");
            }
        }
    }
}
