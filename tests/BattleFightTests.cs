/*
 * Each test starts a race through BootTests, then feeds script lines (hold, free, wait, press,
 * release, tap, drag, key, show) to BootTests.Run and checks the printed HUD text or the live
 * scene objects under GameScene. The BattleFieldManager singleton, Time.timeScale and the
 * DATAEYE_CONFIG_PARAMS environment variable are shared state, so a test that turns billing mode 2
 * on turns it off again in a finally block. Race must come before any Run, since the script lines
 * act on the race it sets up.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The fight: weapons, skills, items, obstacles, robots and the boss.
public class BattleFightTests
{
    /// <summary>
    /// Looked up on every use and never stored in a field, so each test reads the instance current
    /// at that moment.
    /// </summary>
    static BattleFieldManager Battle { get { return CInstance<BattleFieldManager>.GetInstance(); } }

    /// <summary>
    /// Returns the text that BootTests.Run produces for the script lines; the asserts search it for
    /// HUD labels and their values.
    /// </summary>
    static string Run(params string[] lines) { return BootTests.Run(lines); }

    // A save past the tutorial races the first map of the mode (wz: endless 101, tz: challenge 201); the countdown is over.
    static void Race(string mode) { BootTests.Race(mode, 9); }

    // Billing mode 2 from now on (the DataEye parameter gamemode), or back to the default mode.
    static void BillingMode2(bool on)
    {
        // The path is fixed, so every call overwrites the same temp file; with on false the
        // variable is set to null, which removes it from the process environment.
        string file = Path.Combine(Path.GetTempPath(), "battle-fight-gamemode2.json");
        File.WriteAllText(file, "{\"gamemode\": 2}");
        Environment.SetEnvironmentVariable("DATAEYE_CONFIG_PARAMS", on ? file : null);
    }

    /// <summary>
    /// Takes the signed number in quotes after Lab_ZidanNum, e.g. `Lab_ZidanNum "54"` gives 54; if
    /// the label is missing the captured group is empty and int.Parse throws, failing the test.
    /// </summary>
    static int Ammo(string shown) { return int.Parse(Regex.Match(shown, "Lab_ZidanNum \"(-?\\d+)\"").Groups[1].Value); }

    /// <summary>
    /// Uses the default GetComponentsInChildren, which leaves out inactive objects; the checks that
    /// must also count switched-off objects call it with true instead.
    /// </summary>
    static T[] Live<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponentsInChildren<T>().ToArray();
    }

    [Fact]
    public void FireSpendsTheMagazineShownOnTheHudAndAnEmptyOneOffersBulletsInMode2()
    {
        Race("wz");
        // Holding J for one second fires five shots, so the counter goes from the 60 that an
        // untouched wz race shows down to 55.
        Assert.Contains("Lab_ZidanNum \"55\"", Run("hold J", "wait 1", "show"));
        BulletBase[] shots = Live<BulletBase>("GameScene/EffectLayer");
        Assert.Equal(5, shots.Length);
        Assert.All(shots, b => Assert.Equal(LayerMask.NameToLayer("PlayerBullet"), b.gameObject.layer));
        // Player bullets move forward faster than 25; the backward shot below is checked for the
        // mirror value.
        Assert.All(shots, b => Assert.True(b.GetComponent<Rigidbody>().velocity.x > 25));
        // The fire handle dragged left fires one shot backwards.
        Assert.Contains("Lab_ZidanNum \"54\"", Run("free J", "wait 1", "drag FireHandle -40", "show"));
        Assert.Contains(Live<BulletBase>("GameScene/EffectLayer"), b => b.GetComponent<Rigidbody>().velocity.x < -25);
        // The finally block turns mode 2 off even when an assertion fails, so later tests do not
        // start with it set.
        try
        {
            BillingMode2(true);
            // Twelve more seconds of fire spend all 54 rounds left, which brings up the offer.
            string shown = Run("hold J", "wait 12", "show");
            Assert.Contains("Lab_ZidanNum \"0\"", shown);
            // The offer of product 300007 pauses the battle until it is answered; No resumes it.
            Assert.Contains("pop_window(Clone)", shown);
            Assert.Contains("      bullet", shown);
            // The offer sets timeScale to 0 while it is open; tapping noBtn must set it back to 1.
            Assert.Equal(0f, Time.timeScale);
            Run("tap noBtn");
            Assert.Equal(1f, Time.timeScale);
        }
        finally
        {
            BillingMode2(false);
        }
    }

    [Fact]
    public void TheSkillOfASkillBoxIsUsedFromBntItemThenMode2OffersSupport()
    {
        Race("tz");
        string shown = Run("press Bnt_Run", "wait 2.2", "show");
        // Captures the sprite name in brackets after Pic_Skill; the branches below accept any of
        // three skills and check the effect that matches the icon.
        string icon = Regex.Match(shown, "Pic_Skill \\[(\\w+)\\]").Groups[1].Value;
        Assert.Contains("Lab_ItemNumber \"1\"", shown);
        try
        {
            BillingMode2(true);
            shown = Run("tap Bnt_Item", "show");
            // Once the one item is used, Bnt_Item is gone and mode 2 shows Bnt_Support in its
            // place.
            Assert.DoesNotContain("Bnt_Item", shown);
            Assert.Contains("Bnt_Support", shown);
            CarBase car = Battle.PlayerCar;
            if (icon == "Skill_Invincible")
            {
                Assert.NotNull(car.transform.Find("Buffs/Invincible"));
                Assert.NotNull(car.transform.Find("effect_chaofuhe(Clone)"));
                // The box at 30 breaks on the car but takes no HP.
                Run("wait 1");
                Assert.Equal(1f, car.GetHPPercent());
                Assert.DoesNotContain(Live<ObstacleBox>("GameScene/TerrainLayer"), b => b.transform.position.x < 60);
                Run("wait 4.5");
                Assert.Null(car.transform.Find("Buffs/Invincible"));
            }
            else if (icon == "Skill_Plane")
            {
                Assert.NotNull(GameObject.Find("GameScene/CameraFollowLayer/Item_Plane(Clone)"));
            }
            else
            {
                Assert.Equal("Skill_FollowBullet", icon);
                Assert.Contains(Live<BulletBase>("GameScene/EffectLayer"), b => b.name == "FollowBullet01(Clone)");
            }
            shown = Run("tap Bnt_Support", "show");
            Assert.Contains("pop_window(Clone)", shown);
            Assert.Contains("      support", shown);
            Assert.Equal(0f, Time.timeScale);
        }
        finally
        {
            BillingMode2(false);
        }
    }

    [Fact]
    public void TwoFollowBulletSkillsUsedOneAfterTheOtherFireTwoFullVolleys()
    {
        Race("tz");
        CInstance<BattleSkillManager>.GetInstance().AddSkill("Skill03", 2);
        Run("tap Bnt_Item", "tap Bnt_Item", "wait 1");
        // Inactive bullets are counted too, so shots already switched off still count; six means
        // each of the two taps fired a full volley of three.
        Assert.Equal(6, GameObject.Find("GameScene/EffectLayer").GetComponentsInChildren<BulletBase>(true).Count(b => b.name == "FollowBullet01(Clone)"));
    }

    [Fact]
    public void ItemsOnTheRoadGiveScoreNitrogenAmmoAndHpWithTheirReminders()
    {
        Race("tz");
        // The gold picked up in the first 3 s gives exactly 100 points, and the gold behind x 30
        // is no longer live.
        Assert.Contains("ScoreNum \"100\"", Run("press Bnt_Run", "hold J", "wait 3", "show"));
        Assert.DoesNotContain(Live<ItemGold>("GameScene/TerrainLayer"), i => i.transform.position.x < 30);
        Assert.Contains("    N2O", Run("wait 1", "show"));
        int before = Ammo(Run("wait 3", "show"));
        string shown = Run("wait 2", "show");
        Assert.Contains("ScoreNum \"200\"", shown);
        // J is held the whole time, so the counter must rise by more than 15 even after the shots
        // fired in these 2 s.
        Assert.True(Ammo(shown) > before + 15);
        shown = Run("wait 2.5", "show");
        Assert.Contains("    HP", shown);
        // The HP reminder replaces the N2O one rather than being shown beside it.
        Assert.DoesNotContain("    N2O", shown);
    }

    [Fact]
    public void ABoxOnTheRoadBreaksOnTheCarAndTakesItsHp()
    {
        Race("tz");
        // Exactly one box stands at x 30 before the car moves; after the hit none is left there.
        Assert.Single(Live<ObstacleBox>("GameScene/TerrainLayer"), b => b.transform.position.x == 30);
        string shown = Run("press Bnt_Run", "wait 3", "show");
        // The box takes a tenth of the HP, leaving the bar at 0.9.
        Assert.Contains("HpBar (0.9)", shown);
        Assert.Contains("Pic_WarningAround", Run("wait 0.2", "show"));
        Assert.DoesNotContain(Live<ObstacleBox>("GameScene/TerrainLayer"), b => b.transform.position.x == 30);
        Assert.Contains(Live<DestroyByTime>("GameScene/EffectLayer"), e => e.name == "Bomb01(Clone)");
    }

    [Fact]
    public void RobotsComeAheadAndBehindShootTheCarAndALockedOneDiesForItsScore()
    {
        Race("wz");
        string shown = Run("press Bnt_Run", "wait 34", "show");
        // Single fails unless exactly one robot is ahead of the car at this moment.
        CarBase ahead = Battle.RobotList.Single(r => r.transform.position.x > Battle.PlayerCar.transform.position.x);
        Assert.Equal("Robot02(Clone)", ahead.name);
        // On the level road the robot stands level.
        Assert.Equal(0f, ahead.transform.localEulerAngles.x, 0);
        Assert.Equal(LayerMask.NameToLayer("ParticipantLayer"), ahead.GetComponentInChildren<WeaponBase>().gameObject.layer);
        // The robots' weapons left the player's magazine on the HUD alone.
        Assert.Contains("Lab_ZidanNum \"60\"", shown);
        // The car catches up: the gunsight ahead of it locks the robot.
        Run("wait 13");
        Assert.True(Battle.GunsightIsLock);
        Assert.Same(ahead, Battle.GunsightTarget);
        // The robot that came from behind at 25 s has been shooting.
        Assert.True(Battle.PlayerCar.GetHPPercent() < 1);
        // Three quarters of a second of fire at the locked robot, then three quarters more, is
        // enough to kill it.
        Run("hold J", "wait 0.75");
        Assert.Contains(GameObject.Find("GameScene/EffectLayer").GetComponentsInChildren<BulletBase>(true), b => b.name == "FollowBullet01(Clone)");
        int score = Battle.MainUI.GetScore();
        Run("wait 0.75");
        Assert.False(ahead.isAlive());
        Assert.Equal(1, Battle.carDieCount);
        // A kill adds 400 to the score, measured from the score just before the last 0.75 s.
        Assert.Equal(400, Battle.MainUI.GetScore() - score);
        // K calls the enemy plane, whose bombs fall on the player's side.
        Run("key K", "wait 1");
        Assert.NotNull(GameObject.Find("GameScene/CameraFollowLayer/Item_PlaneByParticipant(Clone)"));
        Assert.Contains(Live<BulletBase>("GameScene/EffectLayer"), b => b.name == "PlaneBomb01(Clone)" && b.gameObject.layer == LayerMask.NameToLayer("ParticipantBullet"));
    }

    [Fact]
    public void TheGunsightKeepsOneSpriteForEachStateWhileItLasts()
    {
        Race("wz");
        SpriteRenderer sight = GameObject.Find("GameScene/Gunsight(Clone)").GetComponentInChildren<SpriteRenderer>();
        // A robot near the sight but not under it: the normal sprite, the same from step to step.
        Run("press Bnt_Run", "wait 45.5");
        Assert.True(sight.enabled && !Battle.GunsightIsLock);
        Sprite normal = sight.sprite;
        Run("wait 0.5");
        // Assert.Same checks the sprite is the very same object, not just an equal one, so no new
        // sprite is made from step to step.
        Assert.Same(normal, sight.sprite);
        // The robot under the sight: the locked sprite, the same from step to step.
        Run("wait 1");
        Assert.True(Battle.GunsightIsLock);
        Sprite locked = sight.sprite;
        Run("wait 0.2");
        Assert.Same(locked, sight.sprite);
    }

    [Fact]
    public void ABossShotDownFromAfarDiesWithItsRewardAndBringsTheNextBoss()
    {
        // The car stops some 50 short of the boss, out of its reach, and fires until the boss dies.
        Race("wz");
        // Running 59.3 s, then a 0.2 s touch of Bnt_Left, stops the car; the 6 s wait lets the
        // boss come into place ahead.
        Run("press Bnt_Run", "wait 59.3", "release Bnt_Run", "press Bnt_Left", "wait 0.2", "release Bnt_Left", "wait 6");
        CarBoss boss = Battle.RobotList.OfType<CarBoss>().Single();
        float bossX = boss.transform.position.x;
        int score = Battle.MainUI.GetScore();
        string shown = Run("hold J", "wait 20", "show");
        // The gap above 40 shows the boss died without the car coming within its reach.
        Assert.True(bossX - Battle.PlayerCar.transform.position.x > 40);
        Assert.False(boss.isAlive());
        Assert.Equal(500, Battle.MainUI.GetScore() - score);
        // The goal label and MapBossIndex 1 both show that the next boss is now the target.
        Assert.Contains("Lab_goal \"第2关\"", shown);
        Assert.Equal(1, Battle.MapBossIndex);
    }

    [Fact]
    public void TheEndlessBossWarnsHoldsTheCarFightsAndItsDeathBringsTheNextBoss()
    {
        Race("wz");
        Assert.Contains("WarningIcon", Run("press Bnt_Run", "wait 59", "show"));
        CarBoss boss = Battle.RobotList.OfType<CarBoss>().Single();
        Assert.Equal("Boss01(Clone)", boss.name);
        string shown = Run("wait 2", "show");
        Assert.Contains("Slid_HPFrame (1)", shown);
        Assert.Contains("name \"巨蝎战车\"", shown);
        // isUniforMotioin is true while the boss holds the car, and false again once the boss is
        // dead.
        Assert.True(Battle.PlayerCtr.isUniforMotioin);
        Assert.Equal("CameraFollowLayer", boss.transform.parent.name);
        Assert.Equal(3, Battle.carDieCount);
        // A pickup dropped above the road falls to the car, which takes it (back in the pool).
        Run("wait 13");
        // The pickup counts as taken when its object is switched off under the car's parent, so
        // inactive children are searched.
        Assert.Contains(Battle.PlayerCar.transform.parent.GetComponentsInChildren<ItemBase>(true), i => i.name.EndsWith("Drop(Clone)") && !i.gameObject.activeSelf);
        int score = Battle.MainUI.GetScore();
        float hp = Battle.PlayerCar.GetHPPercent();
        shown = Run("hold J", "wait 16", "show");
        Assert.True(Battle.PlayerCar.GetHPPercent() < hp);
        Assert.False(boss.isAlive());
        Assert.False(Battle.PlayerCtr.isUniforMotioin);
        // The range leaves room above the boss's 500 for score gained during the same 16 s of
        // fire.
        Assert.InRange(Battle.MainUI.GetScore() - score, 500, 700);
        Assert.DoesNotContain("BOSSHP", shown);
        Assert.Contains("Lab_goal \"第2关\"", shown);
        Assert.Equal(1, Battle.MapBossIndex);
        // With the boss dead, no boss fight is running on the HUD and its BOSSHP bar is gone.
        Assert.False(Battle.MainUI.IsBossRuning());
    }
}
