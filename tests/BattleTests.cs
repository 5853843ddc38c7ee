using System.Linq;
using UnityEngine;
using Xunit;

// Issue 8: the battle scene start, the HUD, driving, the terrain and the finish of a map.
public class BattleTests
{
    static BattleFieldManager Battle { get { return CInstance<BattleFieldManager>.GetInstance(); } }

    // A save past the tutorial, logged in, then the mode (wz endless, tz challenge) and Race; the countdown is running.
    static void Race(string mode) { BootTests.Race(mode, 4); }

    static float X { get { return Battle.PlayerCar.transform.position.x; } }

    [Fact]
    public void RaceStartsTheEquippedCarWithItsWeaponCameraBackgroundHudAndCountdown()
    {
        Race("wz");
        CarBase car = Battle.PlayerCar;
        Assert.Equal("PlayerCar01(Clone)", car.name);
        Assert.Equal("PlayerLayer", car.transform.parent.name);
        Assert.Equal(DefineEnum.CarControlType.Player, car.GetCarControlType());
        Assert.Equal("WeaponSlot01", car.GetComponentInChildren<WeaponBase>().transform.parent.name);
        Assert.NotNull(Battle.RobotControl);
        Assert.Same(car.gameObject, Battle.MainCamera.PlayerCarObj);
        Assert.NotNull(GameObject.Find("GameScene/BackGroundLayer/Desert(Clone)"));
        Assert.NotNull(GameObject.Find("GameScene/Main Camera/WeatherLayer/Desert(Clone)"));
        Assert.Contains("[Battle_Count", BootTests.Run("show"));
        Assert.True(car.GetRigidBody().isKinematic);
        string shown = BootTests.Run("wait 5", "show");
        Assert.DoesNotContain("[Battle_Count", shown);
        Assert.Contains("Lab_name \"消灭巨蝎战车\"", shown);
        Assert.Contains("player car PlayerCar01(Clone) at (4, 4.5, ", shown);
        Assert.False(car.GetRigidBody().isKinematic);
        Assert.Equal(3.6f, GameObject.Find("GameScene/Gunsight(Clone)").transform.position.y, 3);
    }

    [Fact]
    public void RunNitrogenAndBrakeDriveTheCarAndItsGauges()
    {
        Race("wz");
        BootTests.Run("wait 5", "press Bnt_Run", "wait 3");
        Assert.Equal(15f, Battle.PlayerCar.GetRigidBody().velocity.x, 3);
        Assert.Contains("DistanceNum \"" + (int)X + "\"", BootTests.Run("show"));
        float x = X;
        Assert.Contains("NitrogenBar (0.7)", BootTests.Run("release Bnt_Run", "hold F", "wait 3", "show"));
        Assert.True(X - x > 60);
        Assert.True(Battle.PlayerCar.GetMoveControl().IsNitrogenOpen());
        // Empty after 10 s: the boost stops and, F still held, is not taken up again while the tank refills.
        BootTests.Run("wait 8");
        Assert.False(Battle.PlayerCar.GetMoveControl().IsNitrogenOpen());
        Assert.InRange(Battle.PlayerCar.GetNitrogenPercentage(), 0.05f, 0.15f);
        // Braking stops the car, then drives it backwards until it is pinned 20 behind its furthest point.
        x = X;
        Assert.Contains("HpBar (1)", BootTests.Run("free F", "press Bnt_Left", "wait 4", "show"));
        Assert.InRange(X, x - 20, x - 15);
    }

    [Fact]
    public void EndlessTerrainChainsAheadByTheMapRuleAndRecyclesBehindTheCamera()
    {
        Race("wz");
        BootTests.Run("wait 5", "press Bnt_Nitrogen", "wait 10");
        TerrainGroup[] live = GameObject.Find("GameScene/TerrainLayer").GetComponentsInChildren<TerrainGroup>()
            .OrderBy(t => t.transform.position.x).ToArray();
        for (int i = 1; i < live.Length; i++)
            Assert.Equal(live[i - 1].EndPos.x, live[i].transform.Find("StartPos").position.x, 2);
        Assert.True(live[live.Length - 1].EndPos.x > Battle.MainCamera.transform.position.x);
        Assert.True(live[0].transform.position.x + 2 * live[0].GetMaxWidth() >= Battle.MainCamera.transform.position.x);
        // Past the first EndlessMapRule threshold (300) new segments come from Level02 (80 long).
        Assert.Equal(80f, Battle.GetRandomTerrainPrefab().transform.Find("EndPos").localPosition.x);
        // Past 330 m of road, the segments behind the camera went back to the pool and came out again ahead.
        Assert.True(live[0].transform.position.x > 100);
        Assert.True(GameObject.Find("GameScene/TerrainLayer").GetComponentsInChildren<TerrainGroup>(true).Length <= 5);
    }

    [Fact]
    public void TheFinishItemStopsTheCameraAndEndsAFinishedRun()
    {
        Race("tz");
        Assert.Equal(3, GameObject.Find("GameScene/TerrainLayer").GetComponentsInChildren<TerrainGroup>().Length);
        Assert.Equal(160f, Battle.FinalDistance);
        BootTests.Run("wait 5", "press Bnt_Nitrogen", "wait 7");
        Assert.True(Battle.LevelEnd);
        float cameraX = Battle.MainCamera.transform.position.x;
        Assert.Contains("Slid_PlayDistance (1)", BootTests.Run("wait 1", "show"));
        Assert.Equal(cameraX, Battle.MainCamera.transform.position.x);
        BootTests.Run("wait 3");
        Assert.True(Battle.IsOver());
        Assert.True(Battle.GetClearingData().Distance > 160);
        Assert.Equal(GameState.EGameStateBattleClearing, CInstance<GameManager>.GetInstance()._curGameState);
    }
}
