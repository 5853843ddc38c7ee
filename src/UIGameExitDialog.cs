/*
 * Quit confirmation dialog that freezes game time while shown. Enabling it pauses either the
 * battle music or the menu BGM; disabling it restores a time scale of 1 and resumes the matching
 * audio.
 */
using UnityEngine;

public class UIGameExitDialog : UIBase {

	// Use this for initialization
	void Awake () {
        BeforAwake();
	}
    void OnEnter()
    {
    }

    public void OnDisable()
    {
        Time.timeScale = 1;
        if(BattleFieldManager.GetInstance().MainUI != null)
            BattleFieldManager.GetInstance().MainUI._PauseUI(true);
        else
        {
            GameManager.GetInstance().ResumeBGM();
        }
    }

    public void OnEnable()
    {
		Time.timeScale = 0f; //Must be pause first then do the music logic anyway;
        if(BattleFieldManager.GetInstance().MainUI != null)
            BattleFieldManager.GetInstance().ChangeMusicState(true);
        else
        {
            GameManager.GetInstance().PauseBGM();
        }

    }

    public override void ButtonClick(GameObject go)
    {
        if (go.name == "but_close")
        {
            Close();
        }
        else if (go.name == "but_yes")
        {
            // Only but_yes exits the application; but_close and but_no both just close the dialog,
            // and OnDisable then resumes time and music.
            Application.Quit();
        }
        else if (go.name == "but_no")
        {
            Close();
        }
    }
}
