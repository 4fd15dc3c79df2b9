/*
 * Sends the game to the VIP area scene when an object tagged Trolley enters this trigger, either
 * at once or after waitThis seconds counted down in Update. toLoadAlready makes it fire once per
 * instance, and LoadTheVipArea sets the flow state to GameFadeOut, which also makes later entries
 * return early.
 */
using UnityEngine;

public class LevelSelect_ReturnToLevelSelectTriggerVipLevels : MonoBehaviour
{
    private void Update()
    {
        if (toWaitAndLoad == false) { return; }

        // waitThis is decremented in place and never restored, so the delay runs only once.
        waitThis -= Time.deltaTime;
        if (waitThis > 0) { return; }
        LoadTheVipArea();

        toWaitAndLoad = false;
    }



    private void OnTriggerEnter(Collider col)
    {
        if(col.transform.tag == "Trolley")
        {
            if (InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.GameFadeOut) { return; }
            if (toLoadAlready == true) { return; }

            toLoadAlready = true;
            Sound_SoundPlayer.instance.Play("Win");
            if(waitThenLoad == true)
            {
                toWaitAndLoad = true;
                return;
            }

            LoadTheVipArea();

        }
    }

    private void LoadTheVipArea()
    {
        // The state is set before the load is requested so that OnTriggerEnter ignores entries
        // during the fade.
        InGameMasters_LevelFlowController.instance.state = InGameMasters_LevelFlowController.InGameStates.GameFadeOut;

        GM_SceneLoader.instance.LoadNewScene("000_VipArea", GM_GameDirector.GameState.StageSelect);
    }


    [SerializeField] private bool waitThenLoad = false;
    [SerializeField] private float waitThis = 3f;
    
    private bool toLoadAlready = false;
    private bool toWaitAndLoad = false;


}
