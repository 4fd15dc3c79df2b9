/*
 * Spawns a bonus brain on the canvas at random intervals while the level is in play. A countdown
 * drawn from randomnessRange runs down in Update. Each time it passes zero it is redrawn, and a
 * point from GetRandomPosition is handed to Trolleypoly_Feedback, which places a pooled brain
 * there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Trolleypoly_BonusBrain_Giver : MonoBehaviour
{
    [SerializeField]private RectTransform canvasRect;
    [SerializeField]private RectTransform sizeReference;
    [SerializeField]private Vector2 randomnessRange;
    [SerializeField]float paddingX = 50f;
    [SerializeField]float paddingY = 50f;
    
    private float waitTime;
    private void Start()
    {
        //calculate time.
        waitTime = UnityEngine.Random.Range(randomnessRange.x, randomnessRange.y);
    }

    public Vector2 GetRandomPosition()
    {
        // Forces a layout pass first so sizeReference reports its current size rather than the one
        // from the last layout.
        LayoutRebuilder.ForceRebuildLayoutImmediate(sizeReference);

        Vector2 canvasSize = canvasRect.rect.size;
        Vector2 uiSize = sizeReference.rect.size;
        
        // The range is half of the space left after the reference size, minus padding, so the item
        // stays inside the canvas; e.g. a canvas 1920 wide, an item 400 wide and padding 50 give x
        // between -710 and 710.
        float xRange = (canvasSize.x - uiSize.x) / 2 - paddingX;
        float yRange = (canvasSize.y - uiSize.y) / 2 - paddingY;

        float x = UnityEngine.Random.Range(-xRange, xRange);
        float y = UnityEngine.Random.Range(-yRange, yRange);

        return new Vector2(x, y);
    }
    private void Update()
    { 
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; }
        //wait time
        waitTime -= Time.deltaTime;
        if(waitTime >= 0f){return;}
        //refill and see you around.
        waitTime = UnityEngine.Random.Range(randomnessRange.x, randomnessRange.y);

        Trolleypoly_Feedback.instance.Feedback_SpawnBonusBrain(GetRandomPosition());
        
    }
    
    [ContextMenu("LOLOLO")]
    void LOADSOFEMONE()
    {
        
        Trolleypoly_Feedback.instance.Feedback_SpawnBonusBrain(GetRandomPosition());
    }
}
