using UnityEngine;

/// <summary>
/// Plays Sound once on start and again on each ResetData; isLoop is not passed, the call always
/// uses false.
/// </summary>
public class SoundPlayer : MonoBehaviour {

    public AudioClip Sound;

    public bool isLoop = false;


	// Use this for initialization
	void Start () {

        if (Sound)
        {
            CInstance<BattleFieldManager>.GetInstance().PlaySound(Sound,false);
        }


	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ResetData()
    {
        if (Sound)
        {
            CInstance<BattleFieldManager>.GetInstance().PlaySound(Sound, false);
        }
    }
}
