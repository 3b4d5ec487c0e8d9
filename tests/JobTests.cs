/*
 * Each test drives the game through Host.Run, with a script of commands such as frames, click,
 * tap, hold, key, drag, slide, type and show, plus a few starting prefs in the "Key type value"
 * form. It then checks two things: the text that each show printed, split into Host.Screens, and
 * the prefs file left at the end. The constants are script pieces shared across tests: Play leads
 * from the menu to the start of round, and ThreeJumps and Fall are set openings of a round that
 * later steps continue from. Screens are numbered in the order of the script's show commands, so
 * adding or removing a show shifts every later index.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// One short test a job, each through the host as the player runs it.
/// </summary>
public class JobTests
{
    // The launch popup of the challenges has been seen, so the first screen is the plain menu.
    public const string Seen = "popupID string KittenCharacter";
    /// <summary>
    /// Waits one frame before clicking Play; tests that never show the menu start from here and
    /// append their own steps.
    /// </summary>
    public const string Play = "frames 1\nclick Canvas/MainMenu/Play\n";
    // Player 1 hops, player 2 jumps to platform 1, player 1 to platform 2, player 2 to platform 3.
    public const string ThreeJumps = "tap\nframes 30\nhold 45\nframes 60\nhold 45\nframes 60\nhold 45\nframes 60\n";
    // Player 1 hops, player 2 falls short into the gap.
    public const string Fall = "tap\nframes 30\nhold 10\nframes 300\n";

    /// <summary>
    /// Takes the first "&lt;player&gt; at (x, y)" in the screen and parses both numbers with the
    /// invariant culture, so a decimal point reads the same under any locale; for example, "Player1
    /// at (-0.3, 0.5)" gives {-0.3, 0.5}. If the player is absent, the groups are empty and
    /// float.Parse throws, which fails the test.
    /// </summary>
    public static float[] At(string screen, string player)
    {
        Match m = Regex.Match(screen, player + @" at \((-?[\d.]+), (-?[\d.]+)\)");
        return new[] { float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) };
    }

    [Fact]
    public void StartShowsTheMainMenuWithSavedCoinsAndHighScore()
    {
        // Screens[0] is the menu after one frame and Screens[1] is the start of round after Play,
        // and each is checked against the seeded coins or high score.
        Host run = Host.Run("frames 1\nshow\nclick Canvas/MainMenu/Play\nshow\n", Seen, "Coins int 250", "HighScore int 1200");
        Assert.Contains("state MAIN_MENU", run.Screens[0]);
        Assert.Contains("Canvas/MainMenu/HighScore: 1200", run.Screens[0]);
        Assert.Contains("Canvas/SOR/Coins: 250", run.Screens[1]);
    }

    [Fact]
    public void PlayGoesToTheStartOfRoundAndTheFirstTapStartsIt()
    {
        Host run = Host.Run(Play + "show\ntap\nshow\n", Seen);
        Assert.Contains("state SOR", run.Screens[0]);
        Assert.Contains("Canvas/SOR/Title: Tap to start", run.Screens[0]);
        Assert.DoesNotContain("Canvas/MainMenu", run.Screens[0]);
        Assert.Contains("state PLAYING", run.Screens[1]);
        // The score starts at zero and shows as three digits.
        Assert.Contains("Canvas/Game/Score: 000", run.Screens[1]);
    }

    [Fact]
    public void AHeldJumpCarriesThePlayerOnTurnToTheNextPlatformAndPassesTheTurn()
    {
        // Screens[0] comes after player 1's hold of 45 and 60 frames; Screens[1] comes after the
        // tap and a short hold of 10 by player 2.
        Host run = Host.Run(Play + "hold 45\nframes 60\nshow\ntap\nframes 30\nhold 10\nframes 10\nshow\n", Seen);
        float[] player1 = At(run.Screens[0], "Player1");
        Assert.InRange(player1[0], 7f, 13f);
        // The third argument is a count of decimal places: both values are rounded to one decimal
        // before they are compared.
        Assert.Equal(0.5f, player1[1], 1);
        Assert.Contains("Player2 at (1.0, 0.5) turn", run.Screens[0]);
        // The two names must appear next to each other, in this order and comma-separated, in the
        // screen's list.
        Assert.Contains("Jump, VO_Exert", run.Screens[0]);
        // Player 2 hops short, so player 1 jumps from ahead, unstretched, and drops at the plain
        // release speed.
        Assert.Contains("Player1 at (14.2, 2.1)", run.Screens[1]);
    }

    [Fact]
    public void LandingsFurtherOnScoreAHundredABlockAndAreSaved()
    {
        // The Escape key and two frames end the round, so the prefs checked below hold what the
        // round saved.
        Host run = Host.Run(Play + ThreeJumps + "show\nkey Escape\nframes 2\n", Seen);
        Assert.Contains("Canvas/Game/Score: 300", run.Screens[0]);
        // "x29" stands for the same name repeated 29 times in a row.
        Assert.Contains("Score_Tick, Land, Score_Tick x29, Score_End", run.Screens[0]);
        Assert.Equal("300", run.Pref("HighScore"));
        Assert.Equal("300", run.Pref("Distance"));
    }

    [Fact]
    public void TheRopeColoursWithItsStretchAndPullsTheOtherPlayer()
    {
        // The Replace turns Fall's final wait of 300 frames into 30, so Screens[0] catches the
        // rope while player 2 is still falling. Only that one "300" occurs in Fall; "frames 30"
        // does not match it.
        Host run = Host.Run(Play + Fall.Replace("300", "30") + "show\nframes 130\nshow\nframes 30\nshow\n", Seen);
        // Screens[0] comes right after the short hold; Screens[1] comes 130 frames later, and
        // Screens[2] 30 frames after that.
        Assert.Contains("colour RGBA(0.500, 0.500, 0.500, 1.000)", run.Screens[0]);
        // Past its length of 20 the rope turns from green to red over its tolerance of 10.
        Assert.Matches(@"rope 2\d\.\d colour RGBA\(0\.\d+, 0\.\d+, 0\.000", run.Screens[1]);
        // By Screens[2] the rope is fully red, which is the far end of the range described above.
        Assert.Contains("colour RGBA(1.000, 0.000, 0.000, 1.000)", run.Screens[2]);
        // Player 1 stood still on its platform; the falling player 2 has dragged it off.
        Assert.Contains("Player1 at (-0.3, 0.5) turn", run.Screens[0]);
        // Player 1 started at x -0.3, so a value above 3 shows that it has been pulled along.
        Assert.True(At(run.Screens[2], "Player1")[0] > 3f);
    }

    [Fact]
    public void AFallShowsTheEndOfRoundAndATapStartsTheNextRound()
    {
        // Fall ends in the end-of-round screen; a tap and two frames then move to the next start
        // of round, where player 1 is back at (-1.0, 0.5) with the turn.
        Host run = Host.Run(Play + Fall + "show\ntap\nframes 2\nshow\n", Seen);
        Assert.Contains("state EOR", run.Screens[0]);
        Assert.Contains("Canvas/EOR/GameOver: Game Over", run.Screens[0]);
        Assert.Contains("Fail", run.Screens[0]);
        Assert.Contains("state SOR", run.Screens[1]);
        Assert.Contains("Player1 at (-1.0, 0.5) turn", run.Screens[1]);
        Assert.Contains("VO_Death x2", run.Screens[1]);
        // The prefs after one finished round are compared as exact strings, so any change to how
        // rounds are counted or saved shows up here.
        Assert.Equal("1", run.Pref("RoundsPlayed"));
        Assert.Equal("9", run.Pref("JackpotTurns"));
        Assert.Equal("Crying+Worried", run.Pref("Emojis"));
    }

    [Fact]
    public void KeyNineAddsAHundredCoins()
    {
        // Coins start at 5 and each Alpha9 press adds 100: 5 + 100 + 100 = 205, both on screen and
        // in the saved pref.
        Host run = Host.Run(Play + "key Alpha9\nkey Alpha9\nshow\n", Seen, "Coins int 5");
        Assert.Contains("Canvas/SOR/Coins: 205", run.Screens[0]);
        Assert.Contains("Coin x4", run.Screens[0]);
        Assert.Equal("205", run.Pref("Coins"));
    }

    [Fact]
    public void FiftyCoinsUnlockACharacterThatEquipNowPlays()
    {
        // No Coins pref is seeded, so Alpha9 gives exactly 100 before the fall; the unlock costs
        // 50 of them, which leaves the 50 asserted in Coins.
        Host run = Host.Run(Play + "key Alpha9\n" + Fall + "click Canvas/EOR/Unlock\nshow\nclick Canvas/Reward/EquipNow\nframes 2\nshow\n", Seen);
        // With no unlocks yet the roll falls back to a common: Penguins is the only locked one.
        Assert.Contains("Canvas/Reward/Name: Penguins", run.Screens[0]);
        Assert.Contains("Bonus, UI_Purchase", run.Screens[0]);
        Assert.Contains("Canvas/EOR/Unlock [button]", run.Screens[0]);
        Assert.Contains("state SOR", run.Screens[1]);
        // Index 1 matches Penguins' place in the Players order, where Climbers is 0.
        Assert.Equal("1", run.Pref("LastCharacter"));
        Assert.Equal("Climbers+Penguins", run.Pref("Players"));
        Assert.Equal("50", run.Pref("Coins"));
        Assert.Equal("1", run.Pref("TotalUnlocks"));
    }

    [Fact]
    public void TheJackpotWheelMultipliesThisRoundsCoins()
    {
        // The seeded RoundsPlayed and JackpotTurns are what make the jackpot available after this
        // fall; the 100 collected is the Alpha9 bonus.
        Host run = Host.Run(Play + "key Alpha9\n" + Fall + "click Canvas/EOR/Jackpot\nshow\nclick Canvas/EOR/JackpotPanel/Watch\nframes 1\nshow\n", Seen, "RoundsPlayed int 7", "JackpotTurns int 1");
        Assert.Contains("Canvas/EOR/JackpotPanel/Collected: 100", run.Screens[0]);
        Assert.DoesNotContain("Canvas/EOR/GameOver", run.Screens[0]);
        // The multiplier is random, so it is read back from Screens[1] and the other checks are
        // built from it.
        int multiplier = int.Parse(Regex.Match(run.Screens[1], @"Multiplier: X (\d+)").Groups[1].Value);
        Assert.Contains("Canvas/EOR/JackpotPanel/Added: " + multiplier * 100, run.Screens[1]);
        Assert.Matches(@"Left: X \d+", run.Screens[1]);
        Assert.Matches(@"Right: X \d+", run.Screens[1]);
        Assert.Contains("Canvas/EOR/Jackpot [locked]", run.Screens[1]);
        // The saved Coins must equal the added amount itself; for example, X 3 gives 300.
        Assert.Equal((multiplier * 100).ToString(), run.Pref("Coins"));
    }

    [Fact]
    public void CharacterSelectBrowsesSelectsAndRefuses()
    {
        // The first run seeds Climbers and Penguins as owned, and key U unlocks the rest, so
        // choosing the next character and clicking Cost selects it without a purchase.
        Host run = Host.Run(Play + "key U\nclick Canvas/SOR/CharacterSelect\nframes 2\nshow\nclick Canvas/CharacterSelect/Next\nframes 20\nclick Canvas/CharacterSelect/Cost\nframes 2\nshow\n", Seen, "Players string Climbers+Penguins");
        Assert.Contains("Canvas/CharacterSelect/Name: Climbers", run.Screens[0]);
        Assert.Contains("Canvas/CharacterSelect/Cost/Text: Select", run.Screens[0]);
        Assert.Contains("state SOR", run.Screens[1]);
        Assert.Equal("1", run.Pref("LastCharacter"));

        run = Host.Run(Play + "click Canvas/SOR/CharacterSelect\nclick Canvas/CharacterSelect/Next\nframes 20\nshow\nclick Canvas/CharacterSelect/Cost\nshow\nclick Canvas/Popup/Panel/Okay\n"
            + "drag Canvas/CharacterSelect/Scroll 250\nframes 60\nshow\nclick Canvas/CharacterSelect/NoAds\nshow\nclick Canvas/Popup/Panel/Okay\nkey Escape\nframes 1\nshow\n", Seen);
        Assert.Contains("Canvas/CharacterSelect/Name: Penguins", run.Screens[0]);
        Assert.Contains("Canvas/CharacterSelect/Cost/Text: Unavailable", run.Screens[0]);
        Assert.Contains("Canvas/Popup/Panel/Description: Purchase Failed: Penguins", run.Screens[1]);
        // The drag snaps the carousel to the middle character.
        Assert.Contains("Canvas/CharacterSelect/Name: Ice Man", run.Screens[2]);
        Assert.Contains("Canvas/Popup/Panel/Description: Purhcase Failed", run.Screens[3]);
        Assert.Contains("state SOR", run.Screens[4]);
        // No failed purchase saved a Players pref.
        Assert.Null(run.Pref("Players"));
    }

    [Fact]
    public void AChallengeOnlyCharacterOpensItsChallenge()
    {
        // A long drag and 120 frames of scrolling bring the carousel to Kittens, the last of the
        // seven names listed further down.
        Host run = Host.Run(Play + "click Canvas/SOR/CharacterSelect\ndrag Canvas/CharacterSelect/Scroll 1500\nframes 120\nshow\nclick Canvas/CharacterSelect/Cost\nframes 1\nshow\n", Seen);
        Assert.Contains("Canvas/CharacterSelect/Name: Kittens", run.Screens[0]);
        Assert.Contains("Canvas/CharacterSelect/Cost/Text: Challenge Mode!", run.Screens[0]);
        Assert.Contains("state SOR", run.Screens[1]);
        Assert.Contains("Canvas/Kitten/Level1/Current: current", run.Screens[1]);
    }

    [Fact]
    public void ArrowKeysCycleSkinsAndUUnlocksThemAll()
    {
        Host run = Host.Run(Play + "key RightArrow\nkey RightArrow\nkey LeftArrow\nkey LeftArrow\nkey LeftArrow\nframes 1\n", Seen);
        // Five arrow presses add up to one step left; the result 6, the last of seven, is what a
        // start at index 0 gives when it wraps around.
        Assert.Equal("6", run.Pref("LastCharacter"));
        run = Host.Run(Play + "key U\n", Seen);
        // The saved order is the order of the seven characters, and the indexes used by
        // LastCharacter in other tests follow it.
        Assert.Equal("Climbers+Penguins+Yetis+Ice Man+Dragons+Christmas Elves+Kittens", run.Pref("Players"));
    }

    [Fact]
    public void AChallengeLevelIsPlayedToItsReward()
    {
        // The first show checks the advent level list and the second checks Level1 once it has
        // started.
        string enter = Play + "click Canvas/SOR/Challenges\nclick Canvas/ChallengeSelect/Christmas\nframes 1\nshow\nclick Canvas/Advent/Level1\nframes 1\nshow\n";
        // ThreeJumps lands on three platforms, and the extra hold of 16 finishes the level; the
        // count reaches 3 / 3 and the reward screen opens.
        Host run = Host.Run(enter + ThreeJumps + "hold 16\nframes 90\nshow\nclick Canvas/AdventReward/EquipNow\nframes 2\nshow\n", Seen);
        Assert.Contains("Canvas/Advent/Level1/Current: current", run.Screens[0]);
        Assert.DoesNotContain("Canvas/Advent/Level2/Current", run.Screens[0]);
        Assert.Contains("Canvas/ChallengeUI/Count: 0 / 3", run.Screens[1]);
        Assert.Contains("platforms 0 1 2 3 sky", run.Screens[1]);
        Assert.Contains("Canvas/AdventReward/Name: Christmas Elves", run.Screens[2]);
        Assert.Contains("Canvas/ChallengeUI/Count: 3 / 3", run.Screens[2]);
        Assert.Contains("state SOR", run.Screens[3]);
        Assert.Contains("Canvas/Advent/Level2/Current: current", run.Screens[3]);
        // Beating level 1 moves the saved challenge progress to 2, and Christmas Elves, index 5,
        // becomes both owned and selected.
        Assert.Equal("2", run.Pref("ChristmasChallenge"));
        Assert.Equal("5", run.Pref("LastCharacter"));
        Assert.Contains("Christmas Elves", run.Pref("Players"));
    }

    [Fact]
    public void AChallengeCanBeQuitRetriedAndItsTimerSkipIsRefused()
    {
        string enter = Play + "click Canvas/SOR/Challenges\nclick Canvas/ChallengeSelect/Kitten\nclick Canvas/Kitten/Level1\nframes 1\n";
        Host run = Host.Run(enter + "tap\nframes 30\nclick Canvas/ChallengeUI/Retry\nframes 2\nshow\nclick Canvas/ChallengeUI/Quit\nframes 2\nshow\n"
            + "click Canvas/SOR/Challenges\nclick Canvas/ChallengeSelect/Christmas\nclick Canvas/Advent/SkipWait\nclick Canvas/AdventSkip/Skip\nshow\n", Seen);
        Assert.Contains("Canvas/ChallengeUI/Count: 0 / 3", run.Screens[0]);
        Assert.Contains("platforms 0 1 2 3 sky", run.Screens[0]);
        Assert.Contains("state SOR", run.Screens[1]);
        Assert.DoesNotContain("Canvas/ChallengeUI/Count", run.Screens[1]);
        Assert.Contains("platforms 0 1 2 3 4 sky", run.Screens[1]);
        Assert.Contains("Canvas/Popup/Panel/Description: Purchase Failed", run.Screens[2]);
        // By the end of this script, three rounds have been counted.
        Assert.Equal("3", run.Pref("RoundsPlayed"));
    }

    [Fact]
    public void TheFirstPurchaseOfferShowsAtItsRoundCountsDownAndIsRefused()
    {
        // The time is read before the runs so that the seeded FPPTime offsets of one hour and 49
        // hours are measured from about when each run starts.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Host run = Host.Run("frames 2\nshow\nclick Canvas/FPP/Buy\nshow\n", Seen, "RoundsPlayed int 3");
        // Either exactly 48 hours or up to ten seconds less passes, to allow for the clock ticking
        // during the run.
        Assert.Matches(@"Canvas/FPP/Timer: (48:00:00|47:59:5\d)", run.Screens[0]);
        Assert.Contains("Canvas/Popup/Panel/Description: Purchase Failed", run.Screens[1]);
        Assert.Null(run.Pref("HasFPP"));
        // An hour after it started, the start-of-round button opens it an hour further down.
        run = Host.Run(Play + "click Canvas/SOR/FPP\nframes 1\nshow\n", Seen, "FPPTime int " + (now - 3600));
        Assert.Matches(@"Canvas/FPP/Timer: (47:00:00|46:59:5\d)", run.Screens[0]);
        // Forty-nine hours after the start is past the 48-hour window, so the start-of-round
        // button no longer appears.
        run = Host.Run(Play + "show\n", Seen, "FPPTime int " + (now - 49 * 3600));
        Assert.DoesNotContain("Canvas/SOR/FPP", run.Screens[0]);
    }

    [Fact]
    public void RateMeShowsAtItsRoundOnce()
    {
        Host run = Host.Run("frames 1\nshow\n", Seen, "RoundsPlayed int 5");
        Assert.Contains("Canvas/Rate/RateNow [button]", run.Screens[0]);
        Assert.Equal("1", run.Pref("RateMeShown"));
        // Once RateMeShown is 1, the same round count no longer opens the popup.
        run = Host.Run("frames 1\nshow\n", Seen, "RoundsPlayed int 5", "RateMeShown int 1");
        Assert.DoesNotContain("Canvas/Rate", run.Screens[0]);
    }

    [Fact]
    public void TheBackKeyClosesOneThingAtATimeAndQuits()
    {
        // Each Escape closes one thing: first the credits, then the settings, then it opens the
        // quit prompt; during play it ends the round. Clicking Left on the final prompt quits.
        Host run = Host.Run(Play + "click Canvas/SOR/Settings\nclick Canvas/Settings/Credits\nkey Escape\nshow\nkey Escape\nkey Escape\nshow\n"
            + "tap\nkey Escape\nframes 2\nshow\nkey Escape\nshow\nclick Canvas/Popup/Panel/Left\nshow\n", Seen);
        Assert.DoesNotContain("Canvas/Settings/CreditsPanel", run.Screens[0]);
        Assert.Contains("Canvas/Settings/Back [button]", run.Screens[0]);
        Assert.DoesNotContain("Canvas/Settings", run.Screens[1]);
        Assert.Contains("Description: Are you sure you want to quit", run.Screens[1]);
        Assert.Contains("state SOR", run.Screens[2]);
        Assert.Equal("1", run.Pref("RoundsPlayed"));
        // Yes quits: nothing after it runs.
        Assert.Equal(4, run.Screens.Length);
    }

    [Fact]
    public void TappingTheGoatOffersAnAdForCoins()
    {
        Host run = Host.Run(Play + "tap 346 648\nshow\nclick Canvas/Popup/Panel/Left\nframes 1\nshow\n", Seen, "RandomCoinVal int 250");
        Assert.Contains("Canvas/Popup/Panel/Description: Watch an ad for # coins?", run.Screens[0]);
        Assert.Contains("Ad_Goat, UI_Select", run.Screens[0]);
        Assert.Contains("Canvas/Game/Coins: 250", run.Screens[1]);
        Assert.Contains("Canvas/Popup/Panel/Description: You got 250bonus Coins!", run.Screens[1]);
        Assert.Equal("250", run.Pref("Coins"));
        // The seeded reward of 250 is used up and replaced by a new value.
        Assert.NotEqual("250", run.Pref("RandomCoinVal"));
    }

    [Fact]
    public void TheLeaderboardShowsTheBestReportedScore()
    {
        Host run = Host.Run(Play + "click Canvas/SOR/Leaderboard\n" + ThreeJumps + "key Escape\nframes 2\nclick Canvas/SOR/Leaderboard\n", Seen);
        Assert.Contains("Leaderboard LEADERBOARD_ID_PLACEHOLDER: 0\n", run.Output);
        Assert.Contains("Leaderboard LEADERBOARD_ID_PLACEHOLDER: 300\n", run.Output);
        Assert.Contains("Authentication successful", run.Errors);
    }

    [Fact]
    public void SettingsKeepSlidersAndFieldsInStepAndTune()
    {
        // PullDistance is seeded at 7. The second show follows the slider, field and time-scale
        // changes, and the third is taken while play is paused.
        Host run = Host.Run(Play + "click Canvas/SOR/Settings\nframes 1\nshow\nslide Canvas/Settings/Gravity 3.5\ntype Canvas/Settings/PullDistance 12\nslide Canvas/Settings/TimeScale 0.5\nshow\n"
            + "tap\nclick Canvas/Game/Pause\nshow\nclick Canvas/Game/Pause\nkey Escape\nkey Escape\nframes 2\n", Seen, "PullDistance float 7");
        Assert.Contains("Canvas/Settings/PullDistance slider 7", run.Screens[0]);
        Assert.Contains("Canvas/Settings/PullDistance field 7", run.Screens[0]);
        // The slider shows 2 even though the field later holds 3.5; the assertions check the
        // slider and the field separately.
        Assert.Contains("Canvas/Settings/Gravity slider 2", run.Screens[0]);
        Assert.Contains("Canvas/Settings/Gravity field 3.5", run.Screens[1]);
        Assert.Contains("Canvas/Settings/PullDistance slider 12", run.Screens[1]);
        Assert.Contains("timeScale 0.5", run.Screens[1]);
        Assert.Contains("timeScale 0", run.Screens[2]);
        // The round ended by the back key saved the tuned pull distance.
        Assert.Equal("12", run.Pref("PullDistance"));
        // The settings' delete button clears the saved prefs, seeded Coins included.
        run = Host.Run(Play + "click Canvas/SOR/Settings\nclick Canvas/Settings/DeletePrefs\n", Seen, "Coins int 5");
        Assert.Null(run.Pref("Coins"));
    }

    [Fact]
    public void SmallButtonsAndDisplays()
    {
        // The store and website buttons only print OpenURL lines to standard output; the emoji and
        // box buttons open popups, and Replay at the end of round answers with a popup.
        Host run = Host.Run(Play + "click Canvas/SOR/Store\nclick Canvas/SOR/Website\nclick Canvas/SOR/Emojis\nclick Canvas/SOR/Box\nshow\n"
            + "click Canvas/SOR/Challenges\nclick Canvas/ChallengeSelect/Christmas\nclick Canvas/Advent/SkipWait\nframes 1\nshow\n" + Fall + "click Canvas/EOR/Replay\nshow\n", Seen, "HighScore int 900");
        Assert.Contains("OpenURL market://details?id=com.example.game\nOpenURL https://example.com\n", run.Output);
        Assert.Contains("Canvas/SOR/HighScore: 900", run.Screens[0]);
        Assert.Contains("Canvas/EmojiPopup/Close [button]", run.Screens[0]);
        Assert.Contains("Canvas/AdventSkip/Timer: 00:00:00", run.Screens[1]);
        Assert.Contains("Canvas/Popup/Panel/Description: Replays are not supported on this device", run.Screens[2]);
    }

    [Fact]
    public void TheBackgroundMovesCleansUpAndSpawnsAhead()
    {
        // Screens[0] is the start of round and Screens[1] comes 60 frames after the third landing.
        Host run = Host.Run(Play + "show\n" + ThreeJumps + "frames 60\nshow\n", Seen);
        Assert.Contains("platforms 0 1 2 3 4 sky blend 0.15", run.Screens[0]);
        Assert.Contains("platforms 1 2 3 4 5 6 sky blend", run.Screens[1]);
        // By the second screen the sky blend has moved on from its starting 0.15, and platform 0
        // has been removed.
        Assert.DoesNotContain("sky blend 0.15", run.Screens[1]);
    }
}
