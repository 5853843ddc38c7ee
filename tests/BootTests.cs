using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    public static string NewSaveFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        return dir;
    }

    [Fact]
    public void BootSceneStartsGameManagerAndShowsTheUiRoot()
    {
        NewSaveFolder();
        ConsolePlayer.Boot();
        Assert.NotNull(GameObject.Find("UI_Root"));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(GameManager)));
        Assert.Contains("Panel_Main", ConsolePlayer.Execute("show"));
    }
}
