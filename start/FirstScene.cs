// The first scene, as the engine would load it at launch: the platform driver, its UI roots and the objects the code finds by name.
using System;
using TALNETRO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static class FirstScene
    {
        public const string Name = "Main";

        /// <summary>
        /// The panels that live under the device panel; the *_MiniGame panels (login choice, guest and email
        /// login, agreement, tutorial, game selection, high score) come from their Resources prefabs.
        /// </summary>
        private static readonly Type[] _panels =
        {
            typeof(Account), typeof(Bank), typeof(CharityInfo), typeof(CharityPick), typeof(ContactList), typeof(ForgotPassword),
            typeof(FreeStuff), typeof(Gameover), typeof(GameTitle), typeof(GuestEmailRegister), typeof(InviteButtons), typeof(InviteFriends),
            typeof(InviteStatus), typeof(LanguagePanel), typeof(Pause), typeof(RegisterChoice), typeof(Settings), typeof(TalnetroVortex),
            typeof(WinnerPanel), typeof(WinnersPanel)
        };

        /// <summary>Registers the first scene, the mini-game scene and the prefabs, and loads the first scene.</summary>
        public static void Launch()
        {
            UnityEngine.SceneManagement.SceneManager.Register(Name, Build);
            Prefabs.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Name);
            // The game-over panel, woken with the scene, is hidden until opened as the other panels are, its script on.
            GameObject gameover = GameObject.Find("MidgroundCanvas/TalnetroDevicePanel/Gameover");
            gameover.SetActive(false);
            gameover.GetComponent<Gameover>().enabled = true;
        }

        private static void Build()
        {
            Make.Node("EventSystem", null, false, typeof(EventSystem), typeof(StandaloneInputModule));
            GameObject camera = Make.Node("Main Camera", null, false, typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 100f, -10f);
            Prefabs.Foreground();

            GameObject main = Make.Node("Midground", null, false);
            Make.Node("MidgroundCamera", main.transform, false, typeof(Camera));
            Transform canvas = Make.Ui("MidgroundCanvas", main.transform, typeof(Canvas)).transform;
            Transform device = Make.Ui("TalnetroDevicePanel", canvas, typeof(TalnetroDevicePanel)).transform;
            foreach (Type panel in _panels)
            {
                Prefabs.UiPanel(panel, device);
            }
            // The game-over panel is active at the load, so its board and level bar wake with the scene; its own script, which
            // needs the platform's started game, is off until the panel is hidden.
            Transform gameover = device.Find("Gameover");
            gameover.GetComponent<Gameover>().enabled = false;
            gameover.gameObject.SetActive(true);
            Make.Ui("BackgroundGameScene", canvas, typeof(Image));
            Make.Ui<ChallengeStarTitleSprite>("Stars", Make.Ui("StarBar", canvas).transform);

            AdMediator ads = Make.Node("AdMediator", null, false).AddComponent<AdMediator>();
            Make.Node("AdImplementation", ads.transform, false, typeof(BTAdsSuperSonic)).GetComponent<BTAdsSuperSonic>().Provider = AdProviders.SuperSonicAds;

            PlatformPanelManager platform = Make.Node("PlatformPanelManager", null, false, typeof(PlatformPanelManager)).GetComponent<PlatformPanelManager>();
            platform.gameToLoad.Id = GameId.MiniGame;
            platform.MainUIScene = main;
            platform.IntroUIScene = Make.Ui("IntroUIScene", null);
            platform.GameUIScene = Make.Node("GameUIScene", null, false, typeof(GameParentController));
            platform.DailyBonusScenePrefab = Make.Off(Prefabs.DailyBonusScene());
        }
    }
}
