using UnityEngine;

public class Achievement : UIBase {
	// Use this for initialization
	void Start () {

        UIButton closeBut = transform.Find("Pic_AchiFrame/Btn_Fanhui").GetComponent<UIButton>();
        UIEventListener.Get(closeBut.gameObject).onClick = CloseUI;

        Transform panle = transform.Find("Pic_AchiFrame/Panel_Achi/UIGrid");

        Career career= CInstance<DataManager>.GetInstance().GetCarIdByState().career;
        panle.Find("Line1/Item1/Lab_Text").GetComponent<UILabel>().text = career.AllMileage.ToString();
        panle.Find("Line1/Item2/Lab_Text").GetComponent<UILabel>().text = career.GetChampionCount.ToString();
        panle.Find("Line2/Item1/Lab_Text").GetComponent<UILabel>().text = career.ArenaMileage.ToString();
        panle.Find("Line2/Item2/Lab_Text").GetComponent<UILabel>().text = career.MaxSeasonRank.ToString();
        panle.Find("Line3/Item1/Lab_Text").GetComponent<UILabel>().text = career.PropMileage.ToString();
        panle.Find("Line4/Item1/Lab_Text").GetComponent<UILabel>().text = career.ArenaHighIntegral.ToString();
        panle.Find("Line4/Item2/Lab_Text").GetComponent<UILabel>().text = career.ArenaCount.ToString();
        panle.Find("Line5/Item1/Lab_Text").GetComponent<UILabel>().text = career.SinglePropHighScore.ToString();
        panle.Find("Line5/Item2/Lab_Text").GetComponent<UILabel>().text = career.ArenaChampionCount.ToString();
        panle.Find("Line6/Item1/Lab_Text").GetComponent<UILabel>().text = career.PassStar.ToString();
        panle.Find("Line6/Item2/Lab_Text").GetComponent<UILabel>().text = career.PropCount.ToString();
        panle.Find("Line7/Item1/Lab_Text").GetComponent<UILabel>().text = career.GetDollars.ToString();
        panle.Find("Line7/Item2/Lab_Text").GetComponent<UILabel>().text = career.UsePropCount.ToString();
        panle.Find("Line8/Item1/Lab_Text").GetComponent<UILabel>().text = career.ChangeDressCount.ToString();
        panle.Find("Line8/Item2/Lab_Text").GetComponent<UILabel>().text = career.PropChampionCount.ToString();
        panle.Find("Line9/Item1/Lab_Text").GetComponent<UILabel>().text = career.ChangeColorCount.ToString();
        panle.Find("Line9/Item2/Lab_Text").GetComponent<UILabel>().text = career.DamageCount.ToString();
    }
    private void CloseUI(GameObject go)
    {
        Close();
    }
}
