/*
 * Drives the trolley's in-cab feedback. Each frame it mirrors the trolley's world position onto a
 * scaled map marker and advances a scrolling text display. Other scripts reach it through one
 * static instance to fill or clear seat icons, change the message and play sounds. Messages come
 * from two localized text sources loaded in Start. A requested message is held in nextText and
 * shown only after a one-second wait, after which it starts scrolling.
 */
using UnityEngine;
using TMPro;

public class ANR_DiegeticFeedbackController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so callers must not use it before this component's Awake has run.
    /// </summary>
    public static ANR_DiegeticFeedbackController instance;

    [Header("POSITION FEEDBACK")]
    [Space(5)]
    [SerializeField] private Transform trolleyReference;
    [SerializeField] private Transform trolleyHud;
    /// <summary>
    /// Captured in Start; only its y is reused, so the marker keeps its starting height.
    /// </summary>
    private Vector3 trolleyPosHUdstartpos;

    /// <summary>
    /// World-to-map factor: a trolley at world x 50 with the default 0.1 puts the marker at local x
    /// 5.
    /// </summary>
    [SerializeField] private float scale = 0.1f;

    [Space(20)]
    [Header("STATION FEEDBACK")]
    [Space(5)]
    [SerializeField] private GameObject stopLight;

    [Space(20)]
    [Header("PEOPLE FEEDBACK")]
    [Space(5)]
    [SerializeField] private ANR_PersonDisplayer[] sits;

    [Space(20)]
    [Header("STATE FEEDBACK")]
    [Space(5)]
    [SerializeField] private TextMeshPro textDisplay;
    [SerializeField] private TextAsset displayTextSource;
    [SerializeField] private TextAsset stationsTextSource;
    /// <summary>
    /// One countdown shared by the per-letter delay and the wait before a new message; whichever
    /// state is active owns it.
    /// </summary>
    private float counter;
    private float characterShowTime = 0.1f;
    private float changeMessageTime = 1f;
    /// <summary>
    /// ScrollLetter and ShowLetter alternate to make a marquee; Wait holds for changeMessageTime
    /// before the queued text replaces the current one.
    /// </summary>
    private enum DisplayState { Idle, ScrollLetter, ShowLetter, Wait }
    private DisplayState displayState;
    private string currentText;
    private string nextText;


    private string[] displayTexts;
    private string[] statationsTexts;
    /// <summary>
    /// Values index displayTexts by their order, so the lines in displayTextSource must follow it;
    /// Welcome is entry 0, which Start shows first.
    /// </summary>
    public enum TrolleyDisplayMessages { Welcome, Boarding, BoardinReady, DoYourJob, Congrats }

    [Space(20)]
    [Header("SOUND EFFECTS")]
    [Space(5)]
    [SerializeField] private Sound_SoundPlayer soundPlayer;

    [Space(20)]
    [Header("STATTIONS FEEDBACK")]
    [Space(5)]
    [SerializeField] private Transform[] stationsInWorld;
    [SerializeField] private Transform[] stationsInMap;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        trolleyPosHUdstartpos = trolleyHud.localPosition;
        textDisplay.text = string.Empty;
        textDisplay.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);


        // Both arrays are indexed by enum casts in SetActionDialogue and SetStationDialogue, so
        // each source needs at least as many entries as its enum has values.
        displayTexts = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(displayTextSource);
        statationsTexts = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(stationsTextSource);

        currentText = displayTexts[0];
        // Starting in ScrollLetter begins the marquee on the first frame.
        displayState = DisplayState.ScrollLetter;

        textDisplay.text = currentText;
    }


    private void Update()
    {
        PositionFeedback();
        MessageDisplayerSM();
    }



    private void PositionFeedback()
    {
        Vector3 reference = trolleyReference.position; //trolley reference to parent transform
        // Height is replaced after scaling, so the marker keeps its stored local height.
        reference *= scale; //how small packets are in the world
        reference.y = trolleyPosHUdstartpos.y;

        // The marker copies the trolley's local rotation, not its world rotation.
        trolleyHud.localPosition = reference;
        trolleyHud.localRotation = trolleyReference.localRotation;
    }

    /// <summary>
    /// Frees one seat icon. Out-of-range indexes are ignored, such as the -1 a passenger holds
    /// after leaving.
    /// </summary>
    public void ClearSeat(int index)
    {
        if (index < 0 || index >= sits.Length)
        {
            return;
        }
        sits[index].personThere = false;
        sits[index].rendo.enabled = false;


    }

    /// <summary>
    /// Claims the lowest-numbered free seat, shows its sprite and returns its index, which the
    /// passenger stores as sit.
    /// </summary>
    public int AssignSeat()
    {
        for (int i = 0; i < sits.Length; i++)
        {
            if (!sits[i].personThere)
            {
                sits[i].personThere = true;
                sits[i].rendo.enabled = true;
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Called once per frame from Update and advances at most one state step per frame.
    /// </summary>
    private void MessageDisplayerSM()
    {
        switch (displayState)
        {
            default: break;
            case DisplayState.ScrollLetter:
                // Moves the first character to the end, so "ABC" shows as "BCA". currentText needs
                // at least one character.
                char temp = currentText[0];
                currentText = currentText.Substring(1) + temp;
                textDisplay.text = currentText;
                // Each step stays for characterShowTime, 0.1 s, which gives about ten scroll steps
                // per second.
                counter = characterShowTime;
                displayState = DisplayState.ShowLetter;
                break;
            case DisplayState.ShowLetter:
                counter -= Time.deltaTime;
                if (counter > 0f)
                {
                    return;
                }
                displayState = DisplayState.ScrollLetter;
                break;
            case DisplayState.Wait:
                counter -= Time.deltaTime;
                if (counter > 0f)
                {
                    return;
                }
                // Only here does a queued message become visible.
                currentText = nextText;
                textDisplay.text = currentText;
                displayState = DisplayState.ScrollLetter;
                break;


        }
    }

    /// <summary>
    /// The old text stays frozen for one second, because Wait does not scroll. Then the station's
    /// line takes over, indexed by the station enum's value.
    /// </summary>
    public void SetStationDialogue(ANR_Manager.StationsNames station)
    {
        nextText = statationsTexts[(int)station];
        counter = changeMessageTime;
        displayState = DisplayState.Wait;
    }

    public void SetActionDialogue(TrolleyDisplayMessages messages)
    {
        nextText = displayTexts[(int)messages];
        // Unlike SetStationDialogue, this blanks the screen during the one-second wait.
        textDisplay.text = string.Empty;
        counter = changeMessageTime;
        displayState = DisplayState.Wait;
    }

    public void PlaySound(string sound)
    {
        soundPlayer.Play(sound);
    }

    /// <summary>
    /// Run from the context menu, it lays station icons onto the map with the trolley marker's
    /// scale, pairing stationsInWorld and stationsInMap by index.
    /// </summary>
    [ContextMenu("MAPAPA")]
    private void MapIconPlacerer()
    {
        for (int i = 0; i < stationsInWorld.Length; i++)
        {
            Vector3 cockwerker = stationsInWorld[i].position;
            cockwerker.y = trolleyPosHUdstartpos.y; //so height wont screw shit up
            cockwerker *= scale; //how small packets are in the world

            stationsInMap[i].localPosition = cockwerker;

        }
    }
}
