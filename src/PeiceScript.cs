/*
 * Controls one jigsaw piece's pointer interaction and holds the static state shared by every piece
 * of the current puzzle. Init must run once per puzzle before InitPiece or InitPieceForContinue,
 * because it caches the camera, the screen bounds and the two scatter columns those methods read.
 * A press brings the piece forward by lowering a shared z counter, and a drag moves it with the
 * pointer. A release without a drag turns a selected piece a quarter turn when rotation is on.
 * CheckIfInPlace snaps a piece that is unrotated and within 0.2 units of home, counts it, and
 * after the last piece schedules the completion effect and menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PeiceScript : MonoBehaviour , IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    #region variables

    /// <summary>
    /// Receives the piece's combined mesh. PieceGenerator destroys that mesh along with the piece.
    /// </summary>
    public MeshFilter mFilter;

    /// <summary>
    /// Set to the pressed piece on every press and cleared by any drag. OnPointerUp rotates the
    /// piece only while this still points at it.
    /// </summary>
    public static PeiceScript selectedPiece;
    
    private static Camera mainCam;
    
    /// <summary>
    /// Reset to 0 by Init. It rises once per snapped piece and is compared with totalPieces to
    /// detect completion.
    /// </summary>
    public static int piecesInPlace;
    
    /// <summary>
    /// Init reads this to enable or disable the edges button, so it must be set before Init runs.
    /// The continue path sets it from the saved piece count.
    /// </summary>
    public static int totalPieces;
    
    /// <summary>
    /// World-space corners of the screen, captured in Init, that bound the random scatter height.
    /// </summary>
    private static Vector2 botLeft;
    private static Vector2 topRight;

    /// <summary>
    /// The home position the piece must be brought back to.
    /// </summary>
    private Vector2 defaultPos;
    
    public static bool useRotation;
    
    /// <summary>
    /// The four allowed quarter turns, indexed by myRotation. Only index 0 passes the in-place
    /// check.
    /// </summary>
    private static readonly Vector3[] rotations = new Vector3[]{ new Vector3(0,0,0), new Vector3(0,0,90),
        new Vector3(0,0,180), new Vector3(0,0,270) };
    
    /// <summary>
    /// Starts at -1 and drops by 0.001 on each press, so the piece pressed most recently has a
    /// lower z than every piece pressed before it.
    /// </summary>
    private static float lastZ;
    
    /// <summary>
    /// These are 75% of the screen's left and right world x. For example, a left edge at -6 gives
    /// -4.5. New pieces start on one of these two columns.
    /// </summary>
    private static float lefX;
    private static float rightX;
    
    public bool isInPlace;
    
    private int myRotation;
    
    /// <summary>
    /// Holds the column chosen at random for the piece being scattered.
    /// </summary>
    private static float startXPos;
    
    /// <summary>
    /// The gap between the piece and the pointer at press time, which keeps the piece from jumping
    /// under the pointer when the drag starts.
    /// </summary>
    private Vector3 offset;
    
    /// <summary>
    /// Cleared on press and set on drag, so OnPointerUp can tell a tap from the end of a drag.
    /// </summary>
    private static bool wasDrag;
    
    /// <summary>
    /// Counts presses on all pieces. After more than 10 presses it resets and rechecks whether a
    /// video is available.
    /// </summary>
    private static int clicks;
    private static float timer;
    private static float animLenght = 0.2f;
    /// <summary>
    /// Created in Init and reused by every frame wait in both coroutines.
    /// </summary>
    private static WaitForEndOfFrame oneFrame;
    /// <summary>
    /// Set by PieceGenerator when a hint starts and cleared when the snap animation finishes.
    /// </summary>
    public static bool usingHint;
    /// <summary>
    /// The peak scale of the short pop played when a piece snaps.
    /// </summary>
    private static Vector3 upScale = new Vector3(1.25f,1.25f,1.25f);
    
    #endregion
    
    public static void Init()
    {
        useRotation = MainMenuControl.useRot;
        mainCam = PieceGenerator.GetGameCam();   
        botLeft = mainCam.ScreenToWorldPoint(new Vector2(0,0));
        topRight = mainCam.ScreenToWorldPoint(new Vector2(Screen.width,Screen.height));
        lefX =  botLeft.x*0.75f;
        rightX =  topRight.x*0.75f;
        lastZ = -1;
        piecesInPlace = 0;
        oneFrame = new WaitForEndOfFrame();
        AdManager.CheckIfVideoAvailable();
        // A grid that rounds to 3 per side (9 pieces) disables the edges button. For example, 16
        // pieces gives 4 and enables it.
        if (Mathf.RoundToInt(Mathf.Sqrt(totalPieces)) == 3)
        {
            MainMenuControl.Instance.SetEdgesButtonInteractable(false);
        }
        else
        {
            MainMenuControl.Instance.SetEdgesButtonInteractable(true);
        }
    }

    /// <summary>
    /// Records the generated cell position as home before scattering the piece. The caller must
    /// therefore place the piece on its cell first.
    /// </summary>
    public void InitPiece()
    {
        defaultPos = transform.position;
        isInPlace = false;
        if (useRotation)
        {
            myRotation = Random.Range(0, rotations.Length);
            transform.eulerAngles = rotations[myRotation];
        }
        else
        {
            transform.eulerAngles = Vector3.zero;
        }
        if (Random.Range(0, 2) == 0)
        {
            startXPos = lefX;
        }
        else
        {
            startXPos = rightX;
        }

        // The height stays at least one unit inside the screen's top and bottom, and z -1 puts the
        // piece in front of the grid's z 1.
        transform.position = new Vector3(startXPos, Random.Range(botLeft.y + 1f, topRight.y - 1f), -1);
    }

    public void InitPieceForContinue(Vector2 _defaultPos)
    {
        defaultPos = _defaultPos;
        isInPlace = false;
        // Recovers the turn index from the saved angle. For example, 270 / 90 = 3, and 360 / 90 =
        // 4 wraps to 0 through % 4.
        myRotation = Mathf.RoundToInt(transform.eulerAngles.z / 90) % rotations.Length;
        // A restored piece that was already solved is locked in place without sound, animation or
        // the completion menu.
        if (transform.eulerAngles == Vector3.zero &&
            Vector2.Distance(transform.position, defaultPos) < 0.2f)
        {
            transform.position = defaultPos;
            GetComponent<BoxCollider>().enabled = false;
            piecesInPlace++;
            isInPlace = true;
            if (piecesInPlace == totalPieces)
            {
                Debug.Log("puzzleDone");
            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        clicks++;
        if (clicks > 10)
        {
            clicks = 0;
            if (!AdManager.isVideoAvailable)
            {
                AdManager.CheckIfVideoAvailable();
            }
        }
        wasDrag = false;
        // Pointer world position plus offset keeps the grab point fixed during OnDrag.
        offset = transform.position - mainCam.ScreenToWorldPoint(eventData.position);
        lastZ = lastZ - 0.001f;
        transform.position = new Vector3(transform.position.x, transform.position.y, lastZ);
        selectedPiece = this;
        AudioManager.Instance.PlayPuzzleSelectedSound();
    }

    public void OnDrag(PointerEventData eventData)
    {
        wasDrag = true;
        Vector3 newPos = mainCam.ScreenToWorldPoint(eventData.position)  + offset;
        newPos.z = lastZ;
        selectedPiece = null;
        transform.position = newPos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        CheckIfInPlace();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The release that ends a drag never rotates the piece. OnEndDrag has already run the
        // placement check.
        if (wasDrag)
        {
            return;
        }
        if (selectedPiece == this)
        {
            if (useRotation)
            {
                // Cycles 0, 1, 2, 3 and back to 0.
                myRotation++;
                if (myRotation == rotations.Length)
                {
                    myRotation = 0;
                }
                transform.eulerAngles = rotations[myRotation];
                AudioManager.Instance.PlayPuzzleSelectedSound();
                // A turn can bring a piece that is already at home back to zero rotation, so the
                // check runs after every turn.
                CheckIfInPlace();
            }
            else
            {
                AudioManager.Instance.PlayPuzzleSelectedSound();
                CheckIfInPlace();
            }
        }
        else
        {
            selectedPiece = this;
        }
    }

    public void CheckIfInPlace()
    {
        // Requires an exact zero angle, which only rotations[0] or the hint coroutine gives.
        if (transform.eulerAngles == Vector3.zero &&
            Vector2.Distance(transform.position, defaultPos) < 0.2f)
        {
            StartCoroutine(MoveInPlace());
            // Disabling the collider stops further pointer events, so input can no longer move the
            // piece or count it again.
            GetComponent<BoxCollider>().enabled = false;
            piecesInPlace++;
            isInPlace = true;
            if (piecesInPlace == totalPieces)
            {
                Debug.Log("puzzleDone");
                AudioManager.Instance.PlayPuzzleDonneSound();
                // Invoke finds these methods by their string names, so renaming them breaks the
                // completion effect and menu.
                Invoke("PuzzleDoneEffect",1f);
                Invoke("PuzzleDone",2f);
            }
            else
            {
                AudioManager.Instance.PlayPuzzleInPlaceSound();
            }
        }
    }

    private void PuzzleDoneEffect()
    {
        MainMenuControl.Instance.ShowPuzzleDoneEffect();
    }
    
    private void PuzzleDone()
    {
        MainMenuControl.Instance.ShowPuzzleDoneMenu();
    }
    
    /// <summary>
    /// Moves up to 1 unit per frame toward home. Because defaultPos is a Vector2, its z becomes 0.
    /// The scale grows toward 1.25 at 2 units per second for the first 0.1 s, then shrinks back
    /// toward 1.
    /// </summary>
    private System.Collections.IEnumerator MoveInPlace()
    {
        timer = 0f;
        while (timer < animLenght)
        {
            timer += Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, defaultPos, 1);
            if (timer <0.1f)
            {
                transform.localScale = Vector3.MoveTowards(transform.localScale, upScale, 2*Time.deltaTime);
            }
            else
            {
                transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one,2*Time.deltaTime);
            }
            yield return oneFrame;
        }
        // Forces exact final values, since 0.2 s of frames may not finish either move.
        transform.position = defaultPos;
        transform.localScale = Vector3.one;
        usingHint = false;
    }

    public void UseHint()
    {
        // Marking the piece placed at once stops the generator's hint picker from choosing it
        // again while it animates.
        isInPlace = true;
        StartCoroutine(MoveInPlaceHint());
    }
    
    private System.Collections.IEnumerator MoveInPlaceHint()
    {
        transform.localScale = Vector3.one *1.5f;
        transform.position = new Vector3(transform.position.x,transform.position.y,lastZ);
        Vector3 targetPos = new Vector3(defaultPos.x,defaultPos.y,lastZ);
        // Using the starting distance and angle as speeds makes the move and the turn each take
        // about one second. For example, a 270° piece turns back through 180° and 90° to 0°.
        float speed = Vector3.Distance(transform.position, targetPos);
        float rotSpeed = transform.eulerAngles.z;
        // MoveTowards returns the exact target once within one step, so this loop ends.
        while (transform.position != targetPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one, 1.25f * Time.deltaTime);
            transform.eulerAngles = Vector3.MoveTowards(transform.eulerAngles, Vector3.zero, rotSpeed*Time.deltaTime);
            yield return oneFrame;
        }
        transform.position = defaultPos;
        transform.localScale = Vector3.one;
        // The turn may end a frame after the move, so rotation is set to zero for the check to count the piece.
        transform.eulerAngles = Vector3.zero;
        // Runs the normal check, which counts the piece and may finish the puzzle.
        CheckIfInPlace();
    }
}
