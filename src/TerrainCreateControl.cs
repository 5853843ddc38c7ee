/*
 * Builds the battle ground as a chain of terrain pieces parented under this object. Start creates
 * the first piece and adopts any terrain pieces already among its children; in non-endless battles
 * it then appends the preset distance terrain list once. In endless battles Update appends a
 * random piece whenever the camera nears the end of the last one. Every new piece is taken from
 * the prefab pool by name, or instantiated when the pool gives none, and is placed at the EndPos
 * of the last entry in TerrainObjList. That makes the list order the chain order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainCreateControl : MonoBehaviour {

	public List<GameObject> TerrainObjList;
	private TerrainGroup LastTerrain;

    private Transform MainCamera;

	// Use this for initialization  
	void Awake () {

		TerrainObjList = new List<GameObject>();
		BattleFieldManager.GetInstance().TerrainCreateCtrl = this;
	}

	void Start () {

        // Read in Start rather than Awake, so the manager's MainCamera must already be set when
        // this Start runs.
        MainCamera = BattleFieldManager.GetInstance().MainCamera.transform;
		// Must come before CheackIsAllTerrain: AddTerrain anchors on the last TerrainObjList entry
		// and would fail on an empty list.
		CreateFirstTerrain();
        CheackIsAllTerrain();

    }

    // Update is called once per frame
    void Update()
    {
        
        _CheakAddTerrain();
    }


    private void _CheakAddTerrain()
    {
        if (!BattleFieldManager.GetInstance().battleConfig.IsEndLessType()) return;
        if (LastTerrain)
        {
            // Example: last piece at x = 100 with max width 40 gives a threshold of 80, so a piece
            // is added once the camera passes x = 80; AddTerrain then moves LastTerrain forward,
            // which moves the threshold too.
            if (MainCamera.position.x > LastTerrain.transform.position.x - LastTerrain.GetMaxWidth() / 2)
            {
                AddTerrain();
            }
        }
    }


    /// <summary>
    /// 增加一个新的地形
    /// </summary>
    public void AddTerrain(bool IsBossTerrain = false)
	{
		// The anchor is the last list entry, not LastTerrain; the new piece starts where that
		// entry's EndPos lies.
		TerrainGroup TempTerrain = TerrainObjList[TerrainObjList.Count - 1].GetComponent<TerrainGroup>();
		Vector3 Pos = TempTerrain.EndPos;
		// A random prefab is fetched even when a boss piece replaces it below.
		GameObject terrainPrefab =  BattleFieldManager.GetInstance().GetRandomTerrainPrefab(-1);


        //最后一个地形  Boss战斗地图
        if (IsBossTerrain)
        {
            terrainPrefab = BattleFieldManager.GetInstance().GetBossTerrain();
        }




        // The pool is looked up by prefab name; only when it yields nothing is a fresh copy
        // instantiated.
        GameObject GO = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(terrainPrefab.name);
        if (GO == null)
        {
            GO = GameObject.Instantiate(terrainPrefab);
        }
        GO.transform.parent = this.transform;


        LastTerrain = GO.GetComponent<TerrainGroup>();
		LastTerrain.CreateCtrl = this;
		// Places and resets the piece at the previous piece's end point.
		LastTerrain.ReSet(Pos);

		TerrainObjList.Add(GO);

	}


    /// <summary>
    /// 增加一个新的地形
    /// </summary>
    public GameObject AddTerrain(GameObject TerrainObj)
    {
        // Same chaining as the overload above, but with a caller-chosen prefab and the new
        // instance returned.
        TerrainGroup TempTerrain = TerrainObjList[TerrainObjList.Count - 1].GetComponent<TerrainGroup>();
        Vector3 Pos = TempTerrain.EndPos;

        GameObject GO = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(TerrainObj.name);
        if (GO == null)
        {
            GO = GameObject.Instantiate(TerrainObj);
        }
        GO.transform.parent = this.transform;


        LastTerrain = GO.GetComponent<TerrainGroup>();
        LastTerrain.CreateCtrl = this;
        LastTerrain.ReSet(Pos);
        TerrainObjList.Add(GO);
        return GO;
    }

    /// <summary>
    /// 删除某个地形分块
    /// </summary>
    /// <param name="obj"></param>
    public void RemoveTerrain(GameObject obj)
	{
		// Only drops the entry from the list; the object is left as it is. If the last entry is
		// removed, the next piece anchors on the new last entry.
		TerrainObjList.Remove(obj);
	}



    /// <summary>
    /// 返回 boss出现的点
    /// </summary>
    public Vector3 GetBossPos()
    {
        // Each call appends another boss piece and returns that piece's position.
        AddTerrain(true);
        return TerrainObjList[TerrainObjList.Count - 1].transform.position;
    }



    /// <summary>
    /// 初始化地形
    /// </summary>
    private void CreateFirstTerrain()
	{
		GameObject terrainPrefab =  BattleFieldManager.GetInstance().GetRandomTerrainPrefab(0);
        GameObject GO = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(terrainPrefab.name);
        if (GO == null)
        {
            GO = GameObject.Instantiate(terrainPrefab);
        }
        GO.transform.parent = this.transform;



        LastTerrain = GO.GetComponent<TerrainGroup>();

		LastTerrain.CreateCtrl = this;
		// The first piece is reset at its own local position instead of a previous EndPos.
		LastTerrain.ReSet(GO.transform.localPosition);
		TerrainObjList.Add(GO);
		//  作为地图初始   有几个子地形块 在子物体中  重新设置 ID
		TerrainGroup[] childGroups = this.gameObject.GetComponentsInChildren<TerrainGroup>();
		foreach(TerrainGroup childGroup in childGroups)
		{
			childGroup.CreateCtrl = this;
			if (!TerrainObjList.Contains(childGroup.gameObject)) TerrainObjList.Add(childGroup.gameObject);
		}

		// LastTerrain ends up as the last child found in hierarchy order, which drives the
		// endless-mode threshold.
		LastTerrain = childGroups[childGroups.Length-1]; 
	}

    private void CheackIsAllTerrain()
    {
        // Preset distance terrain is appended only in non-endless battles.
        if (BattleFieldManager.GetInstance().battleConfig.IsEndLessType()) return;
        List<GameObject> distanceTerrains = BattleFieldManager.GetInstance().GetDISTANCEGAMETYPETerrains();
        // Starts at index 1, so entry 0 of the list is not appended here; with fewer than two
        // entries nothing is added.
        for (int i = 1; i < distanceTerrains.Count; i++){
            GameObject GO = AddTerrain(distanceTerrains[i]);
            if (i == distanceTerrains.Count - 1)
            {
                // The finish line x is taken from an ItemFinal in the final piece; without one,
                // FinalDistance is left unchanged.
                ItemFinal finalItem = GO.GetComponentInChildren<ItemFinal>();
                if (finalItem != null)
                {
                    BattleFieldManager.GetInstance().FinalDistance = finalItem.transform.position.x;
                }
            }
        }
    }

}
