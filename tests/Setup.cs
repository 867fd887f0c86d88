using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a new engine, PlayerPrefs, store and ad network, and loads the example's scenes.</summary>
public abstract class sceneTest
{
    protected StringWriter log = new StringWriter();

    protected sceneTest()
    {
        Engine.Reset();
        Engine.sceneBuilder = savedScenes.build;
        UnityPurchasing.approvePurchasesForTests = false;
        AdNetwork.rewardedVideoReady = true;
        System.Console.SetOut(log);
    }

    protected static void load(int scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Run(0);
    }

    protected static T find<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>(true).Single();

    protected static GameObject named(string name) => UnityEngine.Object.FindObjectsOfType<Transform>(true).Single(t => t.gameObject.name == name).gameObject;

    protected int count(string text) => log.ToString().Split(text).Length - 1;

    protected static UIManager level()
    {
        load(2);
        return find<UIManager>();
    }

    /// <summary>The level once the fish has bitten and the reel prompt has blinked (the 25 s wait skipped).</summary>
    protected static UIManager fight()
    {
        UIManager ui = level();
        for (int i = 0; i < 9; i++)
            ui.animateBlink();
        ui.strikeSequenceBool = true;
        ui.activeFish().GetComponent<fishAI>().enabled = true;
        return ui;
    }

    /// <summary>Holds or lets go of the reel, as its button does in the fight.</summary>
    protected static void reel(UIManager ui, bool down)
    {
        ui.btnSequenceAfterFirstClick(down);
        ui.setActiveFishFunc(down);
    }
}
