/*
 * Builds the battle scene on Awake and keeps the gunsight updated on each physics step. Awake
 * loads the selected car's side prefab into PlayerLayer and sets it up as the player car. It then
 * adds robot spawning, gives the car to the camera, creates the background, starts the battle UI
 * and instantiates the gunsight. FixedUpdate casts two downward rays from above a point ahead of
 * BattleFieldManager.PlayerCar. The first places the gunsight on terrain, and the second finds a
 * participant below it. The result is written back to BattleFieldManager as lock state and target.
 */
using DefineEnum;
using UnityEngine;

public class GameSceneStart : MonoBehaviour
{
    private MainCameraControl MainCameraCtr;
    private Transform PlayerLayer;
    private Transform TerrainLayer;
    private Transform BackGroundLayer;
    private Transform MainCameraEffectLayer;
    private GameObject GunsightInstance;
    private Sprite GunsightSelectSprite;
    private Sprite GunsightNormalSprite;

    private void Awake()
    {
        // MainUI is taken from GameManager's main UI only when nothing set it yet; UIStart further
        // down needs it.
        if (CInstance<BattleFieldManager>.GetInstance().MainUI == null)
        {
            CInstance<BattleFieldManager>.GetInstance().MainUI = CInstance<GameManager>.GetInstance().uiMain.GetComponentInChildren<UIBattleFieldMain>();
        }

        //创建jianche Car
        CarData curData = CInstance<DataManager>.GetInstance().GetCarByState();
        // Server-side car data is looked up by the selected car's id, and its sideImg is used as
        // the Resources path of the car prefab.
        CarSeverData carSeverData = CInstance<DataManager>.GetInstance().read.GetCarSeverDataByID(curData.CarId);

        PlayerLayer = transform.FindChild("PlayerLayer");
        TerrainLayer = transform.FindChild("TerrainLayer");
        BackGroundLayer = transform.FindChild("BackGroundLayer");

        string SidePrefab = carSeverData.sideImg;
        GameObject tGO = Instantiate(Resources.Load(SidePrefab)) as GameObject;
        tGO.transform.parent = PlayerLayer;

        BattleConfig bConfig = CInstance<BattleFieldManager>.GetInstance().battleConfig;
        CarBase PlayerCarBase = tGO.GetComponentInChildren<CarBase>();

        PlayerCarBase.Init(bConfig.TempPlayerConfig, CarControlType.Player);
        PlayerCarBase.SetToPlayer();
        PlayerCarBase.GetBodyControl().SetColor(curData.CarColor);
        PlayerCarBase.AddDamperToAllWhells(bConfig.TempPlayerConfig.SpringDamper);
        // Placed relative to its parent, since the prefab was just parented under PlayerLayer.
        PlayerCarBase.transform.localPosition = new Vector3(0, 4.5f, -1);
        PlayerCarBase.transform.localRotation = Quaternion.Euler(Vector3.zero);

        tGO.GetComponentInChildren<CarBase>().GetWeaponControl().AddWeapon(curData.Weapon.ID, false);
        // Lifts all of the car's renderers above other scene sprites before anything else is
        // drawn.
        _InitZorder(tGO);
        PlayerLayer.gameObject.AddComponent<RobotCreate>().Init();

        MainCameraCtr = GetComponentInChildren<MainCameraControl>();
        MainCameraCtr.PlayerCarObj = PlayerCarBase.gameObject;

        CInstance<BattleFieldManager>.GetInstance().CreateBackGround(BackGroundLayer);

        CInstance<BattleFieldManager>.GetInstance().MainUI.UIStart();

        // The gunsight lives under this scene object and is moved every FixedUpdate.
        GunsightInstance = Instantiate<GameObject>(CInstance<GameManager>.GetInstance().GetConfig().GunsightPrefab);
        GunsightInstance.transform.parent = gameObject.transform;
    }

    /// <summary>
    /// Adds 3000 to each sprite and Spine renderer's sortingOrder, so a part at order 5 becomes
    /// 3005 and the car's internal draw order is kept.
    /// </summary>
    private void _InitZorder(GameObject player)
    {
        SpriteRenderer[] spr = player.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < spr.Length; i++)
        {
            spr[i].sortingOrder = 3000 + spr[i].sortingOrder;
        }

