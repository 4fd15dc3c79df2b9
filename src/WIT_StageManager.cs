/*
 * Runs a find-the-trolley stage over a list of maps. A click on the trolley calls TrolleyWasFound,
 * which moves the map index on and starts a fade. Update then steps FadeIn, ChangingMap (swap the
 * active map, rebind the camera bounds, place the trolley at a random spot), FadeOut and back to
 * InGame. After the last map the stage goes Idle and the win is scheduled one second later.
 * Nothing advances unless the level flow controller is InGame.
 */
using UnityEngine;

using UnityEngine.UI;

public class WIT_StageManager : MonoBehaviour {
    public static WIT_StageManager instance;    
    //********************************* *********************************
    public GameStates state = GameStates.InLoad;

    //Image Transitione
    [Space(10)]
    [Header("Transition")]
    [SerializeField] Image transitioner;
    [SerializeField] float transitionSpeed;

    //Trolley und Camera
    [Space(10)]
    [Header("System")]
    [SerializeField] Transform trolley;
    [SerializeField] WIT_Camera theCamera;

    [Space(5)]
    [SerializeField] WIT_StageManager_Maps[] maps;
    /// <summary>
    /// mapOldIndex remembers the map being left so ChangeTheMap can switch it off.
    /// </summary>
    int mapOldIndex, mapNewIndex;

    //Transitione Nur
    Color c;

    [Space(10)]
    [Header("Sound")]
    [SerializeField] Sound_SoundPlayer soundPlayer;

    //********************************* *********************************//
    private void Awake() {
        instance = this;
    }
    void Start() {
        mapNewIndex = 0;

        //Source Color    
        c = new Color(transitioner.color.r, transitioner.color.g, transitioner.color.b);

        // Binds the camera to the first map's bounds and start position before play begins.
        theCamera.ChangeBounds(maps[mapNewIndex].col, maps[mapNewIndex].camPos.position);

        SetPositionTrolleyPosition();
    }
    void Update() {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; }
        //********************************* *********************************
        switch (state) {
            // The first InGame frame of the level flow moves the stage out of loading.
            case GameStates.InLoad: state = GameStates.InGame; break;

            case GameStates.FadeIn: if (Transitione(1)) { state = GameStates.ChangingMap; } break;

            // Runs in a single frame while the overlay is fully opaque, so the swap is hidden.
            case GameStates.ChangingMap:
                ChangeTheMap();
                SetPositionTrolleyPosition();
                state = GameStates.FadeOut; break;

            case GameStates.FadeOut: if (Transitione(0)) { state = GameStates.InGame; } break;
        }
    }

    //********************************* ********************************* //********************************* *********************************    
    //EIN PHILOMON WURDE GEFUNDEN
    public void TrolleyWasFound() {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; }

        // Clicks during fades or after finishing (Idle) are ignored, so one find cannot advance
        // twice.
        if (state != GameStates.InGame) { return; }
        mapOldIndex = mapNewIndex;

        mapNewIndex++;

        soundPlayer.Play("Found");

        //IF LEVEL IS COMPLETED
        if (mapNewIndex > maps.Length - 1) {
            // Called by method name, so renaming WinDaGame would silently stop the win.
            Invoke("WinDaGame", 1f);
            state = GameStates.Idle;
            return;
        }


        state = GameStates.FadeIn;
    }

    private void WinDaGame() {
        InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3);
    }

    //Transitione    
    private bool Transitione(float target) {
        //Animate
        float alpha = transitioner.color.a;
        // MoveTowards lands exactly on the target, so the equality check below does end each fade;
        // for example, transitionSpeed 2 takes 0.5 s to go from 0 to 1.
        alpha = Mathf.MoveTowards(alpha, target, transitionSpeed * Time.deltaTime);
        transitioner.color = new Color(c.r, c.g, c.b, alpha);

        return alpha == target;
    }

    //Map bearbeitung
    private void ChangeTheMap() {
        //Turn Off Old Map
        maps[mapOldIndex].map.SetActive(false);

        //Turn on new Map
        maps[mapNewIndex].map.SetActive(true);

        //Chage Bounds of Camera
        theCamera.ChangeBounds(maps[mapNewIndex].col, maps[mapNewIndex].camPos.position);        
        theCamera.transform.position = maps[mapNewIndex].camPos.position;
    }
    /// <summary>
    /// Random.Range with ints excludes its upper bound, so any entry of places can be picked; the
    /// array must not be empty.
    /// </summary>
    private void SetPositionTrolleyPosition() {
        //Change Trolley Position
        Transform current = maps[mapNewIndex].places[Random.Range(0, maps[mapNewIndex].places.Length)];
        trolley.position = current.position;
        trolley.rotation = current.rotation;
    }

    //*** *** *** *** ***
    public enum GameStates {
        InLoad,
        InGame,
        FadeIn,
        ChangingMap,
        FadeOut,
        Idle
    }
}

/// <summary>
/// Per-map data: the map root, the camera's bounds collider, the camera start pose and the possible
/// trolley spots.
/// </summary>
[System.Serializable]
public class WIT_StageManager_Maps {
    public GameObject map;
    public BoxCollider col;

    [Space(20)]
    public Transform camPos;
    public Transform[] places;
}
