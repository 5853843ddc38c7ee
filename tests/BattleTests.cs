using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The battle scene start, the HUD, driving, the terrain and the finish of a map.
public class BattleTests
{
    static BattleFieldManager Battle { get { return CInstance<BattleFieldManager>.GetInstance(); } }

    // A save past the tutorial, logged in, then the mode (wz endless, tz challenge) and Race; the countdown is running.
    static void Race(string mode) { BootTests.Race(mode, 4); }

    static float X { get { return Battle.PlayerCar.transform.position.x; } }

    static bool Airborne { get { return Battle.PlayerCar.GetMoveControl().IsBreakAwayFromTerrain(); } }

    // The player car's angle that show prints.
    static int Angle(string shown) { return int.Parse(Regex.Match(shown, "angle (-?\\d+)").Groups[1].Value); }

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
        Assert.Contains("player car PlayerCar01(Clone) at (4, 4.59, ", shown);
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
        // Empty after some 27 s (the tank refills while the car flies off the drops): the boost stops and, F still
        // held, is not taken up again while the tank refills.
        BootTests.Run("wait 25");
        Assert.False(Battle.PlayerCar.GetMoveControl().IsNitrogenOpen());
        Assert.InRange(Battle.PlayerCar.GetNitrogenPercentage(), 0.05f, 0.15f);
        // Braking stops the car, then drives it backwards until it is pinned 20 behind its furthest point.
        x = X;
        BootTests.Run("free F", "press Bnt_Left", "wait 4");
        Assert.InRange(X, x - 20, x - 15);
    }

    [Fact]
    public void BntLeftRollsTheCarInTheAirCountsEachFullTurnAndStopsOnTheRoad()
    {
        Race("tz");
        // Off the 20 m drop at the end of the first segment, Bnt_Left turns the car nose down instead of braking.
        string shown = BootTests.Run("wait 5", "press Bnt_Run", "wait 4.9", "press Bnt_Left", "wait 0.5", "show");
        Assert.True(Airborne);
        Assert.InRange(Angle(shown), -60, -20);
        // A full turn in the air counts as a front roll. Once the ground sensor meets the road, the roll is cancelled:
        // the held button no longer turns the car, and the road lays it level.
        BootTests.Run("wait 2");
        Assert.False(Airborne);
        Assert.Equal(1, Battle.GetClearingData().FrontRoll);
        Assert.Equal(0, Angle(BootTests.Run("wait 1", "show")));
    }

    [Fact]
    public void AFullRollInTheAirGivesASpurtOnLanding()
    {
        // Below the speed cap (Bnt_Run let go, a touch of the brake), off the 20 m drop, with and without a front roll.
        float[] speed = new float[2];
        for (int rolls = 0; rolls < 2; rolls++)
        {
            Race("tz");
            BootTests.Run("wait 5", "press Bnt_Run", "wait 2.5", "release Bnt_Run", "press Bnt_Left", "wait 0.05", "release Bnt_Left", "wait 3.2");
            BootTests.Run(rolls == 1 ? new[] { "press Bnt_Left", "wait 1.8", "release Bnt_Left" } : new[] { "wait 1.8" });
            BootTests.Run("wait 1");
            Assert.False(Airborne);
            Assert.Equal(rolls, Battle.GetClearingData().FrontRoll);
            speed[rolls] = Battle.PlayerCar.GetRigidBody().velocity.x;
        }
        // The turn's cached spurt is spent on landing: one impulse along the car's forward.
        Assert.True(speed[1] > speed[0] + 0.3f);
    }

    [Fact]
    public void EndlessTerrainChainsAheadByTheMapRuleAndRecyclesBehindTheCamera()
    {
        Race("wz");
        BootTests.Run("wait 5", "press Bnt_Nitrogen", "wait 16");
        TerrainGroup[] live = GameObject.Find("GameScene/TerrainLayer").GetComponentsInChildren<TerrainGroup>()
            .OrderBy(t => t.transform.position.x).ToArray();
        // Each segment starts where the last one ends, lower where the last one drops.
        for (int i = 1; i < live.Length; i++)
        {
            Assert.Equal(live[i - 1].EndPos.x, live[i].transform.Find("StartPos").position.x, 2);
            Assert.Equal(live[i - 1].EndPos.y, live[i].transform.Find("StartPos").position.y, 2);
        }
        // Each segment's fill draws one below the rest of the segment (ZOrder).
        Assert.All(live, t => Assert.Equal(t.ZOrder - 1, t.transform.Find("FillGroup/Fill").GetComponent<SpriteRenderer>().sortingOrder));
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
        BootTests.Run("wait 5", "press Bnt_Nitrogen", "wait 9");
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
