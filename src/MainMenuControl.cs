/*
 * Drives the puzzle game's menu scene and the move between it and the in-game view. Tapping an
 * image goes through a locked-image check and a continue-or-new choice into either a fresh puzzle
 * or a resumed one. Per-image progress lives in PlayerPrefs keys that end with the static
 * selectedImage index: unlocked, bestTime, lastDificult, savedData, savedTime and useRotation. A
 * repeating one-second invoke counts play time, which SaveProgress stores and ShowPuzzleDoneMenu
 * compares against the best time. Reward-video flows clear AdManager's finish flag, show the
 * video, then read the flag after a short delay. Escape closes the topmost open panel in a fixed
 * priority order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MainMenuControl : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake, so other scripts reach this component through it once the scene has
    /// woken.
    /// </summary>
    public static MainMenuControl Instance;

    public float circleRadius;
    /// <summary>
    /// Y Euler angles indexed by the saved wheel point. Awake falls back to index 22, so the array
    /// needs at least 23 entries.
    /// </summary>
    public float[] points;
    public float scaleDefalut;

    public Sprite puzzleCompleteFrame;
    public Sprite puzzleLockedFrame;
    public Sprite puzzleUnlockedFrame;

    public GameObject gameMenu;
    public Camera mainMenu;
    public GameObject menuCanvas;
    public GameObject settingsButton;

    [Header("DificultPanel")]
    public GameObject dificultPanel;
    public GameObject useRotToggle;
    public SliderScript slider;
    public Image dificultyImagePreview;

    /// <summary>
    /// Shared by every flow below as the index into importedSet.setImages and as the suffix of the
    /// per-image PlayerPrefs keys. CheckIfCanContinue sets it.
    /// </summary>
    public static int selectedImage;

    [Header("SetttingsMenu")]
    public GameObject settingsMenu;
    public Image soundImage;
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public Image effectsImage;

    [Header("PuzzleDoneMenu")]
    public GameObject puzzleDoneMenu;
    public Image puzzleDoneImgPreview;
    public GameObject puzzleDoneEffect;

    [Header("ContinuePuzzleMenu")]
    public GameObject continuePuzzleMenu;
    public Image continuePuzzlePreview;
    public Text savedTimeDisplay;
    public Text savedDataDisplay;

    [Header("SaveProgressMenu")]
    public GameObject saveProgressPanel;

    [Header("GameOptions")]
    public SpriteRenderer bgTextureRend;
    public Sprite[] bgTextures;
    public GameObject gameOptionsPanel;
    public Text currentBgDisplay;
    /// <summary>
    /// Index into bgTextures, loaded from "currentBgID" and wrapped by ChangeBgTexture.
    /// </summary>
    private int currentBgTexID;
    public GameObject edgesToggle;
    public GameObject previewToggle;
    public SpriteRenderer previewRend;
    /// <summary>
    /// Set by DoStart to 15% of the screen height, for example 240 on a 1600-pixel-high screen.
    /// </summary>
    private float yLimit;

    public SlidingPreviewControl slidingPreview;
    public Text hintsDisplay;
    /// <summary>
    /// Static hint count mirrored to the "numberOfHints" pref by RefreshHintsDisplay.
    /// </summary>
    public static int numberOfHints;
    public GameObject hintWatchVideoButton;
    public GameObject watchVideoForHintsPanel;
    public GameObject videoForHintsCompletedPanel;
     public GameObject videoForHintsNotCompleted;

     public GameObject tutorialMenu;

     public Button useEdgesButton;
   
    [Header("TimerMenu")]
    public Text timerGameDisplay;
    [Header("UnlockMenu")]
    public GameObject watchVideoPanel;
    public Button watchVideoButton;
    public Text watchVideoText;

    [Header("RateMenu")]
    public GameObject rateMenu;
    [Header("ExitMenu")]
    public GameObject exitMenu;





    /// <summary>
    /// Elapsed play time of the current puzzle. It keeps its value after Home stops the ticking, so
    /// completion and save code can still read it.
    /// </summary>
    TimeSpan timer;
    TimeSpan oneSecond;
    TimeSpan oneMinute;

    public Transform newImgHolder;

    bool snap = false;
    Vector3 startPos;
    Vector3 currentPos;
    Quaternion targetRot;

    int nextPoint;
    /// <summary>
    /// Rotation choice for the current puzzle. The pref encoding is inverted: "useRotation" 0 means
    /// rotation on.
    /// </summary>
    public static bool useRot;
    bool isSettingsOpenedFromGame;
    /// <summary>
    /// Filled by MoveImageToGalery and reused by OpenShareMore. Sharing before a gallery save
    /// passes a null name.
    /// </summary>
    string shareName;

    /// <summary>
    /// Runs before Start, so the wheel angle and the hint count are ready before any menu is built.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        timer = TimeSpan.Zero;
        oneSecond = new TimeSpan(0, 0, 1);
        oneMinute = new TimeSpan(0, 1, 0);

        if (PlayerPrefs.HasKey("lastWheelPoint"))
        {
            // The wheel angle comes from the last saved point index. Without a saved key, index 22
            // is used.
            nextPoint = PlayerPrefs.GetInt("lastWheelPoint");
        }
        else
        {
            nextPoint = 22;
        }

        transform.eulerAngles = new Vector3(0, points[nextPoint], 0);
        puzzleDoneEffect.SetActive(false);
        settingsButton.SetActive(false);

        if (PlayerPrefs.HasKey("numberOfHints"))
        {
            numberOfHints = PlayerPrefs.GetInt("numberOfHints");
        }
        else
        {
            // On first launch the player is seeded with three hints, and the value is saved at
            // once so it persists even if the session ends early.
            PlayerPrefs.SetInt("numberOfHints", 3);
            PlayerPrefs.Save();
            numberOfHints = 3;
        }
        RefreshHintsDisplay();
        AdManager.HideBanner();
        AdManager.ShowInterstitialFirstStart();
    }

    void Start()
    {

        // The sound pref is inverted: 0 means on. A missing key reads as 0, so audio starts
        // enabled on a fresh install.
        if (PlayerPrefs.GetInt("SoundOn")==0)
        {
            AudioManager.Instance.EnableAudio();
            soundImage.sprite = soundOnSprite;
        }
        else
        {
            AudioManager.Instance.MuteAudio();
            soundImage.sprite = soundOffSprite;
        }

        // Same inverted encoding as SoundOn: 0 or a missing key leaves effects enabled.
        if (PlayerPrefs.GetInt("EffectsOn") == 0)
        {
            AudioManager.Instance.EnableEffects();
            effectsImage.sprite = soundOnSprite;
        }
        else
        {
            AudioManager.Instance.MuteEffects();
            effectsImage.sprite = soundOffSprite;
        }
        DoStart();
    
    }

    /// <summary>
    /// Public so the menu can be rebuilt after a scene change. It closes all popups, refreshes
    /// every image frame from saved progress and counts launches for the rate prompt.
    /// </summary>
    public void DoStart()
    {
        settingsButton.SetActive(true);
        snap = false;

        dificultPanel.SetActive(false);
        yLimit = Screen.height * 0.15f;

        settingsMenu.SetActive(false);
        dificultPanel.SetActive(false);
        puzzleDoneMenu.SetActive(false);
        continuePuzzleMenu.SetActive(false);
        saveProgressPanel.SetActive(false);
        watchVideoPanel.SetActive(false);
        rateMenu.SetActive(false);
        exitMenu.SetActive(false);
        slidingPreview.Init();
        // Children are looked up by name, so they must be named "0" to count-1. A missing name
        // makes t null and the GetChild calls fail.
        for (int i = 0; i < newImgHolder.childCount; i++)
        {
            Transform t = newImgHolder.Find(i.ToString());

            // Set the bestFrame
            if (PlayerPrefs.HasKey("bestTime" + i))
            {
                // bestTime is stored in whole seconds and shown as a TimeSpan, for example 95
                // becomes "00:01:35".
                t.GetChild(0).GetComponent<Image>().sprite = puzzleCompleteFrame;
                t.GetChild(0).GetChild(0).gameObject.SetActive(true);
                t.GetChild(0).GetChild(0).GetComponent<Text>().text = TimeSpan.FromSeconds(PlayerPrefs.GetInt("bestTime" + i)).ToString();
            }
            else
            {
                // if the image is not unlocked and its index is over 15 set the locked frame otherwise set unlocked frame
                if (i > 15)
                {
                    // A missing "unlocked" key reads as 0, so images above index 15 start locked
                    // until UnlockImageAfterVideo writes 1.
                    if (PlayerPrefs.GetInt("unlocked" + i) == 0)
                    {
                        t.GetChild(0).GetComponent<Image>().sprite = puzzleLockedFrame;
                        t.GetChild(0).GetChild(0).gameObject.SetActive(false);
                    }
                    else
                    {
                        t.GetChild(0).GetComponent<Image>().sprite = puzzleUnlockedFrame;
                        t.GetChild(0).GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    t.GetChild(0).GetComponent<Image>().sprite = puzzleUnlockedFrame;
                    t.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
            }


        }

        // The launch counter grows only while the player has neither rated nor opted out. For
        // example, a stored 2 becomes 3 and opens the prompt, and every later start shows it again
        // until one of those flags is set.
        if ( PlayerPrefs.GetInt("dontRateEver")==0 && PlayerPrefs.GetInt("rated")==0)
        { 
            int n = PlayerPrefs.GetInt("noOfStarts");
            n++;
            if (n >= 3)
            {
                rateMenu.SetActive(true);
            }

            PlayerPrefs.SetInt("noOfStarts", n);
        }
        Debug.Log("GOT HERERERERE");
    }

    /// <summary>
    /// Returns a point on a horizontal circle in the XZ plane, with the angle in degrees measured
    /// from +Z toward +X. For example, angle 90 and radius 2 give center + (2, 0, 0).
    /// </summary>
    Vector3 PointOnCircle(Vector3 center, float angle,float radius)
    {
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
        pos.y = center.y;
        pos.z = center.z + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
        return pos;
    }

    /// <summary>
    /// The toggle object's active state is itself the stored choice, and SelectPuzzle reads it.
    /// </summary>
    public void ToggleRotation()
    {
        useRotToggle.SetActive(!useRotToggle.activeSelf);
    }

    public void RefreshHintsDisplay()
    {
        hintsDisplay.text = numberOfHints.ToString();
        // Writes the pref without PlayerPrefs.Save, so it reaches disk on the next Save call
        // elsewhere.
        PlayerPrefs.SetInt("numberOfHints", numberOfHints);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }


    }

    /// <summary>
    /// Starts a new game for selectedImage with the difficulty and rotation chosen in the
    /// difficulty panel, then switches from the menu camera to the game view.
    /// </summary>
    public void SelectPuzzle()
    {
        AdManager.HideBanner();
        mainMenu.gameObject.SetActive(false);

        useRot = useRotToggle.activeSelf;
        PeiceScript.totalPieces = SliderScript.noOfPieces;
        if (useRot)
        {
            // Inverted encoding, matched by ContinuePuzzle: 0 stores rotation on and 1 stores
            // rotation off.
            PlayerPrefs.SetInt("useRotation" + selectedImage, 0);
            tutorialMenu.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("useRotation" + selectedImage, 1);
            tutorialMenu.SetActive(false);
        }
        // The grid side is the rounded square root of the piece count. For example, 9 gives 3 and
        // 36 gives 6, while a non-square 50 rounds to 7. The false argument is what ContinuePuzzle
        // passes as true.
        gameMenu.GetComponent<PieceGenerator>().GeneratePuzzle( Mathf.RoundToInt(  Mathf.Sqrt(SliderScript.noOfPieces))  ,AssetsHolder.Instance.importedSet.setImages[selectedImage],false);
        slidingPreview.GetComponent<Image>().sprite = AssetsHolder.Instance.importedSet.setImages[selectedImage];
        // "UseSlidingPreview" 0 (or missing) shows the sliding preview. ToggleSlidingPreview
        // writes 1 to hide it.
        if (PlayerPrefs.GetInt("UseSlidingPreview")==0)
        {
            slidingPreview.ShowPanel(false);
        }
        else
        {
            slidingPreview.gameObject.SetActive(false);
        }
        
        
        gameMenu.SetActive(true);
        menuCanvas.SetActive(false);
        dificultPanel.SetActive(false);
        saveProgressPanel.SetActive(false);
        gameOptionsPanel.SetActive(false);
        edgesToggle.SetActive(false);
        previewToggle.SetActive(true);
        previewRend.enabled = true;

        // Resets the elapsed time to zero before ticking starts.
        StartTimer(false);
        // Flushes the useRotation pref written above, so a later resume restores the same setting.
        PlayerPrefs.Save();
        AdManager.FlurryStackedEvent("PuzzleSelected", selectedImage.ToString());
    }

    /// <summary>
    /// Returns to the menu view. Cancelling the invoke stops the play timer but keeps its value,
    /// which ShowPuzzleDoneMenu and SaveProgress read after calling this.
    /// </summary>
    public void Home()
    {
        CancelInvoke("TimerTick");
        mainMenu.gameObject.SetActive(true);
        gameMenu.SetActive(false);
        menuCanvas.SetActive(true);
        dificultPanel.SetActive(false);
        watchVideoPanel.SetActive(false);
        continuePuzzleMenu.SetActive(false);
        rateMenu.SetActive(false);
        exitMenu.SetActive(false);
        saveProgressPanel.SetActive(false);
        AdManager.ShowInterstitial();
    }

    /// <summary>
    /// Entry point when an image is tapped. Locked images get the unlock panel, images with a saved
    /// game get the continue menu, and all others get the difficulty panel.
    /// </summary>
    public void CheckIfCanContinue(int imgIndex)
    {
        selectedImage = imgIndex;
        if (!AdManager.isVideoAvailable)
        {
            // The flag is read right after this call, so the panels reflect whatever
            // isVideoAvailable holds at that moment.
            AdManager.CheckIfVideoAvailable();
        }
        // Only images above index 15 can be locked. The method returns here so no game options or
        // saved-game panels open for them.
        if ( selectedImage>15 &&  PlayerPrefs.GetInt("unlocked" + selectedImage) == 0)
        {
            if (AdManager.isVideoAvailable)
            {
                watchVideoPanel.SetActive(true);
                watchVideoButton.gameObject.SetActive(true);
                watchVideoText.text = "Watch video to unlock this image?";
            }
            else
            {
                watchVideoPanel.SetActive(true);
                watchVideoButton.gameObject.SetActive(false);
                watchVideoText.text = "Sorry,there is no video available at this moment...";
            }
            
            return;
        }


        if (AdManager.isVideoAvailable)
        {
            hintWatchVideoButton.SetActive(true);
        }
        else
        {
            hintWatchVideoButton.SetActive(false);
        }
        watchVideoForHintsPanel.SetActive(false);
        videoForHintsNotCompleted.SetActive(false);
        videoForHintsCompletedPanel.SetActive(false);
        // Restores the last chosen background. The stored index must be below bgTextures.Length,
        // and a missing key gives the first texture.
        currentBgTexID = PlayerPrefs.GetInt("currentBgID");
        currentBgDisplay.text = ((currentBgTexID + 1) + "/" + bgTextures.Length);
        bgTextureRend.sprite = bgTextures[currentBgTexID];


        // ShowPuzzleDoneMenu and DontSaveProgress delete lastDificult, so its presence means there
        // is a saved game to resume.
        if (PlayerPrefs.HasKey("lastDificult" + selectedImage))
        {
            continuePuzzleMenu.SetActive(true);
            // savedData holds "placed/total" as written by SaveProgress, for example "Pieces
            // 12/36".
            savedDataDisplay.text = "Pieces "+PlayerPrefs.GetString("savedData" + selectedImage);
            continuePuzzlePreview.sprite = AssetsHolder.Instance.importedSet.setImages[selectedImage];
            savedTimeDisplay.text = TimeSpan.FromSeconds(PlayerPrefs.GetInt("savedTime" + selectedImage)).ToString();
            AdManager.ShowBanner();
        }
        else
        {
            ShowDificultPanel();
        }
    }

    /// <summary>
    /// Resumes the saved game for selectedImage. Rotation comes from the stored pref rather than
    /// the difficulty toggle.
    /// </summary>
    public void ContinuePuzzle()
    {
        AdManager.HideBanner();
        if ( PlayerPrefs.GetInt("useRotation" + selectedImage) == 0 )
        {
            useRot = true;
        }
        else
        {
            useRot = false;
        }

        // The grid size is taken from SliderScript.noOfPieces as it currently stands, with true
        // where SelectPuzzle passes false.
        gameMenu.GetComponent<PieceGenerator>().GeneratePuzzle(Mathf.RoundToInt(Mathf.Sqrt(SliderScript.noOfPieces)), AssetsHolder.Instance.importedSet.setImages[selectedImage],true);
        slidingPreview.GetComponent<Image>().sprite = AssetsHolder.Instance.importedSet.setImages[selectedImage];
        if (PlayerPrefs.GetInt("UseSlidingPreview") == 0)
        {
            slidingPreview.ShowPanel(false);
        }
        else
        {
            slidingPreview.gameObject.SetActive(false);
        }
        mainMenu.gameObject.SetActive(false);
        gameMenu.SetActive(true);
        menuCanvas.SetActive(false);
        continuePuzzleMenu.SetActive(false);
        saveProgressPanel.SetActive(false);
        gameOptionsPanel.SetActive(false);
        edgesToggle.SetActive(false);
        previewToggle.SetActive(true);
        previewRend.enabled = true;

        // Resumes counting from the stored savedTime seconds instead of zero.
        StartTimer(true);
        AdManager.FlurryStackedEvent("PuzzleContinue", selectedImage.ToString());
    }

    /// <summary>
    /// Both branches start the same one-second repeating tick and differ only in the starting time.
    /// Home's CancelInvoke is what stops it.
    /// </summary>
    void StartTimer(bool isContinue)
    {
        if (isContinue)
        {
            timer = TimeSpan.FromSeconds(PlayerPrefs.GetInt("savedTime" + selectedImage));
            timerGameDisplay.text = timer.ToString();
            // A zero first delay makes the first tick come almost at once, so a resumed 95 seconds
            // shows 00:01:36 right away.
            InvokeRepeating("TimerTick", 0, 1);
        }
        else
        {
            timer = TimeSpan.Zero;
            timerGameDisplay.text = timer.ToString();
            InvokeRepeating("TimerTick", 0, 1);
        }
    }

    void TimerTick()
    {
        // Time is paused while the save-progress prompt or the settings menu is open. Each other
        // tick adds one second and plays the tick sound.
        if (!saveProgressPanel.activeSelf  && ! settingsMenu.activeSelf )
        {
            timer = timer.Add(oneSecond);
            timerGameDisplay.text = timer.ToString();
            AudioManager.Instance.PlayTimerTickSound();
        }
    }

    /// <summary>
    /// Clears the finish flag first so a result from an earlier video cannot unlock this image.
    /// UnlockImageAfterVideo then reads the flag 0.6 seconds later.
    /// </summary>
    public void WatchVideoToUnlock()
    {
        AdManager.didFinishWatchingVideo = false;
        AdManager.ShowRewardVideo();
        Invoke("UnlockImageAfterVideo", 0.6f );
    }

    /// <summary>
    /// On success it persists the unlock, swaps the frame from locked to unlocked and goes straight
    /// to the difficulty panel. On failure it reopens the panel with only a message.
    /// </summary>
    public void UnlockImageAfterVideo()
    {
        watchVideoPanel.SetActive(false);
        if (AdManager.didFinishWatchingVideo)
        {
            Transform t = newImgHolder.Find(selectedImage.ToString());
            PlayerPrefs.SetInt("unlocked" + selectedImage, 1);
            t.GetChild(0).GetComponent<Image>().sprite = puzzleUnlockedFrame;
            t.GetChild(0).GetChild(0).gameObject.SetActive(false);
            ShowDificultPanel();
            AdManager.FlurryStackedEvent("VideoToUnlock", selectedImage.ToString());
        }
        else
        {
            watchVideoPanel.SetActive(true);
            watchVideoButton.gameObject.SetActive(false);
            watchVideoText.text = "Something went wrong while you were watching video...";
        }

    }

    /// <summary>
    /// Each opening resets the choices to 9 pieces, slider position 0 and rotation off, so earlier
    /// selections are not carried over.
    /// </summary>
    public void ShowDificultPanel()
    {
        AdManager.ShowBanner();
        SliderScript.noOfPieces = 9;
        continuePuzzleMenu.SetActive(false);
        dificultPanel.SetActive(true);
        slider.SetSliderValue(0);
        dificultyImagePreview.sprite = AssetsHolder.Instance.importedSet.setImages[selectedImage];
        useRotToggle.SetActive(false);
       
    }

    public void CloseDificultPanel()
    {
        dificultPanel.SetActive(false);
    }

    public void ShowSettingsMenu( bool isFromGame)
    {
        // Remembered so CloseSettingsMenu knows whether to restore the game view. TimerTick pauses
        // while settingsMenu is active.
        isSettingsOpenedFromGame = isFromGame;
        AdManager.ShowBanner();
        if (isFromGame)
        {
            // When opened from a game, the menu camera and canvas are brought back and the game
            // view is hidden so the settings panel is visible.
            menuCanvas.SetActive(true);
            mainMenu.gameObject.SetActive(true);
            dificultPanel.SetActive(false);
            continuePuzzleMenu.SetActive(false);
            puzzleDoneMenu.SetActive(false);
            gameMenu.SetActive(false);
        }
            settingsMenu.SetActive(true);

        if (PlayerPrefs.GetInt("SoundOn") == 0)
        {
            soundImage.sprite = soundOnSprite;
        }
        else
        {
            soundImage.sprite = soundOffSprite;
        }

    }

    public void CloseSettingsMenu()
    {
        settingsMenu.SetActive(false);
        // Reverses the view swap made by ShowSettingsMenu when it was opened from the game.
        if (isSettingsOpenedFromGame)
        {
            menuCanvas.SetActive(false);
            gameMenu.SetActive(true);
            mainMenu.gameObject.SetActive(false);
        }
        else
        {
            
        }
        AdManager.HideBanner();
    }

    public void ToggleAudio()
    {
        // Flips the inverted SoundOn flag, applies it to AudioManager and saves at once.
        if (PlayerPrefs.GetInt("SoundOn") == 0)//audio on
        {
            PlayerPrefs.SetInt("SoundOn", 1);
            AudioManager.Instance.MuteAudio();
            soundImage.sprite = soundOffSprite;
        }
        else
        {
            PlayerPrefs.SetInt("SoundOn", 0);
            AudioManager.Instance.EnableAudio();
            soundImage.sprite = soundOnSprite;
        }
        PlayerPrefs.Save();
    }

    public void ToggleEffects()
    {
        // Same inverted flip as ToggleAudio, for the effects channel.
        if (PlayerPrefs.GetInt("EffectsOn") == 0)//effects on
        {
            PlayerPrefs.SetInt("EffectsOn", 1);
            AudioManager.Instance.MuteEffects();
            effectsImage.sprite = soundOffSprite;
           
        }
        else
        {
            PlayerPrefs.SetInt("EffectsOn", 0);
            AudioManager.Instance.EnableEffects();
            effectsImage.sprite = soundOnSprite;
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Finishes the current puzzle. It clears the saved-game keys, returns home, which stops the
    /// timer, removes the pieces and updates the image's best-time frame.
    /// </summary>
    public void ShowPuzzleDoneMenu()
    {
        AdManager.ShowBanner();
        PlayerPrefs.DeleteKey("lastDificult" + selectedImage);
        PlayerPrefs.DeleteKey("savedData" + selectedImage);

        Home();
        PieceGenerator.DestroyAllPiecesStatic();

        //update the best frame
        Transform t = newImgHolder.Find(selectedImage.ToString());
        t.GetChild(0).GetComponent<Image>().sprite = puzzleCompleteFrame;
        t.GetChild(0).GetChild(0).gameObject.SetActive(true);
        // A new best is stored only when none exists or the new time is strictly lower. For
        // example, a best of 120 with a timer of 00:01:45 stores 105, while an equal time leaves
        // the best unchanged.
        if (!PlayerPrefs.HasKey("bestTime"+selectedImage))
        {
            // Seconds are rounded to a whole int because the prefs store ints.
            PlayerPrefs.SetInt("bestTime" + selectedImage, Mathf.RoundToInt((float)timer.TotalSeconds));
        }
        else
        {
            if( TimeSpan.FromSeconds(PlayerPrefs.GetInt("bestTime" + selectedImage) ) > timer)
            {
                PlayerPrefs.SetInt("bestTime" + selectedImage, Mathf.RoundToInt((float)timer.TotalSeconds));
            }
        }

        t.GetChild(0).GetChild(0).GetComponent<Text>().text = TimeSpan.FromSeconds(PlayerPrefs.GetInt("bestTime" + selectedImage)).ToString();
        puzzleDoneMenu.SetActive(true);
        puzzleDoneImgPreview.sprite = AssetsHolder.Instance.importedSet.setImages[selectedImage];
    }

    public void ClosePuzzleDoneMenu()
    {
        puzzleDoneMenu.SetActive(false);
        AdManager.HideBanner();
    }

    public void PlayClickAudio()
    {
        AudioManager.Instance.PlayClickAudio();
    }

    public void ScaleBgRend(float camScale)
    {
        // The background scales at a quarter of the camera value, for example camScale 8 gives a
        // scale of 2.
        bgTextureRend.transform.localScale = new Vector3(camScale * 0.25f, camScale * 0.25f, 1);
    }

    public void ShowSaveProgressMenu()
    {
        saveProgressPanel.SetActive(true);
        AdManager.HideBanner();
    }

    public void CloseSaveProgressMenu()
    {
        saveProgressPanel.SetActive(false);
        AdManager.HideBanner();
    }

    /// <summary>
    /// Stores the pieces, then stops the timer through Home, then records progress. savedData and
    /// savedTime are what CheckIfCanContinue later shows in the continue menu.
    /// </summary>
    public void SaveProgress()
    {
        //save the scene

        PieceGenerator.SavePices();
        Home();
        //save the save point
        PlayerPrefs.SetString("savedData" + selectedImage, PeiceScript.piecesInPlace + "/" + PeiceScript.totalPieces);
        PlayerPrefs.SetInt("savedTime" + selectedImage, Mathf.RoundToInt((float)timer.TotalSeconds));
    }

    /// <summary>
    /// Removes every saved-game key, so the next tap on this image opens the difficulty panel
    /// instead of the continue menu.
    /// </summary>
    public void DontSaveProgress()
    {
        PlayerPrefs.DeleteKey("lastDificult" + selectedImage);
        PlayerPrefs.DeleteKey("savedData" + selectedImage);
        PlayerPrefs.DeleteKey("savedTime" + selectedImage);
        PieceGenerator.DestroyAllPiecesStatic();
        Home();

    }

    public void ChangeBgTexture()
    {
        // Cycles through the backgrounds and wraps to the first. With 3 textures, index 2 becomes
        // 0 and the display shows "1/3".
        currentBgTexID++;
        if (currentBgTexID >= bgTextures.Length)
        {
            currentBgTexID = 0;
        }
        currentBgDisplay.text = ((currentBgTexID + 1) + "/" + bgTextures.Length);
        bgTextureRend.sprite = bgTextures[currentBgTexID];
        PlayerPrefs.SetInt("currentBgID", currentBgTexID);
    }

    public void ToggleGameOptionsPanel()
    {
        gameOptionsPanel.SetActive(!gameOptionsPanel.activeSelf);
       
        
        // Availability is refreshed on every open or close so the hint video button matches the
        // current state.
        AdManager.CheckIfVideoAvailable();
        if (AdManager.isVideoAvailable)
        {
            ActivateHintVideoButton();
        }
        else
        {
            hintWatchVideoButton.SetActive(false);
        }

    }

    public void ToggleEdges()
    {
        // The toggle object's state is also the edges-only state passed to PieceGenerator.
        edgesToggle.SetActive(!edgesToggle.activeSelf);
        if (edgesToggle.activeSelf)
        {
            PieceGenerator.ShowOnlyEdges();
        }
        else
        {
            PieceGenerator.ShowAllPieces();
        }
    }
    public void TogglePreview()
    {
        previewToggle.SetActive(!previewToggle.activeSelf);
        previewRend.enabled = previewToggle.activeSelf;
    }

    /// <summary>
    /// Scales the selected image into a 512x512 temporary render texture with Blit, reads it back
    /// into a Texture2D, and hands it to the Android activity as a Bitmap with shareName.
    /// </summary>
    public void MoveImageToGalery()
    {
        RenderTexture tempRT = RenderTexture.GetTemporary(512, 512);
        // ReadPixels copies from the active render texture, so tempRT must stay active until the
        // read below.
        RenderTexture.active = tempRT;
        tempRT.DiscardContents();
        Graphics.Blit(AssetsHolder.Instance.importedSet.setImages[selectedImage].texture, tempRT);


        Texture2D tex = new Texture2D(512, 512);
        tex.ReadPixels(new Rect(0, 0, tempRT.width, tempRT.height), 0, 0);
        tex.Apply();
        // Clears the active target before releasing the temporary texture so nothing keeps
        // rendering into a released buffer.
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(tempRT);

        // For example, set "Animals" with image 4 gives "AnimalsPuzzle4", which OpenShareMore
        // later reuses.
        shareName = AssetsHolder.Instance.importedSet.setName + "Puzzle" + selectedImage.ToString();


        AndroidJavaObject map = Texture2DToAndroidBitmap(tex);
        object[] args = new object[2];

        args[0] = map;
        args[1] = shareName;

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("createDirectoryAndSaveFile", args);
            }
        }
        // Frees the Java reference and the managed texture created above, since both are owned by
        // this method.
        map.Dispose();
        Destroy(tex);
    }

    /// <summary>
    /// Encodes the texture to PNG bytes and decodes them with BitmapFactory.decodeByteArray into a
    /// Java Bitmap. The caller owns the result and must dispose it.
    /// </summary>
    public static AndroidJavaObject Texture2DToAndroidBitmap(Texture2D texture2D)
    {
        byte[] encoded = texture2D.EncodeToPNG();
        using (AndroidJavaClass bfFactory = new AndroidJavaClass("android.graphics.BitmapFactory"))
        {
            return bfFactory.CallStatic<AndroidJavaObject>("decodeByteArray", encoded, 0, encoded.Length);
        }
    }

    public void OpenShareMore()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Shares the file last saved by MoveImageToGalery through its shareName.
                jo.Call("ShareMore",  shareName);
            }
        }
    }

    public void ToggleSlidingPreview()
    {
        // Stores 1 when hiding and 0 when showing. SelectPuzzle and ContinuePuzzle read this to
        // decide whether the preview starts visible.
        if (slidingPreview.gameObject.activeSelf)
        {
            PlayerPrefs.SetInt("UseSlidingPreview", 1);
            slidingPreview.HidePanel();
        }
        else
        {
            PlayerPrefs.SetInt("UseSlidingPreview", 0);
            slidingPreview.ShowPanel(true);
        }
    }


    public void RateApp() //Called only from the prompt !!
    {
        rateMenu.SetActive(false);
        // The activity call is skipped in the Editor, where there is no Android activity. The
        // rated flag is still saved so the prompt stops.
        if (!Application.isEditor)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Rate", string.Empty);
                }
            }
        }
        // Setting rated stops DoStart from counting launches and showing the prompt.
        PlayerPrefs.SetInt("rated", 1);
        PlayerPrefs.Save();
        AdManager.FlurrySingle("RateClicked");

    }

    public void ShareApp()
    {
        // Skipped in the Editor for the same reason as RateApp.
        if (!Application.isEditor)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Share", string.Empty);
                }
            }
        }
    }

    public void OpenMoreGames()
    {
        AdManager.MoreGames();
    }

    public void RateLater()
    {
        // Leaves both flags unset, so DoStart shows the prompt again on the next start.
        rateMenu.SetActive(false);
    }

    public void DontRateEver()
    {
        // Stops DoStart's launch counting and prompt for good.
        PlayerPrefs.SetInt("dontRateEver", 1);
        rateMenu.SetActive(false);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void CloseSelectDificultPanel()
    {
        dificultPanel.SetActive(false);
        AdManager.HideBanner();
    }

    public void CloseContinuePuzzleMenu()
    {
        AdManager.HideBanner();
        continuePuzzleMenu.SetActive(false);
    }

    public void OpenFacebook()
    {
        Application.OpenURL("https://www.facebook.com/example-games-page");
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("https://games.example/p/privacy-policy.html");
    }

    public void ShowPuzzleDoneEffect()
    {
        puzzleDoneEffect.SetActive(true);
        // The effect stays on for one second, then DeactivatePuzzleDoneEffect hides it.
        Invoke("DeactivatePuzzleDoneEffect", 1f);
    }

    private void DeactivatePuzzleDoneEffect()
    {
        puzzleDoneEffect.SetActive(false);
    }

    /// <summary>
    /// Closes only the first open panel in this order. In a game with nothing open it asks about
    /// saving progress, and on the bare menu it opens the exit menu. The click sound plays in every
    /// case.
    /// </summary>
    public void BackButton()
    {
        if (exitMenu.activeSelf) // EXIT Menu
        {
            exitMenu.SetActive(false);
        }
        else if (rateMenu.activeSelf)
        {
            rateMenu.SetActive(false);
        }
        else if (watchVideoPanel.activeSelf)
        {
            watchVideoPanel.SetActive(false);
        }
        else if (continuePuzzleMenu.activeSelf)
        {
            CloseContinuePuzzleMenu();
        }
        else if (puzzleDoneMenu.activeSelf) // close puzzle done menu
        {
            ClosePuzzleDoneMenu();
        }
        else if (dificultPanel.activeSelf) // close diff panel
        {
            CloseSelectDificultPanel();
        }
        else if (settingsMenu.activeSelf) // Close settings menu
        {
            CloseSettingsMenu();
        }
        else if (saveProgressPanel.activeSelf) // close save progress menu
        {
            CloseSaveProgressMenu();
        }
        else if (gameMenu.activeSelf) // show save progress menu
        {
            ShowSaveProgressMenu();
        }
        else if (gameObject.activeSelf && !gameMenu.activeSelf) // EXIT Menu
        {
            exitMenu.SetActive(true);
        }


        AudioManager.Instance.PlayClickAudio();
    }

    public void ActivateHintVideoButton()
    {
        hintWatchVideoButton.SetActive(true);
    }

    public void ShowWatchVideoForHints()
    {
        Debug.Log("CALLED");
        watchVideoForHintsPanel.SetActive(true);
    }

    /// <summary>
    /// Hides the button and clears the finish flag before showing the video. AfterHintVideo reads
    /// the result 0.5 seconds later.
    /// </summary>
    public void WatchVideoForHints()
    {
        hintWatchVideoButton.SetActive(false);
        AdManager.didFinishWatchingVideo = false;
        AdManager.ShowRewardVideo();
        watchVideoForHintsPanel.SetActive(false);
        Invoke("AfterHintVideo",0.5f);
    }

    void AfterHintVideo()
    {
        if (AdManager.didFinishWatchingVideo)
        {
            videoForHintsCompletedPanel.SetActive(true);
            videoForHintsNotCompleted.SetActive(false);
            // A finished video grants three hints, for example 2 becomes 5, and
            // RefreshHintsDisplay writes the new count to the pref.
            numberOfHints += 3;
            RefreshHintsDisplay();
            AdManager.FlurryStackedEvent("VideoForHint", selectedImage.ToString());
        }
        else
        {
            videoForHintsCompletedPanel.SetActive(false);
            videoForHintsNotCompleted.SetActive(true);
        }
    }

    /// <summary>
    /// Besides setting interactable, it tints the button's second child image to white or to the
    /// button's disabled color so the icon matches the button state.
    /// </summary>
    public void SetEdgesButtonInteractable(bool _interactable)
    {
        if (_interactable)
        {
            useEdgesButton.interactable = true;
            useEdgesButton.transform.GetChild(1).GetComponent<Image>().color = Color.white;
        }
        else
        {
            useEdgesButton.interactable = false;
            useEdgesButton.transform.GetChild(1).GetComponent<Image>().color = useEdgesButton.colors.disabledColor;
        }
    }
}
