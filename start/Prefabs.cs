// What the code loads by name with Resources.Load<GameObject>, built as the prefabs held it: the panels, popups, bars, particles and tower floors.
using System;
using System.Linq;
using TALNETRO;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Registers a builder under each resource path the game loads, so loading that path yields an
    /// object assembled here. Register must run before those loads, and it ends by registering the
    /// mini-game's paths. UiPanel and Foreground build the larger hierarchies and set their
    /// references directly, then leave Make.Fill to supply any serialized field still empty. The
    /// private helpers build shared item prefabs through Make.Asset, so each item is made once and
    /// reused by every panel that names it.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// These panels are registered with the _MiniGame suffix, and each is built by UiPanel with
        /// no parent.
        /// </summary>
        private static readonly Type[] _miniGamePanels =
        {
            typeof(Agreement), typeof(EmailLogin), typeof(EmailRegister), typeof(FTTutorialPanel), typeof(GameSelection), typeof(GuestLogin), typeof(LoginChoice)
        };

        private static readonly string[] _particles = { "Touch_Ring", "Tutorial_Sparkle", "Tutorial_Small_Rect", "Tutorial_Small_Rect_Long", "Tutorial_Small_Circle" };

        public static void Register()
        {
            foreach (Type panel in _miniGamePanels)
            {
                // foreach gives each iteration its own panel variable, so each deferred builder
                // keeps its own type.
                Resources.Register("Prefab/UIPanel/" + panel.Name + "_MiniGame", () => UiPanel(panel, null));
            }
            // This path's name differs from the type's name, which is why it sits outside the
            // loop.
            Resources.Register("Prefab/UIPanel/Highscore_MiniGame", () => UiPanel(typeof(HighScorePanel), null));
            Resources.Register("Prefab/UIPanel/MiniGameForegroundPanel", () =>
            {
                // The root holds only the fade child, whose image and fade component share one
                // object.
                GameObject panel = Make.Ui("MiniGameForegroundPanel", null);
                Make.Ui("GameForegroundFade", panel.transform, typeof(Image), typeof(GameFadeAnimation));
                return panel;
            });

            Resources.Register("TALNETRO/UI/Foreground", Foreground);
            Resources.Register("TALNETRO/UI/ParticleCamera", ParticleCamera);
            Resources.Register("TALNETRO/UI/FingerTutorial", () =>
            {
                FingerTutorial tutorial = Make.Ui<FingerTutorial>("FingerTutorial", null);
                // The two text steps are stored in order.
                tutorial.steps = new[] { Make.Ui("Step1", tutorial.transform, typeof(Text)), Make.Ui("Step2", tutorial.transform, typeof(Text)) };
                return tutorial.gameObject;
            });
            Resources.Register("TALNETRO/UI/ChallengeBar", () => Make.Ui("ChallengeBar", null, typeof(InGameChallenge)));
            Resources.Register("TALNETRO/UI/TutorialBar", () => Make.Ui("TutorialBar", null, typeof(InGameTutorialBar)));
            // The lobby's tutorial button: the Inspector wires its click to ClickButton.
            Resources.Register("TALNETRO/UI/TutorialBtn", () =>
            {
                Button button = Make.UiButton("TutorialBtn", null, typeof(TutorialButton));
                button.onClick.AddListener(button.GetComponent<TutorialButton>().ClickButton);
                return button.gameObject;
            });
            Resources.Register("TALNETRO/UI/DeemphasizedGameSelectionButtons", () =>
            {
                // The five buttons are children by name only. Fill does not look them up, so any
                // empty Button field of DeemphasizedUI still gets its own new child named after
                // the field.
                GameObject holder = Make.Ui("DeemphasizedGameSelectionButtons", null, typeof(DeemphasizedUI));
                foreach (string button in new[] { "BankButton", "TalnetroButton", "WalletButton", "FreeButton", "SettingButton" })
                {
                    Make.UiButton(button, holder.transform);
                }
                return Make.Fill(holder);
            });
            // Each popup is a root UI object with an Image and its type, completed by Make.Fill.
            Resources.Register("TALNETRO/UI/PopupFirstTutorial", () => PopupPrefab(typeof(PopupFirstTutorial), "PopupFirstTutorial"));
            Resources.Register("TALNETRO/UI/PopupTabulating", () => PopupPrefab(typeof(PopupTabulating), "PopupTabulating"));
            Resources.Register("TALNETRO/UI/PopupDaily", () => PopupPrefab(typeof(PopupDaily), "PopupDaily"));
            Resources.Register("TALNETRO/UI/PopupInviteFriends", () => PopupPrefab(typeof(PopupInvite), "PopupInviteFriends"));
            Resources.Register("TALNETRO/UI/PopupTutorial", () => PopupPrefab(typeof(PopupTabulating), "PopupTutorial"));
            Resources.Register("TALNETRO/UI/PopupCharacterInfo", () => PopupPrefab(typeof(PopupTabulating), "PopupCharacterInfo"));

            // foreach gives each closure its own particle name. Each of these starts inactive with
            // AutoActiveParticle, while Booster_Glow below has neither and starts active.
            foreach (string particle in _particles)
            {
                Resources.Register("TALNETRO/Particle/" + particle, () => Make.Off(Make.Node(particle, null, false, typeof(ParticleSystem), typeof(AutoActiveParticle))));
            }
            Resources.Register("TALNETRO/Particle/Booster_Glow", () => Make.Node("Booster_Glow", null, false, typeof(ParticleSystem)));
            Resources.Register("TALNETRO/Particle/FlyingTicket", () => Make.Node("FlyingTicket", null, false, typeof(SpriteRenderer), typeof(ParticleSystem), typeof(FlyingTicket)));

            // The mini-game registers last, in the same pass, and its Register reads MiniGameData
            // at once.
            MiniGame.Register();
        }

        /// <summary>A panel (inactive until opened) with the children its code looks up.</summary>
        public static GameObject UiPanel(Type type, Transform parent)
        {
            // Every panel starts inactive, named after its type and carrying it. The branches
            // below add children and references for the types that need them; any other type gets
            // only what Fill adds at the end.
            GameObject panel = Make.Off(Make.Ui(type.Name, parent, type));
            Transform t = panel.transform;
            if (type == typeof(LoginChoice))
            {
                foreach (string child in new[] { "StripText", "Or", "Info" })
                {
                    Make.Ui(child, t, typeof(Text));
                }
                // The login button sits under a Buttons holder rather than directly on the panel.
                panel.GetComponent<LoginChoice>().loginFacebookButton = Make.UiButton("FacebookButton", Make.Ui("Buttons", t).transform);
                Transform logo = Make.Ui("LogoTop", t).transform;
                Make.Ui("Text", logo, typeof(Text));
                Make.Ui("GameLogo", logo, typeof(Image));
            }
            else if (type == typeof(GameSelection))
            {
                panel.GetComponent<GameSelection>().GameIcons = GameIcons(t);
                // The daily button is a non-UI collider with its own camera 50 units up. At local
                // z 10 it sits 10 units ahead of that camera, scaled 4 by 4.
                DailyButton daily = Make.Node("DailyButton", t, false, typeof(BoxCollider), typeof(DailyButton)).GetComponent<DailyButton>();
                daily.myCamera = Make.Node("DailyCamera", t, false, typeof(Camera)).GetComponent<Camera>();
                daily.myCamera.transform.localPosition = new Vector3(0f, 50f, 0f);
                daily.transform.localPosition = new Vector3(0f, 50f, 10f);
                daily.transform.localScale = new Vector3(4f, 4f, 1f);
            }
            else if (type == typeof(FTTutorialPanel))
            {
                panel.GetComponent<FTTutorialPanel>().GameIcons = GameIcons(t);
            }
            else if (type == typeof(GameTitle))
            {
                Make.Ui("Page1", t);
                Make.Ui("Background", t, typeof(Image));
            }
            else if (type == typeof(Gameover))
            {
                Gameover gameover = panel.GetComponent<Gameover>();
                gameover.scoreBoard = Make.Ui("scoreBoard", t, typeof(ScoreBoard), typeof(ScoreBoardClips)).GetComponent<ScoreBoard>();
                gameover.scoreBoard.myAnimator = gameover.scoreBoard.GetComponent<Animator>();
                // The level bar's burst plays once; when it has died out the bar tells whether the level went up.
                gameover.scoreBoard.levelSlider = Make.Ui<LevelSlider>("levelSlider", gameover.scoreBoard.transform);
                // MainModule is a struct that writes through to its particle system, so setting
                // burst's fields changes the system itself. The assignment in parentheses stores
                // the particle on the slider first.
                ParticleSystem.MainModule burst = (gameover.scoreBoard.levelSlider.particle = Make.Node("particle", gameover.scoreBoard.levelSlider.transform, false, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).main;
                burst.loop = false;
                // In this chained assignment, startLifetime takes 0.5 through its float conversion
                // and duration takes the same 0.5.
                burst.duration = burst.startLifetime = 0.5f;
                gameover.leaderContent = Make.Ui<LeaderboardContent>("Leaders", Make.Ui("Leaderboard", t, typeof(Image)).transform);
                // Make.Asset registers Start/LeaderboardItem and loads it, so every Gameover panel
                // shares one item with Rank, Name and Score texts.
                gameover.leaderContent.itemPrefab = Make.Asset("LeaderboardItem", () =>
                {
                    GameObject item = Make.Ui("LeaderboardItem", null);
                    foreach (string child in new[] { "Rank", "Name", "Score" })
                    {
                        Make.Ui(child, item.transform, typeof(Text));
                    }
                    return item;
                });
                // The tip starts hidden and has a single text child.
                gameover.proTip = Make.Off(Make.Ui("proTip", t, typeof(ProTip)));
                Make.Ui("TipText", gameover.proTip.transform, typeof(Text));
                // Both notices share one ClickableObject asset, built in EndGamePopup.
                gameover.challenge = EndGamePopup("challenge", t);
                gameover.levelup = EndGamePopup("levelup", t);
            }
            else if (type == typeof(Account))
            {
                Account account = panel.GetComponent<Account>();
                // The user image is nested inside a Photo frame image. content reuses the scroll's
                // own Content, which has a VerticalLayoutGroup.
                account.userImage = Make.Ui<Image>("userImage", Make.Ui("Photo", t, typeof(Image)).transform);
                account.scorllRect = Make.Scroll("scorllRect", t);
                account.content = account.scorllRect.content;
            }
            else if (type == typeof(Bank))
            {
                AnimatedImageUI door = Make.Ui("Door", t, typeof(Image), typeof(AnimatedImageUI)).GetComponent<AnimatedImageUI>();
                // The door has eight frames, Door0 to Door7; _door is private and is set by
                // reflection.
                door.Frames = Enumerable.Range(0, 8).Select(i => Resources.Load<Sprite>("Door" + i)).ToArray();
                Make.Set(panel.GetComponent<Bank>(), "_door", door);
                // Where the tickets fly from and to: the bank's slot, in front of the midground camera.
                panel.GetComponent<Bank>().ticketPosition = Make.Ui("ticketPosition", t).transform;
                // The slot is pushed 10 units along local z.
                panel.GetComponent<Bank>().ticketPosition.localPosition = new Vector3(0f, 0f, 10f);
            }
            else if (type == typeof(CharityPick))
            {
                // This creates four entries, Charity0 to Charity3, and sets no reference to them
                // on the panel.
                for (int i = 0; i < 4; i++)
                {
                    Make.Ui("Charity" + i, t, typeof(CharityObject));
                }
            }
            else if (type == typeof(Agreement))
            {
                Agreement agreement = panel.GetComponent<Agreement>();
                // The three pickers start hidden and share the BirthdayItem asset.
                agreement.monthScroller = Birthday("monthScroller", BIRTHDAY.MONTH, t);
                agreement.dayScroller = Birthday("dayScroller", BIRTHDAY.DAY, t);
                agreement.yearScroller = Birthday("yearScroller", BIRTHDAY.YEAR, t);
            }
            else if (type == typeof(InviteButtons))
            {
                // The field takes the layout group's RectTransform, not the group component.
                panel.GetComponent<InviteButtons>().layoutGroup = Make.Ui("layoutGroup", t, typeof(VerticalLayoutGroup)).GetComponent<RectTransform>();
            }
            else if (type == typeof(WinnersPanel))
            {
                // The list shows rows of three winners: it holds three rows and adds rows from the prefab as more come in.
                WinnersPanel winners = panel.GetComponent<WinnersPanel>();
                // The row asset is built once. Its three winners are animated buttons, each with a
                // background image inside a Frame and a prize text inside a Prize child; Fill then
                // supplies each winner's remaining empty fields.
                winners.talnetroPrefab = Make.Asset("WinnersRow", () =>
                {
                    GameObject row = Make.Ui("WinnersRow", null);
                    for (int i = 0; i < 3; i++)
                    {
                        TalnetroObject winner = Make.UiButton("TalnetroObject", row.transform, typeof(TalnetroObject)).GetComponent<TalnetroObject>();
                        winner.background = Make.Ui<Image>("background", Make.Ui("Frame", winner.transform).transform);
                        winner.prizeText = Make.Ui<Text>("prizeText", Make.Ui("Prize", winner.transform).transform);
                    }
                    return Make.Fill(row);
                });
                winners.scorllRect = Make.Scroll("scorllRect", t);
                for (int i = 0; i < 3; i++)
                {
                    // Instantiate clones the registered asset, so these rows are copies and the
                    // asset itself stays outside the panel.
                    UnityEngine.Object.Instantiate(winners.talnetroPrefab, winners.scorllRect.content);
                }
            }
            else if (type == typeof(WinnerPanel))
            {
                WinnerPanel winner = panel.GetComponent<WinnerPanel>();
                // Each label is a Text whose LocalizedTextUI holds the key.
                winner.like = Localized("like", t, "TALNETRO.Main.WINNER.Likes");
                winner.ticketEntered = Localized("ticketEntered", t, "TALNETRO.Main.WINNER.Tickets");
                winner.time = Localized("time", t, string.Empty);
            }
            else if (type == typeof(TalnetroVortex))
            {
                // BigWinner builds the reveal once, and it is stored as the vortex's prefab.
                panel.GetComponent<TalnetroVortex>().bigWinnerPrefab = Make.Asset("BigWinner", BigWinner);
            }
            else if (type == typeof(LanguagePanel))
            {
                LanguagePanel languages = panel.GetComponent<LanguagePanel>();
                // The language asset is a plain animated button; content reuses the scroll's
                // Content, as in Account.
                languages.ButtonLanguage = Make.Asset("ButtonLanguage", () => Make.UiButton("ButtonLanguage", null).gameObject);
                languages.scorllRect = Make.Scroll("scorllRect", t);
                languages.content = languages.scorllRect.content;
            }
            else if (type == typeof(ContactList))
            {
                // Each friend entry is an animated button with FriendList, and Photo adds its
                // picture.
                panel.GetComponent<ContactList>().itemPrefab = Make.Asset("FriendList", () => Photo(Make.UiButton("FriendList", null, typeof(FriendList)).gameObject));
            }
            else if (type == typeof(InviteStatus))
            {
                InviteStatus status = panel.GetComponent<InviteStatus>();
                // Earned starts shown with its toggle on, and Pending starts hidden with its
                // toggle off. Both pages share one ReferralItem asset.
                status.earnedButton = StatusPage("Earned", INVITE_STATUS.EARNED, t, true);
                status.pendingButton = StatusPage("Pending", INVITE_STATUS.PENDING, t, false);
            }
            else if (type == typeof(FreeStuff))
            {
                FreePanelContent content = Make.Ui<FreePanelContent>("Content", t);
                // One button is made per OFFER_TYPE value, in the order Enum.GetValues returns
                // them, by underlying value.
                content.freeButtons = Array.ConvertAll((OFFER_TYPE[])Enum.GetValues(typeof(OFFER_TYPE)), offer => Offer(offer, content.transform));
            }
            // Fill runs last and sets only fields that are still null, so the references set above
            // are kept and only the rest get new children.
            return Make.Fill(panel);
        }

        /// <summary>A text that shows the localized line of its key.</summary>
        private static Text Localized(string name, Transform parent, string key)
        {
            // The Text and its LocalizedTextUI share one object; the key goes on the localizer.
            Text text = Make.Ui(name, parent, typeof(Text), typeof(LocalizedTextUI)).GetComponent<Text>();
            text.GetComponent<LocalizedTextUI>().Key = key;
            return text;
        }

        /// <summary>The spinning game icons of the lobby, with the mini-game's play button, whose click the Inspector wires to its ClickButton.</summary>
        private static SpriteFade GameIcons(Transform panel)
        {
            // The play button is a sprite object rather than a UI one, yet it carries a Button.
            // GameName selects the mini-game, and the listener is added in code.
            SpriteFade icons = Make.Ui<SpriteFade>("GameIcons", panel);
            PlayGameButton play = Make.Node("PlayGameButton", icons.transform, false, typeof(SpriteRenderer), typeof(IconRotation), typeof(PlayGameButton), typeof(Button)).GetComponent<PlayGameButton>();
            play.GameName = GameId.MiniGame;
            play.GetComponent<Button>().onClick.AddListener(play.ClickButton);
            return icons;
        }

        /// <summary>One offer of the free stuff list (a cross-promotion has its own button), named after its type, with its ticket bars.</summary>
        private static FreeButton Offer(OFFER_TYPE offer, Transform content)
        {
            // GAME_REWARD gets NewGameRewardButton instead of FreeButton; the object is named
            // after the enum value, such as GAME_REWARD.
            Type kind = offer == OFFER_TYPE.GAME_REWARD ? typeof(NewGameRewardButton) : typeof(FreeButton);
            FreeButton button = Make.UiButton(offer.ToString(), content, kind).GetComponent<FreeButton>();
            button.ButtonType = offer;
            // Bar holds BackgroundTickets with its info text and ticket image. Bar2 holds a second
            // child named TextInfo, so two children share that name under different parents.
            Transform tickets = Make.Ui("BackgroundTickets", Make.Ui("Bar", button.transform).transform).transform;
            Make.Ui("TextInfo", tickets, typeof(Text));
            Make.Ui("TKImage", tickets, typeof(Image));
            Make.Ui("TextInfo", Make.Ui("Bar2", button.transform).transform, typeof(LocalizedTextUI));
            return button;
        }

        /// <summary>An end-of-game notice (challenge, level up) that shows its board prefab.</summary>
        private static ShowEndGamePopup EndGamePopup(string name, Transform panel)
        {
            // The Animator sits on the same object as the popup and its clips component.
            ShowEndGamePopup popup = Make.Ui(name, panel, typeof(Animator), typeof(ShowEndGamePopup), typeof(EndGamePopupClips)).GetComponent<ShowEndGamePopup>();
            popup.prefab = Make.Asset("ClickableObject", () =>
            {
                // The board is a 3D object with a collider that taps hit, plus three TextMesh
                // lines, Line1 to Line3, kept in order.
                ClickableObject board = Make.Node("ClickableObject", null, false, typeof(BoxCollider), typeof(ClickableObject)).GetComponent<ClickableObject>();
                board.lines = new[] { "Line1", "Line2", "Line3" }.Select(line => Make.Node(line, board.transform, false, typeof(TextMesh)).GetComponent<TextMesh>()).ToArray();
                return board.gameObject;
            });
            return popup;
        }

        /// <summary>A list item that loads a picture: its image sits in a frame.</summary>
        private static GameObject Photo(GameObject item)
        {
            // Photo reads ImageLoader through GetComponent, so the item must already carry one.
            // The image sits inside a Photo frame, and Fill covers the rest.
            item.GetComponent<ImageLoader>().userImage = Make.Ui<Image>("userImage", Make.Ui("Photo", item.transform, typeof(Image)).transform);
            return Make.Fill(item);
        }

        /// <summary>One page of the wallet (earned or pending) and the toggle that shows it, as the Inspector wires it.</summary>
        private static Toggle StatusPage(string name, INVITE_STATUS type, Transform panel, bool on)
        {
            // Page and toggle are siblings under the panel, for example Earned and EarnedButton.
            InviteStatusToggle page = Make.Ui<InviteStatusToggle>(name, panel);
            page.type = type;
            page.content = Make.Ui<InviteStatusContent>("content", page.transform);
            page.content.referralItemPrefab = Make.Asset("ReferralItem", () => Photo(Make.Ui("ReferralItem", null, typeof(ReferralItem))));
            page.gameObject.SetActive(on);
            Toggle toggle = Make.Ui<Toggle>(name + "Button", panel);
            // isOn is set before the listener is added, so this starting value does not call
            // SetActive. That is why the page's active state is set to match just above.
            toggle.isOn = on;
            // From here on, the toggle shows its page while on and hides it while off.
            toggle.onValueChanged.AddListener(page.gameObject.SetActive);
            return toggle;
        }

        /// <summary>
        /// The big winner reveal of the draw, with its animated parts found by name; the ticket's animations
        /// (WinnerTicketClips) call WinnerTicketStart and, at their end, AnimationEvent.
        /// </summary>
        private static GameObject BigWinner()
        {
            // The parts are non-UI nodes. Only the image renderer, the bar and its first line are
            // set here, and Fill covers any other empty fields.
            Transform root = Make.Node("BigWinner", null, false, typeof(BigTalnetroVortex)).transform;
            root.GetComponent<BigTalnetroVortex>().facebookImage = Make.Node("facebookImage", root, false, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            // The material is loaded under the node's own name.
            root.GetComponent<BigTalnetroVortex>().facebookImage.sharedMaterial = Resources.Load<Material>("facebookImage");
            Make.Node("Camera", root, false, typeof(Camera));
            Make.Node("Winrs_With_Stars", root, false, typeof(Animator));
            Make.Node("Prize", Make.Node("NextPrize", root, false, typeof(Animator)).transform, false, typeof(TextMesh));
            // The ticket carries its Animator along with the start, event and clips components;
            // the winner's name and quote are its TextMesh children.
            Transform ticket = Make.Node("Big_Talnetro_Ticket", root, false, typeof(Animator), typeof(WinnerTicketStart), typeof(AnimationEvent), typeof(WinnerTicketClips)).transform;
            Make.Node("BigWinnerName", ticket, false, typeof(TextMesh));
            Make.Node("BigWinnerQuote", ticket, false, typeof(TextMesh));
            TalnetroBarFade bar = Make.Node("TalnetroBar", root, false, typeof(Animator), typeof(TalnetroBarFade)).GetComponent<TalnetroBarFade>();
            // line1 refers to the LocalizedTextMesh, not to the TextMesh beside it.
            bar.line1 = Make.Node("line1", bar.transform, false, typeof(TextMesh), typeof(LocalizedTextMesh)).GetComponent<LocalizedTextMesh>();
            bar.animator = bar.GetComponent<Animator>();
            return Make.Fill(root.gameObject);
        }

        /// <summary>A birth-date picker (shown on a tap): a list of buttons, made from its item prefab, one per month, day or year.</summary>
        private static ScrollBtnSelection Birthday(string name, BIRTHDAY type, Transform panel)
        {
            // The picker is hidden until shown, and it gets a Content child with a vertical
            // layout.
            ScrollBtnSelection picker = Make.Off(Make.Ui(name, panel, typeof(ScrollRect), typeof(ScrollBtnSelection))).GetComponent<ScrollBtnSelection>();
            Make.Ui("Content", picker.transform, typeof(VerticalLayoutGroup));
            picker.type = type;
            // One BirthdayItem asset serves all three pickers: a plain animated button whose label
            // also gets LocalizedTextUI.
            picker.buttonPrefab = Make.Asset("BirthdayItem", () =>
            {
                Button item = Make.UiButton("BirthdayItem", null);
                item.GetComponentInChildren<Text>().gameObject.AddComponent<LocalizedTextUI>();
                return item.gameObject;
            });
            return picker;
        }

        /// <summary>A popup shown over the foreground canvas.</summary>
        private static GameObject PopupPrefab(Type type, string name)
        {
            return Make.Fill(Make.Ui(name, null, typeof(Image), type));
        }

        /// <summary>
        /// The foreground UI: its canvas with the in-game bar, the top strip (online and offline), the loader, the
        /// in-house ad and the popup with its kinds (the special kind scrolls its text, the info kind steps through its
        /// animation, the welcome kind takes the typed code) and its buttons.
        /// </summary>
        public static GameObject Foreground()
        {
            // The manager sits on a non-UI root above the canvas. InGameUI and the unsafe area
            // panel start hidden, and the latter is wired into a private field by reflection.
            GameObject root = Make.Node("Foreground", null, false, typeof(ForegroundManager));
            Transform canvas = Make.Ui("ForegroundCanvas", root.transform, typeof(Canvas)).transform;
            Make.Off(Make.Ui("InGameUI", canvas, typeof(InGameUI)));
            Make.Set(root.GetComponent<ForegroundManager>(), "_unsafeAreaPanel", Make.Off(Make.Ui("UnsafeAreaPanel", canvas, typeof(HideUnsafeAreaPanel))).GetComponent<HideUnsafeAreaPanel>());

            Transform strip = Make.Ui("StripPanel", canvas, typeof(StripPanel)).transform;
            // The online strip starts shown and the offline one hidden; each stores the Button
            // from its own object.
            StripBtnOnline online = Make.Ui("StripBtnOnline", strip, typeof(Image), typeof(StripBtnOnline)).GetComponent<StripBtnOnline>();
            online.button = online.GetComponent<Button>();
            // The pot and charity animators each sit inside a holder next to a particle child, and
            // the ticket animator and size text sit inside TicketBg.
            online.bigtimeAnimator = Make.Ui("bigtimeAnimator", Make.Ui("Pot", online.transform).transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
            Make.Ui("particlePot", online.bigtimeAnimator.transform);
            online.charityAnimator = Make.Ui("charityAnimator", Make.Ui("Charity", online.transform).transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
            Make.Ui("particleCharity", online.charityAnimator.transform);
            Transform ticket = Make.Ui("TicketBg", Make.Ui("Ticket", online.transform).transform, typeof(Image)).transform;
            online.ticketAnimator = Make.Ui<Animator>("ticketAnimator", ticket);
            online.ticketSize = Make.Ui<Text>("ticketSize", ticket);
            Make.Ui("particleTicket", ticket);
            StripBtnOffline offline = Make.Off(Make.Ui("StripBtnOffline", strip, typeof(Image), typeof(StripBtnOffline))).GetComponent<StripBtnOffline>();
            offline.Button = offline.GetComponent<Button>();

            Make.Ui("Loading", canvas, typeof(Image), typeof(Loading));
            Make.Off(Make.Ui("TalnetroAdForeground", canvas, typeof(TalnetroAdForeground)));
            // The popup starts hidden. special, specialInfo and specialWelcome are its kind
            // children, and specialInfo has its own Animator.
            Popup popup = Make.Off(Make.Ui("Popup", canvas, typeof(Popup))).GetComponent<Popup>();
            popup.special = Make.Ui<SpecialPopup>("special", popup.transform);
            popup.specialInfo = Make.Ui("specialInfo", popup.transform, typeof(Animator), typeof(SpecialInfoPopup)).GetComponent<SpecialInfoPopup>();
            popup.specialWelcome = Make.Ui<SpecialWelcomePopup>("specialWelcome", popup.transform);
            popup.specialWelcome.textInput = Make.Ui<InputField>("textInput", popup.specialWelcome.transform);
            // Every change to the welcome input calls ValueChange.
            popup.specialWelcome.textInput.onValueChanged.AddListener(popup.specialWelcome.ValueChange);
            // The assignment in parentheses stores the button first; its RectTransform then goes
            // to button1Obj.
            popup.button1Obj = (popup.button1 = Make.UiButton("button1", popup.transform)).GetComponent<RectTransform>();
            popup.button2Obj = (popup.button2 = Make.UiButton("button2", popup.transform)).GetComponent<RectTransform>();
            // The info text becomes the content of a scroll under the special kind.
            Make.Ui<Text>("info", Make.Scroll("scroll", popup.special.transform).content);
            return Make.Fill(root);
        }

        /// <summary>The camera of the flying tickets and touch rings, with the ticket bursts found by name.</summary>
        private static GameObject ParticleCamera()
        {
            GameObject camera = Make.Node("ParticleCamera", null, false, typeof(Camera));
            // The canvas and the bursts hang off the camera, and each burst starts inactive with
            // AutoActiveParticle.
            Transform canvas = Make.Ui("ParticleCameraCanvas", camera.transform, typeof(Canvas), typeof(ParticleCameraCanvas)).transform;
            Make.Ui("TalnetroDevicePanel", canvas, typeof(TalnetroDevicePanel));
            foreach (string burst in new[] { "Ticket_Aquired_Burst_Top", "Ticket_Aquired_Burst_Ring", "Ticket_Aquired_Burst_Bank" })
            {
                Make.Off(Make.Node(burst, camera.transform, false, typeof(ParticleSystem), typeof(AutoActiveParticle)));
            }
            return Make.Fill(camera);
        }

        /// <summary>
        /// The daily bonus scene (a prefab the driver instantiates): the machine, the pods with their lids and the parts
        /// its control finds by name, 10 units in front of the main camera (machine top at screen 540,1293; pod N at 125+166(N-1),627).
        /// </summary>
        public static GameObject DailyBonusScene()
        {
            // The root sits 100 units up, and every part is placed relative to it.
            Transform root = Make.Node("DailyBonusScene", null, false).transform;
            root.position = new Vector3(0f, 100f, 0f);
            Make.Node("TextCamera", root, false, typeof(Camera));
            Make.Node("unofficial_winner_burst_of_rays", root, false, typeof(Animator));
            Part("Daily_Bonus_Machine_Top", root, new Vector3(0f, 2f, 0f), new Vector3(3f, 1.5f, 1f));
            Make.Node("PrizeAwardedPos", root, false);
            for (int i = 1; i <= 6; i++)
            {
                // The six pods run from x = 1 - 3.5 = -2.5 to 2.5, each with Lid and Point
                // children. The light beams, Light_Beam_01 to Light_Beam_06, hang off the root
                // instead.
                Transform pod = Part("Pod_" + i + "_Base", root, new Vector3(i - 3.5f, -2f, 0f), Vector3.one * 0.8f);
                Make.Node("Lid", pod, false);
                Make.Node("Point_Pod_" + i, pod, false);
                Make.Node("Light_Beam_0" + i, root, false);
            }
            // One sprite node is made per prize name.
            foreach (string prize in new[] { "Booster_2X", "Booster_3X", "Booster_4X", "Ticket_250", "Ticket_500", "Ticket_1000" })
            {
                Make.Node(prize, root, false, typeof(SpriteRenderer));
            }
            Make.Node("DailyBonusInfo", root, false, typeof(DailyBonusInfo));
            Make.Node("DailyBonusMachine", root, false, typeof(Animation), typeof(dailyBonusControl));
            // Fill adds children for the empty fields of DailyBonusInfo and dailyBonusControl.
            return Make.Fill(root.gameObject);
        }

        /// <summary>A part of the machine that a tap's raycast hits.</summary>
        private static Transform Part(string name, Transform parent, Vector3 position, Vector3 size)
        {
            // A BoxCollider defaults to one unit, so the scale sets the hit box's size, for
            // example 3 by 1.5 by 1 for the machine top.
            Transform part = Make.Node(name, parent, false, typeof(BoxCollider)).transform;
            part.localPosition = position;
            part.localScale = size;
            return part;
        }
    }
}