        Spine.Unity.SkeletonAnimation[] spines = player.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>();
        for (int i = 0; i < spines.Length; i++)
        {
            Renderer renderer = spines[i].GetComponent<Renderer>();
            renderer.sortingOrder = 3000 + renderer.sortingOrder;
        }
    }

    public void FixedUpdate()
    {
        CarBase pc = CInstance<BattleFieldManager>.GetInstance().PlayerCar;
        // The ray starts GunsightOffset ahead on x and 30 above the car, so with length 50 it
        // reaches 20 below it; for example, a car at y = 2 gives an origin at y = 32 and a reach
        // down to y = -18.
        Vector3 raypos = new Vector3(pc.transform.position.x + CInstance<GameManager>.GetInstance().GetConfig().GunsightOffset, pc.transform.position.y + 30, 0);
        RaycastHit hit;
        int mask = LayerMask.GetMask(DefineLayerName.TerrainLayerName);
        // With no terrain hit, the gunsight keeps its last position.
        if (Physics.Raycast(raypos, -Vector3.up, out hit, 50, mask))
        {
            GunsightInstance.transform.position = hit.point;
        }

        SpriteRenderer spr = GunsightInstance.GetComponentInChildren<SpriteRenderer>();

        mask = LayerMask.GetMask(DefineLayerName.ParticipantLayerName);
        // The same ray origin is used against the participant layer; a hit locks onto that car and
        // shows the selected sprite.
        if (Physics.Raycast(raypos, -Vector3.up, out hit, 50, mask))
        {
            CInstance<BattleFieldManager>.GetInstance().GunsightIsLock = true;
            CarBase car = hit.transform.GetComponent<CarBase>();
            CInstance<BattleFieldManager>.GetInstance().GunsightTarget = car;
            // The sprite is built once from the current sprite's rect, so the selected texture must
            // be at least that size.
            if (GunsightSelectSprite == null) GunsightSelectSprite = Sprite.Create(CInstance<GameManager>.GetInstance().GetConfig().GunsightSelect, spr.sprite.textureRect, new Vector2(0.5f, 0.5f));
            spr.sprite = GunsightSelectSprite;

        }
        else
        {
            // With no participant below, the gunsight is hidden and the target cleared, and then
            // robots are scanned to decide whether to show the normal sprite.
            spr.enabled = false;
            CInstance<BattleFieldManager>.GetInstance().GunsightIsLock = false;
            CInstance<BattleFieldManager>.GetInstance().GunsightTarget = null;

            foreach (var car in CInstance<BattleFieldManager>.GetInstance().RobotList)
            {
                // The gunsight is recreated only inside this loop, so this runs only when
                // RobotList has entries.
                if (GunsightInstance == null)
                {
                    GunsightInstance = Instantiate<GameObject>(CInstance<GameManager>.GetInstance().GetConfig().GunsightPrefab);
                    GunsightInstance.transform.parent = gameObject.transform;
                }


                // A null robot or transform ends the scan, and robots after it are not checked.
                if (car == null)
                {
                    break;
                }

                if (car.transform == null)
                {
                    break;
                }

                // Only x positions count; a gunsight at x = 10 and a robot at x = 13 give 3.
                float dis = Vector3.Distance(new Vector3(GunsightInstance.transform.position.x, 0, 0), new Vector3(car.transform.position.x, 0, 0));

                // The first robot in range shows the gunsight and stops the scan.
                if (dis < CInstance<GameManager>.GetInstance().GetConfig().GunsightEnableDistance)
                {
                    spr.enabled = true;
                    if (GunsightNormalSprite == null) GunsightNormalSprite = Sprite.Create(CInstance<GameManager>.GetInstance().GetConfig().GunsightNormal, spr.sprite.textureRect, new Vector2(0.5f, 0.5f));
                    spr.sprite = GunsightNormalSprite;

                    break;
                }
            }
        }



    }
}
