/*
 * Builds jigsaw pieces out of per-side connector meshes and keeps the static list of live pieces.
 * GeneratePuzzle stores the image, sizes the square grid and destroys old pieces. Generate then
 * either rolls random connectors or rebuilds pieces from the string that SavePices wrote to
 * PlayerPrefs. CombineMeshes merges each piece's four side meshes into one mesh whose UVs cover
 * that piece's cell of the image. Static helpers save, destroy, filter and hint pieces, and Update
 * routes the Escape key to closing a hint panel or going back.
 */
using System.Collections.Generic;
using UnityEngine;

public class PieceGenerator : MonoBehaviour
{
    [HideInInspector] private static Sprite tex;

    /// <summary>
    /// Its main texture is replaced with the current image on every generation.
    /// </summary>
    public Material sourceMat;

    public SpriteRenderer bgRend;

    #region mesh fitlers

    public MeshFilter topI;

    public MeshFilter topR;

    public MeshFilter topU;

    public MeshFilter rightI;

    public MeshFilter rightR;

    public MeshFilter rightU;

    public MeshFilter botI;

    public MeshFilter botR;

    public MeshFilter botU;

    public MeshFilter leftI;

    public MeshFilter leftR;

    public MeshFilter leftU;

    #endregion

    public GameObject piecePrefab;

    private PeiceScript newPiece;

    /// <summary>
    /// A four-slot buffer reused for every piece in top, right, bottom, left order. GeneratePuzzle
    /// or GenerateSplash must allocate it before CombineMeshes runs.
    /// </summary>
    private static CombineInstance[] combine;

    /// <summary>
    /// Each saved piece is written as name*position*angle and ended by a slash.
    /// </summary>
    private static readonly char[] puzzleDataSplit = new char[] { '/' };
    private static readonly char[] pieceDataSplit = new char[] { '*' };
    private static readonly char[] posDataSplit = new char[] { ',' };

    #region private params

    /// <summary>
    /// Every assignment in this code gives cols and rows the same value, so the grid stays square.
    /// </summary>
    [SerializeField]
    private int cols;

    [SerializeField]
    private int rows;

    private bool[,] topConnector;

    private bool[,] rightConnector;

    private MeshFilter topMesh;

    private MeshFilter rightMesh;

    private MeshFilter botMesh;

    private MeshFilter leftMesh;

    /// <summary>
    /// The world position of the first cell, which centres the grid on the origin. For example, 4
    /// columns gives -2 + 0.5 = -1.5, so the cells sit at -1.5, -0.5, 0.5 and 1.5.
    /// </summary>
    private float startPosX;
    private float startPosY;
    /// <summary>
    /// Half a cell in UV space. For example, 4 columns gives 0.125.
    /// </summary>
    private float uvOffset;
    /// <summary>
    /// Created on the first generation and shared by the static helpers, which need it to exist.
    /// </summary>
    private static List<PeiceScript> pieces;

    /// <summary>
    /// Cached from this object on the first GeneratePuzzle call. PeiceScript.Init reads it through
    /// GetGameCam.
    /// </summary>
    private static Camera gameCam;

    #endregion

    #region naming convention

    /// <summary>
    /// Letters of the piece being built, joined into its name in left, right, top, bottom order.
    /// </summary>
    private static string top;
    private static string bot;
    private static string left;
    private static string right;

    /// <summary>
    /// Becomes Edge when any side of the piece lies on the border. ShowOnlyEdges relies on this
    /// tag.
    /// </summary>
    private static string pieceTag;

    #endregion

    #region splash generation

    public GameObject splashPiecePrefab;

    private GameObject newSplashPiece;

    public Transform splashParent;

    #endregion

    /// <summary>
    /// Returns null until GeneratePuzzle has run once.
    /// </summary>
    public static Camera GetGameCam()
    {
        return gameCam;
    }

    public void DestroyAllPieces()
    {
        DestroyAllPiecesStatic();
    }

