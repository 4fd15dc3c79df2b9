/*
 * Holds one tuit card of the phone feed. Building it fills the user, pictures, text and font, and
 * it exposes marker positions used to stack cards and to read them. It also tracks how much fun
 * the card has left. A reader calls ResetCounter and then IsTuitBeingRead each frame; once that
 * reports reading, it drains fun with SetAndGetIfStillFunOnTuit, which updates the progress bar
 * and shakes the phone once when the card runs dry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TimeKiller_Phone_TUIT : MonoBehaviour
{
    [Header("FUN SHOWERS")]
    [Space(20)] public TimeKiller_EmotionManager.TimeKiller_TuitEmotions emotion;
    [SerializeField] private Image funProgressBar;
    [SerializeField] private Image funType;
    private float funMaximun = 100;
    private float waitToGiveFun = .25f;

    private float funRemaining;

    [Space(10)]
    [Header("DATA SHOWERS")] [Space(10)] [Header("CHATTER")]
    [SerializeField] private TextMeshProUGUI user;
    [SerializeField] private Image profilePicture;

    [Space(5)] [Header("MESSAGE")] [SerializeField] private TextMeshProUGUI tuit;
    [SerializeField] private Image picture;
    [Space(5)] [Header("CONTAINERS")][SerializeField] private Image textPlace;
    [SerializeField] private Image picturePlace;
    [SerializeField] private Image engagementPlace;
    [SerializeField] private RectTransform center;

    [Space(5)] [Header("CONSUMPTION THOLDS")]
    [SerializeField] private RectTransform topConsumption;
    [SerializeField] private RectTransform bottomConsumption;

    [Space(5)] [Header("POSITIONS")] 
    [SerializeField] private RectTransform topPosition;
    [SerializeField] private RectTransform bottomPosition;
    

    private float counterToGiveFun = 0;

    #region CONFIG TUIT

    private void Start()
    {
        funRemaining = funMaximun;
    }

    public void BuildTuit(string user, Sprite profilePicture, string tuit, Sprite picture, TimeKiller_EmotionManager.TimeKiller_TuitEmotions emotion, Sprite funType, TMP_FontAsset font)
    {
        // A fixed handle string is put in front of the given name before it is displayed.
        this.user.text = ("@shttr." + user); 
        this.user.font = font;
        
        this.profilePicture.sprite = profilePicture;
        
        this.tuit.text = tuit;
        this.tuit.font = font;

        this.picture.sprite = picture;
        
        this.emotion = emotion;

        this.funType.sprite = funType;
        
        // This tests the picture argument, not the field. A null sprite moves the engagement
        // container into the picture slot and hides the picture container.
        if (picture == null)
        {
            //ACTIVATE: IF TUIT DOESNT HAVE PICTURE, PUT ENGAGEMENT CONTAINER IN ITS PLACE
            engagementPlace.rectTransform.localPosition = picturePlace.rectTransform.localPosition;
            picturePlace.gameObject.SetActive(false);
        }
    }

    public void SetTuitPosition(Vector3 position)
    {
        // Sets the world position of the card's own RectTransform, so callers pass a world point
        // such as another card's bottom marker.
        GetComponent<RectTransform>().position = position;
    }

    public Vector3 GetTopperPosition()
    {
        return topPosition.position;
    }

    public Vector3 GetBottomPosition()
    {
        return bottomPosition.position;
    }

    public Vector3 GetTuitCenter()
    {
        // Midpoint of the two consumption markers in world space.
        return (topConsumption.position + bottomConsumption.position) / 2;
    }

    public RectTransform[] GetConsumptionPositions()
    {
        return new RectTransform[] {topConsumption, bottomConsumption};
    }
    

    #endregion

    #region FUN CONSUMED VALUES

    public void ResetCounter()
    {
        // After this reset, IsTuitBeingRead must be called for waitToGiveFun (0.25 s) of frames
        // before it reports reading.
        counterToGiveFun = waitToGiveFun;
    }
    
    public bool IsTuitBeingRead()
    {
        // Each call subtracts one frame's time. The counter starts at 0, so a call made with no
        // prior reset reports reading at once.
        counterToGiveFun -= Time.deltaTime;

        return counterToGiveFun <= 0;
    }

    private bool isDepleeted;
    public bool SetAndGetIfStillFunOnTuit(float minusFun)
    {
        // Once the card is empty, later calls leave the value at 0. Example: with 100 left, a
        // minusFun of 30 leaves 70 and sets the bar fill to 0.7; a later 80 clamps to 0.
        if (funRemaining > 0)
        {
            funRemaining -= minusFun;
            if (funRemaining < 0) funRemaining = 0;
        }

        var percentage = funRemaining / funMaximun;
        funProgressBar.fillAmount = percentage;

        // isDepleeted limits the phone shake to the first call that finds the card empty.
        if (funRemaining == 0 && isDepleeted == false)
        {
            isDepleeted = true;
            TimeKiller_StageFlowControl.instance.feedbacks.ShakeCellphone(15, 10);
        }
        
        return funRemaining > 0;
    }

    
    #endregion
}
