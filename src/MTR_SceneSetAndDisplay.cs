/*
 * Drives a visual-novel stage: two portraits that slide between an off-screen and an on-screen
 * anchor, a name box that slides between left and right anchors, a typewriter dialogue line,
 * choice buttons, a background and a full-screen coverer fade. Public methods mostly record
 * targets or states, and Update advances the fade, both portrait machines and the name-box slide
 * each frame. Typing and auto-advance run as coroutines whose handles are kept so that every entry
 * point can stop them. When a fade or a line ends, MTR_ScriptProcessor.instance is notified
 * through SendSignalProcessEnded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MTR_SceneSetAndDisplay : MonoBehaviour
{
    #region Variables
    
    #region Characters

    [Header("------|Characters|------")]
    [SerializeField] private float characterMovementSpeed = 1.5f;
    /// <summary>
    /// In each array, index 0 is the off-screen anchor and index 1 the on-screen anchor;
    /// MovePortrait lerps between them.
    /// </summary>
    [SerializeField] private RectTransform[] leftCharacterPositions_Out_In, rightCharacterPositions_Out_In;
    [SerializeField] private Image leftCharacter, rightCharacter;
    /// <summary>
    /// Slide progress from 0 to 1, where 0 is the off-screen anchor and 1 the on-screen anchor,
    /// passed by ref to MovePortrait.
    /// </summary>
    private float leftCharacterTargetPosition, rightCharacterTargetPosition;
    /// <summary>
    /// Hidden rests off screen, ToShow slides in, Showing rests on screen, ToHidden slides out, and
    /// HiddeToChange slides out, swaps in the pending sprite, then goes to ToShow.
    /// </summary>
    private enum CharacterStates { Hidden, ToShow, Showing, ToHidden, HiddeToChange }
    private CharacterStates leftCharacterState, rightCharacterState;
    /// <summary>
    /// Pending sprites, applied only when a HiddeToChange slide-out reaches the off-screen anchor.
    /// </summary>
    private Sprite leftCharacterNew, rightCharacterNew;

    #endregion

    #region Dialogue

    [Header("------|Dialogues|------")] 
    [SerializeField] private GameObject dialogueBox;
    [SerializeField]private RectTransform nameBox;
    [SerializeField] private float dialogueBoxMovementSpeed = 1.5f;
    [SerializeField] private RectTransform[] nameBox_Left_Right_Position;
    [SerializeField] private TextMeshProUGUI nameText;
    
    /// <summary>
    /// Dialogue_ToggleSkip and Dialogue_ToggleAuto each switch the other mode off when turned on;
    /// double speed only chooses dialogueFastSpeed as the typing interval.
    /// </summary>
    [SerializeField] private bool diaogueIsSkipping, dialogueIsAutoPlaying, dialogueIsDoubleSpeed;
    [SerializeField] private MTR_SkipButtonDes fastButton, autoButton;
    
    /// <summary>
    /// Name-box slide progress, where 0 is the left anchor and 1 the right anchor.
    /// </summary>
    private float dialogueTargetCounter;
    private bool dialogueBoxDoMove;
    private float dialogueBoxTarget;
    [SerializeField]private TextMeshProUGUI dialogueText;
    /// <summary>
    /// Seconds between typed characters.
    /// </summary>
    [SerializeField] private float dialogueTextNormalSpeed = 0.25f, dialogueSkipSpeed= 0.01f, dialogueFastSpeed = 0.1f;

    /// <summary>
    /// Lower bound of one millisecond for the typing interval, so the interval is never zero or
    /// negative.
    /// </summary>
    const float dp= 1f / 1000;
    string beepSfxName = "DialogueBeep";
    private string dialogueTextTarget;
    private int dialogueTextIndex;
    private enum DialogueShowState { Idle, Running }
    private DialogueShowState dialogueShowState = DialogueShowState.Idle;
    [SerializeField] private MTR_ArrowBlink arrow;

    /// <summary>
    /// Coroutine handles; a non-null dialogueRoutine is what Dialogue_WriteFullDialogue and
    /// Dialogue_ToggleAuto take to mean a line is still typing.
    /// </summary>
    private Coroutine dialogueRoutine;
    private Coroutine autoAdvanceRoutine;
    /// <summary>
    /// waitingForInput is true once a typed line waits for the player; forceCompleteLineFlag tells
    /// the routines the line was completed early.
    /// </summary>
    private bool waitingForInput;
    private bool forceCompleteLineFlag;
    #endregion


    #region Choices

    [Header("------|Choices|------")] 
    [SerializeField] private MTR_ChoiceButton[] choices;

    #endregion
    
    #region Background
    
    [Header("------|Background|------")] 
    [SerializeField]private Image background;
    #endregion

    #region Transition
    
    [Header("------|Transition|------")] 
    [SerializeField]private Image coverer;
    [SerializeField] private float covererTransitionSpeed = 0.65f;
    private float covererTarget;
    [SerializeField]private bool coverer_DoTransition;
    /// <summary>
    /// Flipped on each non-space character, so the beep plays on every second character.
    /// </summary>
    private bool doBeep;


    #endregion

    #region Philomon 
    
    [Header("------|Philomon|------")]
    [SerializeField] private GameObject philomonCard;
    /// <summary>
    /// Set by Philomon_ToggleVisibility and used up when the next fade ends.
    /// </summary>
    private bool toggleCardAfterFade;

    #endregion
    
    #endregion //Variables tags

    #region Start and Updates

    private void Start()
    {
        this.Tools_ResetScene();
    }

    #endregion
    
    #region Characters

    public void SetLeftCharacter(Sprite newCharacter)
    {
        // While skipping, the portrait jumps straight to its end position and state, with no
        // slide.
        if (diaogueIsSkipping)
        {
            if (newCharacter==null)
            {
                leftCharacter.sprite = null;
                leftCharacter.transform.position = leftCharacterPositions_Out_In[0].position;
                leftCharacterTargetPosition = 0;
                leftCharacterState= CharacterStates.Hidden;
            }
            else
            {
                leftCharacter.sprite = newCharacter;
                leftCharacter.transform.position = leftCharacterPositions_Out_In[1].position;
                leftCharacterTargetPosition = 1;
                leftCharacterState = CharacterStates.Showing;
            }
            
            return;
        }
        // Outside skipping, null slides the portrait out from wherever it is; the old sprite stays
        // on the image.
        if (newCharacter == null)
        {
            leftCharacterState= CharacterStates.ToHidden;
            return;
        }

        leftCharacterNew = newCharacter;
        // A new sprite arriving while shown or mid-slide (ToShow, ToHidden, HiddeToChange) is
        // stored and the portrait slides out; the swap uses the latest stored sprite when the
        // slide-out ends.
        switch (leftCharacterState)
        {
            // From rest off screen, the sprite can be changed at once and slid in.
            case CharacterStates.Hidden:
                leftCharacter.sprite = leftCharacterNew;
                leftCharacterState = CharacterStates.ToShow;
                break;

            case CharacterStates.ToShow:
            case CharacterStates.ToHidden:
            case CharacterStates.Showing:
                leftCharacterState = CharacterStates.HiddeToChange;
                break;
        }

    }
    
    public void SetRightCharacter(Sprite newCharacter)
    {
        if (diaogueIsSkipping)
        {
            if (newCharacter == null)
            {
                rightCharacter.sprite = null;
                rightCharacterState = CharacterStates.Hidden;
                rightCharacter.transform.position = rightCharacterPositions_Out_In[0].position;
                rightCharacterTargetPosition = 0;
            }
            else
            {
                rightCharacter.sprite = newCharacter;
                rightCharacter.transform.position = rightCharacterPositions_Out_In[1].position;
                rightCharacterTargetPosition = 1;
                rightCharacterState = CharacterStates.Showing;
            }
            
            return;
            
        }
        if (newCharacter == null)
        {
            rightCharacterState = CharacterStates.ToHidden;
            return;
        }

        rightCharacterNew = newCharacter;
        // Same rules as SetLeftCharacter, applied to the right portrait.
        switch (rightCharacterState)
        {
            case CharacterStates.Hidden:
                rightCharacter.sprite = rightCharacterNew;
                rightCharacterState = CharacterStates.ToShow;
                break;
            
            case CharacterStates.ToShow:
            case CharacterStates.ToHidden:
            case CharacterStates.Showing:
                rightCharacterState = CharacterStates.HiddeToChange;
                break;
        }
        
    }
    
    /// <summary>
    /// Runs every frame; Hidden and Showing need no work.
    /// </summary>
    private void SetLeftCharacterMachine()
    {
        switch (leftCharacterState)
        {
            case CharacterStates.ToShow:
                if (this.MovePortrait(ref leftCharacterTargetPosition, leftCharacterPositions_Out_In, leftCharacter, true))
                {
                    leftCharacterState = CharacterStates.Showing;
                }

                break;
            
            case CharacterStates.ToHidden:
                if (this.MovePortrait(ref leftCharacterTargetPosition, leftCharacterPositions_Out_In, leftCharacter, false))
                {
                    leftCharacterState = CharacterStates.Hidden;
                }

                break;

            // The sprite changes only once the portrait is fully off screen, so the swap is never
            // seen.
            case CharacterStates.HiddeToChange:
                if (this.MovePortrait(ref leftCharacterTargetPosition, leftCharacterPositions_Out_In, leftCharacter, false))
                {
                    leftCharacter.sprite = leftCharacterNew;
                    leftCharacterState = CharacterStates.ToShow;
                }
                break;
        }
    }
    
    private void SetRightCharacterMachine()
    {
        switch (rightCharacterState)
        {
            case CharacterStates.ToShow:
                if (this.MovePortrait(ref rightCharacterTargetPosition, rightCharacterPositions_Out_In, rightCharacter, true))
                {
                    rightCharacterState = CharacterStates.Showing;
                }

                break;
            
            case CharacterStates.ToHidden:
                if (this.MovePortrait(ref rightCharacterTargetPosition, rightCharacterPositions_Out_In, rightCharacter, false))
                {
                    rightCharacterState = CharacterStates.Hidden;
                }

                break;

            case CharacterStates.HiddeToChange:
                if (this.MovePortrait(ref rightCharacterTargetPosition, rightCharacterPositions_Out_In, rightCharacter, false))
                {
                    rightCharacter.sprite = rightCharacterNew;
                    rightCharacterState = CharacterStates.ToShow;
                }
                break;
        }
    }

    /// <summary>
    /// Progress moves by deltaTime times speed, toward 1 to show or 0 to hide. At speed 1.5 and
    /// 0.02 s per frame it moves 0.03 per frame, so a full slide takes about 0.67 s. The counter is
    /// shared by ref, so a reversed slide resumes from the current position. Clamp01 lands exactly
    /// on 0 or 1, which lets the return value use an exact equality.
    /// </summary>
    private bool MovePortrait(ref float counter, RectTransform[] outInPositions, Image imageToMove, bool toShow)
    {
        counter += Time.deltaTime * this.characterMovementSpeed * (toShow ? 1 : -1);
        counter = Mathf.Clamp01(counter);
        
        imageToMove.rectTransform.position = Vector3.Lerp(outInPositions[0].position, outInPositions[1].position, counter);

        return counter == (toShow ? 1 : 0);
    }

    #endregion

    #region Dialogue
    
    /// <summary>
    /// Left means target 0 and right target 1; Update then slides the box there at
    /// dialogueBoxMovementSpeed.
    /// </summary>
    public void Dialogue_SetBoxNameAndPosition(string characterName, bool left)
    {
        this.dialogueBoxDoMove = true;
        this.dialogueBoxTarget = (float)(left? 0: 1);
        this.nameText.text = characterName;

    }

    /// <summary>
    /// Only the text is cleared; the box keeps its position.
    /// </summary>
    public void Dialogue_ClearNameBoxForNarrator()
    {
        this.nameText.text = "";
    }
    
    private void Dialogue_SetDialogueBoxNameAndPositionMachine()
    {
        if (this.dialogueBoxDoMove)
        {
            // The sign is chosen by the target, and movement stops once the clamped counter equals
            // it exactly.
            this.dialogueTargetCounter += Time.deltaTime * this.dialogueBoxMovementSpeed * (this.dialogueBoxTarget == 0 ? -1 : 1);
            this.dialogueTargetCounter = Mathf.Clamp01(this.dialogueTargetCounter);

            this.nameBox.position = Vector3.Lerp(this.nameBox_Left_Right_Position[0].position,
                this.nameBox_Left_Right_Position[1].position, this.dialogueTargetCounter);
            
            dialogueBoxDoMove = this.dialogueTargetCounter != this.dialogueBoxTarget;

        }
    }

    /// <summary>
    /// Resets the line and stops any earlier typing or pending auto-advance before starting a new
    /// routine, so two routines never write into dialogueText.
    /// </summary>
    public void Dialogue_SetNewDialogue(string newText)
    {
        dialogueBox.SetActive(true);
        this.arrow.Blink(false);

        dialogueText.text= "";             
        dialogueTextTarget = newText;
        this.dialogueTextIndex = 0;         
        waitingForInput = false;
        forceCompleteLineFlag = false;      
        
        if (autoAdvanceRoutine != null) { 
            StopCoroutine(autoAdvanceRoutine); 
            autoAdvanceRoutine = null; 
        }

        if (dialogueRoutine != null) {
            StopCoroutine(dialogueRoutine);     
        }

        dialogueRoutine = StartCoroutine(DialogueRoutine_PerFrame());
    }
    
    /// <summary>
    /// Each frame adds unscaled time to accum and types one character per elapsed interval,
    /// possibly several on a long frame: with an interval of 0.25 and a 0.6 s frame, two characters
    /// are typed and 0.1 s is carried over.
    /// </summary>
    private IEnumerator DialogueRoutine_PerFrame() {
        dialogueShowState = DialogueShowState.Running;
        var len = dialogueTextTarget.Length;
        var i = 0;
        float accum = 0f;
        
        while (i < len) {
            // Solo avanzar letras mientras estás en InGame (bloquea con menú)
            if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) {
                // espera un frame y re-chequea
                yield return null;
                continue;
            }

            // Si estás en fast/skip o llegó fuerza-lograr, se pone el texto completo y salimos del loop de letras.
            if (diaogueIsSkipping) {
                dialogueText.text = dialogueTextTarget;
                break;
            }

            if (forceCompleteLineFlag) {
                dialogueText.text = dialogueTextTarget;
                i = len;
                break;
            }

            // Double speed gives dialogueFastSpeed, otherwise dialogueTextNormalSpeed, never below
            // dp.
            float interval = Mathf.Max(dialogueIsDoubleSpeed ? dialogueFastSpeed : dialogueTextNormalSpeed, dp);

            accum += Time.unscaledDeltaTime; // usa unscaled si quieres que sí respete tu pausa del juego; si no, usa deltaTime
            while (accum >= interval && i < len && !diaogueIsSkipping && !forceCompleteLineFlag) {
                var c = dialogueTextTarget[i++];
                dialogueText.text += c;

                // Spaces neither flip nor trigger the beep.
                if (c != ' ') {
                    doBeep = !doBeep;
                    if (doBeep) Sound_SoundPlayer.instance.Play(beepSfxName);
                }

                // A space right after the typed character is added in the same step without using
                // an interval, unless that space is the last character of the line.
                if (i < len - 1 && dialogueTextTarget[i] == ' ') {
                    dialogueText.text += " ";
                    i++;
                }

                accum -= interval;
            }

            // Deja respirar un frame
            yield return null;
        }

        // The handle is cleared first, so calls made in response to the signals below see no line
        // typing.
        dialogueRoutine = null;
        dialogueShowState = DialogueShowState.Idle;

        // Skipping ends the line at once and signals both readiness and the fast-dialogue request.
        if (diaogueIsSkipping) {
            arrow.Blink(true);
            SendSignalProcessEnded();
            MTR_ScriptProcessor.instance.GetSignalFastDialogue();
            yield break;
        }

        // In auto mode the arrow stays hidden and no readiness signal is sent here;
        // AutoAdvanceAfterDelayRealtime sends it after the one-second wait.
        if (dialogueIsAutoPlaying) {
            // Cancel any previous
            if (autoAdvanceRoutine != null) { StopCoroutine(autoAdvanceRoutine); }
            autoAdvanceRoutine = StartCoroutine(AutoAdvanceAfterDelayRealtime(1f));
            yield break;
        }

        // In normal play the line waits for the player: the arrow blinks and the processor is told
        // the line is ready.
        arrow.Blink(true);
        waitingForInput = true;
        SendSignalProcessEnded();
    }


    /// <summary>
    /// Counts unscaled time only while the level state is InGame, so a one-second wait can last
    /// longer when menus are open. An early break still sends the signals below.
    /// </summary>
    private IEnumerator AutoAdvanceAfterDelayRealtime(float seconds) {
        // wait in unscaled time but still respect InGame state so it doesn't advance while paused by menus
        float t = 0f;
        while (t < seconds) {
            // if player skips or completes while we wait, stop waiting and advance right away
            if (diaogueIsSkipping || forceCompleteLineFlag) { 
                break; 
            }

            if (InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.InGame) {
                t += Time.unscaledDeltaTime;
            }
            // else: while paused by menu, do NOT accumulate time; we just wait
            yield return null;
        }
        
        // play a little confirm sound so user knows it advanced
        Sound_SoundPlayer.instance.Play(this.beepSfxName);
        
        // Same two signals as the skip path, so the script moves on without player input.
        SendSignalProcessEnded();
        MTR_ScriptProcessor.instance.GetSignalFastDialogue();

        autoAdvanceRoutine = null;
        waitingForInput = false;
    }

    
    /// <summary>
    /// Stops both routines and hides the box. The name-box position and the skip, auto and speed
    /// modes are left unchanged.
    /// </summary>
    public void Dialogue_ClearDialogue()
    {
        if (dialogueRoutine != null)
        {
            StopCoroutine(dialogueRoutine);
            dialogueRoutine = null;
        }
        if (autoAdvanceRoutine != null) { StopCoroutine(autoAdvanceRoutine); autoAdvanceRoutine = null; }
        dialogueShowState = DialogueShowState.Idle;
        waitingForInput = false;
        forceCompleteLineFlag = false;
        
        dialogueBox.SetActive(false);
        this.arrow.Blink(false);
        dialogueText.text= "";
        nameText.text = "";
    }

    /// <summary>
    /// Has an effect only while a line is typing; once typing has ended it does nothing. The
    /// readiness signal is sent one frame later through NotifyScriptProcessorNextFrame rather than
    /// inside this call, and forceCompleteLineFlag stays set until a new line or a reset.
    /// </summary>
    public void Dialogue_WriteFullDialogue()
    {
        if (dialogueRoutine != null)
        {
            forceCompleteLineFlag = true;
            StopCoroutine(dialogueRoutine);
            dialogueRoutine = null;
            
            dialogueText.text = dialogueTextTarget;
            
            arrow.Blink(true);
            waitingForInput = true;
            StartCoroutine(NotifyScriptProcessorNextFrame());
            dialogueShowState = DialogueShowState.Idle;
        }
    }

    private IEnumerator NotifyScriptProcessorNextFrame()
    {
        yield return null;
        SendSignalProcessEnded();
    }
    /// <summary>
    /// Turning skip off only flips the flag. Turning it on also turns auto off and stops both
    /// routines.
    /// </summary>
    public void Dialogue_ToggleSkip()
    {
        diaogueIsSkipping = !diaogueIsSkipping;

        if (!diaogueIsSkipping) return;
        dialogueIsAutoPlaying= false;
        this.autoButton.DeActivateButton();
            
        // CUT the coroutine right away so it stops advancing characters
        if (dialogueRoutine != null)
        {
            StopCoroutine(dialogueRoutine);
            dialogueRoutine = null;
        }

        if (autoAdvanceRoutine != null) { StopCoroutine(autoAdvanceRoutine); autoAdvanceRoutine = null; }

        // If the processor needs to decide between options, don't finish the typing.
        if (MTR_ScriptProcessor.instance.ItsOnDesition())
        {
            // Here the line is left partly typed and no signal is sent.
            return;
        }
        
        // Otherwise, finish the line and move on.
        dialogueText.text = dialogueTextTarget;
        this.arrow.Blink(true);
        
        SendSignalProcessEnded();
        MTR_ScriptProcessor.instance.GetSignalFastDialogue();
        // Leaves the line finished, with no routine and no wait for input.
        this.dialogueShowState = DialogueShowState.Idle;
        waitingForInput = false;
    }


    /// <summary>
    /// Turning auto on turns skip off and, if a finished line is already waiting for input, starts
    /// the one-second wait for it. Otherwise the next finished line starts the wait from
    /// DialogueRoutine_PerFrame.
    /// </summary>
    public void Dialogue_ToggleAuto()
    {
        this.dialogueIsAutoPlaying = !this.dialogueIsAutoPlaying;
        
        if (dialogueIsAutoPlaying) {
            this.diaogueIsSkipping = false;
            this.fastButton.DeActivateButton();
            
            // If we are not mid-line and we're waiting for input, start waiting
            if (dialogueShowState == DialogueShowState.Idle && dialogueRoutine == null && waitingForInput) {
                // hide arrow while auto-waiting
                arrow.Blink(false);
                // A line completed by input left the flag set; the new wait must not end at once.
                forceCompleteLineFlag = false;
                if (autoAdvanceRoutine != null) { StopCoroutine(autoAdvanceRoutine); }
                autoAdvanceRoutine = StartCoroutine(AutoAdvanceAfterDelayRealtime(1f));
                waitingForInput = false; // we started the wait
            }
        } else {
            // turning auto off cancels any running wait
            if (autoAdvanceRoutine != null) { StopCoroutine(autoAdvanceRoutine); autoAdvanceRoutine = null; }
        }


    }

    public void Dialogue_ToggleDoubleSpeed() => this.dialogueIsDoubleSpeed = !this.dialogueIsDoubleSpeed;
    
    /// <summary>
    /// True if either mode that advances lines without input is on.
    /// </summary>
    public bool DialogueIsOnSkipOrAuto()
    {
        return (this.dialogueIsAutoPlaying || this.diaogueIsSkipping);
    }
    #endregion

    #region Choices

    /// <summary>
    /// Fills buttons in order from index 0; choices.Length must not exceed the button count, and
    /// buttons past it keep their previous state.
    /// </summary>
    public void Choices_SetChoices(string[] choices)
    {
        for (int i = 0; i < choices.Length; i++)
        {
            this.choices[i].TurnOnOff(true, choices[i]);
        }
    }
    
    public void Choices_ClearChoices()
    {
        foreach (MTR_ChoiceButton button in this.choices)
        {
            button.TurnOnOff(false, "");
            button.HighlightOnOff(false);
        }
    }
    
    #endregion

    #region Background

    public void SetNewBackground(Sprite newBackground)
    {
        this.background.sprite = newBackground;

    }
    
    #endregion

    #region Transition

    /// <summary>
    /// toClear gives alpha 0, which shows the scene; otherwise the target is alpha 1, which covers
    /// it.
    /// </summary>
    public void Transition_SetTarget(bool toClear)
    {
        this.covererTarget = (float)(toClear ? 0 : 1);
        this.coverer_DoTransition = true;
    }
    
    private void Transition_Machine()
    {
        if (this.coverer_DoTransition)
        {
            // MoveTowards reaches the target exactly: at speed 0.65 a fade from 1 to 0 takes about
            // 1.54 s.
            var covererAlpha = this.coverer.color.a;
            covererAlpha= Mathf.MoveTowards(covererAlpha, this.covererTarget,
                this.covererTransitionSpeed * Time.deltaTime);
            this.coverer.color=new Color(this.coverer.color.r, this.coverer.color.g,this.coverer.color.b, covererAlpha);

            if (Mathf.Approximately(covererAlpha, this.covererTarget))
            {
                this.coverer_DoTransition = false;

                // The card is toggled only when a fade ends fully covered, so the change happens
                // behind the coverer; the request is used up either way.
                if (this.toggleCardAfterFade)
                {
                    if (Mathf.Approximately(this.covererTarget , 1))
                    {
                        this.philomonCard.SetActive(!this.philomonCard.activeSelf);
                    }

                    this.toggleCardAfterFade = false;
                }
                
                // Every finished fade reports readiness to the script processor.
                SendSignalProcessEnded();
            }
            
        }
    }
    #endregion
    
    #region Script Holder Signals

    /// <summary>
    /// The single point where this component tells the script processor that a step is ready.
    /// </summary>
    private void SendSignalProcessEnded()
    {
        MTR_ScriptProcessor.instance.GetSignalOfThingBeingReady();
    }

    #endregion

    #region Tools

    /// <summary>
    /// Leaves the screen fully covered (alpha 1), portraits off screen and hidden, and all dialogue
    /// routines stopped.
    /// </summary>
    public void Tools_ResetScene()
    {
        //Transition
        this.coverer.color = new Color(this.coverer.color.r, this.coverer.color.g, this.coverer.color.b, 1);
        
        //Dialogue
        this.nameText.text = "";
        this.leftCharacter.sprite=null; this.rightCharacter.sprite = null;
        this.leftCharacter.rectTransform.position = this.leftCharacterPositions_Out_In[0].position;
        this.rightCharacter.rectTransform.position= this.rightCharacterPositions_Out_In[0].position;
        leftCharacterState = rightCharacterState = CharacterStates.Hidden;
        leftCharacterTargetPosition = rightCharacterTargetPosition = 0;
        
        dialogueBox.SetActive(false);
        this.dialogueText.text= "";
        this.arrow.Blink(false);

        foreach (MTR_ChoiceButton button in choices)
        {
            button.TurnOnOff(false, "");
            button.HighlightOnOff(false);
        }
        
        //Philomon 
        this.philomonCard.SetActive(false);
        
        if (dialogueRoutine != null)
        {
            StopCoroutine(dialogueRoutine);
            dialogueRoutine = null;
        }
        if (autoAdvanceRoutine != null) { StopCoroutine(autoAdvanceRoutine); autoAdvanceRoutine = null; }
        // The name box, background and dialogue modes are not reset here.
        waitingForInput = false;
        forceCompleteLineFlag = false;
        dialogueShowState = DialogueShowState.Idle;

    }

    /// <summary>
    /// The card changes only when the next fade that ends covered completes.
    /// </summary>
    public void Philomon_ToggleVisibility()
    {
        this.toggleCardAfterFade= true;
    }


    #endregion
    /// <summary>
    /// Each machine does nothing unless its state or flag asks for movement.
    /// </summary>
    private void Update()
    {
        this.Transition_Machine();
        this.SetLeftCharacterMachine();
        this.SetRightCharacterMachine();
        this.Dialogue_SetDialogueBoxNameAndPositionMachine();
    }
    
}
