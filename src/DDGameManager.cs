/*
 * Singleton that drives the mini-game. It holds the game state, the score and level as encrypted
 * values, HUD references and color palettes, which the spawner, the player and the cheese pieces
 * read. Start waits a frame, loads data, waits another frame and prepares. PrepareGame resets
 * paint, player, camera and floors into Prepare. SetGame switches to Playing and refreshes the
 * HUD. A successful GameOver raises Level, saves and continues, while a failure is passed to the
 * mini-game manager. Update pauses and hides the HUD whenever the host mini-game manager withholds
 * priority or interaction. The tutorial coroutine steps the player's physics on and off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DDGameManager : Singleton<DDGameManager>
{
    public enum GameStates { None, Prepare, Playing, GameOver }
    public GameStates GameState;
    public TALNETRO.MiniGame.GameManager gameManager;
    public Player_Controller playerController;
    public Cheese_Spawner cheeseSpawner;
    public Camera_Behavior cameraBehaviour;

    public GameObject ScoreTextPrefab;
    public GameObject GamePanel, GameCanvas;
    /// <summary>
    /// These values are written as strings through EncryptedVariable and read back with
    /// GetDecryptedInt.
    /// </summary>
    public TALNETRO.EncryptedGameVariable Score = new TALNETRO.EncryptedGameVariable(TALNETRO.ENCRYPTTYPE.INT);
    public TALNETRO.EncryptedGameVariable RealScore = new TALNETRO.EncryptedGameVariable(TALNETRO.ENCRYPTTYPE.INT);
    public TALNETRO.EncryptedGameVariable Level = new TALNETRO.EncryptedGameVariable(TALNETRO.ENCRYPTTYPE.INT);

    public const int SCORE_BASE = 20;
    public const int SCORE_INCREASE = 2;

    private int scoreThisLevel;

    /// <summary>
    /// The number of floors in a level: level 1 has 20, level 4 has 26.
    /// </summary>
    public int LevelScore { get { return (SCORE_BASE + SCORE_INCREASE * (Level.GetDecryptedInt - 1)); } }

    public Material MaterialOpaque, MaterialFade;

    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private GameObject progressBar;
    [SerializeField] private Image progressBarFill, progressBarLeftCircle;
    [SerializeField] private TextMeshProUGUI circleLeftText, circleRightText;
    [SerializeField] private Image progressBarDark, progressBarLight;
    [SerializeField] public List<Color> cheeseColors, enemyColors, cylinderColors;
    [SerializeField] public Transform decalsRoot;

    public Camera GameCamera;
    public List<ScoreText> ScoreTexts;

    public Material SplashMaterial;
    public List<Sprite> SplashSprites;
    
    public int CurrentTutorialStep;
    public bool TutorialPause;
    private bool paused;
    public bool Paused
    {
        get
        {
            return paused;
        }
        set
        {
            paused = value;
        }
    }

    private int currentCharacterIndex;
    public int CurrentCharacterIndex
    {
        get
        {
            return currentCharacterIndex;
        }
        set
        {
            currentCharacterIndex = value;
            playerController.UpdateCharacter(currentCharacterIndex);
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        // Level starts at 0, which gives a LevelScore of 18 until Level changes.
        Level.EncryptedVariable = "0";
    }

    private IEnumerator Start()
    {
        // Each yield defers the next step by one frame.
        yield return null;
        gameManager.LoadData();
        yield return null;
        PrepareGame();
    }

    private void Update()
    {
        if (!TALNETRO.DraneVelConnector.Instance.MiniGameManager.GameHasPriority() || !TALNETRO.DraneVelConnector.Instance.MiniGameManager.InteractionAllowed())
        {
            // The paused flag makes the HUD toggle only on the transition, not every frame. On
            // resume, the HUD comes back only while Playing and once the tutorial is complete.
            if (!paused)
            {
                Paused = true;
                progressBar.SetActive(false);
                scoreText.gameObject.SetActive(false);
            }
        }
        else
        {
            if (paused)
            {
                Paused = false;
                if (GameState == GameStates.Playing && TALNETRO.PlatformPanelManager.Instance.IsTutorialComplete())
                {
                    progressBar.SetActive(true);
                    scoreText.gameObject.SetActive(true);
                }
            }
        }
    }

    public void StartGame()
    {
        gameManager.LoadData();
        cheeseSpawner.UpdateColours();
        RealScore.EncryptedVariable = "0";
        SetGame();
    }

    public void GameOver(bool success)
    {
        if (success)
        {
            // On success the level goes up and is saved. The camera is lifted 25 units before
            // FirstFloorMove, and SetGame(true) keeps the running score.
            Level.EncryptedVariable = (Level.GetDecryptedInt + 1).ToString();
            gameManager.SaveData();
            PrepareGame();
            cameraBehaviour.transform.position += new Vector3(0, 25, 0);
            cameraBehaviour.FirstFloorMove();
            SetGame(true);
        }
        else
        {
            gameManager.GameOver();
        }
    }

    public void QuitGame()
    {
        PrepareGame();
    }

    public void RestartGame()
    {
        RealScore.EncryptedVariable = "0";
        PrepareGame();
        // A restart zeroes RealScore and lifts the camera 35 units. SetGame() then zeroes Score as
        // well.
        cameraBehaviour.transform.position += new Vector3(0, 35, 0);
        cameraBehaviour.FirstFloorMove();
        SetGame();
    }

    public void AddScore()
    {
        // Points are the combo times the level: a combo of 3 at level 2 gives 6.
        int points = playerController.cheeseCombo * Level.GetDecryptedInt;
        Score.EncryptedVariable = (Score.GetDecryptedInt + points).ToString();

        // RealScore grows by at most one per call, and only while scoreThisLevel is within
        // progress-scaled bounds. At level 1 with percentDone 0.5, the limit is 10.5, so it stops
        // after 11 increments.
        if (scoreThisLevel <= Mathf.Min((Level.GetDecryptedInt + SCORE_BASE) * playerController.percentDone, Level.GetDecryptedInt + SCORE_BASE))
        {
            scoreThisLevel++;
            RealScore.EncryptedVariable = (RealScore.GetDecryptedInt + 1).ToString();
        }

        UpdateScore();

        // A faster fall shortens the floating text: a vertical speed of 15 gives 0.5 s.
        float riseDuration = (1 - (Mathf.Abs(playerController.GetComponent<Rigidbody>().velocity.y) / 30f));
        ScoreText text = ScoreTexts.First();
        ScoreTexts.Remove(text);
        // The start height is 30 % of the combined canvas and panel height, and the rise distance
        // is 10 %.
        text.transform.localPosition = new Vector3(0, (GameCanvas.GetComponent<RectTransform>().sizeDelta + GamePanel.GetComponent<RectTransform>().sizeDelta).y * .3f, 0);
        text.GetComponent<TextMeshProUGUI>().color = enemyColors[(Level.GetDecryptedInt - 1) % enemyColors.Count];
        text.gameObject.SetActive(true);
        text.Rise(points, (GameCanvas.GetComponent<RectTransform>().sizeDelta + GamePanel.GetComponent<RectTransform>().sizeDelta).y * 0.1f, riseDuration);
    }

    private void PrepareGame()
    {
        GameState = GameStates.Prepare;
        playerController.paint.Reset();
        playerController.ResetPlayer();
        cameraBehaviour.ResetCamera(false);
        cheeseSpawner.ResetCheeses();
    }

    private void SetGame(bool success = false)
    {
        GameState = GameStates.Playing;
        playerController.ResetPlayer();
        circleLeftText.text = Level.GetDecryptedInt.ToString();
        circleRightText.text = (Level.GetDecryptedInt + 1).ToString();
        progressBarLeftCircle.color = cheeseColors[(Level.GetDecryptedInt - 1) % cheeseColors.Count];
        progressBarFill.color = cheeseColors[(Level.GetDecryptedInt - 1) % cheeseColors.Count];
        // A color channel sum above 1.5 counts as a light fill, so the dark variant is shown.
        if (progressBarFill.color.r + progressBarFill.color.g + progressBarFill.color.b > 1.5f)
        {
            progressBarDark.gameObject.SetActive(true);
            progressBarLight.gameObject.SetActive(false);
        }
        else
        {
            progressBarDark.gameObject.SetActive(false);
            progressBarLight.gameObject.SetActive(true);
        }

        if (!success)
        {
            Score.EncryptedVariable = "0";
        }
        // Resets the per-level counter that limits RealScore increments in AddScore.
        scoreThisLevel = 0;

        UpdateScore();
    }

    private void UpdateScore()
    {
        scoreText.text = Score.GetDecryptedInt.ToString();
        // Fill is (floor − 1) / (LevelScore − 1): floor 11 of 21 gives 0.5. The result is capped
        // at 1.
        progressBarFill.fillAmount = Mathf.Min(1, ((float)(playerController.CurrentFloor - 1) / (LevelScore - 1)));
    }
    
    public void StartTutorial()
    {
        gameManager.LoadData();
        cheeseSpawner.UpdateColours();
        RealScore.EncryptedVariable = "0";
        CurrentTutorialStep = 0;
        SetGame();
        StartCoroutine(TutorialRoutine());
    }
    
    private IEnumerator TutorialRoutine()
    {
        // The player is frozen, the routine waits for platform priority and a click, and then the
        // player falls until the stack has been dragged 45°. After a 1.5 s freeze, it waits until
        // the player passes floor 1. Each step is reported to the platform.
        TutorialPause = true;
        playerController.GetComponent<Rigidbody>().isKinematic = true;
        playerController.GetComponent<Rigidbody>().useGravity = false;
        playerController.GetComponent<Rigidbody>().velocity = Vector3.zero;
        yield return null;

        while (!TALNETRO.DraneVelConnector.Instance.MiniGameManager.GameHasPriority() || !TALNETRO.DraneVelConnector.Instance.MiniGameManager.InteractionAllowed())
        {
            yield return null;
        }

        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }
        TutorialPause = false;
        playerController.GetComponent<Rigidbody>().isKinematic = false;
        playerController.GetComponent<Rigidbody>().useGravity = true;
        // This measures the angle between the spawner's forward axis and world forward, so the
        // step ends once the drag has turned the stack at least 45°.
        while (Vector3.Angle(Singleton<DDGameManager>.Instance.cheeseSpawner.transform.forward, Vector3.forward) < 45)
        {
            yield return null;
        }
        CurrentTutorialStep++;
        TALNETRO.DraneVelConnector.Instance.FinishedStepTutorial();

        TutorialPause = true;
        playerController.GetComponent<Rigidbody>().isKinematic = true;
        playerController.GetComponent<Rigidbody>().useGravity = false;
        yield return new WaitForSeconds(1.5f);

        TutorialPause = false;
        playerController.GetComponent<Rigidbody>().isKinematic = false;
        playerController.GetComponent<Rigidbody>().useGravity = true;
        playerController.GetComponent<Rigidbody>().velocity = Vector3.zero;
        while (playerController.CurrentFloor <= 1)
        {
            yield return null;
        }

        TutorialPause = true;
        yield return new WaitForSeconds(0.12f);

        TutorialPause = false;

        CurrentTutorialStep++;
        TALNETRO.DraneVelConnector.Instance.FinishedStepTutorial();
    }
}
