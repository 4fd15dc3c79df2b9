/*
 * Shows the phone's arrival notification and shakes the phone. Start picks the notification font
 * from the configured language index, fills in its localized text and records the phone's resting
 * position. ShowTrolleyNotification starts a curve-driven slide that Update advances until it
 * ends. ShakeCellphone runs a coroutine that jolts the phone a set number of times, then puts it
 * back at the recorded position.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TimeKiller_PhoneFeedbacks : MonoBehaviour
{
    /// <summary>
    /// At 1.25 per second, the notification slide takes 0.8 s.
    /// </summary>
    private float elapsedSpeed = 1.25f;

    [Header("TRAIN REACH DESTINATION")]
    [Space(10)]
    [SerializeField] private RectTransform arriveNotification;
    [SerializeField] private RectTransform arriveFinalPosition;
    [SerializeField] private TextMeshProUGUI arriveText;
    [SerializeField] private TextAsset arriveLanguages;
    [Space(5)]
    [SerializeField] private TMP_FontAsset allmostall;
    [SerializeField] private TMP_FontAsset japanese;
    [SerializeField] private TMP_FontAsset korean;
    [SerializeField] private TMP_FontAsset chinese_s;
    [SerializeField] private TMP_FontAsset chinese_t;
    [SerializeField] private TMP_FontAsset russian;

    [Space(5)]
    [SerializeField] private AnimationCurve arriveCurve;

    private bool notification;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private float elapsed;


    //Shaking Shit
    [Space(10)][Header("CELLPHONE SHAKE")][Space(10)]
    [SerializeField] private RectTransform shakeCellPhone;
    [SerializeField] private AnimationCurve shakeAnimationCurve;
    private Vector2 originalPosition;
    /// <summary>
    /// Delay between shake steps. WaitForSeconds uses scaled time and waits at least one frame.
    /// </summary>
    private float duration = 0.01f;

    //Cellphone sounds
    [Space(10)][Header("CELLPHONE SOUNDS")][Space(10)]
    [SerializeField] public Sound_SoundPlayer soundPlayer;



    public void ShowTrolleyNotification()
    {
        // Start and end are read now, so the slide begins from wherever the notification currently
        // sits.
        startPosition = arriveNotification.position;
        endPosition = arriveFinalPosition.position;
        elapsed = 0;

        notification = true;
    }

    private void Start()
    {
        // Four indices select their own font; every other index uses allmostall.
        switch (GM_ConfigSystem.instance.configFile.language) {

            case 6:
                arriveText.font = japanese;
                break;
            case 7:
                arriveText.font = korean;
                break;
            case 8:
                arriveText.font = chinese_s;
                break;
            case 9:
                arriveText.font = chinese_t;
                break;
            default:
                arriveText.font = allmostall;
                break;
        }
        arriveText.text = GM_LanguageTextFeeder.GetRightLeverLanguage(arriveLanguages);
        originalPosition = shakeCellPhone.anchoredPosition;
    }

    private void Update()
    {
        NotificationMove();
    }
    private void NotificationMove()
    {
        if (!notification) {
            return;
        }

        elapsed += Time.deltaTime * elapsedSpeed;
        // Clamping lets elapsed reach exactly 1, so the equality check below can end the slide.
        elapsed = Mathf.Clamp01(elapsed);
        float animate = arriveCurve.Evaluate(elapsed);
        arriveNotification.position = Vector3.Lerp(startPosition, endPosition, animate);

        if (elapsed == 1) {

            notification = false;
        }
    }
    public void ShakeCellphone(int shakesToDo, float shakeStrenght)
    {
        StartCoroutine(ShakeRoutine(shakesToDo, shakeStrenght));
        TimeKiller_StageFlowControl.instance.feedbacks.soundPlayer.Play("Vibrate");
    }
    private IEnumerator ShakeRoutine(int shakesToDo, float shakeStrenght)
    {
        for (int i = 0; i < shakesToDo; i++) {

            // Calcular la intensidad del shake en cada iteración
            float currentIntensity = shakeAnimationCurve.Evaluate((float)i / Mathf.Max(1, shakesToDo - 1)) * shakeStrenght;

            // Ajustar la posición de manera aleatoria en base a la intensidad actual
            Vector2 randomOffset = Random.insideUnitCircle * currentIntensity;
            shakeCellPhone.anchoredPosition = originalPosition + randomOffset;

            yield return new WaitForSeconds(duration);
        }

        // Restores the position taken in Start, so overlapping shakes also end at the same resting
        // spot.
        shakeCellPhone.anchoredPosition = originalPosition;
    }
}
