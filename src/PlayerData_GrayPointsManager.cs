using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerData_GrayPointsManager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI pointsText;
    [SerializeField] private Image pointsImage;

    private enum ShowStates
    {
        Idle,
        Show,
        Hide
    }

    private ShowStates showState = ShowStates.Idle;

    private float alphaSpeed = .75f;

    private bool doIncrease;
    private int currentValue;
    private int targetValue;

    private float increaseCounter;

    public void SetPointsAtStart(int points)
    {
    }

    public void GivePoints(int currentValue, int targetValue)
    {
    }

    public void ShowHide(bool show)
    {
    }
}
