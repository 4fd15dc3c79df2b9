/*
 * Runs a dialogue script one line at a time. Each line is split on '|', and its first field picks
 * a handler. The handler either moves straight on to the next line or sets waitingFor and stops.
 * Update and the public GetSignal methods then continue from that state: a click in the dialogue
 * box, the display reporting that a text or transition has finished, or a chosen option. Script
 * text comes from scriptHolder, pictures from assetStorage, and everything on screen goes through
 * sceneSetAndDisplay. Closing a stage runs timed Invoke calls that give points and then close the
 * stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class MTR_ScriptProcessor : MonoBehaviour
{
    //GATE
    private bool stageWasWon;

    //---
    public static MTR_ScriptProcessor instance;

    /// <summary>
    /// The single state that decides what Update and the GetSignal methods do next. Handlers set
    /// it, and AdvanceAndProcessNewLine resets it to Nothing before each new line.
    /// </summary>
    [SerializeField] private WaitFor waitingFor;
    /// <summary>
    /// Limits StartTheGame to one call for the life of this component.
    /// </summary>
    private bool gameStarted;

    //> > > CURRENT POINTERS
    [Header("STATE")]
    [Space(10)]
    [SerializeField] private string currentStage;
    [Space(5)]
    [SerializeField] private string currentLeftCharacter;
    [SerializeField] private string currentRightCharacter;

    //> > > CURRENT SCRIPT
    [Space(10)]
    [Header("SCRIPT STUFF")]
    [Space(10)]
    [SerializeField] private string[] current_AllScriptLines;
    /// <summary>
    /// Fields of the current line after splitting on '|', with the command symbol in field 0.
    /// TransitionToDarkPostActions reads field 1 later, so this must not change between a '@' line
    /// and the end of its dark transition.
    /// </summary>
    [SerializeField] private string[] current_LineBeingProccessed;
    private TextAsset currentScript;
    /// <summary>
    /// Index into current_AllScriptLines, which already has the header lines of the file removed.
    /// </summary>
    private int currentLineIndex;
    private string scriptToLoadNext;

    //CHOICE PACKAGE
    private string[] choices_Choices, choices_Action, choices_Instruction, choices_Values;

    //---
    [Space(30)]
    [Header("SCRIPTS")]
    [SerializeField] private MTR_LanguageSetter languageSetter;
    [SerializeField] private MTR_NameLocalizator getName;
    [SerializeField] private MTR_ScriptHolder scriptHolder;
    [SerializeField] private MTR_SceneSetAndDisplay sceneSetAndDisplay;
    [SerializeField] private MTR_AssetStorage assetStorage;
    [SerializeField] private MTR_Progress progress;
    [SerializeField] private MTR_HUDInteractions interactions;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        languageSetter.SetAllCorrectLanguageFont();
    }

    //> > > MAIN LOOP
    private void Update()
    {
        // Nothing runs until the level flow reports InGame, not even the first script load further
        // down.
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;

        switch (waitingFor)
        {
            // The text is still being written, and a click inside the box shows all of it at once.
            // Clicks are ignored here while skip or auto mode is on.
            case WaitFor.DialogueToEnd:
                if (interactions.ClickInsideDialogueBox(GM_ControlManager.instance.controls_MouseClick) &&
                    !sceneSetAndDisplay.DialogueIsOnSkipOrAuto())
                {
                    sceneSetAndDisplay.Dialogue_WriteFullDialogue();
                }
                break;

            // The full line is on screen, so a click clears it and moves on to the next script
            // line.
            case WaitFor.DialogueWaitingInput:
                if (interactions.ClickInsideDialogueBox(GM_ControlManager.instance.controls_MouseClick) &&
                    !sceneSetAndDisplay.DialogueIsOnSkipOrAuto())
                {
                    sceneSetAndDisplay.Dialogue_ClearDialogue();
                    AdvanceAndProcessNewLine();
                }                
                break;

            // Set by GetSignalFastDialogue. It clears the box and advances without waiting for a
            // click. If the next line is dialogue, ProcessDialogue sets DialogueToEnd again.
            case WaitFor.DialogueAutoScroll:
                sceneSetAndDisplay.Dialogue_ClearDialogue();
                AdvanceAndProcessNewLine();               
                break;


            // Set by an ending line. Any mouse click moves on, not only one inside the dialogue
            // box.
            case WaitFor.WaitingForInput:
                if (GM_ControlManager.instance.controls_MouseClick) AdvanceAndProcessNewLine();
                break;
            // Both transition states are moved on by GetSignalOfThingBeingReady, not by polling
            // here.
            case WaitFor.TransitionToDark: break;
            case WaitFor.TransitionToClear: break;
        }

        //End if game started
        if (gameStarted) return;
        if (InGameMasters_LevelFlowController.instance == null) return;
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;

        // The first script loads on the first InGame frame, after the switch above has already run
        // with the initial waitingFor value.
        StartTheGame();
        gameStarted = true;
    }

    //> > > SCIRPT LOADER

    private void StartTheGame()
    {
        // Starts from the script that scriptHolder names as first, with both remembered speakers
        // cleared.
        GetLines(scriptHolder.GetFirstScript(), true);
    }

    /// <summary>
    /// Loads a script by name and runs its first line at once. clearCharacters resets only the
    /// remembered speaker names, so hiding the portraits is left to the caller, as
    /// ProcessLoadNewScript does.
    /// </summary>
    private void GetLines(string scriptToGet, bool clearCharacters)
    {
        // Clears the previous script's state so it does not carry over. The new script's first
        // handler sets the next state.
        waitingFor = WaitFor.Nothing;

        if (clearCharacters)
        {
            // An empty name never matches a real speaker, so the next dialogue line on each side
            // loads its portrait again.
            currentLeftCharacter = "";
            currentRightCharacter = "";
        }

        //Get script
        currentScript = scriptHolder.GetScript(scriptToGet);
        string[] allLines = currentScript.text.Split('\n');

        //Poner en la lista interna de esta clase
        current_AllScriptLines = new string[allLines.Length - 9];
        for (int i = 9; i < allLines.Length; i++)
        {
            current_AllScriptLines[i - 9] = allLines[i];
        }
        
        //Empiezo a procesar
        currentLineIndex = 0;
        ProccessCurrentLine();
    }

    //> > > MAIN PROCCESSOR
    private void AdvanceAndProcessNewLine()
    {
        // Every move to the next line goes through here. The '?', '!' and '<-' handlers call it
        // directly, so a run of such lines is handled within one call.
        waitingFor = WaitFor.Nothing;

        currentLineIndex += 1;

        ProccessCurrentLine();
    }

    /// <summary>
    /// Dispatches on field 0 of the current line. A first field that matches no case sets no state,
    /// so waitingFor stays Nothing and the script does not move on. Every line must therefore start
    /// with one of these symbols.
    /// </summary>
    private void ProccessCurrentLine()
    {
        // Reading past the last line logs an error and asks the editor to pause.
        if (currentLineIndex > current_AllScriptLines.Length - 1)
        {
            Debug.LogError("---ERROR---");
            Debug.Break();
        }

        current_LineBeingProccessed = current_AllScriptLines[currentLineIndex].Split('|');

        switch (current_LineBeingProccessed[0])
        {           
            case "?":                                                       Process_RunCode(); break;
            // '!' only marks the stage as won and moves on. Points are given later, when a '>>>'
            // line closes the stage.
            case "!":                                                       stageWasWon = true; AdvanceAndProcessNewLine(); break;
            // ';' waits for any click and then continues with the next line.
            case ";":                                                       ProcessShowTheEnding(); break;
            
            case "@":                                                       ProcessSceneChange(); break;
            case ":":                                                       ProcessDialogue(); break;

            case "<-":                                                      ProcessCharacterExit(); break;

            case "*":                                                       ProcessChoice(); break;

            // Field 1 of a '#' line is the name of the next script, with its quotes removed.
            case "#":                                                       ProcessLoadNewScript(RQ(current_LineBeingProccessed[1])); break;
            case ">>>":                                                     ProcessQuit(); break;
        }
            
    }

    //OTHER PROCESSESS NON MAIN

    private void Process_RunCode()
    {
        // Field 1, with quotes removed, names the effect. An unknown name does nothing, and the
        // script still moves on.
        switch (RQ(current_LineBeingProccessed[1]))
        {
            // 'Card' toggles a display item. The other names each set one fixed slot, 0 to 5, of
            // the saved otome flags, and nothing here clears them.
            case "Card": sceneSetAndDisplay.Philomon_ToggleVisibility(); break;

            //OTOME
            case "Lazy": GM_PlayerData.instance.savedData.otome[0] = true;  break;
            case "Late": GM_PlayerData.instance.savedData.otome[1] = true; break;
            case "Rush": GM_PlayerData.instance.savedData.otome[2] = true; break;
            case "Bad": GM_PlayerData.instance.savedData.otome[3] = true; break;
            case "Deontology": GM_PlayerData.instance.savedData.otome[4] = true; break;
            case "Utilitarian": GM_PlayerData.instance.savedData.otome[5] = true; break;            
                                                                                                           
        }

        AdvanceAndProcessNewLine();
    }

    private void Process_StageWon()
    {
        progress.SetStageAsWon();       
    }
    
    private void ProcessSceneChange()
    {
        // '@' only starts the transition. The background named in field 1 is set in
        // TransitionToDarkPostActions once the dark phase is reported done, and the next line runs
        // after the clear phase.
        sceneSetAndDisplay.Transition_SetTarget(false);
        waitingFor = WaitFor.TransitionToDark;
    }

    private void ProcessDialogue()
    {
        // Set before the text starts, so the display's ready signal can turn it into
        // DialogueWaitingInput. The layout is ':' | side | speaker | text, and the text field
        // keeps its quotes.
        waitingFor = WaitFor.DialogueToEnd;

        //Special Case Narrator
        if(RQ(current_LineBeingProccessed[2]) == "Narrator")
        {
            // Narrator lines skip the side switch, so the portraits and remembered speakers stay
            // as they are.
            sceneSetAndDisplay.Dialogue_ClearNameBoxForNarrator();
            sceneSetAndDisplay.Dialogue_SetNewDialogue(current_LineBeingProccessed[3]);
            return;
        }

        switch (current_LineBeingProccessed[1])
        {
            case "<":

                // The portrait is fetched only when the speaker on that side changes, but the name
                // box is placed every time. For example, two lines in a row from the same left
                // speaker load one portrait.
                if (RQ(current_LineBeingProccessed[2]) != currentLeftCharacter)
                {
                    currentLeftCharacter = RQ(current_LineBeingProccessed[2]);
                    sceneSetAndDisplay.SetLeftCharacter(
                        assetStorage.GetCharacterPortrait(currentLeftCharacter).charPortrait
                        );
                }
                
                // The bool chooses the side of the name box: true for '<' here, false for '>'
                // below.
                sceneSetAndDisplay.Dialogue_SetBoxNameAndPosition(getName.GetRightName(currentLeftCharacter), true);

                break;

            case ">":

                if (RQ(current_LineBeingProccessed[2]) != currentRightCharacter)
                {
                    currentRightCharacter = RQ(current_LineBeingProccessed[2]);
                    sceneSetAndDisplay.SetRightCharacter(
                        assetStorage.GetCharacterPortrait(currentRightCharacter).charPortrait
                        );
                }

                sceneSetAndDisplay.Dialogue_SetBoxNameAndPosition(getName.GetRightName(currentRightCharacter), false);

                break;
        }

        // A side other than '<' or '>' still shows the text, with the name box and portraits left
        // from earlier.
        sceneSetAndDisplay.Dialogue_SetNewDialogue(current_LineBeingProccessed[3]);
    }

    private void ProcessCharacterExit()
    {
        // '<-' | side empties that portrait and forgets its speaker, so that speaker's next line
        // loads the portrait again.
        switch (current_LineBeingProccessed[1])
        {
            case "<":
                sceneSetAndDisplay.SetLeftCharacter(null);
                currentLeftCharacter = "";
                break;

            case ">":
                sceneSetAndDisplay.SetRightCharacter(null);
                currentRightCharacter = "";
                break;
        }

        AdvanceAndProcessNewLine();
    }

    private void ProcessChoice()
    {
        //Save data until there is no more dialogue. 
        List<string> tempChoices = new List<string>();
        List<string> tempAction = new List<string>();
        List<string> tempInstruction = new List<string>();
        List<string> tempValues = new List<string>();

        int howManyChoosesWereProcessed = 0;

        // Starting at the current line, reads each consecutive '*' line as one option, laid out as
        // '*' | text | action | instruction | value. Only the instruction has its quotes removed.
        for (int i = 0; i < current_AllScriptLines.Length; i++)
        {
            string[] temp = current_AllScriptLines[currentLineIndex + i].Split('|');

            if (temp[0] != "*")
            {
                //si llega a esto quiere decir que ya no esta el simbolo de desision
                currentLineIndex += (i - 1);
                break;
            }

            //Si llega aqui aun es una desision
            tempChoices.Add(temp[1]);
            tempAction.Add(temp[2]);
            tempInstruction.Add(RQ(temp[3]));
            tempValues.Add(temp[4]);

            howManyChoosesWereProcessed += 1;
        }

        choices_Choices = tempChoices.ToArray();
        choices_Action = tempAction.ToArray();
        choices_Instruction = tempInstruction.ToArray();
        choices_Values = tempValues.ToArray();

        //Send into the HUD to finish the rest
        sceneSetAndDisplay.Choices_SetChoices(choices_Choices);
        interactions.StopInputForAWhile();

        // Nothing moves on until GetSignalOfChoice receives a choice.
        waitingFor = WaitFor.DesitionWaitingInput;
    }

    private void ProcessLoadNewScript(string scriptToLoad)
    {
        // Hides the dialogue and both portraits, and GetLines clears the remembered speakers, so
        // the new script starts with no characters. The background is not touched.
        scriptToLoadNext = scriptToLoad;

        //border the dialogue
        sceneSetAndDisplay.Dialogue_ClearDialogue();

        //border the characters
        sceneSetAndDisplay.SetLeftCharacter(null);
        sceneSetAndDisplay.SetRightCharacter(null);

        waitingFor = WaitFor.Nothing;

        GetLines(scriptToLoadNext, true);
    }

    private void ProcessLoadNewScriptSameScene(string scriptToLoad)
    {
        // Works like ProcessLoadNewScript but keeps the portraits and remembered speakers, so a
        // speaker already on screen is not loaded again.
        scriptToLoadNext = scriptToLoad;

        //border the dialogue
        sceneSetAndDisplay.Dialogue_ClearDialogue();

        waitingFor = WaitFor.Nothing;

        GetLines(scriptToLoadNext, false);
    }

    private void ProcessShowTheEnding()
    {
        waitingFor = WaitFor.WaitingForInput;
    }

    private void ProcessQuit()
    {
        waitingFor = WaitFor.Nothing;
        sceneSetAndDisplay.Transition_SetTarget(false);
        // Closing runs on timers: the transition starts now, points are given 1 second later, and
        // the stage closes 3 seconds after that, 4 seconds in all. Invoke finds these methods by
        // their string names, so the methods must keep those names.
        Invoke("ProcessQuitWait", 1f);
    }
    
    private void ProcessQuitWait ()
    {
        // A stage never marked by a '!' line gets pity points and the lose sound.
        if (stageWasWon)
        {
            InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();           
        }
        else
        {
            InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
            Sound_SoundPlayer.instance.Play("Lose");
        }

        Invoke("CloseStageCheckAchievements", 3f);
    }

    private void CloseStageCheckAchievements()
    {
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
        Steam_AchivementManager.instance.GetIf_Romance();
    }

    //> > > E X T E R N A L   I N T E R A C T I O N S 

    public void GetSignalOfThingBeingReady()
    {
        // The display calls this when a transition or a text finishes. What it does depends on
        // waitingFor, and in any state not listed it does nothing.
        switch (waitingFor)
        {
            case WaitFor.TransitionToDark:
                TransitionToDarkPostActions();
                break;
            case WaitFor.TransitionToClear:
                AdvanceAndProcessNewLine();
                break;
            case WaitFor.DialogueToEnd:
                // The text has finished, so from now on a click advances instead of completing the
                // text.
                waitingFor = WaitFor.DialogueWaitingInput;
                break;

            case WaitFor.WaitDarkToLoadNewScript:
                GetLines(scriptToLoadNext, true);
                break;
        }
    }

    public void GetSignalOfChoice(int choice)
    {
        // A choice that arrives in any other state is ignored. Because the state is cleared next,
        // a second click cannot apply twice.
        if (waitingFor != WaitFor.DesitionWaitingInput) return;

        waitingFor = WaitFor.Nothing;

        // choice must be a valid index into the arrays that ProcessChoice built, from 0 to the
        // number of options minus 1.
        string action = choices_Action[choice];
        string instruccion = choices_Instruction[choice];
        string value = choices_Values[choice];

        switch (action)
        {
            // The choices are cleared before the new script loads, as its first line may show new
            // ones.
            case "#":
                sceneSetAndDisplay.Choices_ClearChoices();
                interactions.ClearInteractions();               
                ProcessLoadNewScript(instruccion);
                break;

            case "=":
                sceneSetAndDisplay.Choices_ClearChoices();
                interactions.ClearInteractions();
                ProcessLoadNewScriptSameScene(instruccion);
                break;

            // '!' and any other action continue with the line after the option block.
            case "!":
            default:
                sceneSetAndDisplay.Choices_ClearChoices();
                interactions.ClearInteractions();
                AdvanceAndProcessNewLine();
                break;
        }
    }

    public void GetSignalFastDialogue()
    {
        waitingFor = WaitFor.DialogueAutoScroll;
    }

    public void GetSignalAutoText()
    {
        waitingFor = WaitFor.DialogueToEnd;
    }

    public bool ItsOnDesition()
    {
        // True only while options are shown and waiting for a choice.
        return waitingFor == WaitFor.DesitionWaitingInput;
    }

    //> > > CHANGED SCREEN
    private void TransitionToDarkPostActions()
    {
        // Set first, so the ready signal that ends the clear transition advances to the next line.
        waitingFor = WaitFor.TransitionToClear;

        sceneSetAndDisplay.SetNewBackground(
            assetStorage.GetStageBackground(RQ(current_LineBeingProccessed[1]))
            );
        
        sceneSetAndDisplay.Transition_SetTarget(true);
    }

    private string RQ(string input)
    {
        // Removes every double quote anywhere in the string, not only at the ends, so "x" becomes
        // x.
        return input.Replace("\"", "");
    }   

    private enum OtomeStates
    {
        OnTransition,
        Dialogue,
        Desition
    }

    /// <summary>
    /// What the processor waits for before it moves on. In Nothing, no click or ready signal
    /// advances the script.
    /// </summary>
    private enum WaitFor
    {
        Nothing,
        TransitionToDark,
        TransitionToClear,
        DialogueToEnd,
        DialogueWaitingInput,
        DialogueAutoScroll,
        DesitionWaitingInput,
        WaitingForInput,
        WaitDarkToLoadNewScript
    }
}
