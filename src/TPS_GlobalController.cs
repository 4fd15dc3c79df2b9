/*
 * Serves as the scene-wide hub reached through the static instance, which Awake sets before any
 * Start runs. It tracks the game state, eases globalSpeedMultiplier toward a 0 to 1 target that
 * other scripts read, and turns player events into camera, sound and level-flow calls. Death, fall
 * and win set flags that lock the speed target. PlayerDied and PlayerFell schedule ProcessQuitWait
 * three seconds later, which gives win points only if stageWasWon is set and then finishes and
 * saves the stage.
 */
using UnityEngine;

public class TPS_GlobalController : MonoBehaviour
{
    public static TPS_GlobalController instance;

    private bool gameStarted;

    public bool stageWasWon;
    public bool playedDied;

    public enum TPS_GameStates { OnLoad, Presentation, Running, LoseState, WinState }

    [Space(20)]
    public TPS_GameStates state;

    public enum SpeedStuff { NoSpeed, Idle, GoToOne, GoToZero}

    [Space(20)]
    [SerializeField] private SpeedStuff speedState;

    [Range(0, 1)]
    public float globalSpeedMultiplier;
    private float speedTarget;
    private float speedUpSpeed = 1.5f;

    [SerializeField] private TPS_PlayerMovement _player;
    [SerializeField] private TPS_CameraFollow _camera;
    [SerializeField] private GameObject finalTrolley;
    [SerializeField] private TimeKiler_Extra[] people;

    [Space(10)]
    [SerializeField] private TPS_CoinCounter counter;

    [Space(20)]
    [SerializeField] private Sound_SoundPlayer soundos;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        FindObjectOfType<BendControllerRadial>().m_bendOn = true;
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance == null)
        {
            return;
        }

        if(InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }

        // The first in-game frame moves the state to Presentation; speed eases only while the
        // level flow reports InGame.
        if (!gameStarted)
        {
            gameStarted = true;
            state = TPS_GameStates.Presentation;
        }

        // With speedUpSpeed 1.5, going from 0 to 1 takes about 0.67 s.
        globalSpeedMultiplier = Mathf.MoveTowards(globalSpeedMultiplier, speedTarget, speedUpSpeed * Time.deltaTime);
    }

    public void ChangeState(TPS_GameStates newState)
    {
        state = newState;
    }

    public void ChangeSpeedStage(float newSpeedTarget)
    {
        // After death or the win no caller can raise the speed again.
        if (playedDied || stageWasWon)
        {
            return;
        }

        speedTarget = newSpeedTarget;
        speedTarget = Mathf.Clamp01(speedTarget);
    }

    public void PlayerDied()
    {
        playedDied = true;

        // Speed drops to zero at once here, whereas PlayerFell sets only the target, so there the
        // runner eases to a stop.
        globalSpeedMultiplier = 0;
        speedTarget = 0;

        _camera.CameraTargetOffsetExtraAfterHit(5);
        _camera.DoShakeCamera(1f);

        Invoke("ProcessQuitWait", 3f);
        // ProcessQuitWait is scheduled before this check, so the stage still ends after a win;
        // only the lose sound and pity points are skipped.
        if (stageWasWon)
        {
            return;
        }
            
        Invoke("PlayLoseSound", 1f);
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
    }

    public void PlayerFell()
    {
        playedDied = true;

        speedTarget = 0;

        _camera.CameraTargetOffsetExtraAfterHit(2);
        _camera.DoShakeCamera(0.5f);

        Invoke("ProcessQuitWait", 3f);
        if (stageWasWon)
        {
            return;
        }

        Invoke("PlayLoseSound", 1f);
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
    }

    public void PlayerWon()
    {
        _player.ActivateWon();
    }

    public void TriggerStageEnd()
    {
        stageWasWon = true;

        // stageWasWon is already set, so ChangeSpeedStage can no longer lift this zero target.
        globalSpeedMultiplier = 0;
        speedTarget = 0;

        _player.ActivatePlayerCelebration();

        finalTrolley.SetActive(true);

        Invoke("TriggerPeople", 2.5f);
    }

    public void AddCoin()
    {
        counter.AddCoin();
        soundos.Play("Coin_Win");
    }

    public void RemoveCoins()
    {
        // Hits during the blink are ignored entirely: no coins taken, no sound, no stumble.
        if (_player.coin_I_Frame)
        {
            return;
        }

        // hadCoins only decides whether the player plays the coin-drop particles; the stumble and
        // blink start either way.
        bool hadCoins = counter.RemoveCoins();

        _player.DropCoins(hadCoins);

        if (hadCoins)
        {
            soundos.Play("Coin_Lose");
        }
    }

    public bool GetCoinAmount()
    {
        return counter.PlayerGatherEnough();
    }

    public void SetControlledSlowDown(float multiplier)
    {
        globalSpeedMultiplier = multiplier;
    }

    public float GetDistanceFromPlayer(Vector3 self)
    {
        // x is zeroed on both points, so only height and depth count: (3,0,10) and (-3,0,40) are
        // 30 apart.
        Vector3 playerPos = _player.transform.position;
        playerPos.x = 0;
        self.x = 0;

        return Vector3.Distance(self, playerPos);
    }

    private void TriggerPeople()
    {
        foreach(TimeKiler_Extra person in people)
        {
            person.DoReaction();
        }
    }

    private void ProcessQuitWait()
    {
        if (stageWasWon)
        {
            // Win points are given before the stage is finished and saved.
            InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
        }
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
    }

    private void PlayLoseSound()
    {
        Sound_SoundPlayer.instance.Play("Lose");
    }
}
