/*
 * Fills one map entry in a scrolling list from its MapData. Name, thumbnail and hint are always
 * set, then either a lock icon with an unlock prompt or the map's win condition. mapItemLoopData
 * wraps a MapData for the Syvenex loop list.
 */
using UnityEngine;

public class mapItemLoop : MonoBehaviour {

	public void SetMapItemConfig(MapData mapData,int state){
		this.gameObject.SetUserData(mapData.id);
		// The GameObject is named by map id, so map 12's entry is named "12".
		this.gameObject.name = mapData.id+"";
		transform.Find("Pic_Map1").GetComponent<UISprite> ().spriteName = mapData.smallImg;
		transform.Find ("BestFrame/Lab_goal").GetComponent<UILabel> ().text = mapData.hint;
        // State 0 is locked, and the prompt names the previous map: locked map 5 reads 成功挑战, then
        // map 4's name, then 后解锁. A map with an id one lower must exist.
        if (state == 0)
        {
            transform.Find("Pic_name/Lab_name").GetComponent<UILabel>().text = mapData.name;
            transform.Find("Pic_Lock").gameObject.SetActive(true);
            print(transform.Find("BestFrame/Lab_prompt"));
            print(transform.Find("BestFrame/Lab_prompt").GetComponent<UILabel>());
            print(mapData.id);
            print(CInstance<DataManager>.GetInstance().read.GetMapDataById(mapData.id - 1));
            print(CInstance<DataManager>.GetInstance().read.GetMapDataById(mapData.id - 1).name);
            transform.Find("BestFrame/Lab_prompt").GetComponent<UILabel>().text = "成功挑战"
                + CInstance<DataManager>.GetInstance().read.GetMapDataById(mapData.id - 1).name
                + "后解锁";
        }
        else
        {
            transform.Find("Pic_name/Lab_name").GetComponent<UILabel>().text = mapData.name;
            transform.Find("BestFrame/Lab_prompt").GetComponent<UILabel>().text = mapData.winCondition;
            transform.Find("Pic_Lock").gameObject.SetActive(false);
        }
	}
}

public class mapItemLoopData:Syvenex_LoopItemData
{
    public MapData mapData;
    public mapItemLoopData(MapData data)
    {
        this.mapData = data;
    }
}
