/*
 * Shows a car's effects: an accelerator flame and a nitrogen flame that exclude each other, a
 * pooled explosion with sound, and a one-off destruction animation. The two flame setters call
 * each other, and their checks for an unchanged state end that recursion, so turning nitrogen off
 * switches the accelerator flame on.
 */
using UnityEngine;

public class CarEffectControl : MonoBehaviour {

    public GameObject Accelerator;
    public GameObject Nitorgen;
    public GameObject Nitorgen02;
    public GameObject DestroyBomb;
    public AudioClip BombAudio;
    public AudioSource NitorgenAudio;
    public GameObject DestroyAnim;

    void Awake()
    {
        //设置同样layer
        Transform[] children=transform.GetComponentsInChildren<Transform>();
        // Puts every child on this object's layer, so all effect children share the car's layer.
        for(int i=0;i< children.Length;i++)
        {
            children[i].gameObject.layer = gameObject.layer;
        }

        //加速器声音
        if(NitorgenAudio!=null)
        {
            CInstance<MusicManager>.GetInstance().AddOtherPlayer(NitorgenAudio);
        }
    }

    public void SetAcceleratorEffect(bool bDisplay)
    {
        // Returning when the state is unchanged, or when Accelerator is null, also stops the
        // mutual calls with SetNitorgenEffect.
        if(Accelerator==null||bDisplay==Accelerator.activeSelf)
        {
            return;
        }
        Accelerator.SetActive(bDisplay);
        Accelerator.layer = DefineLayerName.GetEffectLayer();
        if (bDisplay)
        {
            SetNitorgenEffect(false);
        }
    }
    public void SetNitorgenEffect(bool bDisplay)
    {
        if (Nitorgen != null && bDisplay != Nitorgen.activeSelf)
        {
            Nitorgen.SetActive(bDisplay);
            Nitorgen.layer = DefineLayerName.GetEffectLayer();
        }
        if (Nitorgen02 != null && bDisplay != Nitorgen02.activeSelf)
        {
            Nitorgen02.SetActive(bDisplay);
            Nitorgen02.layer = DefineLayerName.GetEffectLayer();
        }
        
        if (bDisplay)
        {
            SetAcceleratorEffect(false);
            if ((NitorgenAudio) && !NitorgenAudio.isPlaying)
            {
                NitorgenAudio.loop = true;
                NitorgenAudio.Play();
            }
        }
        else
        {
            // SetAcceleratorEffect(true) calls back here with false, which finds the nitrogen
            // flames already hidden and asks again for an accelerator flame that is already on, so
            // the calls stop there.
            SetAcceleratorEffect(true);
            if ((NitorgenAudio) && NitorgenAudio.isPlaying)
            {
                NitorgenAudio.Stop();
            }
        }
    }

    public void CloseAllTailGas()
    {
        // Order matters: hiding nitrogen switches the accelerator flame on, so it is hidden
        // second.
        SetNitorgenEffect(false);
        SetAcceleratorEffect(false);
    }


    public void Bomb(Vector3 Pos)
    {
        if (DestroyBomb == null) return;
        // Takes a pooled copy by prefab name, creating one under the effect layer only if the pool
        // returns none, and makes sure it has a DestroyByTime before playing it.
        GameObject bombObj= CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(DestroyBomb.name);
        if(bombObj==null)
        {
            bombObj = GameObject.Instantiate(DestroyBomb);
            bombObj.transform.parent =CInstance<BattleFieldManager>.GetInstance().GetEffectLayer().transform;
        }
        DestroyByTime byTime = bombObj.GetComponent<DestroyByTime>();
        if (byTime == null)
        {
            byTime = bombObj.AddComponent<DestroyByTime>();
        }
        byTime.Play();
        //播放声音
        if (BombAudio != null)
        {
            CInstance<BattleFieldManager>.GetInstance().PlaySound(BombAudio, false);
        }
        bombObj.layer = DefineLayerName.GetEffectLayer();
        bombObj.transform.position = Pos;
    }

    public void DestoryAnim(Vector3 pos)
    {
        if (DestroyAnim == null) return;
        // Always makes a fresh copy, with its DestroyByTime given a 6-second duration.
        GameObject temp = GameObject.Instantiate(DestroyAnim);
        temp.transform.parent = CInstance<BattleFieldManager>.GetInstance().GetEffectLayer().transform;
        DestroyByTime byTime = temp.GetComponent<DestroyByTime>();
        if (byTime == null)
        {
            byTime = temp.AddComponent<DestroyByTime>();
        }
        byTime.Duration = 6f;
        byTime.Play();
        temp.transform.position = pos;
    }
}
