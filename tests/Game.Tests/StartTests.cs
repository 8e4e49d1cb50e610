// The start's first scene, run against the server stand-in by the device's input lines (the README's example): a new guest's first
// launch, guest login, first game from the first-time lobby to its end, the way home to the lobby with the tickets won, the day's
// bonus from the lobby's daily button and the tutorial's replay; the version check against the server's newest and lowest accepted versions.
using Game.Tests;
using TALNETRO;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>Runs input lines as the device does: "wait N" lets N seconds of frames pass.</summary>
    private static void Lines(Flows f, params string[] lines)
    {
        foreach (string line in lines)
        {
            if (line.StartsWith("wait "))
            {
                EngineLoop.Run(float.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                f.Device.Execute(line);
            }
        }
    }

    [Fact]
    public void NewGuestLogsInPlaysTheFirstGameGoesHomeWithItsTicketsTakesTheDailyBonusAndReplaysTheTutorial()
    {
        using (var f = new Flows(pushAnswered: false))
        {
            Lines(f, "wait 3");
            Assert.True(Flows.Shown(PANEL.LOGIN_CHOICE), f.Device.Screen());
            Lines(f, "tap loginGuestButton", "wait 1", "tap loginButton", "wait 3");
            Assert.True(Flows.Shown(PANEL.FIRST_TUTORIAL) && ForegroundManager.Instance.isPopupShow, f.Device.Screen());
            Assert.True(ForegroundManager.Instance.stripPanel.CheckTicketSync(0, -1));

            // A tap closes the how-to-play note, then the push question comes on its own; the play button starts the first
            // game, in its tutorial: a tap, then a drag.
            Lines(f, "press 540 960", "release", "wait 1");
            Assert.Contains("Would you like to hear about draws", f.Device.Screen());
            Lines(f, "tap button1", "tap PlayGameButton", "wait 2");
            DDGameManager game = Object.FindObjectOfType<DDGameManager>();
            Assert.True(PlatformPanelManager.Instance.currentScene == SCENE.GAME && game.TutorialPause, f.Device.Screen());
            Lines(f, "press 540 960", "release", "wait 1", "press 800 960", "move 575 960", "release", "wait 4");
            Assert.True(PlatformPanelManager.Instance.IsTutorialComplete());
            f.PlayUntilGameOver();

            // The game over shows the tickets and the prize pot, counts the tickets won, and lets the player go home.
            Lines(f, "wait 2", "tap nextButton", "wait 1", "tap nextButton", "wait 6");
            Gameover gameover = (Gameover)PanelManager.Instance.currentPanel;
            Assert.True(gameover.homeButton.gameObject.activeInHierarchy, f.Device.Screen());
            long tickets = gameover.scoreBoard.totalTickets;
            Assert.True(tickets > 0 && f.Me.Credit >= tickets);

            // Home: the lobby shows the bank and the draw, then itself, with the tickets on the strip.
            Lines(f, "tap homeButton", "wait 3", "tap nextButton", "wait 1", "tap nextButton", "wait 1");
            Assert.True(Flows.Shown(PANEL.GAME_SELECTION) && !ForegroundManager.Instance.isPopupShow, f.Device.Screen());
            Assert.Contains("strip tickets " + Conversion.AddCommas(tickets), f.Device.Screen());

            // The daily button gives the day's bonus (the storage question follows); tapped again in the same launch, it counts
            // down to the next one.
            Lines(f, "press 540 960", "release");
            f.TakeDailyBonus();
            f.Do(null, () => f.Device.Screen().Contains("save to your media file"));
            long credit = f.Me.Credit;
            Lines(f, "tap button2", "wait 1", "press 540 960", "release", "wait 2");
            Assert.Contains("countDownText", f.Device.Screen());
            Assert.Equal(credit, f.Me.Credit);

            // The tutorial button asks before it replays the in-game tutorial.
            Lines(f, "tap closeButton", "wait 1", "tap TutorialBtn", "wait 1");
            Assert.Contains("info: Play the tutorial again?", f.Device.Screen());
            Lines(f, "tap button1", "wait 2");
            Assert.True(PlatformPanelManager.Instance.currentScene == SCENE.GAME && game.TutorialPause, f.Device.Screen());
        }
    }

    [Fact]
    public void TheServersNewerVersionIsOfferedAndItsLowestAcceptedAboveTheAppsStopsTheStart()
    {
        // The newest version is above the app's 1.0.9: the update can wait (Later), and the start goes on to the login and the lobby.
        using (var f = new Flows())
        {
            f.Server.State.NewestVersion = "1.1.0";
            Lines(f, "wait 3");
            Assert.Contains("info: A new version is available. Update now?", f.Device.Screen());
            Lines(f, "tap button1");
            f.LoginAsGuest();
        }

        // The lowest accepted version is above it: the only button goes to the store, and the start goes no further.
        using (var f = new Flows())
        {
            f.Server.State.LowestVersion = "1.1.0";
            Lines(f, "wait 3");
            Assert.Contains("info: This version is no longer supported. Please update to keep playing.", f.Device.Screen());
            Lines(f, "tap button1", "wait 10");
            Assert.Equal("panel NONE\nstrip tickets", f.Device.Screen().Trim());
        }
    }
}
