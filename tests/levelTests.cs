/*
 * Drives the fishing level (scene 2) through its UIManager: the cast and its gauge score, the hook
 * and the bite, the reel fight, a snapped line, a lost or landed fish, pausing and rod repair.
 * Each case starts from the fresh engine that sceneTest builds. It presses the game's buttons by
 * calling their handlers directly and moves time forward with Engine.Run. It then reads back
 * Time.timeScale, where panels sit or how they are scaled, rod health and the captured log. Cases
 * for play after the tutorial set tutorialDone in PlayerPrefs before the level loads.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class levelTests : sceneTest
{
    [Fact]
    public void levelStartShowsTheRodAndAnimatesTheCast()
    {
        UIManager ui = level();
        // With empty PlayerPrefs the rod starts at full health: text 100, a full slider and the
        // first rod material.
        Assert.Equal("100", ui.rodHealthText.text);
        Assert.Equal(1, ui.rodHealthSlider.fillAmount);
        Assert.Same(ui.rodMats[0], ui.fishRod.GetComponent<Renderer>().material);
        // The button image is compared with its own first state, so the check holds whichever
        // image shows first.
        bool firstImage = ui.btnImg1.activeSelf;
        Engine.Run(1.1f);
        Assert.NotEqual(firstImage, ui.btnImg1.activeSelf);
        Assert.NotEqual(0, ui.slider.transform.localEulerAngles.z);
        Assert.NotEqual(0, ui.fishingRod.transform.eulerAngles.x);

        // The rope tip keeps mass 1 at the start and is changed to mass 0.1 without gravity by
        // 10.1 s in.
        Rigidbody ropeTip = named("ropeTip").GetComponent<Rigidbody>();
        Assert.Equal(1, ropeTip.mass);
        Engine.Run(9);
        Assert.Equal(0.1f, ropeTip.mass);
        Assert.False(ropeTip.useGravity);
    }

    // The gauge's angle when cast picks the score: the tightest band reached wins.
    [Theory]
    [InlineData(-40, null)]
    [InlineData(30, null)]
    [InlineData(-20, 2)]
    [InlineData(10, 2)]
    [InlineData(-12, 1)]
    [InlineData(-3, 1)]
    [InlineData(-8, 0)]
    public void castScoreBands(float angle, int? sprite)
    {
        // Setting the gauge angle after the cast click and running one frame lets the game score
        // that angle. The rows place sprite 0 at -8, sprite 1 at -12 and -3, sprite 2 at -20 and
        // 10, and nothing at -40 or 30.
        UIManager ui = level();
        ui.animateWhenCastClicked();
        ui.slider.transform.localEulerAngles = new Vector3(0, 0, angle);
        Engine.Run(0);
        Assert.Same(sprite == null ? null : ui.buttonScore[sprite.Value], ui.buttonScoreImg.GetComponent<Image>().sprite);
    }

    [Fact]
    public void castOnceThenTheReelPromptBlinks()
    {
        UIManager ui = level();
        ui.animateWhenCastClicked();
        find<addingForce>().addSomeForce();
        // A second cast click 0.5 s after the force does not bring the flare back.
        Engine.Run(0.5f);
        Assert.False(ui.flare.activeSelf);
        ui.animateWhenCastClicked();
        Assert.False(ui.flare.activeSelf);
        // About 5 s later the gauge's parent is hidden and the blink image is on; 0.7 s after that
        // it is off.
        Engine.Run(5);
        Assert.False(ui.slider.transform.parent.gameObject.activeSelf);
        Assert.True(ui.blinkImg.activeSelf);
        Engine.Run(0.7f);
        Assert.False(ui.blinkImg.activeSelf);
    }

    [Fact]
    public void hookThenTheBite()
    {
        UIManager ui = level();
        addingForce rod = find<addingForce>();
        ui.animateWhenCastClicked();
        rod.addSomeForce();
        // Holding the reel and calling sequenceOne slows time to 0.6; 2.7 s later it runs at 3 and
        // the level has moved to positive z.
        ui.btnSequenceAfterFirstClick(true);
        ui.setActiveFishFunc(true);
        rod.sequenceOne();
        Assert.Equal(0.6f, Time.timeScale);
        Engine.Run(2.7f);
        Assert.Equal(3, Time.timeScale);
        Assert.True(rod.levels.level.transform.position.z > 0);
        // Calling sequenceOne and pressing again after that leaves timeScale at 3.
        rod.sequenceOne();
        ui.btnSequenceAfterFirstClick(true);
        Assert.Equal(3, Time.timeScale);

        Assert.False(ui.strikeSequenceBool);
        // The strike comes 7.8 s on: progress bar, fish power, and a camera that follows the fish
        // and has turned to a yaw of about 180 a second later.
        Engine.Run(7.8f);
        Assert.True(ui.strikeSequenceBool);
        Assert.True(ui.progressBarParent.activeSelf);
        Assert.True(ui.activeFish().transform.Find("fishPower").gameObject.activeSelf);
        Assert.True(ui.camera.GetComponent<smoothLookAt>().enabled);
        Assert.Same(ui.activeFish().transform, ui.camera.GetComponent<smoothLookAt>().target);
        Assert.True(ui.activeFish().GetComponent<fishAI>().enabled);
        Engine.Run(1);
        Assert.InRange(ui.camera.transform.eulerAngles.y, 150, 210);
    }

    [Fact]
    public void holdingDrawsTheFishInAndSlackDrainsTheBar()
    {
        UIManager ui = fight();
        Transform fish = ui.activeFish().transform, power = fish.Find("fishPower").Find("New Sprite");
        float distance = Vector3.Distance(fish.position, ui.boatPos.transform.position);
        // Holding for 1 s lifts the bar above 0.6, shrinks the power sprite and brings the fish
        // more than 3 units closer. The label is the whole-number distance plus FT, so 12.6 gives
        // 13FT.
        reel(ui, true);
        Engine.Run(1);
        Assert.True(ui.progressBar.fillAmount > 0.6f);
        Assert.True(power.localScale.x < 1);
        Assert.True(Vector3.Distance(fish.position, ui.boatPos.transform.position) < distance - 3);
        Assert.Equal(Vector3.Distance(fish.position, ui.boatPos.transform.position).ToString("f00") + "FT", fish.Find("fishPower").Find("New Text").GetComponent<TextMesh>().text);
        // Letting go drops the bar by more than 0.05 in 1 s, and the fish moves away.
        reel(ui, false);
        float tension = ui.progressBar.fillAmount;
        distance = Vector3.Distance(fish.position, ui.boatPos.transform.position);
        Engine.Run(1);
        Assert.True(ui.progressBar.fillAmount < tension - 0.05f);
        Assert.True(Vector3.Distance(fish.position, ui.boatPos.transform.position) > distance);
    }

    // Above 0.97 the line snaps: in the tutorial the help popup opens (a second call closes it), later the game is
    // over until a rewarded video is watched.
    [Fact]
    public void tooMuchTensionSnapsTheLine()
    {
        UIManager ui = fight();
        // 0.98 is past the 0.97 limit. In the tutorial, 1.6 s later time is frozen and the help
        // popup sits at its on-screen reference position.
        ui.progressBar.fillAmount = 0.98f;
        Engine.Run(1.6f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(ui.helpPopUpRef.transform.position, ui.helpPopUp.transform.position);
        // A pause over the frozen popup must not leave the game frozen for good.
        ui.pause();
        Engine.Run(0.1f);
        ui.resume();
        // Closing the popup restores time and moves it off screen, and the tutorial snap costs no
        // rod health.
        ui.helpPopUpfunc();
        Assert.Equal(1, Time.timeScale);
        Engine.Run(1.6f);
        Assert.NotEqual(ui.helpPopUpRef.transform.position, ui.helpPopUp.transform.position);
        Assert.Equal(100, levelManager.instance.activeRodHealth);

        PlayerPrefs.SetInt("tutorialDone", 1);
        // The log is shared by both fights in this case, so the earlier pause's interstitial still
        // counts. After the tutorial, the snap costs 10 rod health (100 to 90).
        ui = fight();
        ui.progressBar.fillAmount = 0.98f;
        Engine.Run(0.6f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(ui.gameOverPanelRef.transform.position, ui.gameOverPanel.transform.position);
        Assert.Equal(90, levelManager.instance.activeRodHealth);
        Assert.Equal(2, count("interstitial shown")); // the pause's and the game over's

        // It goes on only after a watched video.
        ui.watchVideo(1);
        // Choosing the video alone keeps time frozen; only the completed video restores it and
        // resets the bar to 0.5.
        Assert.Equal(0, Time.timeScale);
        ui.waitForVideoComplete(1);
        ui.ads.ShowRewardedVideo();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.5f, ui.progressBar.fillAmount);
        Engine.Run(0.6f);
        Assert.NotEqual(ui.gameOverPanelRef.transform.position, ui.gameOverPanel.transform.position);
    }

    [Fact]
    public void slackInTheTutorialNeverLosesTheFish()
    {
        UIManager ui = fight();
        // An empty bar held for 3 s in the tutorial leaves the fish fighting and time running.
        ui.progressBar.fillAmount = 0;
        Engine.Run(3);
        Assert.True(ui.activeFish().GetComponent<fishAI>().enabled);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void aFishLostAfterTheTutorialComesBackWithAVideo()
    {
        PlayerPrefs.SetInt("tutorialDone", 1);
        UIManager ui = fight();
        Vector3 lastPos = ui.activeFish().transform.position;
        ui.progressBar.fillAmount = 0;
        // Paused, the slack line does not count: the fish is lost only after 2 s of play.
        ui.pause();
        // 3 s paused with an empty bar keeps the fish, while 2.2 s of play loses it and costs 10
        // rod health.
        Engine.Run(3);
        Assert.True(ui.activeFish().GetComponent<fishAI>().enabled);
        ui.resume();
        Engine.Run(2.2f);
        Assert.False(ui.activeFish().GetComponent<fishAI>().enabled);
        Assert.Equal(90, levelManager.instance.activeRodHealth);
        // 7.5 s later the fish has swum more than 20 units toward negative z, and the game-over
        // panel shows the gameOverTwo sprite.
        Engine.Run(7.5f);
        Assert.True(ui.activeFish().transform.position.z < lastPos.z - 20);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(ui.gameOverPanelRef.transform.position, ui.gameOverPanel.transform.position);
        Assert.Same(ui.gameOverTwo, ui.gameOverPanel.GetComponent<Image>().overrideSprite);

        // The video resumes the fight with the fish back within 1 unit of where it was lost.
        ui.waitForVideoComplete(1);
        ui.ads.ShowRewardedVideo();
        Assert.Equal(1, Time.timeScale);
        Assert.True(ui.activeFish().GetComponent<fishAI>().enabled);
        Assert.True(Vector3.Distance(lastPos, ui.activeFish().transform.position) < 1);
    }

    [Fact]
    public void landingAFishEndsTheTutorial()
    {
        UIManager ui = fight();
        GameObject fish = ui.activeFish();
        // Holding for 3.5 s, letting go for 4 s and holding for 2.8 s lands the fish, and its
        // rigidbody becomes kinematic.
        reel(ui, true);
        Engine.Run(3.5f);
        reel(ui, false);
        Engine.Run(4);
        reel(ui, true);
        Engine.Run(2.8f);
        Assert.True(fish.GetComponent<Rigidbody>().isKinematic);
        // 12.5 s on, the fish hangs from the victory rope, the victory panel is full size, the rod
        // has lost 10 and the tutorial is over.
        Engine.Run(12.5f);
        Assert.True(ui.victoryRope.activeSelf);
        Assert.Same(ui.lastCylinderVictoryRope, fish.transform.parent);
        Assert.Equal(Vector3.one, named("victoryPanel").transform.localScale);
        Assert.Equal(90, levelManager.instance.activeRodHealth);
        Assert.False(levelManager.instance.isTutorial());
    }

    [Fact]
    public void pauseAndResume()
    {
        UIManager ui = level();
        // Pausing freezes time and grows the pause screen within 0.6 s, with one interstitial.
        // Resuming restores time at once, and the screen shrinks to zero within 0.6 s.
        ui.pause();
        Engine.Run(0.6f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(Vector3.one, ui.pauseScreen.transform.localScale);
        Assert.Equal(1, count("interstitial shown"));
        ui.resume();
        Assert.Equal(1, Time.timeScale);
        Engine.Run(0.6f);
        Assert.Equal(Vector3.zero, ui.pauseScreen.transform.localScale);
    }

    [Fact]
    public void aBrokenRodIsRepairedByAVideo()
    {
        // A rod saved at 0 health opens the repair popup and freezes time 0.6 s after the level
        // loads.
        PlayerPrefs.SetInt("rodHealth0", 0);
        UIManager ui = level();
        Engine.Run(0.6f);
        Assert.Equal(Vector3.one, ui.repairRodPopUp.transform.localScale);
        Assert.Equal(0, Time.timeScale);

        // With no video ready the no-video panel replaces the popup, and
        // openGameOverPanelOnNOvideo brings the popup back.
        AdNetwork.rewardedVideoReady = false;
        ui.waitForVideoComplete(0);
        ui.ads.ShowRewardedVideo();
        Assert.True(ui.noVideoAvailablePanel.activeSelf);
        Assert.False(ui.repairRodPopUp.activeSelf);
        ui.openGameOverPanelOnNOvideo();
        Assert.True(ui.repairRodPopUp.activeSelf);

        AdNetwork.rewardedVideoReady = true;
        // No second waitForVideoComplete call is made: the request for 0 is still the one the
        // video rewards, repairing the rod to 10.
        ui.ads.ShowRewardedVideo();
        Assert.Equal(10, levelManager.instance.activeRodHealth);
        Assert.Equal("10", ui.rodHealthText.text);
        Assert.Equal(1, Time.timeScale);
    }

    // Rod health drops by 10 per game over, never below 0, and a rod at 0 needs a repair on the next level.
    [Fact]
    public void rodHealthWearsDownToARepair()
    {
        PlayerPrefs.SetInt("tutorialDone", 1);
        PlayerPrefs.SetInt("rodHealth0", 10);
        UIManager ui = fight();
        // A rod at 10 drops to 0 after one snap, and a further degrade stays at 0.
        ui.progressBar.fillAmount = 0.98f;
        Engine.Run(0.6f);
        Assert.Equal(0, levelManager.instance.activeRodHealth);
        levelManager.instance.degradeRodHealth();
        Assert.Equal(0, levelManager.instance.activeRodHealth);
        // restartLevel reloads the scene, so the new scene's UIManager is looked up again to see
        // the repair popup.
        ui.restartLevel();
        Engine.Run(0.6f);
        Assert.Equal(Vector3.one, find<UIManager>().repairRodPopUp.transform.localScale);
    }
}
