/*
 * Shows a read-only table of career statistics. On Start it wires the close button, takes the
 * Career record of the car that DataManager.GetCarByState returns, and writes seventeen of its
 * values as text into labels found by fixed paths under the UIGrid. The values are written once,
 * so the table does not refresh while the panel stays open.
 */
using UnityEngine;

public class Achievement : UIBase {
	// Use this for initialization
	void Start () {

        UIButton closeBut = transform.Find("Pic_AchiFrame/Btn_Fanhui").GetComponent<UIButton>();
        UIEventListener.Get(closeBut.gameObject).onClick = CloseUI;

        // Each label sits at Line<n>/Item<m>/Lab_Text under this grid; if a row is renamed or
        // moved in the prefab, Find returns null and the GetComponent call on it throws.
        Transform panel = transform.Find("Pic_AchiFrame/Panel_Achi/UIGrid");

        Career career= CInstance<DataManager>.GetInstance().GetCarByState().career;
        panel.Find("Line1/Item1/Lab_Text").GetComponent<UILabel>().text = career.AllMileage.ToString();
        panel.Find("Line1/Item2/Lab_Text").GetComponent<UILabel>().text = career.GetChampionCount.ToString();
        panel.Find("Line2/Item1/Lab_Text").GetComponent<UILabel>().text = career.ArenaMileage.ToString();
        panel.Find("Line2/Item2/Lab_Text").GetComponent<UILabel>().text = career.MaxSeasonRank.ToString();
        // Line3 fills only Item1; no Item2 label is written for that row.
        panel.Find("Line3/Item1/Lab_Text").GetComponent<UILabel>().text = career.PropMileage.ToString();
        panel.Find("Line4/Item1/Lab_Text").GetComponent<UILabel>().text = career.ArenaHighIntegral.ToString();
        panel.Find("Line4/Item2/Lab_Text").GetComponent<UILabel>().text = career.ArenaCount.ToString();
        panel.Find("Line5/Item1/Lab_Text").GetComponent<UILabel>().text = career.SinglePropHighScore.ToString();
        panel.Find("Line5/Item2/Lab_Text").GetComponent<UILabel>().text = career.ArenaChampionCount.ToString();
        panel.Find("Line6/Item1/Lab_Text").GetComponent<UILabel>().text = career.PassStar.ToString();
        panel.Find("Line6/Item2/Lab_Text").GetComponent<UILabel>().text = career.PropCount.ToString();
        panel.Find("Line7/Item1/Lab_Text").GetComponent<UILabel>().text = career.GetDollars.ToString();
        panel.Find("Line7/Item2/Lab_Text").GetComponent<UILabel>().text = career.UsePropCount.ToString();
        panel.Find("Line8/Item1/Lab_Text").GetComponent<UILabel>().text = career.ChangeDressCount.ToString();
        panel.Find("Line8/Item2/Lab_Text").GetComponent<UILabel>().text = career.PropChampionCount.ToString();
        panel.Find("Line9/Item1/Lab_Text").GetComponent<UILabel>().text = career.ChangeColorCount.ToString();
        panel.Find("Line9/Item2/Lab_Text").GetComponent<UILabel>().text = career.DamageCount.ToString();
    }
    private void CloseUI(GameObject go)
    {
        Close();
    }
}
