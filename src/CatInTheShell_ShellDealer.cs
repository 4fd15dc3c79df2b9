/*
 * Runs the shell-game deal as a state machine advanced each frame, starting when StartDealing
 * moves it out of Idle. Shells drop one by one onto their slots, and then pairs of shells trade
 * slots flipIterations times with short waits between. Finally the shells are numbered by X and
 * the stage manager is told the deal is over. Each swap exchanges two shells' target slots and
 * moves them along opposite front/back arcs while they slide sideways. The two crash methods
 * separately show the explosion and the running cat at a given point.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class CatInTheShell_ShellDealer : MonoBehaviour
{
    private enum DealerStates { Idle, SetDeal, LowerShells, FirstWait, SetMovementIteration, Deal, InBetweentWait, End } [SerializeField] private DealerStates state;

    [Space(30)] [SerializeField] public CatInTheShell_Shell[] shells;
    [SerializeField] public CatInTheShell_ExplosiveShell explosiveShell;
    [SerializeField] private GameObject[] fakeCats;
    [SerializeField] private CatInTheShell_Cat collitionCat;
    [Space(10)] [SerializeField] private Transform[] positions;

    private int flipCounter = 0;
    [SerializeField] private int flipIterations = 5;

    [SerializeField] private AnimationCurve curve;
    [SerializeField] private Sound_SoundPlayer sound;

    [Space(10)]
    [SerializeField] private float moveSpeed = 0.5f;
    [SerializeField] private float frontPositionMovement = 2f;

    //==============================
    //Internal Info
    //==============================
    private float movementLerp = 0;
    /// <summary>
    /// Gap between the two swapping shells' slot indices; it scales the front/back arc so wider
    /// swaps bulge further.
    /// </summary>
    private int distanceFromShellOnTheMove;

    private float waitCounter;

    private int currentLowering = 0;

    private CatInTheShell_Shell[] shellsOnTheMove;

    //Settings for randomizing moving Shells
    private int currentShellBoss = 0;
    /// <summary>
    /// The two shells swapped in the current move: the first cycles through the array, and this one
    /// is picked at random.
    /// </summary>
    private int currentShellSlave = 0;

    private void Start()
    {
        // positions must have at least as many entries as shells. Shell i starts targeting slot i,
        // raised 8 units so it can drop in, with startDelay 0.5 × i.
        for (int i = 0; i < shells.Length; i++)
        {
            shells[i].currentTarget = positions[i];
            shells[i].transform.position += shells[i].transform.up * 8; //Y offset so they seem to fall from the air
            shells[i].startDelay = 0.5f * i;
        }
        collitionCat.gameObject.SetActive(false);
    }

    private void Update()
    {
        DealMachine();
    }
    //==============================
    //State Machine Function
    //==============================
    private void DealMachine()
    {
        switch (state)
        {
            case DealerStates.SetDeal:
                // Sets how many swaps this deal performs; e.g. 5 gives five swaps.
                flipCounter = flipIterations;
                state = DealerStates.LowerShells;
                break;
            case DealerStates.LowerShells:
                if (Lowering_Shells())
                {
                    // Fake cats are hidden only after every shell has landed.
                    foreach (var fakeCat in fakeCats) fakeCat.SetActive(false);

                    waitCounter = 0.25f;
                    state = DealerStates.FirstWait;
                }
                break;
            case DealerStates.FirstWait:
                if (DoAWait()) state = DealerStates.SetMovementIteration;
                break;
            case DealerStates.SetMovementIteration:
                Set_ShellsOnTheMove();
                state = DealerStates.Deal;
                break;
            case DealerStates.Deal:
                if (Move_ShellOnTheMove())
                {
                    // Resetting movementLerp lets the next swap start from 0. With flipIterations
                    // 5, swaps one to four are each followed by a 0.15 s wait, and the fifth goes
                    // straight to the sort.
                    flipCounter--;
                    movementLerp = 0;
                    if (flipCounter > 0)
                    {
                        state = DealerStates.InBetweentWait;
                        waitCounter = 0.15f;
                    }
                    else
                    {
                        SortShellAfterDealIndexes();
                        state = DealerStates.End;
                    }
                }
                break;
            case DealerStates.InBetweentWait:
                if (DoAWait()) state = DealerStates.SetMovementIteration;
                break;
            case DealerStates.End:
                // Runs for one frame only, so the manager is notified once per deal.
                CatInTheShell_StageManager.instance.CurrentDealerFinishedTheDeal();
                state = DealerStates.Idle;
                break;
        }
    }
    private bool Lowering_Shells()
    {
        // currentLowering is not reset, so once all shells have landed this returns true at once.
        if (currentLowering >= shells.Length) return true;

        // Lowers one shell at a time at 15 units per second; MoveTowards lands exactly on the
        // target, which lets the equality check below detect arrival.
        shells[currentLowering].transform.position = Vector3.MoveTowards(shells[currentLowering].transform.position, shells[currentLowering].currentTarget.position, 15 * Time.deltaTime);
        if (shells[currentLowering].transform.position == shells[currentLowering].currentTarget.position)
        {
            currentLowering++;
            sound.Play("Place");
        }

        if (currentLowering >= shells.Length) return true;
        return false;
    }
    private void Set_ShellsOnTheMove()
    {
        // The first shell steps through the array and wraps to 0. It starts at 0 and is
        // incremented first, so the first swap moves shell 1.
        currentShellBoss++;
        currentShellBoss = currentShellBoss > shells.Length - 1 ? 0 : currentShellBoss;
        // Picks a different random partner; with fewer than two shells this loop never ends.
        do
        {
            currentShellSlave = Random.Range(0, shells.Length);
        } while (currentShellBoss == currentShellSlave);

        //Switch The Targets
        var temp = shells[currentShellBoss].currentTarget;
        shells[currentShellBoss].currentTarget = shells[currentShellSlave].currentTarget;
        shells[currentShellSlave].currentTarget = temp;
        //Set the Start and End Info of the side movements
        shells[currentShellBoss].sideStart = shells[currentShellBoss].transform.position.x;
        shells[currentShellBoss].sideTarget = shells[currentShellBoss].currentTarget.position.x;

        shells[currentShellSlave].sideStart = shells[currentShellSlave].transform.position.x;
        shells[currentShellSlave].sideTarget = shells[currentShellSlave].currentTarget.position.x;

        //Set Distance Front / Back Movements
        int indexBoss = System.Array.IndexOf(positions, shells[currentShellBoss].currentTarget);
        int indexSlave = System.Array.IndexOf(positions, shells[currentShellSlave].currentTarget);
        // Slot gap of the swap, e.g. slots 0 and 2 give 2.
        distanceFromShellOnTheMove = Mathf.Abs(indexBoss - indexSlave);

        sound.Play("Drag");
    }
    private bool Move_ShellOnTheMove()
    {
        // At moveSpeed 0.5 a swap takes 2 seconds; Clamp01 makes the exact comparison with 1 below
        // reachable.
        movementLerp += Time.deltaTime * moveSpeed;
        movementLerp = Mathf.Clamp01(movementLerp);

        //With DistanceFromShellOnTheMove we can prevent two shell to colide between them

        //Front and Back
        float boss = curve.Evaluate(movementLerp) * (frontPositionMovement * distanceFromShellOnTheMove);
        // Both shells follow the same curve, one toward +Z and the other toward −Z, so they pass
        // each other instead of overlapping. For example, with frontPositionMovement 2 and a gap
        // of 2, the offset is the curve value times 4.
        float slave = curve.Evaluate(movementLerp) * (frontPositionMovement * distanceFromShellOnTheMove) * -1;
        //Side
        float xBoss = Mathf.Lerp(shells[currentShellBoss].sideStart, shells[currentShellBoss].sideTarget, movementLerp);
        float xSlave = Mathf.Lerp(shells[currentShellSlave].sideStart, shells[currentShellSlave].sideTarget, movementLerp);

        // Y is fixed at 0 and Z comes only from the curve, so only the target slot's X is used
        // during a swap.
        shells[currentShellBoss].transform.position = new Vector3(xBoss, 0, boss);
        shells[currentShellSlave].transform.position = new Vector3(xSlave, 0, slave);


        if (movementLerp == 1) return true;
        return false;
    }
    private bool DoAWait()
    {
        waitCounter -= Time.deltaTime;
        if (waitCounter <= 0) return true;
        return false;

    }
    //Latter on where cat hiding or not is already determined
    //We have to resort the shells based on the new shell positions in the stage
    //As in Array
    private void SortShellAfterDealIndexes()
    {
        // Descending X: e.g. shells at X 2, −2 and 0 get indices 0, 2 and 1.
        var sortShells = shells.OrderByDescending(shell => shell.transform.position.x).ToArray();

        //Bigger X comes first
        for (int i = 0; i < sortShells.Length; i++)
        {
            sortShells[i].shellIndexAfterDeal = i;
        }
    }

    /// <summary>
    /// Sets things to start dealing once called
    /// </summary>
    public void StartDealing()
    {
        // Only sets the state; the deal then advances in Update.
        state = DealerStates.SetDeal;
    }

    public void Set_CrashShell(Vector3 position)
    {
        sound.Play("Hit");
        sound.Play("Break");
        // The one explosive shell is moved to each crash point before exploding, so every crash
        // reuses it.
        explosiveShell.transform.position = position;
        explosiveShell.Explode();
        CameraFollow.instance.DoShakeCamera();
    }
    public void Set_CrashCat(Vector3 position)
    {
        sound.Play("Cat");
        collitionCat.gameObject.SetActive(true);
        collitionCat.SetRunAway(position);
    }
}
