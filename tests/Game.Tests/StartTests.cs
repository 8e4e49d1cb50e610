// The start's first scene, run against the server stand-in: a first launch, the guest login and the first-time lobby.
using Game.Tests;
using GameServerStandIn;
using Start;
using System.IO;
using TALNETRO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchOffersTheLoginChoiceAndTheGuestLoginOpensTheFirstTimeLobby()
    {
        GameServer server = new GameServer(0);
        server.Start();
        try
        {
            World.Fresh();
            Hosts.Map = "*=http://127.0.0.1:" + server.Port;
            FirstScene.Launch();
            Device device = new Device(TextWriter.Null);

            Assert.True(EngineLoop.RunUntil(() => Shown(PANEL.LOGIN_CHOICE), 60), device.Screen());
            device.Execute("tap loginGuestButton");
            Assert.True(EngineLoop.RunUntil(() => Shown(PANEL.LOGIN_GUEST), 10), device.Screen());
            device.Execute("tap loginButton");
            Assert.True(EngineLoop.RunUntil(() => Shown(PANEL.FIRST_TUTORIAL) && ForegroundManager.Instance.stripPanel.isReady, 60), device.Screen());
            Assert.True(ForegroundManager.Instance.stripPanel.CheckTicketSync(0, -1));
        }
        finally
        {
            server.Stop();
            EngineLoop.Reset(true);
        }
    }

    /// <summary>The panel is open and takes taps (its listeners are on).</summary>
    private static bool Shown(PANEL panel)
    {
        return PanelManager.Instance.type == panel && !PanelManager.Instance.OpeningNewPanel;
    }
}
