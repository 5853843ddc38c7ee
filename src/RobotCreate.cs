/*
 * Spawns robot cars as the player advances, plus a boss on request and a recurring plane skill.
 * Init must run first to load the scene's map config and set the first spawn point. Each frame,
 * once the player's x passes CreatePoint, a weighted roll over the current range's robot list
 * picks one robot, and NextDistancePoint moves the point on. Two coroutines started in Start also
 * spawn a random robot behind the player every 25 seconds and fire "Skill04" after random delays.
 * Both are skipped while a boss runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RobotCreate : MonoBehaviour
{
    RobotOfMapConfig MapConfig;
    Transform PlayerCar;
    int RobotCreateCount;
    Vector2 RobotPlaneItemCD;

    void Start()
    {
        // The x and y values are the minimum and maximum delay, in seconds, between plane skills.
        RobotPlaneItemCD = CInstance<BattleFieldManager>.GetInstance().battleConfig.RandomRobotPlaneCD;
        StartCoroutine(_RobotPlaneItem());
        StartCoroutine(coRandomCreateRobotBehindPlayer());
    }
    int RangeIndex;      //此处记录当前创造机器人的规则位置
    float CreatePoint;      //此处记录当前位置轮巡创建点位置
    void Update()
    {
        _CheackDistance();
    }

    Transform _GetPlayer()
    {
        if (PlayerCar == null)
        {
            PlayerCar = CInstance<BattleFieldManager>.GetInstance().PlayerCar.transform;
        }
        return PlayerCar;
    }

    void _CheackDistance()
    {
        if (MapConfig == null)
        {
            return;
        }
        if (MapConfig.Range.Count == 0)
        {
            return;
        }
        Transform playerCarCache = _GetPlayer();
        if (playerCarCache == null)
        {
            return;
        }
        if (playerCarCache.position.x >= CreatePoint)
        {

            // In each entry, x is a cumulative upper bound on a 0–9999 roll and y is the robot id.
            // The first entry whose bound exceeds the roll wins, and the last entry is used if
            // none does. With bounds 3000 and 7000 before the last entry, a roll of 5000 picks the
            // second.
            List<Vector2> RobotList = MapConfig.RobotList[RangeIndex];
            float probability = 0;
            int randomRoll = UnityEngine.Random.Range(0, 10000);
            for (int n = 0; n < RobotList.Count; n++)
            {
                
                
                if (n == RobotList.Count - 1)
                {
                    _CreateRobot((int)RobotList[n].y);
                }
                else
                {
                    if (randomRoll >= probability)
                    {
                        if (randomRoll < RobotList[n].x)
                        {
                            _CreateRobot((int)RobotList[n].y);
                            break;
                        }
                    }
                    probability = RobotList[n].x;
                }
            }
            // The spawn point advances once per pass, even when the boss check inside _CreateRobot
            // skipped the spawn.
            NextDistancePoint();
        }
    }

    IEnumerator coRandomCreateRobotBehindPlayer(){
      while (true) {
        yield return new WaitForSeconds(25f);
        if (!CInstance<BattleFieldManager>.GetInstance().MainUI.IsBossRuning()) {
          // Only runs once the player is past x 20. The robot is picked uniformly from the current
          // range's list, ignoring the weights.
          if (this.PlayerCar.transform.position.x > 20f) {
            List<Vector2> robotlist = MapConfig.RobotList[RangeIndex];
            int randRobotId = Random.Range(0, robotlist.Count);
            _CreateRobot((int)robotlist[randRobotId].y, true);
          }
        }
      }
    }

    void _CreateRobot(int robotId, bool isBehindPlayer = false)
    {
        //当前是boss状态
        if (CInstance<BattleFieldManager>.GetInstance().MainUI.IsBossRuning())
        {
            return;
        }
        // The count goes up before _InitZorder, so each robot gets its own sorting band.
        RobotCreateCount++;
        Transform playerCarCache = _GetPlayer();
        RobotConfig robotconfig = CInstance<NativeDataOfBattle>.GetInstance().RobotData.GetRobotById(robotId);
        GameObject CarCache = Instantiate(Resources.Load(robotconfig.PrefabPath)) as GameObject;
        CarCache.transform.parent = gameObject.transform;
        CarCache.transform.localRotation = Quaternion.Euler(Vector3.zero);

        CarBase Robot = CarCache.GetComponentInChildren<CarBase>();
        CarConfig config = new CarConfig();
        config.HpMax = robotconfig.Hp;
        config.ScoreAddition = robotconfig.ScoreAddition;
        Robot.Init(config, DefineEnum.CarControlType.Participant);
        // The weapon comes after Init: before it the car counts as the player, and the weapon's setup
        // would show the robot's ammo on the HUD.
        Robot.GetWeaponControl().AddWeapon(int.Parse(robotconfig.WeaponId), true);
        _InitZorder(Robot);
        Robot.GetMoveControl().Accelerator();
        CInstance<BattleFieldManager>.GetInstance().AddRobot(Robot);

        // The AI needs the player transform. CDTime is passed on in milliseconds.
        CarCache.AddComponent<ParticipantControl>().Init(playerCarCache, robotconfig.CDTime);
        Transform[] AllTransform = CarCache.GetComponentsInChildren<Transform>();
        foreach (Transform tran in AllTransform)
        {
            // Every child is moved to the participant layer, and each LayerMaskControl is reset
            // only after that.
            tran.gameObject.layer = LayerMask.NameToLayer(DefineLayerName.ParticipantLayerName);
        }
        LayerMaskControl[] lmc = CarCache.GetComponentsInChildren<LayerMaskControl>();
        for (int i = 0; i < lmc.Length; i++)
        {
            lmc[i]._Reset();
        }

        // The robot spawns 60 units ahead of the player, or behind it for the timed spawn, and 30
        // units up. A 50-unit ray down onto the terrain layer places it 1 unit above the hit. With
        // no hit, it stays at the raised point.
        Vector3 setpos = isBehindPlayer ? new Vector3(playerCarCache.transform.position.x - 60, playerCarCache.position.y + 30, 0) : new Vector3(playerCarCache.transform.position.x + 60, playerCarCache.position.y + 30, 0);
        RaycastHit hit;
        bool isTouchTerrain = Physics.Raycast(setpos, -Vector3.up, out hit, 50f, LayerMask.GetMask(DefineLayerName.TerrainLayerName));
        if (isTouchTerrain)
        {
            CarCache.transform.position = hit.point + new Vector3(0, 1, 0);
        }
        else
        {
            CarCache.transform.position = setpos;
        }
    }

    void _InitZorder(CarBase robot)
    {
        SpriteRenderer[] sps = robot.GetComponentsInChildren<SpriteRenderer>();
        for (int i=0;i<sps.Length;i++)
        {
            // Adds 1000 plus 10 per spawn to each renderer's own order, so later robots draw above
            // earlier ones, and the third robot adds 1030. The counter wraps to 0 after passing
            // 150, so the offsets run from 1010 to 2510.
            sps[i].sortingOrder = (1000 + RobotCreateCount * 10)+ sps[i].sortingOrder;
        }
        
        Spine.Unity.SkeletonAnimation[] anims = robot.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>();
        for (int i = 0; i < anims.Length; i++)
        {
            Renderer sp = anims[i].GetComponent<Renderer>();
            sp.sortingOrder = (1000 + RobotCreateCount * 10) + sp.sortingOrder;
        }
        if (RobotCreateCount > 150)
        {
            RobotCreateCount = 0;
        }
        
    }

    public void Init()
    {
        int sceneId = CInstance<BattleFieldManager>.GetInstance().battleConfig.SceneId;
        MapConfig = CInstance<NativeDataOfBattle>.GetInstance().MapForRobotData.MapDic[sceneId];
        RangeIndex = 0;
        // CreatePoint starts at 0 and NextDistancePoint runs once, so the first spawn comes at
        // Interval[0].
        CreatePoint = 0;
        RobotCreateCount = 0;
        NextDistancePoint();
        CInstance<BattleFieldManager>.GetInstance().RobotControl = this;
    }

    /// <summary>
    /// Advances by the current range's interval. Passing the range's end moves to the next range,
    /// starting one interval past the old end; past the last range's end its interval goes on.
    /// </summary>
    void NextDistancePoint()
    {
        CreatePoint += MapConfig.Interval[RangeIndex];
        if (CreatePoint > MapConfig.Range[RangeIndex].y && RangeIndex < MapConfig.Range.Count - 1)
        {
            RangeIndex++;
            // For example, if range 0 ends at 100 with interval 30 and range 1 has interval 50,
            // the points go 30, 60, 90. Then 120 passes 100, so range 1 begins at 150.
            CreatePoint = MapConfig.Range[RangeIndex - 1].y + MapConfig.Interval[RangeIndex];
        }
        Debug.Log("CreateRobot Pos:  " + CreatePoint);
    }

    public void CreateBoss()
    {
        Vector3 createpos = CInstance<BattleFieldManager>.GetInstance().TerrainCreateCtrl.GetBossPos();
        GameObject CarBossPrefab = CInstance<BattleFieldManager>.GetInstance().GetBossPrefab();
        GameObject bossCache = Instantiate(CarBossPrefab);
        bossCache.transform.parent = gameObject.transform;
        CarConfig config = new CarConfig();

        CarBoss boss = bossCache.GetComponent<CarBoss>();
        // The boss HP comes from the boss component itself, and Init places the boss at the
        // terrain's boss position.
        config.HpMax = boss.GetBossMaxHp();
        if (boss!= null)
        {   
            boss.Init(config, createpos, DefineEnum.CarControlType.Boss);
        }

        CInstance<BattleFieldManager>.GetInstance().AddRobot(boss);         //将boss作为机器人处理以对接通用的机器人逻辑
    }

    IEnumerator _RobotPlaneItem()
    {
        float randomTime = UnityEngine.Random.Range(RobotPlaneItemCD.x, RobotPlaneItemCD.y);
        yield return new WaitForSeconds(randomTime);
        if (!CInstance<BattleFieldManager>.GetInstance().MainUI.IsBossRuning())
        {
            CInstance<BattleSkillManager>.GetInstance().UseSkillForce("Skill04");
        }
        // The coroutine restarts itself, so each cycle draws a new random delay. During a boss the
        // skill is skipped for that cycle, not postponed.
        StartCoroutine(_RobotPlaneItem());
    }
}
