/*
 * Manages one reusable terrain segment. Awake spawns its child prefabs, layers its sprites by
 * ZOrder and measures the segment from its StartPos and EndPos children. Each frame it checks
 * whether the main camera has moved far past it; if so, it hands itself to PrefabRetrieveManager
 * and to CreateCtrl for removal. ReSet later moves it to a new start point and resets its
 * obstacles and items.
 */
using UnityEngine;

public class TerrainGroup : MonoBehaviour {

    public AudioClip BackGroundMusic;
    [HideInInspector]
    public Vector3 EndPos;

    [HideInInspector]
    public TerrainCreateControl CreateCtrl;

    public int ZOrder;

    //最大宽度
    private float MapWidth;
    private Vector2 StartLocalPos;
    private Vector2 EndLocalPos;
    private ItemBase[] AllDropItem;
    private ObstacleBase[] AllObstacle;

    private void Awake()
    {
        // Runs first so that spawned prefab sprites also receive the ZOrder shift below.
        _CreateAllPrefab();
        StartLocalPos = transform.FindChild("StartPos").localPosition;
        EndLocalPos = transform.FindChild("EndPos").localPosition;
        //五边形地形和障碍
        SpriteRenderer[] allrenderer = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sprenderer in allrenderer)
        {
            // Adds ZOrder to each sprite's own order, so order 2 with ZOrder 100 becomes 102.
            sprenderer.sortingOrder = ZOrder + sprenderer.sortingOrder;
        }
        //FillGroup,地块渲染层级
        Transform fillGroup = transform.Find("FillGroup");
        SpriteRenderer[] fillRenderers = fillGroup.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sprenderer in fillRenderers)
        {
            // FillGroup sprites were already shifted by ZOrder above; they go one below the rest.
            sprenderer.sortingOrder = sprenderer.sortingOrder - 1;
        }

        EndPos = transform.position + new Vector3(EndLocalPos.x,EndLocalPos.y,0);

        MapWidth = Mathf.Abs(EndLocalPos.x - StartLocalPos.x);
    }

    // Update is called once per frame
    void Update()
    {
        _CheackDeleteUpdate();
    }

    #region
    void _CheackDeleteUpdate()
    {
        //删除自身
        if(CInstance<BattleFieldManager>.GetInstance().MainCamera.transform.position.x > transform.position.x+ MapWidth*2)
        {
            CInstance<PrefabRetrieveManager>.GetInstance().AddGameObject(gameObject);
            CreateCtrl.RemoveTerrain(gameObject);
        }
    }
    #endregion

    //初始化
    void _CreateAllPrefab()
    {
        GameObjectCreate[] AllUnCreate = GetComponentsInChildren<GameObjectCreate>();
        for (int i = 0; i < AllUnCreate.Length; i++)
        {
            AllUnCreate[i].Init();
        }
    }

    public float GetMaxWidth()
    {
        return MapWidth;
    }

    //重置自身
    public void ReSet(Vector3 startPos)
    {
        // Shifts the group so its StartPos child lands on startPos: StartPos local (-5,0) and
        // startPos (100,0,0) put the origin at (105,0,0).
        transform.position = startPos - new Vector3(StartLocalPos.x, StartLocalPos.y, 0);
        EndPos = transform.position + new Vector3(EndLocalPos.x,EndLocalPos.y,0);
        if (AllObstacle == null)
        {
            AllObstacle = GetComponentsInChildren<ObstacleBase>();
        }
        for (int i = 0; i < AllObstacle.Length; i++)
        { 
            AllObstacle[i].ResetData();
        }

        if (AllDropItem == null)
        {
            AllDropItem = GetComponentsInChildren<ItemBase>();
        }
        
        for (int j = 0;j < AllDropItem.Length; j++)
        { 
            AllDropItem[j].ResetData();
        }

    }
}
