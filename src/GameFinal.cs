/*
 * Reports a level failure for the current scene's map when Start runs, wires the OK, again and
 * intensify buttons, and shows the current car's body sprite. Each button only hands a GameState
 * to GameManager, which does the actual restarting or leaving. The two exit buttons differ only in
 * the name placed in the JsonData and in whether canShowGameDaily is cleared first.
 */
using UnityEngine;
using LitJson;

public class GameFinal : UIBase
{
    // Use this for initialization
    void Start()
    {
		///日志
		DCLevels.fail(CInstance<DataManager>.GetInstance().read.GetMapDataById(CInstance<DataManager>.GetInstance().SceneID).name, "死亡");
        //ok;
        UIButton GoOk = transform.Find("Yuan/OkButton").GetComponent<UIButton>();
        UIEventListener.Get(GoOk.gameObject).onClick = Ok_Button;
        //again
        UIButton Goagain = transform.Find("Yuan/AagainButton").GetComponent<UIButton>();
        UIEventListener.Get(Goagain.gameObject).onClick = again_Button;

        UIButton GoIntensify = transform.Find("Yuan/IntensifyButton").GetComponent<UIButton>();
        UIEventListener.Get(GoIntensify.gameObject).onClick = IntensifyButton;

        //当前车辆ID;
        int currCarid= CInstance<DataManager>.GetInstance().GetCarByState().CarId;
        //通过车辆ID获取车辆数据;
        CarSeverData carData = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(currCarid);
        //获取车辆的图片;
        Sprite[] CarSprite = Resources.LoadAll<Sprite>("Atlases/Main/CarSprite2D");

        //UI图片赋初真图片;
        UI2DSprite CarImg = transform.Find("Yuan/CarImg").GetComponent<UI2DSprite>();
        // Scans every sprite loaded from the atlas for the one named by the car's imgName; if none
        // matches, CarImg keeps whatever sprite it already had.
        foreach (Sprite item in CarSprite)
        {
            if (item.name == carData.imgName)
            {
                CarImg.sprite2D = item;
                break;
            }
        }

    }
    //再来一次;
    private void again_Button(GameObject go)
    {
		CInstance<GameManager>.GetInstance().AddGameState(GameState.AgainLevel);
    }
    //退出;
    private void Ok_Button(GameObject go)
    {
        JsonData data = new JsonData();
        data["name"] = "None";
        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateExitFight, data);
    }

    //提会此场内容;
    private void IntensifyButton(GameObject go)
    {
        JsonData data = new JsonData();
        data["name"] = "INTENSIFY";
		// Cleared before the exit state is queued, so anything that reads canShowGameDaily while
		// handling this exit already sees false.
		CInstance<DataManager>.GetInstance().canShowGameDaily = false;
        CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameStateExitFight, data);
    }
}