    /// <summary>
    /// Each Escape press closes only the first open hint panel in this order. If none is open, it
    /// goes back.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (MainMenuControl.Instance.watchVideoForHintsPanel.activeSelf)
            {
                MainMenuControl.Instance.watchVideoForHintsPanel.SetActive(false);
            }
            else if(MainMenuControl.Instance.videoForHintsNotCompleted.activeSelf)
            {
                MainMenuControl.Instance.videoForHintsNotCompleted.SetActive(false);
            }
            else if(MainMenuControl.Instance.videoForHintsCompletedPanel.activeSelf)
            {
                MainMenuControl.Instance.videoForHintsCompletedPanel.SetActive(false);
            }
            else
            {
                MainMenuControl.Instance.BackButton();
            }
        }
    }

    /// <summary>
    /// Each piece's generated mesh is destroyed explicitly, because it was created with new Mesh
    /// and is not freed with the GameObject.
    /// </summary>
    public static void DestroyAllPiecesStatic()
    {
        foreach (PeiceScript piece in pieces)
        {
            Destroy(piece.mFilter.sharedMesh);
            Destroy(piece.gameObject);
        }
        pieces.Clear();
    }

    /// <summary>
    /// The list is in row order, which the continue path depends on to rebuild each piece's home
    /// cell.
    /// </summary>
    public static void SavePices()
    {
        string saveData = string.Empty;
        for (int i = 0; i < pieces.Count; i++)
        {
            // Example entry: the name, then the position in Vector3 text form with parentheses,
            // then the z angle, then a slash.
            saveData = saveData + pieces[i].name + "*" + pieces[i].transform.position + "*" +
                        pieces[i].transform.eulerAngles.z + "/";
        }
        // The key includes the selected image, so each image has its own save.
        PlayerPrefs.SetString("lastDificult" + MainMenuControl.selectedImage, saveData);
        PlayerPrefs.Save();
        DestroyAllPiecesStatic();
    }

    //generate the main puzzle
    public void GeneratePuzzle(int gridSize,Sprite _tex, bool _isContinue = false)
    {
        // Later calls reuse the cached camera.
        if (gameCam == null)
        {
            gameCam = this.GetComponent<Camera>();
        }
        //init the array
        combine = new CombineInstance[4]; 
        
        // The list is created on first use and reused after that, so old pieces can be destroyed
        // on the next call.
        if (pieces == null)
        {
            pieces = new List<PeiceScript>();
        }
        
        tex = _tex;

        bgRend.sprite = tex;

        //set the number of cols and rows and destroy any existing one
        cols = gridSize;
        rows = gridSize;
        
        // Clears the previous puzzle before any new pieces are added to the shared list.
        DestroyAllPieces();
        
        Generate(_isContinue);
    }

    /// <summary>
    /// A new game builds pieces row by row from random connectors. A continued game parses the
    /// saved string and restores names, positions and angles.
    /// </summary>
    private void Generate(bool isContinue)
    {
        if (isContinue == false)
        {
            //init the data structure to generate the pieces
            topConnector = new bool[rows, cols];
            // Indexed as [x, y], which works because rows and cols are always equal here.
            rightConnector = new bool[rows, cols];

            //set the starting positions
            startPosX = -(rows * 0.5f) + 0.5f;
            // The same centring formula is used for both axes.
            startPosY = -(cols * 0.5f) + 0.5f;

            //calculate a small offset that we need add to the uv`s for packing all the possible uv layout coords
            uvOffset = 0.5f / cols;
            
            sourceMat.mainTexture = tex.texture;
            // The background scales in direct proportion to the grid size. For example, 4 columns
            // gives 0.3906.
            float scaleFactor = 0.09765f * cols;
            bgRend.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);

            bgRend.transform.position = new Vector3(0, 0, 5);
            
            // This works out to cols × 0.56. For example, 5 columns gives an orthographic size of
            // 2.8.
            gameCam.orthographicSize = cols * 0.4f + cols * 0.4f * 0.4f;
            
            MainMenuControl.Instance.ScaleBgRend(gameCam.orthographicSize);

            //init the shared data for all the pieces
            PeiceScript.Init();

            //core generation algorithm for the puzzle
            for (int y = 0; y < cols; y++)
            {

                // The outer loop goes over y and the inner loop over x, so pieces are added row by
                // row from the bottom left. Index y × rows + x is the order the continue path
                // uses.
                for (int x = 0; x < rows; x++)
                {
                
                    //we execute a 50/50 chance algorithm for choosing Ins and Outs for each piece

                    #region connectors

                    pieceTag = "Untagged";

                    //we first check if the pieces we are adjacent to have any connectors as we have then set the opposite to ours to match

                    if (x > 0)
                    {
                        // The left side is chosen from the left neighbour's right connector, so
                        // the two sides fit together.
                        if (rightConnector[x - 1, y])
                        {
                            leftMesh = leftU;
                            left = "U";
                        }
                        else
                        {
                            leftMesh = leftI;
                            left = "I";
                        }
                    }
                    else
                    {
                        leftMesh = leftR;
                        left = "R";
                        pieceTag = "Edge";
                    }

                    if (x < rows - 1)
                    {
                        int chance = Random.Range(0, 2);
                        if (chance == 0)
                        {
                            rightConnector[x, y] = true;
                            rightMesh = rightI;
                            right = "I";
                        }
                        else
                        {
                            rightConnector[x, y] = false;
                            rightMesh = rightU;
                            right = "U";
                        }
                    }
                    else
                    {
                        rightMesh = rightR;
                        right = "R";
                        pieceTag = "Edge";
                    }

                    if (y < cols - 1)
                    {
                        int chance = Random.Range(0, 2);
                        if (chance == 0)
                        {
                            topConnector[x, y] = true;
                            topMesh = topI;
                            top = "I";
                        }
                        else
                        {
                            topConnector[x, y] = false;
                            topMesh = topU;
                            top = "U";
                        }
                    }
                    else
                    {
                        topMesh = topR;
                        top = "R";
                        pieceTag = "Edge";
                    }
                    if (y > 0)
                    {
                        // The bottom side is chosen from the lower neighbour's top connector.
                        if (topConnector[x, y - 1])
                        {
                            botMesh = botU;
                            bot = "U";
                        }
                        else
                        {
                            botMesh = botI;
                            bot = "I";
                        }
                    }
                    else
                    {
                        botMesh = botR;
                        bot = "R";
                        pieceTag = "Edge";
                    }
                    #endregion

                    newPiece = Instantiate(piecePrefab).GetComponent<PeiceScript>();

                    // This cell position becomes the piece's home when InitPiece reads it. For
                    // example, cell (0,0) of a 4×4 grid is (-1.5, -1.5).
                    newPiece.transform.position = new Vector3(startPosX + x, startPosY + y, 1);

                    // The restore path reads the four letters back at indexes 0 to 3 in this same
                    // order.
                    newPiece.name = left + right + top + bot;

                    newPiece.tag = pieceTag;
                    
                    CombineMeshes(topMesh, rightMesh, botMesh, leftMesh, newPiece.mFilter, x, y);

                    

                    // Must come after positioning, because it saves the current position as home
                    // before scattering the piece.
                    newPiece.InitPiece();
                    
                    pieces.Add(newPiece);
                
                }
            
            }
        }
        else
        {
            // The saved string is read back under the same image-specific key that SavePices used.
            string saveData = PlayerPrefs.GetString("lastDificult" + MainMenuControl.selectedImage);

            // parse the entire save string and obtain all the data needed
            saveData = saveData.Replace(")",string.Empty);
            // Stripping the parentheses leaves the position as x, y, z.
            saveData = saveData.Replace("(",string.Empty);
            // RemoveEmptyEntries drops the empty piece after the trailing slash.
            string[] data = saveData.Split(puzzleDataSplit,System.StringSplitOptions.RemoveEmptyEntries);

            // The grid size comes from the piece count. For example, 16 entries give 4.
            int gridSize =  Mathf.RoundToInt(Mathf.Sqrt(data.Length));
            
            // Set before PeiceScript.Init so that its edges-button check sees the restored count.
            PeiceScript.totalPieces = data.Length;
            
            rows = gridSize;
            cols = gridSize;
            
            int colsCounter = 0;
            int rowsCounter = 0;

            //set the starting positions
            startPosX = -(rows * 0.5f) + 0.5f;
            startPosY = -(cols * 0.5f) + 0.5f;

            //calculate a small offset that we need add to the uv`s for packing all the possible uv layout coords
            uvOffset = 0.5f / cols;
            
            sourceMat.mainTexture = tex.texture;
            float scaleFactor = 0.09765f * cols;
            bgRend.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);

            bgRend.transform.position = new Vector3(0, 0, 5);
            
            gameCam.orthographicSize = cols * 0.4f + cols * 0.4f * 0.4f;
            
            MainMenuControl.Instance.ScaleBgRend(gameCam.orthographicSize);

            //init the shared data for all the pieces
            PeiceScript.Init();
            
            for (int i = 0; i < data.Length; i++)
            {
                // Splits an entry into name, position and angle.
                string[] pieceData =  data[i].Split(pieceDataSplit,System.StringSplitOptions.RemoveEmptyEntries);

                #region connectors

                pieceTag = "Untagged";
                
                if (pieceData[0][0] == 'U')
                {
                    leftMesh = leftU;
                }
                else if(pieceData[0][0] == 'I')
                {
                    leftMesh = leftI;
                }
                else
                {
                    leftMesh = leftR;
                    pieceTag = "Edge";
                }

                if (pieceData[0][1] == 'U')
                {
                    rightMesh = rightU;
                }
                else if(pieceData[0][1] == 'I')
                {
                    rightMesh = rightI;
                }
                else
                {
                    rightMesh = rightR;
                    pieceTag = "Edge";
                }
                
                if (pieceData[0][2] == 'U')
                {
                    topMesh = topU;
                }
                else if(pieceData[0][2] == 'I')
                {
                    topMesh = topI;
                }
                else
                {
                    topMesh = topR;
                    pieceTag = "Edge";
                }
                
                
                if (pieceData[0][3] == 'U')
                {
                    botMesh = botU;
                }
                else if(pieceData[0][3] == 'I')
                {
                    botMesh = botI;
                }
                else
                {
                    botMesh = botR;
                    pieceTag = "Edge";
                }
                
                #endregion

                newPiece = Instantiate(piecePrefab).GetComponent<PeiceScript>();

                // Keeping the letters as the name lets the next save write them again.
                newPiece.name = pieceData[0];
                
                newPiece.tag = pieceTag;
                
                // Only x and y are used. The saved z is ignored and the piece goes back to z 1.
                string[] posData = pieceData[1].Split(posDataSplit, System.StringSplitOptions.RemoveEmptyEntries);
                
                // Vector3.ToString writes invariant numbers, so they are parsed the same way.
                newPiece.transform.position = new Vector3(float.Parse(posData[0], System.Globalization.CultureInfo.InvariantCulture),
                    float.Parse(posData[1], System.Globalization.CultureInfo.InvariantCulture), 1);

                // The angle is parsed with the current culture, the same culture float text is
                // written with during saving.
                newPiece.transform.eulerAngles = new Vector3(0,0,float.Parse(pieceData[2]));

                // The home cell comes from the counters. For example, entry 5 of a 4×4 grid gives
                // cell (1,1). This call must follow the position and angle assignments, because it
                // tests them.
                newPiece.InitPieceForContinue(new Vector3(startPosX + rowsCounter, startPosY + colsCounter));
                
                CombineMeshes(topMesh, rightMesh, botMesh, leftMesh, newPiece.mFilter, rowsCounter, colsCounter);

                pieces.Add(newPiece);
                
                rowsCounter ++;

                // After gridSize entries, the column counter wraps and the next row begins.
                if (rowsCounter == gridSize)
                {
                    rowsCounter = 0;
                    ++colsCounter;
                }

            }
        }
    }

    //combine the meshe`s of the pieces
    private void CombineMeshes(MeshFilter top, MeshFilter right, MeshFilter bot, MeshFilter left, MeshFilter target,
        int posX, int posY)
    {
        // The fill order matches the slot order that Generate and GenerateSplash assume.
        combine[0].mesh = top.sharedMesh;
        // Each source filter's world matrix is baked into the mesh, so moving those source objects
        // changes every generated piece.
        combine[0].transform = top.transform.localToWorldMatrix;

        combine[1].mesh = right.sharedMesh;
        combine[1].transform = right.transform.localToWorldMatrix;

        combine[2].mesh = bot.sharedMesh;
        combine[2].transform = bot.transform.localToWorldMatrix;

        combine[3].mesh = left.sharedMesh;
        combine[3].transform = left.transform.localToWorldMatrix;

        // Every call creates a new mesh owned by the target. DestroyAllPiecesStatic frees the
        // meshes of puzzle pieces.
        target.sharedMesh = new Mesh();

        // The four sides are merged into a single submesh, with their matrices applied.
        target.sharedMesh.CombineMeshes(combine, true, true);

        target.transform.localScale = Vector3.one;

        //scale down and set the ofsets for the uv`s

        Vector3[] verts = target.sharedMesh.vertices;

        // UVs are rebuilt from the vertex positions, replacing whatever UVs the source meshes had.
        Vector2[] uvs = new Vector2[verts.Length];

        // For example, cell 1 of 4 gives 0.25 + 0.125 = 0.375, so a vertex at local x 0 lands in
        // the middle of that cell's 0.25–0.5 band.
        float offsetx = ((float)posX / cols) + uvOffset;

        // For example, row 0 of 4 gives 0.25 - 0.125 = 0.125, the middle of the 0–0.25 band.
        float offsety = ((1f + posY) / rows) - uvOffset;

        for (int i = 0; i < verts.Length; i++)
        {
            // Dividing by the grid size makes one local unit equal one cell of the image.
            uvs[i] = new Vector2((verts[i].x / cols) + offsetx, (verts[i].y / rows) + offsety);
        }

        target.sharedMesh.uv = uvs;
    }

    public static void ShowOnlyEdges()
    {
        for (int i = 0; i < pieces.Count; i++)
        {
            // Hides every piece not tagged Edge. ShowAllPieces undoes this.
            if (pieces[i].tag != "Edge")
            {
                pieces[i].gameObject.SetActive(false);
            }
        }
    }

    public static void ShowAllPieces()
    {
        for (int i = 0; i < pieces.Count; i++)
        {
            pieces[i].gameObject.SetActive(true);
        }
    }

    //generate the splash startup piece
    public void GenerateSplash()
    {
        //init the array
        combine = new CombineInstance[4];
        
        // The list is only made sure to exist here. Splash pieces are never added to it, so
        // DestroyAllPieces leaves them alone.
        if (pieces == null)
        {
            pieces = new List<PeiceScript>();
        }

        // The splash always uses a fixed 10×10 grid.
        cols = 10;
        rows = 10;

        //generate the main structure as we did before
        topConnector = new bool[rows, cols];
        rightConnector = new bool[rows, cols];

        startPosX = -(rows * 0.5f) + 0.5f;
        startPosY = -(cols * 0.5f) + 0.5f;

        uvOffset = 0.5f / cols;

        // Here x is the vertical index and y the horizontal one. The arrays are indexed [y, x], so
        // the connector rules match Generate with the axes renamed.
        for (int x = 0; x < cols; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                #region connectors

                pieceTag = "Untagged";
                
                if (y > 0)
                {
                    if (rightConnector[y - 1, x])
                    {
                        leftMesh = leftU;
                        left = "U";
                    }
                    else
                    {
                        leftMesh = leftI;
                        left = "I";
                    }
                }
                else
                {
                    leftMesh = leftR;
                    left = "R";
                    pieceTag = "Edge";
                }

                if (y < rows - 1)
                {
                    int chance = Random.Range(0, 2);
                    if (chance == 0)
                    {
                        rightConnector[y, x] = true;
                        rightMesh = rightI;
                        right = "I";
                    }
                    else
                    {
                        rightConnector[y, x] = false;
                        rightMesh = rightU;
                        right = "U";
                    }
                }
                else
                {
                    rightMesh = rightR;
                    right = "R";
                    pieceTag = "Edge";
                }

                if (x < cols - 1)
                {
                    int chance = Random.Range(0, 2);
                    if (chance == 0)
                    {
                        topConnector[y, x] = true;
                        topMesh = topI;
                        top = "I";
                    }
                    else
                    {
                        topConnector[y, x] = false;
                        topMesh = topU;
                        top = "U";
                    }
                }
                else
                {
                    topMesh = topR;
                    top = "R";
                    pieceTag = "Edge";
                }

                if (x > 0)
                {
                    if (topConnector[y, x - 1])
                    {
                        botMesh = botU;
                        bot = "U";
                    }
                    else
                    {
                        botMesh = botI;
                        bot = "I";
                    }
                }
                else
                {
                    botMesh = botR;
                    bot = "R";
                    pieceTag = "Edge";
                }
                #endregion

                newSplashPiece = Instantiate(splashPiecePrefab);

                // Places the piece on its cell of the 10×10 grid before it is parented.
                newSplashPiece.transform.position = new Vector3(startPosX + y, startPosY + x, 1);

                //we instantiate the splash as UI and we parent it for easier positioning
                newSplashPiece.name = "splash"+ left + right + top + bot;

                // Parenting keeps the world position just set.
                newSplashPiece.transform.SetParent(splashParent);
                
                // y is passed as the column and x as the row, matching the placement above.
                CombineMeshes(topMesh, rightMesh, botMesh, leftMesh, newSplashPiece.GetComponent<MeshFilter>(), y, x);

            }
        }

    }

    //grab a random piece and position it in place
    public void UseHint()
    {
        // Spends one hint if any remain. Otherwise it offers the video panel when a video is
        // available and returns either way.
        if (MainMenuControl.numberOfHints > 0)
        {
            MainMenuControl.numberOfHints--;
            MainMenuControl.Instance.RefreshHintsDisplay();
        }
        else
        {
            if (AdManager.isVideoAvailable)
            {
                MainMenuControl.Instance.ShowWatchVideoForHints();
            }
            return;
        }
        
        PeiceScript.usingHint = true;
        // Tries up to three random picks, then scans from the start or the end, chosen at random,
        // for the first unplaced piece.
        int rng = Random.Range(0, pieces.Count);

        if (pieces[rng].isInPlace == false)
        {
            // Reactivating the piece matters when edges-only mode has hidden it.
            pieces[rng].gameObject.SetActive(true);
            pieces[rng].UseHint();
        }
        else
        {
            rng = Random.Range(0, pieces.Count);
            if (pieces[rng].isInPlace == false)
            {
                pieces[rng].gameObject.SetActive(true);
                pieces[rng].UseHint();
            }
            else
            {
                rng = Random.Range(0, pieces.Count);
                if (pieces[rng].isInPlace == false)
                {
                    pieces[rng].gameObject.SetActive(true);
                    pieces[rng].UseHint();
                }
                else
                {
                    rng = Random.Range(0, 2);
                    if (rng == 0)
                    {
                        for (int i = 0; i < pieces.Count; i++)
                        {
                            if (pieces[i].isInPlace == false)
                            {
                                pieces[i].gameObject.SetActive(true);
                                pieces[i].UseHint();
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = pieces.Count - 1; i >= 0; i--)
                        {
                            if (pieces[i].isInPlace == false)
                            {
                                pieces[i].gameObject.SetActive(true);
                                pieces[i].UseHint();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
