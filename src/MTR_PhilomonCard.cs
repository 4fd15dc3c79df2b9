/*
 * Turns a clickable card into a one-time unlock for card cardID. If the player data already marks
 * the card as unlocked, the object hides itself at Start. Otherwise the first press records the
 * unlock, saves, plays a sound and starts CardPopUp, which scales the card along grabCurve and
 * then deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MTR_PhilomonCard : MonoBehaviour, I_MTSR_MouseInteractions
{
   [SerializeField] private int cardID= 19;
   [Space(10)]
   [SerializeField] private RectTransform card;
   [SerializeField] private AnimationCurve grabCurve;

   private Vector3 ogScale;
   private float counter;
   private float duration=0.25f;

   private bool wasGrabed;
   private void Start()
   {
      if (GM_PlayerData.instance.GetIfCardIsUnlocked(cardID))
      {
         this.gameObject.SetActive(false);
      }
   }

   void I_MTSR_MouseInteractions.OnEnter()
   {
   }

   void I_MTSR_MouseInteractions.OnExit()
   {
   }

   void I_MTSR_MouseInteractions.OnPress()
   {
      // The guard makes later presses during the pop-up do nothing, so the unlock, save and sound
      // each happen once.
      if (wasGrabed) return;
      wasGrabed = true;
      
      GM_PlayerData.instance.SetCardAsUnlocked(cardID);
      GM_PlayerData.instance.SaveThegame();
      
      StartCoroutine(CardPopUp());
      
      Sound_SoundPlayer.instance.Play("I_GetCard");
   }

   private IEnumerator CardPopUp()
   {
      while (counter < duration)
      {
         counter += Time.deltaTime;
         // The progress goes from 0 to 1 over duration: after 0.125 s the curve is sampled at 0.5.
         card.localScale = Vector3.one * grabCurve.Evaluate(counter/duration);
         yield return null; 
      }

      this.gameObject.SetActive(false);

   }
}
