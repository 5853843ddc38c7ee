/*
 * Settings panel for music volume. The slider starts at the saved musicValue, and every change is
 * pushed to GameManager and MusicManager and saved to the player data. Its other buttons close the
 * panel, open the About state or swap this panel for the UI_change prefab.
 */
using UnityEngine;

public class changeMusicValue : UIBase {

	private UISlider musicSlider;

	void Start () {
		musicSlider = transform.Find("pic_bg/slide").GetComponent<UISlider>();
		// The handler is added before the saved value is assigned, so that assignment can run
		// ChangeValue once and save the same value again.
		EventDelegate.Add(musicSlider.onChange, ChangeValue);
        musicSlider.value = CInstance<DataManager>.GetInstance().playerData.musicValue;

		UIButton closeBtn = transform.Find("pic_bg/but_close").GetComponent<UIButton>();
		UIEventListener.Get(closeBtn.gameObject).onClick = CloseUI;

		UIButton aboutBtn = transform.Find("pic_bg/but_about").GetComponent<UIButton>();
		UIEventListener.Get(aboutBtn.gameObject).onClick = OpenAbout;

        GameObject changeBtn = transform.Find("pic_bg/btn_change").gameObject;
        UIEventListener.Get(changeBtn).onClick = ClickChange;
	}

	private void CloseUI(GameObject go) {
		Close();
	}

	private void ChangeValue() {
        CInstance<GameManager>.GetInstance().changeValueMusic(musicSlider.value);
        CInstance<MusicManager>.GetInstance().ChangeVolume(musicSlider.value);
        CInstance<DataManager>.GetInstance().playerData.musicValue = musicSlider.value;
        CInstance<DataManager>.GetInstance().SaveUser("musicValue", musicSlider.value); 
	}

	private void OpenAbout(GameObject go) {
		CInstance<GameManager>.GetInstance().AddGameState(GameState.EGameAbout);
	}

    private void ClickChange(GameObject button)
    {
        GameObject changePrefab = Resources.Load("Prefabs/UI/UI_change") as GameObject;
        // The new panel goes under this panel's parent before this one is destroyed, so it takes
        // this panel's place.
        NGUITools.AddChild(transform.parent.gameObject, changePrefab);
        GameObject.Destroy(gameObject);
    }
}
