/*
 * Shows multiple-choice questions from text assets: each quiz round uses one asset, picks a random
 * line from it and fills the question and three option texts, which levers then answer.
 * IsRightAwnser locks the other levers and compares the choice with the stored answer; IsLastQuiz
 * moves to the next asset and loads it, returning true when none remain. Activate_PreSchoolMode
 * swaps in the babyMode set from its first asset. While enabled it is registered with the pauser,
 * which shows the blocker during a pause.
 */
using UnityEngine;
using static QM_QuizContainer;

public class QM_QuizContainer : MonoBehaviour, GM_Pauser_Actions
{
    /// <summary>
    /// Index of the current asset in questions, one asset per round.
    /// </summary>
    [SerializeField] private int currentQuiz;
    [SerializeField] private int currentRightAwser;


    /// <summary>
    /// Points at whichever set is in use, mathQuizzes or babyMode.
    /// </summary>
    private TextAsset[] questions;

    [Space(20)]
    [SerializeField] private TMPro.TextMeshPro quiz;
    [SerializeField] private TMPro.TextMeshPro[] options;
    [SerializeField] private GameObject blocker;

    [Space(20)]
    [SerializeField] private TrainControl_TrainInteraction_Lever[] levers;
    [SerializeField] private GameObject babyLever;

    [Space(20)]
    [SerializeField] private TextAsset[] mathQuizzes;

    [Space(30)]
    [SerializeField] private GameObject babyModeText;
    [SerializeField] private TextAsset[] babyMode;
    

    private void Start()
    {
        questions = mathQuizzes;
        GetQuizData();

        blocker.SetActive(false);
    }

    public bool IsLastQuiz()
    {
        // Increments before checking, e.g. with 3 assets currentQuiz 2 becomes 3 and returns true
        // without loading, leaving the index at the length.
        currentQuiz++;
        if (currentQuiz < questions.Length)
        {
            GetQuizData();
            return false;
        }
        else
            return true;
    }

    public bool IsRightAwnser(int awnserGiven)
    {
        for (int i = 0; i < levers.Length; i++)
        {
            // Only the chosen lever stays usable until GetQuizData re-enables all.
            if (i != awnserGiven)
                levers[i].MakeLeverNotUsable();
        }

        return currentRightAwser == awnserGiven;
    }

    private void GetQuizData()
    {
        foreach (var l in levers)
            l.MakeLeverUsableAgain();


        // Line 0 is skipped as a header; each other line is '$'-separated with the question at 1,
        // options at 2 to 4 and the correct index at 5. Empty lines, as after a last newline, are
        // dropped.
        string[] dataLines = questions[currentQuiz].text.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        // Random.Range with ints excludes the upper bound, so the pick is 1 to Length-1 and never
        // the header; 4 lines give index 1, 2 or 3.
        string[] currentLine = dataLines[Random.Range(1, dataLines.Length)].Split('$');


        // If parsing fails c is 0, so the first option counts as right.
        int.TryParse(currentLine[5], out int c);



        quiz.text = currentLine[1];

        options[0].text = currentLine[2];
        options[1].text = currentLine[3];
        options[2].text = currentLine[4];

        // Compared with the lever index passed to IsRightAwnser, so it follows the order of
        // options.
        currentRightAwser = c;
    }


    public void Activate_PreSchoolMode()
    {
        babyLever.gameObject.SetActive(false);

        babyModeText.SetActive(false);
        // Restarts at the first asset of the new set.
        currentQuiz = 0;
        questions = babyMode;



        GetQuizData();
    }


    void GM_Pauser_Actions.Game_Paused()
    {
        blocker.SetActive(true);
    }

    void GM_Pauser_Actions.Game_Un_Pause()
    {
        blocker.SetActive(false);
    }


    private void OnEnable()
    {
        // Registration here and removal in OnDisable keep the pauser's list matched to enabled
        // containers.
        GM_PauseR.instance.PauseActions_EnterList(this);
    }

    private void OnDisable()
    {
        GM_PauseR.instance.PauseActions_ExitList(this);
    }

}
