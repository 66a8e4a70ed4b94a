// The host's part, which the engine plays on the phone: builds in code the objects that the scripts
// expect (no scene file; one-colour placeholders named after the art they stand for), runs the
// editor step, starts the scene and passes a person's commands to it. The tests start it the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the objects that Build makes and that Run, RunAndHear and Look read later. Only the
/// handler that Start adds to Application.quitting sets quit, and the loop in Program stops reading
/// commands once it is true.
/// </summary>
public class Game
{
    public MainMenuControl menu;
    public PieceGenerator generator;
    public AdManager ads;
    public AudioManager audio;
    /// <summary>
    /// Build gives this one material to each importer's splashMat field. Look prints the name of
    /// its mainTexture whenever the splash is showing.
    /// </summary>
    public Material splashMaterial = new Material { name = "splash" };
    public Transform gallery, splash;
    public bool quit;

    /// <summary>A new start: builds the objects, runs the named importer methods (ImportCat when
    /// none is named), gives each gallery tile its call, loads the scene and makes the splash.</summary>
    public static Game Start(params string[] imports)
    {
        // Everything is cleared before anything is built, so Start can run again in the same
        // process, as the tests do, without a previous start's objects or static values carrying
        // over.
        Engine.UnloadScene();
        ResetStatics();
        var game = new Game();
        game.Build();
        // With no names given, only ImportCat runs. Otherwise each name runs in the order given.
        foreach (string import in imports.Length == 0 ? new[] { "ImportCat" } : imports)
        {
            // GetMethod without binding flags finds only public methods, so the importer chosen is
            // the first component whose type name starts with AssetImporterScript and that has a
            // public method of that name. If no importer has it, First throws
            // InvalidOperationException.
            MonoBehaviour importer = Object.FindObjectsOfType<MonoBehaviour>()
                .First(b => b.GetType().Name.StartsWith("AssetImporterScript") && b.GetType().GetMethod(import) != null);
            // Invoke passes no arguments, so each named importer method must take no parameters.
            importer.GetType().GetMethod(import).Invoke(importer, null);
        }
        for (int i = 0; i < game.gallery.childCount; i++)
        {
            // Build names the gallery tiles "0" to "19". Copying the parsed number into a local
            // gives each listener its own index, where capturing i would leave every lambda with
            // the loop's final value.
            int index = int.Parse(game.gallery.GetChild(i).name);
            game.gallery.GetChild(i).GetComponent<Button>().onClick.AddListener(() => game.menu.CheckIfCanContinue(index));
        }
        Application.quitting += () => game.quit = true;
        // The splash is generated only after the scene is loaded, and Build has already filled the
        // generator's splash prefab, parent and material fields.
        Engine.LoadScene();
        game.generator.GenerateSplash();
        return game;
    }

    /// <summary>The scripts' static fields as a new process has them.</summary>
    static void ResetStatics()
    {
        foreach (Type t in typeof(MainMenuControl).Assembly.GetTypes())
        {
            // Readonly and const fields are skipped and keep their values. For the rest, SetValue
            // with null writes null to reference fields and the default (0, false) to value-type
            // fields.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsInitOnly && !f.IsLiteral))
                f.SetValue(null, null);
            // Running the static constructor afterwards restores any field initialisers. A field
            // such as "static int count = 5" is first zeroed and then gets 5 back, while a field
            // with no initialiser stays zero or null.
            t.TypeInitializer?.Invoke(null, null);
        }
    }

    /// <summary>
    /// Makes a 4×4 texture of one colour named after the art it stands for. The sprite takes the
    /// texture's name, so Look and RunAndHear print that name.
    /// </summary>
    static Sprite Art(string name, Color color)
    {
        var texture = new Texture2D(4, 4) { name = name };
        texture.SetPixels(Enumerable.Repeat(color, 16).ToArray());
        return Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    }

