/*
 * Handles firing: on a click while AG_Manager is in Setup, Action or CoolDown, it spends ammo,
 * plays the shot sounds and raycasts from the mouse through the main camera. The hit is routed by
 * tag: soldiers take the hit and may award score, speed bonus and a blood effect, items run their
 * effect, and walls get a bullet hole. Blood effects and holes come from two pools of 15 objects
 * each, built in Start and reused in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AG_ShootSystem : MonoBehaviour
{
    [SerializeField] LayerMask layermask;
    [SerializeField] float lenght = 100;
    Queue<ParticleSystem> bloods = new Queue<ParticleSystem>();
    Queue<GameObject> holes = new Queue<GameObject>();
    [Space(10)]
    [SerializeField] GameObject hole;
    [SerializeField] ParticleSystem ps;

    [Space(10)]
    [SerializeField] Sound_SoundPlayer soundPlayer;

    void Start()
    {
        // Fifteen of each; because of the queue rotation, the 16th hole reuses the first one.
        for (int i = 0; i < 15; i++)
        {
            ParticleSystem p = Instantiate(ps);
            GameObject h = Instantiate(hole); 
            bloods.Enqueue(p);
            holes.Enqueue(h);
            p.gameObject.SetActive(false);
            h.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }
        // No shooting in Idle, Intro, Win or Lose, so the gun is dead during the intro, after
        // death and after the stage ends.
        switch (AG_Manager.instance.state)
        {
            case AG_Manager.GameStates.Idle:
                break;
            case AG_Manager.GameStates.Intro:
                break;
            case AG_Manager.GameStates.Setup:
                ShootGun();
                break;
            case AG_Manager.GameStates.Action:
                ShootGun();
                break;
            case AG_Manager.GameStates.CoolDown:
                ShootGun();
                break;
            case AG_Manager.GameStates.Win:
                break;
            case AG_Manager.GameStates.Lose:
                break;
            default:
                break;
        }

              
    }

    public void ShootGun()
    {
        if (GM_ControlManager.instance.controls_MouseClick)
        {
            // False on the empty-magazine click; that click reloads and fires nothing.
            if (!AG_Manager.instance.Update_Ammo())
            {
                soundPlayer.Play("Reload");
                return;
            }
            soundPlayer.Play("Shot");
            soundPlayer.Play("Shell");

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // lenght caps the ray distance, and layermask limits which colliders can be hit.
            if (Physics.Raycast(ray, out RaycastHit hit, lenght, layermask))
            {
                #region---HUMAN---
                if (hit.transform.tag == "Human")
                {
                    AG_SoldierHitPoint sold = hit.transform.GetComponent<AG_SoldierHitPoint>();
                    if (sold != null)
                    {
                        // Score, speed bonus and blood are given only when HitSoldier returns
                        // true.
                        if (sold.HitSoldier(Camera.main.transform.forward))
                        {
                            AG_Manager.instance.ShowKillText();
                            AG_Manager.instance.Update_Score(sold.GetScore());
                            AG_ScoreManager.instance.Score_AddSpeedBonus(sold.GetSpeedScore());
                            // A baby still adds its score but gets no blood effect.
                            if (sold.IsBaby())
                            {
                                return;
                            }
                            // Dequeueing and enqueueing at once keeps the object in the pool, so
                            // the oldest effect is the one moved here.
                            ParticleSystem blod = bloods.Dequeue();
                            bloods.Enqueue(blod);
                            blod.transform.position = hit.point;
                            blod.transform.rotation = Quaternion.LookRotation(hit.normal);
                            blod.gameObject.SetActive(true);
                            blod.Play();
                        }
                    }
                }
                #endregion
                #region ---ITEM---
                // A transform has one tag, so at most one of these branches runs per shot.
                if (hit.transform.tag == "Item")
                {
                    AG_Item ite = hit.transform.GetComponent<AG_Item>();
                    if (ite != null)
                    {
                        ite.DoItemThing();
                    }
                }
                #endregion
                #region ---WALL---
                if (hit.transform.tag == "Wall")
                {
                    GameObject h = holes.Dequeue();
                    holes.Enqueue(h);

                    h.transform.position = hit.point;
                    h.transform.rotation = Quaternion.LookRotation(hit.normal);
                    h.SetActive(true);
                }
                #endregion   
            }
        }
    }


}
