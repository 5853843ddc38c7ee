/*
 * Pools inactive GameObjects by name for reuse. AddGameObject files an object under its current
 * name and deactivates it. GetGameObject looks up the prefab name with "(Clone)" appended, takes
 * the most recently added entry and reactivates it. It then restarts the object's particles on the
 * effect layer and resets its SoundPlayer. It returns null when no entry is pooled.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabRetrieveManager : CInstance<PrefabRetrieveManager>
{
    private Dictionary<string, List<GameObject>> GameObjectCacheDic;

    public PrefabRetrieveManager()
    {
        GameObjectCacheDic = new Dictionary<string, List<GameObject>>();
    }

    public void AddGameObject(GameObject Obj)
    {
        // The key is the object's current name, so an instantiated clone is filed as, for example,
        // "Bullet(Clone)".
        string Key = Obj.name;
        if (GameObjectCacheDic.ContainsKey(Key))
        {
            GameObjectCacheDic[Key].Add(Obj);
        }
        else
        {
            List<GameObject> items = new List<GameObject>();
            items.Add(Obj);
            GameObjectCacheDic.Add(Key, items);
        }
        Obj.SetActive(false);
    }

    public GameObject GetGameObject(string objName)
    {
        // The prefab name "Bullet" becomes "Bullet(Clone)", matching the names AddGameObject
        // stored.
        string key = objName + "(Clone)";
        if (GameObjectCacheDic.ContainsKey(key))
        {
            int count = GameObjectCacheDic[key].Count;
            if(count > 0)
            {
                // Taking the last entry makes the pool last-in, first-out.
                GameObject Obj = GameObjectCacheDic[key][count - 1];
                GameObjectCacheDic[key].Remove(Obj);
                // A destroyed entry is dropped from the list and null is returned, even if other
                // entries remain.
                if (Obj == null)
                {
                    return null;
                }

                Obj.SetActive(true);
                _CheackParticle(Obj);
                _CheackSound(Obj);

                return Obj;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public T GetGameObjectComp<T>(string objName) where T : Component
    {
        Component tSrc = null;
        return tSrc as T;
    }

    public void Destroy()
    {
        Object.Destroy(this);
    }

    private void _CheackSound(GameObject obj)
    {
        SoundPlayer soundPlayer = obj.GetComponent<SoundPlayer>();
        if (soundPlayer != null)
        {
            soundPlayer.ResetData();
        }
    }

    private void _CheackParticle(GameObject obj)
    {
        ParticleSystem[] Particles = obj.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < Particles.Length; i++)
        {
            // The layer is set again on each reuse before the particles are replayed.
            Particles[i].gameObject.layer = DefineLayerName.GetEffectLayer();
            Particles[i].Play();
        }
    }
}