    static GameObject Obj(string name, Transform parent, bool active = true, params Type[] types)
    {
        // SetParent with worldPositionStays false keeps the new object's local position at zero
        // under its parent. The active flag is applied after the components are added.
        var go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static GameObject UI(string name, Transform parent, bool active = true, params Type[] types) =>
        Obj(name, parent, active, types.Prepend(typeof(RectTransform)).ToArray());

    static Image Picture(string name, Transform parent, bool active = true)
    {
        Image image = UI(name, parent, active, typeof(Image)).GetComponent<Image>();
        // The sprite is white and named after the object, so the bracket that Look prints for an
        // image shows the object's own name.
        image.sprite = Art(name, Color.white);
        return image;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = UI(name, parent, active, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button that plays the click sound, then calls the action.</summary>
    Button Btn(string name, Transform parent, UnityAction action, bool click = true)
    {
        Button button = Picture(name, parent).gameObject.AddComponent<Button>();
        // The click sound listener is added before the action, so in RunAndHear's list the sound
        // comes ahead of any effect the action plays. Because this reads menu, Btn works only
        // after Build has set menu.
        if (click) button.onClick.AddListener(menu.PlayClickAudio);
        button.onClick.AddListener(action);
        return button;
    }

    static Mesh Part(Vector2 side, char kind)
    {
        // A triangle from the cell's centre to the side's two corners, and a tab's tip out or in.
        Vector2 across = new Vector2(side.y, -side.x) * 0.5f, edge = side * 0.5f;
        var v = new Vector3[] { Vector3.zero, edge + across, edge - across };
        // For the same side, kind 'I' adds a fourth vertex at (0, 0.75), kind 'U' adds one at (0,
        // 0.25), and kind 'R' leaves the plain triangle.
        if (kind != 'R') v = v.Append((Vector3)(side * (kind == 'I' ? 0.75f : 0.25f))).ToArray();
        // The uv array has one zero entry per vertex, so the two arrays always have equal length.
        return new Mesh { vertices = v, uv = new Vector2[v.Length] };
    }

    void Build()
    {
        // The editor's assets: prefabs under an inactive holder, and the connector parts.
        Transform prefabs = Obj("Prefabs", null, false).transform;
        // The piece prefab's mFilter is wired to its own MeshFilter here, because nothing else in
        // the built scene sets it.
        GameObject piece = Obj("Piece", prefabs, true, typeof(MeshFilter), typeof(BoxCollider), typeof(PeiceScript));
        piece.GetComponent<PeiceScript>().mFilter = piece.GetComponent<MeshFilter>();
        GameObject splashPiece = Obj("SplashPiece", prefabs, true, typeof(MeshFilter));
        GameObject tile = UI("GalleryTile", prefabs, true, typeof(Image), typeof(Button));
        Picture("Frame", tile.transform);
        // Child 0 of the tile is the Frame picture made just above. The BestTime label sits
        // inactive inside it.
        Label("BestTime", tile.transform.GetChild(0), "", false);

        GameObject main = Obj("MainMenu", null, true, typeof(Camera), typeof(MainMenuControl));
        menu = main.GetComponent<MainMenuControl>();
        // The game camera starts inactive and sits at z -10. The stub camera's point conversions
        // use that position, and DragPiece uses it through GetGameCam.
        GameObject game = Obj("GameMenu", null, false, typeof(Camera), typeof(PieceGenerator));
        game.transform.position = new Vector3(0, 0, -10);
        generator = game.GetComponent<PieceGenerator>();
        splash = Obj("Splash", null).transform;

        Transform parts = Obj("Parts", null, false).transform;
        // Each of the four sides gets the kinds I, R and U, which makes twelve parts named like
        // "topI" or "leftU".
        var sides = new[] { ("top", new Vector2(0, 1)), ("right", new Vector2(1, 0)), ("bot", new Vector2(0, -1)), ("left", new Vector2(-1, 0)) };
        foreach (var (side, dir) in sides)
            foreach (char kind in "IRU")
            {
                MeshFilter filter = Obj(side + kind, parts, true, typeof(MeshFilter)).GetComponent<MeshFilter>();
                filter.sharedMesh = Part(dir, kind);
                // Each part is stored in the generator's public field of the same name. If such a
                // field is missing, GetField returns null and SetValue throws
                // NullReferenceException.
                typeof(PieceGenerator).GetField(side + kind).SetValue(generator, filter);
            }
        generator.piecePrefab = piece;
        generator.splashPiecePrefab = splashPiece;
        generator.splashParent = splash;
        generator.sourceMat = new Material { name = "pieces" };

        // One object carries two AudioSources. GetComponents returns them in the order they were
        // added, so index 0 becomes music and index 1 becomes effects.
        GameObject audioObject = Obj("AudioManager", null, true, typeof(AudioManager), typeof(AudioSource), typeof(AudioSource));
        audio = audioObject.GetComponent<AudioManager>();
        audio.musicAsrc = audioObject.GetComponents<AudioSource>()[0];
        audio.effectsAsrc = audioObject.GetComponents<AudioSource>()[1];
        // Every public AudioClip field gets a one-sample clip named after the field, so the sounds
        // RunAndHear prints are those field names.
        foreach (FieldInfo f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(audio, AudioClip.Create(f.Name, 1, 1, 44100, false));
        Obj("AssetsHolder", null, true, typeof(AssetsHolder));
        ads = Obj("AdManager", null, true, typeof(AdManager)).GetComponent<AdManager>();

        // The importers and their 30 sets of 20 pictures: pictures over 15 are locked.
        GameObject importers = Obj("Importers", null, true, typeof(AssetImporterScript), typeof(AssetImporterScript1), typeof(AssetImporterScript2));
        // setID counts across all three importers in component order, not per importer, so each
        // Set gets a different id.
        int setID = 0;
        foreach (MonoBehaviour importer in importers.GetComponents<MonoBehaviour>())
        {
            importer.GetType().GetField("splashMat").SetValue(importer, splashMaterial);
            foreach (FieldInfo f in importer.GetType().GetFields().Where(f => f.FieldType == typeof(Set)))
            {
                // Replace removes every "Set" in the field name, so a field named CatSet gives the
                // name "Cat".
                string name = f.Name.Replace("Set", "");
                int id = setID++;
                // Red comes from the set id over 30 and green from the picture index over 20, so
                // each picture's colour differs within a set. Its name is, for example, "CatIcon3"
                // or "CatPicture3".
                Sprite[] Pictures(string kind) => Enumerable.Range(0, 20).Select(i => Art(name + kind + i, new Color(id / 30f, i / 20f, 0.5f))).ToArray();
                f.SetValue(importer, new Set { setID = id, setName = name, splash = Art(name + "Splash", Color.white).texture, setIcons = Pictures("Icon"), setImages = Pictures("Picture") });
            }
        }
        // Only the first importer component gets the tile prefab.
        importers.GetComponent<AssetImporterScript>().galeryPrefab = tile;

        // The menu.
        Transform canvas = UI("Canvas", main.transform, true, typeof(Canvas)).transform;
        gallery = UI("Gallery", canvas).transform;
        for (int i = 0; i < 20; i++)
        {
            GameObject t = Object.Instantiate(tile);
            t.transform.SetParent(gallery, false);
            // These names are the indexes that Start parses to wire each tile's click.
            t.name = i.ToString();
        }
        for (int i = 0; i < 20; i++) Obj(i.ToString(), main.transform, true, typeof(SpriteRenderer));
        menu.points = new float[23];
        menu.mainMenu = main.GetComponent<Camera>();
        menu.gameMenu = game;
        menu.menuCanvas = canvas.gameObject;
        menu.newImgHolder = gallery;
        menu.puzzleCompleteFrame = Art("completeFrame", Color.white);
        menu.puzzleLockedFrame = Art("lockedFrame", Color.white);
        menu.puzzleUnlockedFrame = Art("unlockedFrame", Color.white);
        menu.soundOnSprite = Art("soundOn", Color.white);
        menu.soundOffSprite = Art("soundOff", Color.white);
        menu.bgTextures = new[] { Art("background1", Color.white), Art("background2", Color.white), Art("background3", Color.white) };
        // The false argument is passed for the main menu's settings button, and true for the
        // in-game one.
        menu.settingsButton = Btn("Settings", canvas, () => menu.ShowSettingsMenu(false)).gameObject;
        Btn("MoreGames", canvas, menu.OpenMoreGames);
        Btn("Share", canvas, menu.ShareApp);
        Btn("Facebook", canvas, menu.OpenFacebook);
        Btn("Privacy", canvas, menu.OpenPrivacyPolicy);

        // Every panel starts inactive, so it shows only when a script activates it.
        Transform panel = UI("DifficultyPanel", canvas, false).transform;
        menu.dificultPanel = panel.gameObject;
        GameObject sliderObject = UI("Slider", panel, true, typeof(Slider), typeof(SliderScript));
        menu.slider = sliderObject.GetComponent<SliderScript>();
        menu.slider.mySlider = sliderObject.GetComponent<Slider>();
        menu.slider.mySlider.maxValue = 225;
        // The listener drops the slider's value and just calls OnValueChange.
        menu.slider.mySlider.onValueChanged.AddListener(v => menu.slider.OnValueChange());
        menu.slider.noOfPicecesDisplay = Label("PieceCount", panel, "9");
        // The RotationCheck picture is an inactive child of the Rotation button.
        menu.useRotToggle = Picture("RotationCheck", Btn("Rotation", panel, menu.ToggleRotation).transform, false).gameObject;
        menu.dificultyImagePreview = Picture("DifficultyPreview", panel);
        Btn("Play", panel, menu.SelectPuzzle);
        Btn("CloseDifficulty", panel, menu.CloseSelectDificultPanel);

        panel = UI("ContinueMenu", canvas, false).transform;
        menu.continuePuzzleMenu = panel.gameObject;
        menu.continuePuzzlePreview = Picture("ContinuePreview", panel);
        menu.savedTimeDisplay = Label("SavedTime", panel);
        menu.savedDataDisplay = Label("SavedData", panel);
        Btn("Continue", panel, menu.ContinuePuzzle);
        Btn("NewGame", panel, menu.ShowDificultPanel);
        Btn("CloseContinue", panel, menu.CloseContinuePuzzleMenu);

        panel = UI("UnlockPanel", canvas, false).transform;
        menu.watchVideoPanel = panel.gameObject;
        menu.watchVideoText = Label("UnlockText", panel);
        menu.watchVideoButton = Btn("WatchVideo", panel, menu.WatchVideoToUnlock);
        // Passing false leaves out the click sound on this button. The same holds for No and Back,
        // which also call BackButton.
        Btn("CloseUnlock", panel, menu.BackButton, false);

        panel = UI("SettingsMenu", canvas, false).transform;
        menu.settingsMenu = panel.gameObject;
        menu.soundImage = Btn("Sound", panel, menu.ToggleAudio).GetComponent<Image>();
        menu.effectsImage = Btn("Effects", panel, menu.ToggleEffects).GetComponent<Image>();
        Btn("RateUs", panel, ads.RateApp);
        Btn("ShareUs", panel, ads.ShareApp);
        Btn("CloseSettings", panel, menu.CloseSettingsMenu);

        panel = UI("DoneMenu", canvas, false).transform;
        menu.puzzleDoneMenu = panel.gameObject;
        menu.puzzleDoneImgPreview = Picture("DonePreview", panel);
        Btn("SaveToGallery", panel, menu.MoveImageToGalery);
        Btn("ShareMore", panel, menu.OpenShareMore);
        Btn("CloseDone", panel, menu.ClosePuzzleDoneMenu);

        panel = UI("RatePrompt", canvas, false).transform;
        menu.rateMenu = panel.gameObject;
        Btn("RateNow", panel, menu.RateApp);
        Btn("Later", panel, menu.RateLater);
        Btn("Never", panel, menu.DontRateEver);

        panel = UI("ExitPrompt", canvas, false).transform;
        menu.exitMenu = panel.gameObject;
        Btn("Yes", panel, menu.QuitGame);
        Btn("No", panel, menu.BackButton, false);

        // The game.
        menu.bgTextureRend = Obj("BgTexture", game.transform, true, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // One SpriteRenderer serves both as the generator's bgRend and as the menu's previewRend.
        generator.bgRend = menu.previewRend = Obj("BoardPicture", game.transform, true, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        Transform gameCanvas = UI("GameCanvas", game.transform, true, typeof(Canvas)).transform;
        menu.timerGameDisplay = Label("Timer", gameCanvas);
        menu.hintsDisplay = Label("Hints", gameCanvas);
        menu.puzzleDoneEffect = Picture("PuzzleDoneEffect", gameCanvas).gameObject;
        menu.tutorialMenu = Picture("Tutorial", gameCanvas, false).gameObject;
        Btn("TutorialOk", menu.tutorialMenu.transform, () => menu.tutorialMenu.SetActive(false));
        Btn("Back", gameCanvas, menu.BackButton, false);
        Btn("GameSettings", gameCanvas, () => menu.ShowSettingsMenu(true));
        Btn("Options", gameCanvas, menu.ToggleGameOptionsPanel);
        Btn("Hint", gameCanvas, generator.UseHint);
        menu.hintWatchVideoButton = Btn("HintVideo", gameCanvas, menu.ShowWatchVideoForHints).gameObject;

        panel = UI("OptionsPanel", gameCanvas, false).transform;
        menu.gameOptionsPanel = panel.gameObject;
        Btn("Background", panel, menu.ChangeBgTexture);
        menu.currentBgDisplay = Label("BackgroundNumber", panel);
        menu.useEdgesButton = Btn("Edges", panel, menu.ToggleEdges);
        menu.edgesToggle = Picture("EdgesCheck", menu.useEdgesButton.transform, false).gameObject;
        Picture("EdgesIcon", menu.useEdgesButton.transform);
        menu.previewToggle = Picture("PreviewCheck", Btn("Preview", panel, menu.TogglePreview).transform).gameObject;
        Btn("SlidingPreviewButton", panel, menu.ToggleSlidingPreview);

        panel = UI("SavePanel", gameCanvas, false).transform;
        menu.saveProgressPanel = panel.gameObject;
        Btn("Save", panel, menu.SaveProgress);
        Btn("DontSave", panel, menu.DontSaveProgress);
        Btn("Cancel", panel, menu.CloseSaveProgressMenu);

        menu.watchVideoForHintsPanel = UI("HintVideoPanel", gameCanvas, false);
        Btn("WatchHintVideo", menu.watchVideoForHintsPanel.transform, menu.WatchVideoForHints);
        // These two labels start hidden and carry their message text from the start.
        menu.videoForHintsCompletedPanel = Label("HintVideoDone", gameCanvas, "You got 3 more hints", false).gameObject;
        menu.videoForHintsNotCompleted = Label("HintVideoNotCompleted", gameCanvas, "Video not completed", false).gameObject;

        RectTransform hidePlace = (RectTransform)UI("PreviewHidePlace", gameCanvas).transform;
        // The hide place sits at (-800, -400) in canvas space. The preview starts at (200, 200)
        // with a size of 300, the same as defaultPreviewSize.
        hidePlace.anchoredPosition = new Vector2(-800, -400);
        Image preview = Picture("SlidingPreview", gameCanvas);
        ((RectTransform)preview.transform).anchoredPosition = new Vector2(200, 200);
        ((RectTransform)preview.transform).sizeDelta = new Vector2(300, 300);
        menu.slidingPreview = preview.gameObject.AddComponent<SlidingPreviewControl>();
        menu.slidingPreview.canvas = gameCanvas.GetComponent<Canvas>();
        menu.slidingPreview.gameCam = game.GetComponent<Camera>();
        menu.slidingPreview.hidePosRectT = hidePlace;
        menu.slidingPreview.defaultPreviewSize = 300;
        GameObject previewSlider = UI("PreviewSlider", gameCanvas, true, typeof(Slider), typeof(SliderDragScript));
        // A chained assignment makes one Slider serve both as the sliding preview's previewSlider
        // and as the drag script's mySlider.
        Slider size = menu.slidingPreview.previewSlider = previewSlider.GetComponent<SliderDragScript>().mySlider = previewSlider.GetComponent<Slider>();
        size.minValue = 0.5f;
        size.maxValue = 2;
        // The start value is set before the listener is added, so building the scene calls
        // OnSliderChange no times.
        size.value = 1;
        size.onValueChanged.AddListener(v => menu.slidingPreview.OnSliderChange());
    }

    /// <summary>Runs one command, then a frame.</summary>
    public void Run(string line)
    {
        // Splitting drops empty entries, so repeated spaces do not matter. A blank line returns at
        // once and runs no frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // Numbers are parsed with the invariant culture, so "1.5" reads the same whatever the
        // machine's locale.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "click":
                // An unknown name gives null and a disabled button is skipped. Both cases print a
                // message instead of throwing.
                Button button = Find(w[1])?.GetComponent<Button>();
                if (button != null && button.interactable) button.onClick.Invoke();
                else Console.WriteLine("no button to press: " + w[1]);
                break;
            case "slide":
                // Here an unknown name throws NullReferenceException, and Program's loop catches
                // it and prints it.
                Slider slider = Find(w[1]).GetComponent<Slider>();
                slider.value = F(2);
                // After the value is set, the slider object's end-drag handlers are called, as
                // when a finger lets go of it.
                Send<IEndDragHandler>(slider.gameObject, h => h.OnEndDrag(new PointerEventData()));
                break;
            // This case must stay ahead of the plain "drag" case: a number as the second word
            // means a piece drag in world units, anything else a named object in screen pixels.
            case "drag" when float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _):
                DragPiece(new Vector3(F(1), F(2)), new Vector3(F(3), F(4)));
                break;
            case "drag":
                Drag(Find(w[1]), new Vector2(F(2), F(3)), new Vector2(F(4), F(5)));
                break;
            case "key":
                // Enum.Parse throws for a key name that KeyCode does not have.
                Engine.PressKey(Enum.Parse<KeyCode>(w[1]));
                break;
            case "wait":
                Engine.Run(F(1));
                // wait returns here, so Engine.Run's time step replaces the single frame that
                // every other command ends with.
                return;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("commands: click NAME, slide NAME VALUE, drag X1 Y1 X2 Y2, drag NAME X1 Y1 X2 Y2, key Escape, wait SECONDS, look");
                break;
        }
        // Every command except blank and wait, the usage message included, ends with exactly one
        // frame.
        Engine.Frame();
    }

    /// <summary>Runs a person's command, then names the effects that it played, in order with repeats
    /// counted, and a start or stop of the music.</summary>
    public void RunAndHear(string line)
    {
        // The counts before the command let only the one-shots it added be read, and show whether
        // it changed the music.
        int heard = audio.effectsAsrc.oneShots.Count;
        bool music = audio.musicAsrc.isPlaying;
        Run(line);
        var runs = new List<(string name, int times)>();
        foreach (AudioClip clip in audio.effectsAsrc.oneShots.Skip(heard))
            if (runs.Count > 0 && runs[^1].name == clip.name) runs[^1] = (clip.name, runs[^1].times + 1);
            else runs.Add((clip.name, 1));
        List<string> said = runs.Select(r => r.name + (r.times > 1 ? " x" + r.times : "")).ToList();
        // Only a change between before and after is reported. Music that stops and starts again
        // within one command prints nothing.
        if (audio.musicAsrc.isPlaying != music) said.Add(music ? "music stopped" : "music started");
        if (said.Count > 0) Console.WriteLine("sounds: " + string.Join(", ", said));
    }

    /// <summary>
    /// The path runs from the root, for example "MainMenu/Canvas/Gallery/3".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>An active object by name or by the end of its path.</summary>
    public static GameObject Find(string name) => Object.FindObjectsOfType<Transform>()
        .FirstOrDefault(t => t.name == name || Path(t).EndsWith("/" + name))?.gameObject;

    static void Send<T>(GameObject go, Action<T> call)
    {
        // Each component on the object that implements the handler interface gets the call.
        foreach (T handler in go.GetComponents<T>()) call(handler);
    }

    /// <summary>A touch at from, moved to to and let go, in screen pixels; equal points make a tap.</summary>
    static void Drag(GameObject target, Vector2 from, Vector2 to)
    {
        var e = new PointerEventData { position = from };
        Input.mousePosition = from;
        // Handlers are called in the order down, drag, up, end-drag. When from equals to, only
        // down and up run, which makes a tap.
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(e));
        if (from != to)
        {
            // The mouse position moves together with the event, so handlers that read
            // Input.mousePosition see the same point as the event.
            e.position = Input.mousePosition = to;
            Send<IDragHandler>(target, h => h.OnDrag(e));
        }
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(e));
        if (from != to) Send<IEndDragHandler>(target, h => h.OnEndDrag(e));
    }

    /// <summary>Drags the topmost pickable piece under from, in world units.</summary>
    void DragPiece(Vector3 from, Vector3 to)
    {
        PeiceScript piece = Object.FindObjectsOfType<PeiceScript>()
            .Where(p => p.GetComponent<BoxCollider>().enabled && Math.Abs(p.transform.position.x - from.x) <= 0.5f && Math.Abs(p.transform.position.y - from.y) <= 0.5f)
            .OrderBy(p => p.transform.position.z).FirstOrDefault();
        Camera cam = PieceGenerator.GetGameCam();
        if (piece == null) Console.WriteLine("no piece there");
        else Drag(piece.gameObject, cam.WorldToScreenPoint(from), cam.WorldToScreenPoint(to));
    }

    /// <summary>Prints what the screen shows.</summary>
    public void Look()
    {
        // mainTexture may be null, and then the brackets print empty.
        if (splash.gameObject.activeInHierarchy) Console.WriteLine("splash: " + splash.childCount + " pieces [" + splashMaterial.mainTexture?.name + "]");
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (t.GetComponent<Text>() is Text text) Console.WriteLine("text " + Path(t) + ": " + text.text);
            // The sprite text is built for every object but printed only for buttons and images. A
            // missing Image or sprite gives empty brackets.
            string sprite = " [" + t.GetComponent<Image>()?.sprite?.name + "]";
            if (t.GetComponent<Button>() is Button b) Console.WriteLine("button " + Path(t) + sprite + (b.interactable ? "" : " disabled"));
            else if (t.GetComponent<Image>() != null) Console.WriteLine("image " + Path(t) + sprite
                + (t.GetComponent<SlidingPreviewControl>() != null ? " at " + ((RectTransform)t).anchoredPosition + " size " + ((RectTransform)t).sizeDelta : ""));
            // A sprite renderer is listed only when it is enabled and has a sprite.
            if (t.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled && r.sprite != null) Console.WriteLine("sprite " + Path(t) + " [" + r.sprite.name + "]");
            if (t.GetComponent<PeiceScript>() is PeiceScript p)
                Console.WriteLine("piece " + p.name + " at " + t.position + " angle " + t.eulerAngles.z + " uv " + p.mFilter.mesh.uv[0] + (p.isInPlace ? " in place" : ""));
        }
    }
}
