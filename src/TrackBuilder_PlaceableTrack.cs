using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Splines;
using UnityEngine.UIElements;

public class TrackBuilder_PlaceableTrack : MonoBehaviour
{
    [Header("Spline Container")]
    [SerializeField] private SplineContainer[] splineContainer;
    [Space(20), Header("Conection Detection")]
    [SerializeField] private TrackBuilder_TrackNode[] nodes;
    [Space(20), Header("PlaceFeedback")]
    [SerializeField] private ParticleSystem[] dusts;
    [SerializeField] private AnimationCurve flatCurve, heightCurve;
    private Transform theMESH;
    private float progress, duration = 0.2f;

    /// <summary>
    /// Controllo se TUTTI i collegamenti possibili per i nodi di questo TrackPiece sono ad una distanza effettivamente connessa.
    /// </summary>
    public bool GetIfCanBePlacedNextToOtherPiece()
    {
        // A single node that cannot connect blocks placement. With no nodes this returns true.
        foreach (var node in nodes) if (node.GetIfCanConnect() == false) return false;
        return true;
    }

    /// <summary>
    /// Questo metodo viene chiamato quando ha senso aggiungere una pezzo del binario alla scena. Il metodo richiama la funzione all'interno dello StageManager che si occuperà di aggiungere la narrativa alla lista dei pezzi del binario.
    /// </summary>
    public bool TryToAddPieceToCurrentRail()
    {
        // This stops at the first rejected container, but earlier containers have already been
        // handed to the stage manager. An empty array returns true.
        foreach (var c in splineContainer) if (TrackBuilder_StageManager.instance.TryAddTrackPieceToCurrentTrack(c) == false) return false;
        return true;
    }

    /// <summary>
    /// Funzione chiamata subito dopo aver posizionato il pezzo di binario come feedback visivo di avvenuta operazione di posizionamento.
    /// Viene eseguita una semplice animazione di stepping.
    /// </summary>
    public void PlacingFeedback()
    {
        theMESH = transform.Find("Mesh");
        if (theMESH == null) return;
        StartCoroutine(Scalalele());

        IEnumerator Scalalele()
        {
            // progress is not reset here, so only the first call animates; later calls skip the
            // loop and set the scale to one.
            while (progress < duration)
            {
                // t runs from 0 to just under 1. For example, progress 0.15 with duration 0.2
                // gives t 0.75.
                float t = progress / duration;
                float s = flatCurve.Evaluate(t),
                    h = heightCurve.Evaluate(t);

                theMESH.localScale = new Vector3(s, h, s);
                progress += Time.deltaTime;

                yield return null;
            }
            // The loop ends before t reaches 1, so the final curve values are never applied; the
            // scale is forced to one instead.
            theMESH.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// I tipi di pezzi di pista presenti attualmente all'interno di OperatorCircuit (i nomi possono essere in qualche modo confusionari).
    /// </summary>
    public enum PieceType { Curve_A_1, Curve_A_2, Curve_B_1, Curve_B_2, Curve_C_1, Curve_C_2, Curve_D_1, Curve_D_2, Straight_A_1, Straight_A_2, Straight_B_1, Straight_B_2, CrossPiece_1, CrossPiece_2, CrossPiece_3, CrossPiece_4 }
}
