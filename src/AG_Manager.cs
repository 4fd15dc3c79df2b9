/*
 * Runs an on-rails stage as a per-frame state machine: one intro step, then the serialized actions
 * in order, each started in Setup, carried out by other components while in Action, and closed
 * when one of them calls ActionEnded, which starts a short cooldown before the next index. Player
 * health, ammo and stage score are kept here and changed through public methods that the shooting
 * and scoring scripts call, each pushing the new value to the HUD. A lethal hit schedules the loss
 * sequence five seconds later, and running past the last action sets Win. Nothing ticks while the
 * level flow controller is outside its InGame state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AG_Manager : MonoBehaviour,  GM_Pauser_Actions
{
    /// <summary>
    /// Set in Awake, so the last AG_Manager to wake is the one every other script reaches through
    /// AG_Manager.instance.
    /// </summary>
    public static AG_Manager instance;

    [Header("---- STATE ----")]
    [Space(5)]
    public GameStates state;
    [Space(15)]
    [Header("---- ACTIONS ----")]
    [Space(5)]
    [SerializeField] AG_Action[] actions;
    /// <summary>
    /// Index of the action now running; it only advances in CoolDown, after the timer has drained.
    /// </summary>
    int currentAction;
    int previusAction = -666;
    /// <summary>
    /// Seconds between an action ending and the next Setup; the counter is reloaded by ActionEnded
    /// and drained in Update.
    /// </summary>
    float cooldownTime = 0.25f, cooldownCounter;
    [Space(15)]
    [Header("---- SCRIPS ----")]

    [Space(5)]
    [SerializeField] int player_CurrentHealth;
    [Space(5)]
    [SerializeField] int player_bullets = 8;
    [Space(5)]
    [SerializeField] public int player_Score;
    [HideInInspector] public int soldierScore = 50;
    [HideInInspector] public int babyScore = 500;
    [HideInInspector] public int treasureScore = 100;
    [HideInInspector] public int healingItem = 15;
    int healthItemsInStage = 6, healthMaxScore = 6000;
    /// <summary>
    /// Counts positive health changes; SetGameAsWin grants an achievement only when it is still
    /// zero.
    /// </summary>
    int healthItemsUsed;

    [Space(10)]
    [SerializeField] AG_PlayerMovement player;
    [SerializeField] AG_HUD hud;
    [SerializeField] Sound_SoundPlayer soundPlayer;

    [Space(25)]
    [Header("---- CURSOR ----")]
    [Space(5)]
    [SerializeField] UnityEngine.UI.Image pointer;
    [SerializeField] RectTransform canvas;
    Vector2 currentMousePosition, previusMousePosition;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Called by the component running the current action, for example the player movement when a
    /// walk path ends, to hand control back for the cooldown.
    /// </summary>
    public void ActionEnded()
    {
        cooldownCounter = cooldownTime;
        state = GameStates.CoolDown;
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }
        MouseMovement();
        switch (state)
        {
            case GameStates.Idle:
                // Idle lasts one frame because it switches to Intro at once, so pause registration
                // and the intro sounds happen only once per stage.
                GM_PauseR.instance.PauseActions_EnterList(this);
                GM_ControlManager.instance.MouseColor_SetMouseInstant(false);
                ShowHideCrossair(true);
                soundPlayer.Play("Intro_A");
                soundPlayer.Play("Intro_B");
                state = GameStates.Intro;
                break;
            case GameStates.Intro:
                state = GameStates.Setup;
                break;
            case GameStates.Setup:
                // Setup starts the current action once and then moves to Action, where Update does
                // nothing until ActionEnded is called. An action kind with no case here still
                // moves to Action and then waits for an ActionEnded call that nothing here makes.
                switch (actions[currentAction].action)
                {
                    case AG_ActionToDo.Walk:
                        Walk();
                        break;
                    case AG_ActionToDo.Door:
                        Door();
                        break;
                    case AG_ActionToDo.Battle:
                        Battle();
                        break;
                    case AG_ActionToDo.Boss:
                        Boss();
                        break;
                    default:
                        break;
                }
                state = GameStates.Action;
                break;
            case GameStates.CoolDown:
                // With 0.25 seconds at 60 frames per second, this takes about 15 frames.
                cooldownCounter -= Time.deltaTime;
                if (cooldownCounter > 0)
                {
                    return;
                }
                previusAction = currentAction;
                currentAction++;
                // With 4 actions, after index 3 ends currentAction becomes 4, which is more than
                // 3, so the state becomes Win before Setup can index past the array. This path
                // sets Win without calling SetGameAsWin.
                if (currentAction > actions.Length - 1)
                {
                    state = GameStates.Win;
                    return;
                }
                state = GameStates.Setup;
                break;
            case GameStates.Action:
                break;
            case GameStates.Win:
                break;
            case GameStates.Lose:
                break;
            default:
                break;
        }
    }

    void Walk()
    {
        player.SetNewWalkPath(actions[currentAction].walk_GetPath());
    }
    void Door()
    {
        actions[currentAction].Door_Open();
    }
    void Battle()
    {
        actions[currentAction].StartBattle();
    }
    void Boss()
    {
        actions[currentAction].StartBossBattle();
    }

    #region--- MOUSE MOVEMENT ---

    void MouseMovement()
    {
        currentMousePosition = Input.mousePosition;
        // A null camera is the form Unity uses for a screen-space overlay canvas; it turns screen
        // pixels into canvas-local coordinates for the pointer.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, currentMousePosition, null, out Vector2 movePos);
        pointer.rectTransform.anchoredPosition = movePos;
    }
    void ShowHideCrossair(bool showCrossair)
    {
        // Hides by alpha only, so the image stays active and keeps following the mouse.
        pointer.color = new Color(pointer.color.r, pointer.color.g, pointer.color.b, showCrossair ? 1 : 0);
    }
    #endregion


    #region--- SCORING AND HEALT ---

    /// <summary>
    /// A negative amount lowers the score and has no floor.
    /// </summary>
    public void Update_Score(int addSus)
    {
        player_Score += addSus;
        hud.Update_Score_HUD(player_Score);
    }

    public void Update_Health(int addSus)
    {
        // A player already dead takes no more hits, so the death runs once.
        if (state == GameStates.Lose) return;
        // Example: at 5 health, a hit of -5 gives 0 and takes the death branch.
        player_CurrentHealth += addSus;
        if (player_CurrentHealth <= 0)
        {
            hud.Update_Health_HUD(0);
            soundPlayer.Play("Dead");
            player.JumpToDie();
            // Invoke finds the method by name, so the string must match SetGameAsLost; it runs 5
            // seconds later while the player's dying motion plays.
            Invoke("SetGameAsLost", 5);
            state = GameStates.Lose;
            return;
        }
        // After the death check only the upper bound can bite, so healing 15 at 95 health gives
        // 100.
        player_CurrentHealth = Mathf.Clamp(player_CurrentHealth, 0, 100);
        hud.Update_Health_HUD(player_CurrentHealth);
        if (addSus < 0)
        {
            hud.Damage_Feedback();
            soundPlayer.Play("Hit");
        }
        // A heal counts as an item used even when health was already at the cap.
        if(addSus > 0)
        {
            healthItemsUsed++;
        }
    }
    /// <summary>
    /// Returns whether a shot may fire. With 8 bullets, eight clicks fire and leave 0; the ninth
    /// click refills to 8 and returns false, so that click only reloads.
    /// </summary>
    public bool Update_Ammo()
    {
        if (player_bullets == 0)
        {
            player_bullets = 8;
            hud.Update_Ammo(player_bullets);
            return false;
        }
        player_bullets--;
        hud.Update_Ammo(player_bullets);
        return true;
    }
    public void ShowKillText()
    {
        hud.ShowKillText();
    }

    #endregion

    #region --- GET PLAYER INFO ---
    public Vector3 Get_PlayerPos()
    {
        return player.transform.position;
    }

    /// <summary>
    /// Each hit costs 5 health and one step of the no-damage bonus kept by the score manager.
    /// </summary>
    public void DamagePlayer()
    {
        Update_Health(-5);
        AG_ScoreManager.instance.Score_DamageTaken();
    }
    #endregion

    #region--- END STAFF ---

    /// <summary>
    /// Reached only through the delayed Invoke in Update_Health.
    /// </summary>
    void SetGameAsLost()
    {
        GM_ControlManager.instance.MouseColor_SetMouseTransition(true);
        ShowHideCrossair(false);
        Sound_SoundPlayer.instance.Play("Lose");
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3);
    }
    public void SetGameAsWin()
    {
        GM_ControlManager.instance.MouseColor_SetMouseTransition(true);
        ShowHideCrossair(false);
        AG_ScoreManager.instance.Scoring_SetScoresShow();
        if (healthItemsUsed == 0)
        {
            Steam_AchivementManager.instance.GiveAchievement(Steam_AchivementManager.instance.rhetorician);
        }
        // Setting Win also stops AG_ShootSystem from firing, since it shoots only in Setup, Action
        // and CoolDown.
        state = GameStates.Win;
    }

    #endregion
    /// <summary>
    /// The pause system calls these only while this object is in its list, from the first Idle
    /// frame until OnDisable.
    /// </summary>
    void GM_Pauser_Actions.Game_Paused()
    {
        GM_ControlManager.instance.MouseColor_SetMouseInstant(true);
        ShowHideCrossair(false);
    }
    void GM_Pauser_Actions.Game_Un_Pause()
    {
        GM_ControlManager.instance.MouseColor_SetMouseInstant(false);
        ShowHideCrossair(true);
    }
    void OnDisable()
    {
        GM_PauseR.instance.PauseActions_ExitList(this);
    }

    #region--- TEST DELETE ---

    List<AG_Action> actione = new List<AG_Action>();
    void DoTheDebug()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i].action != AG_ActionToDo.Battle)
            {
                actione.Add(actions[i]);
            }
        }
        actions = actione.ToArray();
    }

    #endregion

    #region--- STATES ---
    /// <summary>
    /// Update has cases only for Idle through Lose; the other values fall to its default branch and
    /// leave the state unchanged.
    /// </summary>
    public enum GameStates
    {
        Idle,
        Intro,
        Setup,
        Action,
        CoolDown,
        Win,
        Lose,
        Cinematic,
        Paused,
        Start,
        End
    }
    public enum AG_ActionToDo
    {
        Walk,
        Door,
        Battle,
        Boss
    }
    #endregion
}
