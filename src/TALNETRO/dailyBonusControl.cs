/*
 * Runs the daily bonus machine scene as a phase machine driven from Update. Awake and Start look
 * up the pods, light beams, prize models and slot points by object name. Start also reads the
 * server result in Constants.DAILY_INFO to fix which prize the player wins. A tap on the machine
 * top opens it, and a tap on a pod places the prizes with the winner in slot 0; the pod's lid then
 * opens and the prize flies to the display point. A further tap credits the reward through
 * SendBonus and reveals the other prizes, and after a short delay LeaveScene raises onLeaveScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TALNETRO
{
    public class dailyBonusControl : MonoBehaviour
    {
        /// <summary>
        /// Phases only move forward, in the order declared. Update tests currentPhase in several
        /// separate blocks each frame, so a phase set early in a frame, for example by a tap,
        /// already runs its own block in that same frame.
        /// </summary>
        private enum bonusPhase
        {
            Start,
            Select,
            Rewarding,
            ShowReward,
            OpenOthers,
            ShowOthers,
            EndScene
        }

        /// <summary>
        /// The first six values double as indices into prizes and as entries of pointToPrize, so
        /// their order must match the lookups in Start. Randomized means no forced winner and is
        /// never used as an index.
        /// </summary>
        public enum prizeType
        {
            Booster2X,
            Booster3X,
            Booster4X,
            Tickets50,
            Tickets100,
            Tickets1000,
            Randomized
        }

        /// <summary>
        /// SetPrizeToGive sets this from the server result; it keeps its inspector value when no
        /// amount case matches.
        /// </summary>
        public prizeType prizeToGive = prizeType.Randomized;
        /// <summary>
        /// Pods and their beams share indices 0 to 5 and are filled in Start from objects named
        /// with the index plus one.
        /// </summary>
        private GameObject[] rewardPods = new GameObject[6];
        private GameObject[] lightBeams = new GameObject[6];
        bonusPhase currentPhase;

        public GameObject background;
        Camera mainCam;
        Camera textCamera;

        GameObject machineTop;
        Transform prizeShow;

        /// <summary>
        /// prizes is indexed by prizeType value and prizePoints by slot. pointToPrize maps a slot
        /// to the prize placed there, and -1 marks a free slot while PlacePrizes runs.
        /// </summary>
        private Transform[] prizes = new Transform[6];
        private Transform[] prizePoints = new Transform[6];
        private int[] pointToPrize = new int[6];

        /// <summary>
        /// Seconds until the next random beam toggle; it starts at zero, so the first toggle comes
        /// on the first eligible frame.
        /// </summary>
        float lightCD;
        /// <summary>
        /// The pod the player tapped; its lid is the one opened in Rewarding and the one skipped in
        /// OpenOthers.
        /// </summary>
        int selectedIndex = -1;
        /// <summary>
        /// Degrees of lid turn gathered in the current opening step. Each step ends past 135, and
        /// the tap in ShowReward resets the count for the next step.
        /// </summary>
        float openingRotation;

        /// <summary>
        /// True while a pod animation plays after a tap on any pod but the first; the last block of
        /// Update clears it once the animation stops.
        /// </summary>
        bool isRotate;

        Animation ani;
        private DailyBonusInfo dailyBonusInfo;

        [SerializeField] private Animator glowRays;
        [SerializeField] private List<GameObject> steams;

        /// <summary>
        /// ShowOthers runs every frame, so this flag makes sure WaitForLeave starts only once.
        /// </summary>
        private bool _isEnd;

        public delegate void OnLeaveScene();
        /// <summary>
        /// Static, so a listener needs no reference to this instance; it is raised once from
        /// LeaveScene.
        /// </summary>
        public static event OnLeaveScene onLeaveScene;

        /// <summary>
        /// Maps the server result to the prize model to show. A TICKET result uses amount 50, 100
        /// or 1000, and any other type is treated as a booster with amount 2, 3 or 4. With no
        /// result or an unmatched amount, prizeToGive keeps its earlier value, and only if that is
        /// Randomized does PlacePrizes pick every slot at random.
        /// </summary>
        private void SetPrizeToGive()
        {
            if (Constants.DAILY_INFO.HasValue)
            {
                var dailyInfo = Constants.DAILY_INFO.GetValueOrDefault();

                if (dailyInfo.type == LanlaTix.DailyInfo.TYPE.TICKET)
                {
                    switch (dailyInfo.amount)
                    {
                        case 50: prizeToGive = prizeType.Tickets50; break;
                        case 100: prizeToGive = prizeType.Tickets100; break;
                        case 1000: prizeToGive = prizeType.Tickets1000; break;
                    }
                }
                else
                {
                    switch (dailyInfo.amount)
                    {
                        case 2: prizeToGive = prizeType.Booster2X; break;
                        case 3: prizeToGive = prizeType.Booster3X; break;
                        case 4: prizeToGive = prizeType.Booster4X; break;
                    }
                }
            }
        }

        /// <summary>
        /// Credits the won reward and closes the info panel that was opened at the end of
        /// Rewarding. It is called once, on the tap in ShowReward. Values outside the switch cases
        /// credit nothing.
        /// </summary>
        private void SendBonus()
        {
            dailyBonusInfo.animator.SetBool("Open", false);

            if (Constants.DAILY_INFO.HasValue)
            {
                var dailyInfo = Constants.DAILY_INFO.GetValueOrDefault();

                if (dailyInfo.type == LanlaTix.DailyInfo.TYPE.BOOSTER)
                {
                    // amount 2, 3 or 4 selects the SUPER, MEGA or EPIC family, and multiplier 1 to
                    // 7 the variant; for example, amount 3 with multiplier 2 activates MEGA2X.
                    switch (dailyInfo.amount)
                    {
                        case 2:
                            switch (dailyInfo.multiplier)
                            {
                                case 1: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.SUPER); break;
                                case 2: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.SUPER2X); break;
                                case 3: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.SUPER3X); break;
                                case 4: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.SUPER4X); break;
                                case 5: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.SUPER5X); break;
                                case 6: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.SUPER6X); break;
                                case 7: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.SUPER7X); break;
                            }
                            break;
                        case 3:
                            switch (dailyInfo.multiplier)
                            {
                                case 1: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.MEGA); break;
                                case 2: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.MEGA2X); break;
                                case 3: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.MEGA3X); break;
                                case 4: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.MEGA4X); break;
                                case 5: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.MEGA5X); break;
                                case 6: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.MEGA6X); break;
                                case 7: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.MEGA7X); break;
                            }
                            break;
                        case 4:
                            switch (dailyInfo.multiplier)
                            {
                                case 1: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.EPIC); break;
                                case 2: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.EPIC2X); break;
                                case 3: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.EPIC3X); break;
                                case 4: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.EPIC4X); break;
                                case 5: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.EPIC5X); break;
                                case 6: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.EPIC6X); break;
                                case 7: NetworkCommunication.Instance.AddAndActivateBooster(BoosterType.EPIC7X); break;
                            }
                            break;
                    }
                }
                else
                {
                    // The multiplier is scaled by 1, 2 or 20 according to the ticket amount; for
                    // example, amount 100 with multiplier 3 passes 6 to AddCredit.
                    switch (dailyInfo.amount)
                    {
                        case 50: ScoreManager.Instance.AddCredit("DailyDeal", "user_daily_deal", dailyInfo.multiplier, 0); break;
                        case 100: ScoreManager.Instance.AddCredit("DailyDeal", "user_daily_deal", 2 * dailyInfo.multiplier, 0); break;
                        case 1000: ScoreManager.Instance.AddCredit("DailyDeal", "user_daily_deal", 20 * dailyInfo.multiplier, 0); break;
                    }
                }
            }
        }

        /// <summary>
        /// Caches what Update and SendBonus use. glowRays is found by name here, which replaces any
        /// inspector value. steams collects the particle objects named Daily_Bonus_Steam so
        /// LeaveScene can switch them off; FindObjectsOfType returns active objects only.
        /// </summary>
        private void Awake()
        {
            ani = GetComponent<Animation>();
            dailyBonusInfo = FindObjectOfType<DailyBonusInfo>();
            glowRays = GameObject.Find("unofficial_winner_burst_of_rays").GetComponent<Animator>();

            var particles = FindObjectsOfType<ParticleSystem>();
            steams = new List<GameObject>();
            for (var i = 0; i < particles.Length; ++i)
            {
                if (particles[i].gameObject.name == "Daily_Bonus_Steam")
                {
                    steams.Add(particles[i].gameObject);
                }
            }
        }

        void Start()
        {
            // The steam loop plays until the machine top is tapped, and Update then stops it by
            // name.
            AudioManager.PlayLoop("Audio/SFX/DailyBonus/DB 1 Steam LOOP", SoundType.SFX, 1.0f, false, 2f);

            mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
            if (mainCam != null)
            {
                // On screens longer than the reference the perspective view widens by the ratio
                // shortfall. With a 60 degree view and a ratio of 0.5, (0.5625 - 0.5) * 60 = 3.75
                // rounds up to 4, which gives 64. Results above 69 are capped.
                if (ResolutionManager.Instance.LongerThanReference())
                {
                    float fov = mainCam.fieldOfView + Mathf.CeilToInt((0.5625f - ResolutionManager.Instance.WidthHeightRatio()) * mainCam.fieldOfView);
                    if (fov > 69)
                        fov = 69;

                    mainCam.fieldOfView = fov;
                }
            }

            textCamera = GameObject.Find("TextCamera").GetComponent<Camera>();
            if (textCamera != null)
            {
                if (ResolutionManager.Instance.LongerThanReference())
                {
                    // The text camera is only ever enlarged; a factor below 1 leaves its size
                    // unchanged.
                    float ratioFactor = ResolutionManager.Instance.RatioFactor();
                    float size = ratioFactor * textCamera.orthographicSize;
                    if (size > textCamera.orthographicSize)
                    {
                        textCamera.orthographicSize = size;
                    }
                }
            }

            machineTop = GameObject.Find("Daily_Bonus_Machine_Top");
            prizeShow = GameObject.Find("PrizeAwardedPos").transform;

            // Pod, beam and point objects are named from 1, so index i uses the name i + 1. Beams
            // start hidden and Update toggles them.
            for (int i = 0; i < 6; i++)
            {

                rewardPods[i] = GameObject.Find("Pod_" + (i + 1) + "_Base");
                lightBeams[i] = GameObject.Find("Light_Beam_0" + (i + 1));
                lightBeams[i].SetActive(false);
                prizePoints[i] = GameObject.Find("Point_Pod_" + (i + 1)).transform;
            }
            // This order must follow prizeType, because PlacePrizes and the reward phases index
            // prizes with its values.
            prizes[0] = GameObject.Find("Booster_2X").transform;
            prizes[1] = GameObject.Find("Booster_3X").transform;
            prizes[2] = GameObject.Find("Booster_4X").transform;
            prizes[3] = GameObject.Find("Ticket_250").transform;
            prizes[4] = GameObject.Find("Ticket_500").transform;
            prizes[5] = GameObject.Find("Ticket_1000").transform;

            _isEnd = false;
            // Reads Constants.DAILY_INFO, which DailyButton.OnDaily stores before it switches to
            // this scene.
            SetPrizeToGive();
        }

        /// <summary>
        /// Assigns all six prizes to the six slots and hides them; each caller then shows only the
        /// prize in slot 0. A forced prize goes into the slot selection first. Every other prize
        /// draws a random slot and steps forward, wrapping at 6, to the next free one. With six
        /// prizes for six slots a free slot always exists, so the loop ends. Example: Tickets100
        /// (4) is forced into slot 0, and Booster2X drawing 0 moves on to slot 1.
        /// </summary>
        void PlacePrizes(int selection, prizeType prize)
        {
            for (int j = 0; j < 6; j++)
            {
                pointToPrize[j] = -1;
            }
            if (prize != prizeType.Randomized)
            {
                pointToPrize[selection] = (int)prize;
                prizes[(int)prize].position = prizePoints[selection].position;
                prizes[(int)prize].gameObject.SetActive(false);
            }
            for (int i = 0; i < 6; i++)
            {
                // With Randomized nothing is placed beforehand, so all six prizes go through the
                // random draw.
                if (prize == prizeType.Randomized || (int)prize != i)
                {
                    int localSelection = Random.Range(0, 6);
                    while (pointToPrize[localSelection] != -1)
                    {
                        localSelection = (localSelection + 1) % 6;
                    }
                    pointToPrize[localSelection] = i;
                    prizes[i].position = prizePoints[localSelection].position;
                    prizes[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Switches the steam effects off before it notifies listeners. The list is emptied, so a
        /// second call only raises the event again.
        /// </summary>
        private void LeaveScene()
        {
            if (steams != null)
            {
                for (var i = 0; i < steams.Count; ++i)
                {
                    steams[i].SetActive(false);
                }
            }
            steams.Clear();

            if (onLeaveScene != null)
                onLeaveScene();
        }

        void Update()
        {
            if (currentPhase == bonusPhase.EndScene)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                // Taps are resolved by a raycast from the main camera against the machine and pod
                // colliders.
                Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (currentPhase == bonusPhase.Start && hit.collider.gameObject == machineTop)
                    {
                        ani.Play("Take 001");
                        // With its collider off, the top cannot be hit again in later phases.
                        machineTop.GetComponent<Collider>().enabled = false;
                        currentPhase = bonusPhase.Select;

                        if (AudioManager.IsPlaying("DB 1 Steam LOOP", SoundType.SFX))
                        {
                            AudioManager.StopSound("DB 1 Steam LOOP");
                        }
                        AudioManager.Play("Audio/SFX/DailyBonus/DB 2 Click Open Pod", SoundType.SFX, 1.0f, null, false, false, false, 2f, 2f);
                    }
                    else if (currentPhase == bonusPhase.Select && !isRotate && !ani.isPlaying)
                    {
                        // Pod taps are ignored while the opening animation or a pod animation is
                        // still playing.
                        for (int i = 0; i < rewardPods.Length; i++)
                        {
                            if (hit.collider.gameObject == rewardPods[i])
                            {
                                // A tap on any pod but the first plays that pod's animation and
                                // leaves prize placement to the isRotate block at the end of
                                // Update. The first pod is placed and opened at once.
                                if (i > 0)
                                {
                                    ani.Play("Pod_" + (i + 1).ToString());
                                    isRotate = true;
                                    selectedIndex = i;
                                    AudioManager.Play("Audio/SFX/DailyBonus/DB 3 Turn Eggs", SoundType.SFX, 1.0f, null, false, false, false, 2f, 2f);
                                    return;
                                }
                                else
                                {
                                    selectedIndex = i;
                                    PlacePrizes(selectedIndex, prizeToGive);

                                    prizes[(pointToPrize[i])].gameObject.SetActive(true);

                                    currentPhase = bonusPhase.Rewarding;
                                }

                            }
                        }
                    }
                }
                // This check sits outside the raycast, so in ShowReward a tap anywhere on screen
                // advances. It runs before the Rewarding block, so a tap in the frame that enters
                // ShowReward is not counted.
                if (currentPhase == bonusPhase.ShowReward)
                {
                    ForegroundManager.Instance.PlayTouchEffectForwardSound();
                    // Reset so OpenOthers measures its own 135 degree turn.
                    openingRotation = 0f;

                    // Show other prizes
                    for (int i = 0; i < 6; i++)
                    {
                        if (i != 0)
                            prizes[pointToPrize[i]].gameObject.SetActive(true);
                    }

                    // The reward is credited on this tap, not when the lid first opens.
                    SendBonus();

                    glowRays.Play("CloseGlow");
                    AudioManager.Play("Audio/SFX/DailyBonus/DB 5 Reveal Unplayed Eggs", SoundType.SFX, 1.0f, null, false, false, false, 2f, 2f);

                    currentPhase = bonusPhase.OpenOthers;
                }
            }

            // Beam flicker starts once the machine top is tapped and pauses while any animation
            // plays. Every 0.25 s one random beam is switched on or off.
            if (currentPhase != bonusPhase.Start && GetComponent<Animation>().isPlaying == false)
            {
                lightCD -= Time.deltaTime;
                if (lightCD <= 0)
                {
                    int index = Random.Range(0, lightBeams.Length);
                    lightBeams[index].SetActive(!lightBeams[index].activeSelf);
                    lightCD = .25f;
                }
            }

            if (currentPhase == bonusPhase.Rewarding)
            {
                // At 150 degrees per second the lid passes 135 degrees after about 0.9 s. It turns
                // by the full frame step, so it can end slightly past 135.
                float rotation = Time.deltaTime * 150f;
                openingRotation += rotation;
                rewardPods[selectedIndex].transform.GetChild(0).Rotate(Vector3.right * -rotation);
                if (openingRotation > 135f)
                {
                    AudioManager.Play("Audio/SFX/DailyBonus/DB 4 Open Egg", SoundType.SFX, 1.0f, null, false, false, false, 2f, 2f);
                    currentPhase = bonusPhase.ShowReward;
                    dailyBonusInfo.animator.SetBool("Open", true);
                    glowRays.Play("ExpandGlow");
                }
            }

            if (currentPhase == bonusPhase.ShowReward)
            {
                // Each frame the prize covers 10% of the remaining distance to the display point
                // and turns 1 degree about world up, so both rates depend on the frame rate.
                prizes[pointToPrize[0]].position = Vector3.Lerp(prizes[pointToPrize[0]].position, prizeShow.position, 0.1f);
                prizes[pointToPrize[0]].Rotate(Vector3.up, Space.World);
            }
            if (currentPhase == bonusPhase.OpenOthers)
            {
                // The shown prize slides right at 5 units per second until its x reaches 3.
                if (prizes[pointToPrize[0]].position.x < 3f)
                {
                    prizes[pointToPrize[0]].Translate(Vector3.right * 5f * Time.deltaTime, Space.World);
                }

                float rotation = Time.deltaTime * 150f;
                openingRotation += rotation;
                // Every lid except the tapped pod's opens together, up to the same 135 degree
                // limit used in Rewarding.
                for (int i = 0; i < 6; i++)
                {
                    if (i != selectedIndex)
                    {
                        rewardPods[i].transform.GetChild(0).Rotate(Vector3.right * -rotation);
                    }
                }
                if (openingRotation > 135f)
                {
                    currentPhase = bonusPhase.ShowOthers;
                }
            }
            if (currentPhase == bonusPhase.ShowOthers)
            {
                // Slot 0 holds the won prize, so only slots 1 to 5 rise.
                for (int i = 0; i < 6; i++)
                {
                    if (i != 0)
                    {
                        // Each prize eases toward a point 1.5 units above its slot, and its scale
                        // follows its height: 0 / 3 + 0.75 = 0.75 at the slot and 1.5 / 3 + 0.75 =
                        // 1.25 at the target.
                        prizes[pointToPrize[i]].position = Vector3.Lerp(prizes[pointToPrize[i]].position, prizePoints[i].position + (Vector3.up * 1.5f), .1f);
                        float scale = (prizes[pointToPrize[i]].position.y - prizePoints[i].position.y) / 3f;
                        scale += .75f;
                        prizes[pointToPrize[i]].localScale = new Vector3(scale, scale, scale);
                        prizes[pointToPrize[i]].Rotate(Vector3.up, Space.World);
                    }
                }

                if (!_isEnd)
                {
                    _isEnd = true;
                    StartCoroutine(WaitForLeave());
                }
            }

            // Runs once the pod animation from the tap has ended. The winner is placed in slot 0,
            // while selectedIndex still names the tapped pod whose lid opens.
            if (isRotate && ani.isPlaying == false)
            {
                isRotate = false;
                PlacePrizes(0, prizeToGive);
                prizes[(pointToPrize[0])].gameObject.SetActive(true);

                currentPhase = bonusPhase.Rewarding;
            }
        }

        /// <summary>
        /// EndScene is set before leaving, so Update does nothing more while listeners react.
        /// </summary>
        IEnumerator WaitForLeave()
        {
            yield return new WaitForSeconds(1.5f);

            currentPhase = bonusPhase.EndScene;

            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            LeaveScene();
        }
    }
}
