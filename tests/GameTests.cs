/*
 * Checks each scene's behaviour through Program's driver: a test resets stored prefs and global
 * flags, loads a scene with Program.Load, then presses buttons and waits frames before asserting
 * on shown objects, prefs, Time.timeScale, Engine.scene and the ad counters. Since each Program
 * call runs whole frames of 0.125 s, a timing is checked with one wait ending just before the
 * expected moment and one ending after it. Ad counts are read before the action and compared as
 * differences, because Myads.instance keeps counting across tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh and loads its scene as the example does.
public abstract class SceneTest
{
    protected SceneTest()
    {
        // Clears every key and rewrites PlayerPrefs.txt, so each test starts with all keys reading
        // 0 and nothing left from earlier tests or runs.
        PlayerPrefs.DeleteAll();
        // A test ending paused would otherwise freeze Time.time and every timer in the next.
        Time.timeScale = 1;
        Application.hasQuit = false;
        Application.openedURL = null;
    }

    protected static T Open<T>(string scene) where T : MonoBehaviour
    {
        // Load runs a frame, so the returned behaviour has already had Awake and Start.
        Program.Load(scene);
        return (T)Program.script;
    }

    /// <summary>
    /// True when any object with that name is active together with all its parents; a destroyed
    /// object is no longer in Engine.objects.
    /// </summary>
    protected static bool Shown(string name) => Engine.objects.Any(o => o.name == name && o.activeInHierarchy);
}

public class IntroTests : SceneTest
{
    [Fact]
    public void IntroPlaysAfterThreeSecondsThenStoresFirstAndOpensMenu()
    {
        var intro = Open<video>("video");
        // Prepared after 2 s, played a second later.
        Program.Wait(2.5f);
        Assert.False(intro.videoplayer.isPlaying);
        Program.Wait(0.5f);
        Assert.True(intro.videoplayer.isPlaying && intro.audioSource.isPlaying && Shown("rawimage"));
        Assert.Same(intro.videoplayer.texture, intro.rawimage.texture);
        // From the scene's start, nothing is stored at 124.5 s; by 125 s first is 1 and the menu
        // has loaded.
        Program.Wait(121.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("first"));
        Program.Wait(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("first"));
        Assert.Equal("MainMenu", Engine.scene);
    }

    [Fact]
    public void IntroIsSkippedOnceFirstIsStored()
    {
        // With first already stored, the scene leaves for the menu within 2 s and never plays the
        // video.
        PlayerPrefs.SetInt("first", 1);
        var intro = Open<video>("video");
        Program.Wait(2);
        Assert.Equal("MainMenu", Engine.scene);
        Assert.False(intro.videoplayer.isPlaying);
    }
}

public class MainMenuTests : SceneTest
{
    [Fact]
    public void MenuOpensWithStoredSettingsAndAnAdOnceConsented()
    {
        PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.SetInt("qualitylvl", 3);
        PlayerPrefs.SetInt("PrivacyCheck", 1);
        // Read before opening, so the count covers the interstitial expected from opening.
        int ads = Myads.instance.interstitials;
        var menu = Open<MainMenu>("MainMenu");
        Assert.True(menu.audiosource.GetComponent<AudioSource>().enabled);
        Assert.True(Shown("on") && !Shown("off") && Shown("Mediumquality") && !Shown("highquality") && !Shown("lowquality"));
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.False(Shown("PrivacyDialogue"));
        Assert.Equal(ads + 1, Myads.instance.interstitials);
    }

    [Fact]
    public void AgreeStoresConsentAndSoundThenShowsAnAd()
    {
        // With every key at 0 the menu opens asking for consent, sound off and on the low mark.
        var menu = Open<MainMenu>("MainMenu");
        Assert.True(Shown("PrivacyDialogue") && Shown("off") && !Shown("on") && Shown("lowquality"));
        Assert.False(menu.audiosource.GetComponent<AudioSource>().enabled);
        int ads = Myads.instance.interstitials;
        Program.Press("AgreeButton");
        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyCheck"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.True(menu.audiosource.GetComponent<AudioSource>().enabled && Shown("on") && !Shown("off"));
        Assert.False(Shown("PrivacyDialogue"));
        Assert.Equal(ads + 1, Myads.instance.interstitials);
    }

    [Theory]
    [InlineData("Decline")]
    [InlineData("Exit")]
    public void DeclineAndExitQuit(string button)
    {
        Open<MainMenu>("MainMenu");
        Program.Press(button);
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void PlayOpensLevelSelectionWithAnAd()
    {
        Open<MainMenu>("MainMenu");
        int ads = Myads.instance.interstitials;
        // The press's frame both runs the handler and finishes the scene load, so the selection's
        // start has already run when the asserts read.
        Program.Press("onPlay");
        Assert.Equal("LevelSelection", Engine.scene);
        // One from the menu, one from the level selection's start.
        Assert.Equal(ads + 2, Myads.instance.interstitials);
    }

    [Theory]
    [InlineData("onRateus")]
    [InlineData("onMoreApp")]
    public void RateUsAndMoreAppsOpenTheStorePage(string button)
    {
        Open<MainMenu>("MainMenu");
        Program.Press(button);
        Assert.StartsWith("https://play.google.com/store/", Application.openedURL);
    }

    [Fact]
    public void SettingsDialogueOpensAndCloses()
    {
        Open<MainMenu>("MainMenu");
        Program.Press("onOption");
        Assert.True(Shown("SettingDialouge"));
        Program.Press("OptionDialougeHide");
        Assert.False(Shown("SettingDialouge"));
    }

    [Theory]
    [InlineData("OnHighQuality", 5, "highquality")]
    [InlineData("OnMediumQuality", 3, "Mediumquality")]
    [InlineData("OnLowQuality", 0, "lowquality")]
    public void QualityButtonsSetStoreAndMark(string button, int level, string mark)
    {
        // Storing 1 first makes the start value differ from every button's level, so each assert
        // shows the press wrote it.
        PlayerPrefs.SetInt("qualitylvl", 1);
        Open<MainMenu>("MainMenu");
        Program.Press(button);
        Assert.Equal(level, QualitySettings.GetQualityLevel());
        Assert.Equal(level, PlayerPrefs.GetInt("qualitylvl"));
        // Where keeps only shown marks in the listed order, so equality means exactly the pressed
        // button's mark is shown.
        Assert.Equal(new[] { mark }, new[] { "highquality", "Mediumquality", "lowquality" }.Where(Shown));
    }

    [Fact]
    public void SoundOnAndOffStoreAndSwitchTheSource()
    {
        var source = Open<MainMenu>("MainMenu").audiosource.GetComponent<AudioSource>();
        Program.Press("SoundOn");
        Assert.True(PlayerPrefs.GetInt("Sound") == 1 && source.enabled && Shown("on") && !Shown("off"));
        Program.Press("Soundoff");
        Assert.True(PlayerPrefs.GetInt("Sound") == 0 && !source.enabled && Shown("off") && !Shown("on"));
    }
}

public class LevelSelectionTests : SceneTest
{
    /// <summary>
    /// Shown locks in order; a level counts as unlocked when its lock is hidden.
    /// </summary>
    static string[] Locks() => new[] { "Lock1", "Lock2", "Lock3", "Lock4" }.Where(Shown).ToArray();

    [Fact]
    public void StoredUnlockHidesLocksWithStoredSoundAndAnAd()
    {
        // Two unlocked levels hide Lock1 and Lock2 and leave the other two shown.
        PlayerPrefs.SetInt("UnlockLevels", 2);
        PlayerPrefs.SetInt("Sound", 1);
        int ads = Myads.instance.interstitials;
        var selection = Open<LevelSelection>("LevelSelection");
        Assert.Equal(new[] { "Lock3", "Lock4" }, Locks());
        Assert.True(selection.audiosource.GetComponent<AudioSource>().enabled);
        Assert.Equal(ads + 1, Myads.instance.interstitials);
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(9, 4)]
    public void UnlockIsRaisedToOneAndCappedAtFour(int stored, int unlocked)
    {
        // Stored 0 is raised to 1 (three locks) and 9 capped at 4 (none), and the corrected value
        // is written back.
        PlayerPrefs.SetInt("UnlockLevels", stored);
        Open<LevelSelection>("LevelSelection");
        Assert.Equal(4 - unlocked, Locks().Length);
        Assert.Equal(unlocked, PlayerPrefs.GetInt("UnlockLevels"));
    }

    [Fact]
    public void UnlockedLevelShowsLoadingStoresItAndOpensGamePlayAfterThreeSeconds()
    {
        Open<LevelSelection>("LevelSelection");
        // The int reaches OnLevelSelect through Press's params array, as "OnLevelSelect 1" would
        // from the example's input.
        Program.Press("OnLevelSelect", 1);
        Assert.True(Shown("Loading"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNo"));
        // With the press's frame, these waits end 2.875 s and 3.125 s after the press, bracketing
        // the 3 s switch.
        Program.Wait(2.75f);
        Assert.Equal("LevelSelection", Engine.scene);
        Program.Wait(0.25f);
        Assert.Equal("GamePlay", Engine.scene);
    }

    [Fact]
    public void LockedLevelDoesNothing()
    {
        Open<LevelSelection>("LevelSelection");
        // With prefs cleared only level 1 is unlocked, so level 2 neither shows Loading, stores
        // LevelNo nor leaves the scene within 3 s.
        Program.Press("OnLevelSelect", 2);
        Program.Wait(3);
        Assert.False(Shown("Loading"));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelNo"));
        Assert.Equal("LevelSelection", Engine.scene);
    }

    [Fact]
    public void BackShowsLoadingAndOpensMainMenu()
    {
        var selection = Open<LevelSelection>("LevelSelection");
        Program.Press("onBack");
        // activeSelf, not Shown, because the same frame's load destroyed Loading and removed it
        // from Engine.objects while the field still holds it.
        Assert.True(selection.Loading.activeSelf);
        Assert.Equal("MainMenu", Engine.scene);
    }
}

public class GamePlayTests : SceneTest
{
    /// <summary>
    /// Each row pairs a level with how long its cutscene runs once the objective is accepted.
    /// </summary>
    [Theory]
    [InlineData(1, 10)]
    [InlineData(2, 8)]
    [InlineData(3, 5)]
    [InlineData(4, 8)]
    public void LevelOpensOnItsObjectiveThenCutsceneThenPlayerAtStart(int level, float seconds)
    {
        PlayerPrefs.SetInt("LevelNo", level);
        PlayerPrefs.SetInt("qualitylvl", 3);
        int ads = Myads.instance.interstitials;
        var manager = Open<GameManager>("GamePlay");
        // Level 1 uses the cutscene camera; other levels use the Cutscene child of their Level
        // object.
        var cutscene = level == 1 ? manager.CutSceneCam[0] : manager.Levels[level - 1].transform.GetChild(0).gameObject;
        Assert.True(Shown("Objective" + level) && Shown("Level" + level) && cutscene.activeInHierarchy);
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain(manager.audiosource, a => a.GetComponent<AudioSource>().enabled);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(ads + 1, Myads.instance.interstitials);
        // The cutscene's timer waits while the objective freezes time.
        Program.Wait(20);
        Assert.True(cutscene.activeInHierarchy);
        Program.Press("_ObjectiveOK");
        Assert.False(Shown("Objective"));
        Assert.Equal(1, Time.timeScale);
        // Counting the press's frame, this check falls 0.375 s before the cutscene's end and the
        // next one 0.125 s after it.
        Program.Wait(seconds - 0.5f);
        Assert.True(cutscene.activeInHierarchy && !Shown("Player"));
        Program.Wait(0.5f);
        Assert.True(!cutscene.activeInHierarchy && Shown("Player") && Shown("controlls") && Shown("Plusmark"));
        // Program placed start point n at x = 10n, so this shows the player was moved to its
        // level's point.
        Assert.Equal(10 * level, manager.Player.transform.position.x);
    }

    [Fact]
    public void PauseFreezesTimeAFrameLaterAndResumeRunsItAgain()
    {
        var manager = Open<GameManager>("GamePlay");
        int ads = Myads.instance.interstitials;
        // Called directly, not through Press, so no frame runs: dialogue and ad come at once, but
        // time stops only next frame.
        manager.Pause();
        Assert.True(Shown("Pause_Dialouge_Box"));
        Assert.Equal(ads + 1, Myads.instance.interstitials);
        Assert.Equal(1, Time.timeScale);
        Program.Wait(0.125f);
        Assert.Equal(0, Time.timeScale);
        Program.Press("Resume");
        Assert.False(Shown("Pause_Dialouge_Box"));
        Assert.Equal(1, Time.timeScale);
        // Resumed before the pause's frame, time keeps running.
        manager.Pause();
        manager.Resume();
        Program.Wait(0.125f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsWithTimeRunningAndFindsTheNewGameManager()
    {
        var old = Open<GameManager>("GamePlay");
        // Pressing runs a frame, so time is already frozen when Restart is pressed; the reload
        // must bring it back to 1.
        Program.Press("Pause");
        Program.Press("Restart");
        // The reload destroyed the old manager, so instance must now point at the new one.
        Assert.NotSame(old, Program.script);
        Assert.Same(Program.script, GameManager.instance);
        Assert.False(Shown("Pause_Dialouge_Box"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MainMenuOpensWithTimeRunningAndAnAd()
    {
        Open<GameManager>("GamePlay");
        Program.Press("Pause");
        // Read after the pause, whose own interstitial would otherwise be counted.
        int ads = Myads.instance.interstitials;
        Program.Press("MainMenu");
        Assert.Equal("MainMenu", Engine.scene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(ads + 1, Myads.instance.interstitials);
    }

    [Fact]
    public void CompleteUnlocksTheNextLevelButNeverLowersTheStoredUnlock()
    {
        PlayerPrefs.SetInt("LevelNo", 2);
        Open<GameManager>("GamePlay");
        Program.Press("_ObjectiveOK");
        int rewarded = Myads.instance.rewardedVideos;
        Program.Press("onComplete");
        // Completing level 2 stores 3; the second completion below keeps a stored 4 rather than
        // lowering it to 3.
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.True(Shown("Level_Complete_Dialogbox"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(rewarded + 1, Myads.instance.rewardedVideos);
        PlayerPrefs.SetInt("UnlockLevels", 4);
        Program.Press("onComplete");
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockLevels"));
    }

    [Fact]
    public void CompleteDialogueAloneShowsItAndFreezesTime()
    {
        Open<GameManager>("GamePlay");
        int rewarded = Myads.instance.rewardedVideos;
        // This handler only shows the dialogue and freezes time: no rewarded ad and no unlock.
        Program.Press("levelcomoletedilaouge");
        Assert.True(Shown("Level_Complete_Dialogbox"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(rewarded, Myads.instance.rewardedVideos);
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockLevels"));
    }

    [Fact]
    public void NextStoresTheNextLevelAndReloadsUntilLevelFourOpensTheSelection()
    {
        PlayerPrefs.SetInt("LevelNo", 3);
        var old = Open<GameManager>("GamePlay");
        // Next stores LevelNo plus one and reloads GamePlay, whose new manager opens on the next
        // objective.
        Program.Press("Next");
        Assert.Equal(4, PlayerPrefs.GetInt("LevelNo"));
        Assert.NotSame(old, Program.script);
        Assert.Same(Program.script, GameManager.instance);
        Assert.True(Shown("Objective4"));
        Program.Press("Next");
        Assert.Equal(5, PlayerPrefs.GetInt("LevelNo"));
        Assert.Equal("LevelSelection", Engine.scene);
    }

    [Fact]
    public void FailShowsTheDialogueFreezesTimeAndShowsARewardedAd()
    {
        Open<GameManager>("GamePlay");
        int rewarded = Myads.instance.rewardedVideos;
        Program.Press("LevelFail");
        Assert.True(Shown("Level_Fail"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(rewarded + 1, Myads.instance.rewardedVideos);
    }

    [Fact]
    public void InstanceIsTheScenesGameManager()
    {
        var manager = Open<GameManager>("GamePlay");
        Assert.Same(manager, GameManager.instance);
    }
}
