/*
 * Drives the game end to end through scripted command strings and then checks what it showed and
 * saved. Each test passes a script to Host.Run or InProcess.Run, with saved values seeded as "name
 * type value" strings. InProcess.Run also takes a setter that sets a named field on a named
 * component. Each "show" in a script adds one entry to Screens, so a Screens index counts the show
 * commands before it. Pref reads a saved value back and returns null when none was saved. Shared
 * script pieces such as Play, Fall, ThreeJumps and Seen come from JobTests through the static
 * import.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static JobTests;

/// <summary>
/// The rules, branches and error paths the jobs rest on, each through the host.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Runs built on this end the round with 100 coins saved if nothing is spent, which covers one
    /// 50-coin unlock. Scripts that use Play + Fall alone are the ones that reach the
    /// no-coins-this-round paths.
    /// </summary>
    const string ToEndOfRound = Play + "key Alpha9\n" + Fall;

    /// <summary>
    /// The second case shows how the saved list is read: empty entries and the repeated Penguins
    /// are dropped, and Climbers is added after the saved names. The third case has every earlier
    /// pick taken, so the unlock falls through to Dragons.
    /// </summary>
    [Theory]
    [InlineData("Climbers+Penguins", "Yetis", "Climbers+Penguins+Yetis")]
    [InlineData("Penguins++Yetis+Penguins+", "Ice Man", "Penguins+Yetis+Climbers+Ice Man")]
    [InlineData("Climbers+Penguins+Yetis+Ice Man", "Dragons", "Climbers+Penguins+Yetis+Ice Man+Dragons")]
    public void AnUnlockFallsBackThroughTheRarityPools(string saved, string unlocked, string players)
    {
        // With no unlocks yet the roll is held to common; an empty pool hands on to the next.
        Host run = Host.Run(ToEndOfRound + "click Canvas/EOR/Unlock\nshow\n", Seen, "Players string " + saved);
        Assert.Contains("Canvas/Reward/Name: " + unlocked, run.Screens[0]);
        Assert.Equal(players, run.Pref("Players"));
        // 100 coins from the round, less the 50 the unlock costs.
        Assert.Equal("50", run.Pref("Coins"));
    }

    [Fact]
    public void AnUnlockNeedsCoinsAndSomethingLeft()
    {
        Host run = Host.Run(ToEndOfRound + "click Canvas/EOR/Unlock\nshow\n", Seen, "Players string Climbers+Penguins+Yetis+Ice Man+Dragons+Christmas Elves+Kittens");
        Assert.Contains("Canvas/Popup/Panel/Description: There are no more characters to unlock.", run.Screens[0]);
        // With nothing left to unlock the refusal spends nothing, so the balance stays at the full
        // 100.
        Assert.Equal("100", run.Pref("Coins"));
        // A balance of 49 is one coin short of the 50 an unlock takes, so the button is drawn
        // locked and a click opens no reward.
        run = Host.Run(Play + Fall + "click Canvas/EOR/Unlock\nshow\n", Seen, "Coins int 49");
        Assert.Contains("Canvas/EOR/Unlock [locked]", run.Screens[0]);
        Assert.DoesNotContain("Canvas/Reward/Name", run.Screens[0]);
        // The count of unlocks made is kept across rounds.
        run = Host.Run(ToEndOfRound + "click Canvas/EOR/Unlock\n", Seen, "TotalUnlocks int 2");
        Assert.Equal("3", run.Pref("TotalUnlocks"));
    }

    [Fact]
    public void TheJackpotCountsDownARoundAtATime()
    {
        // A count of 5 is above zero, so the wheel stays locked and the finished round takes one
        // off.
        Host run = Host.Run(ToEndOfRound + "show\ntap\nframes 2\n", Seen, "RoundsPlayed int 7", "JackpotTurns int 5");
        Assert.Contains("Canvas/EOR/Jackpot [locked]", run.Screens[0]);
        Assert.Equal("4", run.Pref("JackpotTurns"));
        // A spin starts the count again at the full gap.
        run = Host.Run(ToEndOfRound + "click Canvas/EOR/Jackpot\nclick Canvas/EOR/JackpotPanel/Watch\nframes 1\ntap\nframes 2\n", Seen, "RoundsPlayed int 7", "JackpotTurns int 1");
        Assert.Equal("10", run.Pref("JackpotTurns"));
        // Out of turns but no coins this round: the wheel says why instead of opening.
        run = Host.Run(Play + Fall + "click Canvas/EOR/Jackpot\nshow\n", Seen, "RoundsPlayed int 7", "JackpotTurns int 1", "Coins int 500");
        Assert.Contains("Canvas/Popup/Panel/Description: Earn coins during a round to spin the Wheel!", run.Screens[0]);
        Assert.DoesNotContain("JackpotPanel", run.Screens[0]);
    }

    [Fact]
    public void ASkippedOrFailedAdGivesNoReward()
    {
        // A video outcome of 2 gives the skipped message, yet the jackpot count is still reset to
        // 10 and the coins stay at 100.
        Host run = InProcess.Run(ToEndOfRound + "click Canvas/EOR/Jackpot\nclick Canvas/EOR/JackpotPanel/Watch\nframes 1\nshow\ntap\nframes 2\n",
            set => set("AdManager", "videoOutcome", 2), Seen, "RoundsPlayed int 7", "JackpotTurns int 1");
        Assert.Contains("Canvas/Popup/Panel/Description: No reward given because ad was skipped", run.Screens[0]);
        Assert.Contains("Canvas/EOR/JackpotPanel/Added: \n", run.Screens[0]);
        Assert.Equal("100", run.Pref("Coins"));
        Assert.Equal("10", run.Pref("JackpotTurns"));
        // With outcome 1 no popup appears and the coins are still unchanged.
        run = InProcess.Run(ToEndOfRound + "click Canvas/EOR/Jackpot\nclick Canvas/EOR/JackpotPanel/Watch\nframes 1\nshow\n",
            set => set("AdManager", "videoOutcome", 1), Seen, "RoundsPlayed int 7", "JackpotTurns int 1");
        Assert.DoesNotContain("Canvas/Popup", run.Screens[0]);
        Assert.Equal("100", run.Pref("Coins"));
        // The same skipped outcome on the in-round coin offer leaves the game's coin counter at 0
        // even with 250 seeded as the offered value.
        run = InProcess.Run(Play + "tap 346 648\nclick Canvas/Popup/Panel/Left\nframes 1\nshow\n", set => set("AdManager", "videoOutcome", 2), Seen, "RandomCoinVal int 250");
        Assert.Contains("Canvas/Game/Coins: 0", run.Screens[0]);
        Assert.Contains("Canvas/Popup/Panel/Description: No reward given because ad was skipped", run.Screens[0]);
    }

    [Fact]
    public void ShortRunsShowAnInterstitialOnlyEveryThirdTime()
    {
        // Each pass plays a long stretch, taps, then backs out, so three passes give three short
        // runs.
        string round = "frames 5400\ntap\nframes 30\nkey Escape\nframes 2\n";
        Host run = Host.Run(Play + round + round + round, Seen);
        // Exactly one match over the three runs; a saved noAds of 1 suppresses even that one.
        Assert.Single(Regex.Matches(run.Errors, "Interstitial ad shown"));
        run = Host.Run(Play + round + round + round, Seen, "noAds int 1");
        Assert.DoesNotContain("Interstitial ad shown", run.Errors);
    }

    [Fact]
    public void PurchasesThatGoThroughUnlockAndSave()
    {
        // Four Next clicks move the selection to Dragons. The first Cost click buys it, Okay
        // closes the popup, and the second Cost click acts as Select and returns to the start of
        // round.
        Host run = InProcess.Run(Play + "click Canvas/SOR/CharacterSelect\n" + string.Concat(Enumerable.Repeat("click Canvas/CharacterSelect/Next\nframes 20\n", 4))
            + "show\nclick Canvas/CharacterSelect/Cost\nshow\nclick Canvas/Popup/Panel/Okay\nclick Canvas/CharacterSelect/Cost\nframes 2\nshow\n",
            set => set("IAPManager", "testPurchasesSucceed", true), Seen);
        Assert.Contains("Canvas/CharacterSelect/Name: Dragons", run.Screens[0]);
        Assert.Contains("Canvas/CharacterSelect/EpicPanel/Text: Epic: buying removes ads", run.Screens[0]);
        Assert.Contains("Canvas/Popup/Panel/Description: Purchase Successful", run.Screens[1]);
        Assert.Contains("Canvas/CharacterSelect/Cost/Text: Select", run.Screens[1]);
        Assert.DoesNotContain("EpicPanel", run.Screens[1]);
        Assert.Contains("state SOR", run.Screens[2]);
        Assert.Equal("Climbers+Dragons", run.Pref("Players"));
        // Buying an epic character also saves noAds, and the chosen index of 4 is saved as the
        // last character.
        Assert.Equal("1", run.Pref("noAds"));
        Assert.Equal("4", run.Pref("LastCharacter"));

        // The offer on the FPP screen is bought at launch with three rounds already seeded, after
        // which it no longer appears on the start-of-round screen.
        run = InProcess.Run("frames 2\nclick Canvas/FPP/Buy\nclick Canvas/Popup/Panel/Okay\nclick Canvas/FPP/Close\nclick Canvas/MainMenu/Play\nshow\n",
            set => set("IAPManager", "testPurchasesSucceed", true), Seen, "RoundsPlayed int 3");
        Assert.DoesNotContain("Canvas/SOR/FPP", run.Screens[0]);
        Assert.Equal("1", run.Pref("HasFPP"));
        Assert.Equal("1", run.Pref("FPPTime"));
    }

    [Fact]
    public void LevelButtonsFollowSavedProgress()
    {
        string open = Play + "click Canvas/SOR/Challenges\nclick Canvas/ChallengeSelect/Christmas\nclick Canvas/ChallengeSelect/Kitten\nframes 1\nshow\n";
        // With no saved progress, Level 1 is marked current and Level 2 is locked.
        Host run = Host.Run(open + "click Canvas/Advent/Level2\nframes 1\nshow\n", Seen);
        Assert.Contains("Canvas/Kitten/Level1/Current: current", run.Screens[0]);
        // A locked level does nothing.
        Assert.Contains("state SOR", run.Screens[1]);
        Assert.DoesNotContain("Canvas/ChallengeUI/Count", run.Screens[1]);
        // Saved progress of 3 and 2 clears the current markers and lets Level 2 start with its
        // count at 0 / 4.
        run = Host.Run(open + "click Canvas/Advent/Level2\nframes 1\nshow\n", Seen, "ChristmasChallenge int 3", "KittenChallenge int 2");
        Assert.DoesNotContain("/Current", run.Screens[0]);
        Assert.Contains("Canvas/ChallengeUI/Count: 0 / 4", run.Screens[1]);
    }

    [Fact]
    public void ReplayingAFinishedLevelEndsTheRunWithoutAReward()
    {
        string enter = Play + "click Canvas/SOR/Challenges\nclick Canvas/ChallengeSelect/Christmas\nclick Canvas/Advent/Level1\nframes 1\n";
        // The saved progress of 2 means Level 1 is already done. Replaying it returns to the
        // start-of-round screen, with the progress, rounds and characters unchanged apart from the
        // round count.
        Host run = Host.Run(enter + ThreeJumps + "hold 16\nframes 90\nshow\n", Seen, "ChristmasChallenge int 2");
        Assert.Contains("state SOR", run.Screens[0]);
        Assert.Contains("Canvas/Advent/Level2/Current: current", run.Screens[0]);
        Assert.DoesNotContain("AdventReward/Name", run.Screens[0]);
        Assert.Equal("2", run.Pref("ChristmasChallenge"));
        Assert.Equal("2", run.Pref("RoundsPlayed"));
        Assert.Null(run.Pref("Players"));
    }

    [Fact]
    public void TheBackKeyActsOnTheScreenShown()
    {
        // Back during play ends the round and still counts it; back on character select only
        // closes that panel.
        Host run = Host.Run(Play + Fall + "key Escape\nframes 2\nshow\nclick Canvas/SOR/CharacterSelect\nframes 1\nkey Escape\nframes 1\nshow\n", Seen);
        Assert.Contains("state SOR", run.Screens[0]);
        Assert.Equal("1", run.Pref("RoundsPlayed"));
        Assert.Contains("state SOR", run.Screens[1]);
        Assert.DoesNotContain("Canvas/CharacterSelect", run.Screens[1]);
        // On the end-of-round screen, back closes the jackpot panel but stays on that screen.
        run = Host.Run(ToEndOfRound + "click Canvas/EOR/Jackpot\nkey Escape\nshow\n", Seen, "RoundsPlayed int 7", "JackpotTurns int 1");
        Assert.Contains("state EOR", run.Screens[0]);
        Assert.DoesNotContain("JackpotPanel", run.Screens[0]);
        // While the launch popup is up, back does not offer to quit.
        run = Host.Run("frames 1\nkey Escape\nshow\n");
        Assert.Contains("Canvas/AdventUnlockPopup/Okay [button]", run.Screens[0]);
        Assert.DoesNotContain("Canvas/Popup", run.Screens[0]);
        Assert.Equal("KittenCharacter", run.Pref("popupID"));
    }

    [Fact]
    public void OnlyFurtherBlocksScoreAndEveryThousandIsACheckpoint()
    {
        // The first tap scores nothing; ten held jumps reach 1000, which saves one checkpoint and
        // the distance.
        Host run = Host.Run(Play + "tap\nframes 30\nshow\n" + string.Concat(Enumerable.Repeat("hold 45\nframes 60\n", 10)) + "show\nkey Escape\nframes 2\n", Seen);
        Assert.Contains("Canvas/Game/Score: 000", run.Screens[0]);
        Assert.DoesNotContain("Score_Tick", run.Screens[0]);
        Assert.Contains("Canvas/Game/Score: 1000", run.Screens[1]);
        Assert.Equal("1", run.Pref("CheckPoint"));
        Assert.Equal("1000", run.Pref("Distance"));
    }
}
