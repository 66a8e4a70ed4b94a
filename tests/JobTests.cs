/*
 * Drives the game through xunit facts, acting as a player would: clicks, slides, key presses and
 * waits go through Run, piece moves go through Drag, and results are read back from shown objects,
 * sprite and text names, PlayerPrefs, audio sources and the text log in output. Several facts
 * write PlayerPrefs and then call Game.Start again, so what a start reads from stored prefs is
 * checked too. Bridge calls are checked as lines in output. Reward-video outcomes are driven by
 * calling game.ads methods directly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BigGustave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, in its order, started as a person starts it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Launch()
    {
        // A first start with empty prefs gives three hints, music playing, effects unmuted and no
        // rate prompt.
        Assert.Equal(3, PlayerPrefs.GetInt("numberOfHints"));
        Assert.True(game.audio.musicAsrc.isPlaying);
        Assert.False(game.audio.effectsAsrc.mute);
        Assert.Equal("soundOn", game.menu.soundImage.sprite.name);
        // The first start writes these two bridge calls back to back.
        Assert.Contains("android: HideBanner(\"\")\nandroid: Eclipse_Reklame(\"\")", output.ToString());
        Assert.False(Shown("RatePrompt"));

        // A stored 1 in SoundOn or EffectsOn means off, as the asserts after the restart show; a
        // noOfStarts of 2 makes the next start show the rate prompt.
        PlayerPrefs.SetInt("SoundOn", 1);
        PlayerPrefs.SetInt("EffectsOn", 1);
        // 75 seconds, shown on the frame as 00:01:15.
        PlayerPrefs.SetInt("bestTime2", 75);
        PlayerPrefs.SetInt("unlocked17", 1);
        PlayerPrefs.SetInt("noOfStarts", 2);
        PlayerPrefs.SetInt("numberOfHints", 5);
        // Restarting makes the game read every pref written above.
        game = Game.Start();
        Assert.Equal("5", game.menu.hintsDisplay.text);
        Assert.False(game.audio.musicAsrc.isPlaying);
        Assert.True(game.audio.effectsAsrc.mute);
        Assert.Equal("soundOff", game.menu.effectsImage.sprite.name);
        Assert.Equal("completeFrame", SpriteOf("Gallery/2/Frame"));
        Assert.Equal("00:01:15", TextOf("Gallery/2/Frame/BestTime"));
        // Picture 15 is open by default and 16 is locked; unlocked17 opens 17, which has no best
        // time yet, so its BestTime label stays hidden.
        Assert.Equal("unlockedFrame", SpriteOf("Gallery/15/Frame"));
        Assert.Equal("lockedFrame", SpriteOf("Gallery/16/Frame"));
        Assert.Equal("unlockedFrame", SpriteOf("Gallery/17/Frame"));
        Assert.False(Shown("Gallery/17/Frame/BestTime"));
        Assert.True(Shown("RatePrompt"));
    }

    [Fact]
    public void MakeTheAppForOnePictureSet()
    {
        // The built-in set has 20 pictures.
        Assert.Equal(20, game.gallery.childCount);
        Assert.Equal("veraApp1Icon19", game.gallery.Find("19").GetComponent<Image>().sprite.name);
        Assert.Equal("veraApp1", AssetsHolder.Instance.importedSet.setName);

        // With both imports run in this order, gallery pictures come from veraApp2 while the menu
        // icons, splash texture and set name come from sea.
        game = Game.Start("ImportBirdSet", "ImportSea");
        Assert.Equal("veraApp2Icon0", SpriteOf("Gallery/0"));
        Assert.Equal("seaIcon7", game.menu.transform.Find("7").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("seaSplash", game.splashMaterial.mainTexture.name);
        Assert.Equal("sea", AssetsHolder.Instance.importedSet.setName);

        // A single import replaces the set again, checked the same way.
        game = Game.Start("ImportJungle");
        Assert.Equal("jungleIcon19", game.menu.transform.Find("19").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("jungleSplash", game.splashMaterial.mainTexture.name);
        Assert.Equal("jungle", AssetsHolder.Instance.importedSet.setName);
    }

    [Fact]
    public void Splash()
    {
        // Every splash child is named "splash" followed by a piece name, and Substring(6) strips
        // those six letters, so CheckBoard gets the same triples it gets for a puzzle, with 10
        // where a 3 by 3 puzzle passes 3.
        var pieces = Enumerable.Range(0, game.splash.childCount).Select(game.splash.GetChild).ToArray();
        Assert.All(pieces, p => Assert.StartsWith("splash", p.name));
        CheckBoard(pieces.Select(p => (p.name.Substring(6), p.position, p.GetComponent<MeshFilter>().mesh.uv[0])).ToArray(), 10);
    }

    [Fact]
    public void PickAPicture()
    {
        // Before any video status call, a locked picture shows the no-video text and hides
        // WatchVideo.
        Run("click Gallery/17");
        Assert.Equal("Sorry,there is no video available at this moment...", TextOf("UnlockText"));
        Assert.False(Shown("WatchVideo"));
        Run("click CloseUnlock");
        // After this call the same click offers WatchVideo.
        game.ads.IzAS_statusRewardVideo("");
        Run("click Gallery/17");
        Assert.True(Shown("WatchVideo"));
        Run("click CloseUnlock");

        Run("click Gallery/4");
        Assert.True(Shown("DifficultyPanel"));
        // An unsaved picture opens the difficulty panel at slider 0, which gives 9 pieces, without
        // rotation.
        Assert.Equal("9", TextOf("PieceCount"));
        Assert.Equal(0, Game.Find("Slider").GetComponent<Slider>().value);
        Assert.False(Shown("RotationCheck"));
        Assert.Equal("veraApp1Picture4", SpriteOf("DifficultyPreview"));

        Run("click CloseDifficulty");
        // A saved game is one name*position*angle/ entry per piece, plus placed/total in savedData
        // and seconds in savedTime; with these set, the click opens the continue view instead.
        PlayerPrefs.SetString("lastDificult5", "RRRR*(0.0, 0.0, 1.0)*0/");
        PlayerPrefs.SetString("savedData5", "0/1");
        PlayerPrefs.SetInt("savedTime5", 61);
        Run("click Gallery/5");
        Assert.False(Shown("DifficultyPanel"));
        Assert.Equal("Pieces 0/1", TextOf("SavedData"));
        // 61 seconds shows as 00:01:01.
        Assert.Equal("00:01:01", TextOf("SavedTime"));
        Assert.Equal("veraApp1Picture5", SpriteOf("ContinuePreview"));
        // Opening the continue view ends the log with a banner call.
        Assert.EndsWith("android: ShowBanner(\"\")\n", output.ToString());
    }

    [Fact]
    public void ChooseTheDifficulty()
    {
        // Slider value 100 falls in the 91 to 110.9 band, so the count is 100 pieces.
        Run("click Gallery/0", "slide Slider 100", "click Rotation");
        Assert.Equal("100", TextOf("PieceCount"));
        Assert.Equal(100, SliderScript.noOfPieces);
        Assert.True(Shown("RotationCheck"));
        Run("click CloseDifficulty");
        Assert.False(Shown("DifficultyPanel"));
    }

    [Fact]
    public void StartANewPuzzle()
    {
        Play();
        Assert.False(Shown("Gallery") || Shown("DifficultyPanel"));
        PeiceScript[] pieces = Pieces;
        // Made row by row from the bottom left.
        CheckBoard(pieces.Select((p, i) => (p.name, new Vector3(i % 3 - 1, i / 3 - 1), p.mFilter.mesh.uv[0])).ToArray(), 3);
        // A 3 by 3 board has eight edge pieces and one inner piece.
        Assert.Equal(8, pieces.Count(p => p.tag == "Edge"));
        Assert.Equal(1, pieces.Count(p => p.tag == "Untagged"));
        // With size 1.68, column is 1.68 * 16 / 9 * 0.75 = 2.24, so every loose piece starts 2.24
        // left or right of the centre, and the background scale is 1.68 / 4 = 0.42.
        float size = game.generator.GetComponent<Camera>().orthographicSize, column = size * 16 / 9 * 0.75f;
        Assert.Equal(1.68f, size, 4);
        Assert.All(pieces, p => Assert.Equal(column, Math.Abs(p.transform.position.x), 4));
        Assert.All(pieces, p => Assert.Equal(0, p.transform.eulerAngles.z));
        Assert.Equal(new Vector3(size / 4, size / 4, 1), game.menu.bgTextureRend.transform.localScale);
        // With one inner piece the edges-only option is off; with 16 pieces it is on.
        Assert.False(game.menu.useEdgesButton.interactable);
        // The timer shows one second as soon as the puzzle starts.
        Assert.Equal("00:00:01", TextOf("Timer"));
        Assert.True(Shown("SlidingPreview"));
        Assert.False(Shown("Tutorial"));
        Assert.Contains("android: callFlurry(\"PuzzleSelected***0\")", output.ToString());

        // Escape brings up the save prompt, and DontSave leaves the puzzle unsaved.
        Run("key Escape", "click DontSave");
        // Play takes the picture, the piece count and rotation; with rotation on, pieces start at
        // multiples of 90 degrees with at least one turned, and the tutorial shows.
        Play("Gallery/1", 16, true);
        Assert.Equal(16, Pieces.Length);
        Assert.Contains(Pieces, p => p.transform.eulerAngles.z != 0);
        Assert.All(Pieces, p => Assert.Equal(0, p.transform.eulerAngles.z % 90));
        Assert.True(game.menu.useEdgesButton.interactable);
        Assert.True(Shown("Tutorial"));
        Run("click TutorialOk");
        Assert.False(Shown("Tutorial"));
    }

    [Fact]
    public void PlacePieces()
    {
        Play();
        // Pieces[4] is the centre piece of the 3 by 3 board.
        PeiceScript p = Top(Pieces[4]);
        Vector3 slot = Slot(p, 3);
        // Dropped 0.5 off on both axes, about 0.71 away, the piece stays where it lands.
        Drag(p.transform.position, slot + new Vector3(0.5f, 0.5f));
        Same(slot + new Vector3(0.5f, 0.5f), p.transform.position);
        Assert.False(p.isInPlace);
        // Dropped 0.1 off on both axes, about 0.14 away, it snaps into its slot within half a
        // second and can no longer be picked up.
        Drag(p.transform.position, slot + new Vector3(0.1f, -0.1f));
        Run("wait 0.5");
        Assert.True(p.isInPlace);
        Same(slot, p.transform.position);
        Assert.Equal(1, PeiceScript.piecesInPlace);
        Assert.False(Pickable(p));

        Run("key Escape", "click DontSave");
        Play(rotation: true);
        p = Top(Pieces[0]);
        float angle = p.transform.eulerAngles.z;
        // A drag that ends where it starts is a tap, and with rotation on it turns the piece by 90
        // degrees, wrapping from 270 back to 0.
        Drag(p.transform.position, p.transform.position);
        Assert.Equal((angle + 90) % 360, p.transform.eulerAngles.z);
    }

    [Fact]
    public void FinishAPuzzle()
    {
        Play("Gallery/3");
        PlaceAll(3);
        // Placing the last piece plays the done sound at once; the effect shows after one second
        // and the done menu after two.
        Assert.Equal(game.audio.puzzleDoneSound, game.audio.effectsAsrc.oneShots.Last());
        Run("wait 1");
        Assert.True(Shown("PuzzleDoneEffect"));
        Assert.False(Shown("DoneMenu"));
        Run("wait 1");
        Assert.True(Shown("DoneMenu"));
        Assert.Equal("veraApp1Picture3", SpriteOf("DonePreview"));
        // The stored best is a few seconds, and TimeSpan's hh:mm:ss text matches the frame label,
        // so 3 gives 00:00:03.
        int best = PlayerPrefs.GetInt("bestTime3");
        Assert.InRange(best, 2, 4);
        Assert.Equal("completeFrame", SpriteOf("Gallery/3/Frame"));
        Assert.Equal(TimeSpan.FromSeconds(best).ToString(), TextOf("Gallery/3/Frame/BestTime"));
        // Finishing deletes the saved game for picture 3 and removes all pieces.
        Assert.False(PlayerPrefs.HasKey("lastDificult3"));
        Assert.Empty(Pieces);
    }

    [Fact]
    public void Hints()
    {
        Play();
        // Each hint spends one of the three starting hints and places one piece in its slot within
        // two seconds.
        Run("click Hint", "wait 2");
        Assert.Equal("2", TextOf("Hints"));
        Assert.Equal(1, PeiceScript.piecesInPlace);
        PeiceScript placed = Pieces.Single(p => p.isInPlace);
        Same(Slot(placed, 3), placed.transform.position);
        // Two quick clicks and one more after the wait bring hints to 0 and placed pieces to 3;
        // with no video status call, an empty hint count opens no video panel.
        Run("click Hint", "click Hint", "wait 2", "click Hint");
        Assert.Equal("0", TextOf("Hints"));
        Assert.Equal(3, PeiceScript.piecesInPlace);
        Assert.False(Shown("HintVideoPanel"));

        game.ads.IzAS_statusRewardVideo("");
        // With a status call first, an empty hint count opens the video panel; the second game.ads
        // call then brings hints back to 3, both in the display and in PlayerPrefs.
        Run("click Hint", "click WatchHintVideo");
        Assert.Contains("android: ShowRewardVide0(\"\")", output.ToString());
        game.ads.IzAS_OdgledaoVideo("");
        Run("wait 1");
        Assert.True(Shown("HintVideoDone"));
        Assert.Equal("3", TextOf("Hints"));
        Assert.Equal(3, PlayerPrefs.GetInt("numberOfHints"));

        game.ads.IzAS_statusRewardVideo("");
        // Without the second game.ads call, watching from the options leaves the video unfinished
        // and the hint count at 3.
        Run("click Options", "click HintVideo", "click WatchHintVideo", "wait 1");
        Assert.True(Shown("HintVideoNotCompleted"));
        Assert.Equal("3", TextOf("Hints"));

        // At 50 frames a second a turned piece's move ends before its turn does.
        Engine.deltaTime = 1f / 50;
        // The Escapes close open panels first, and DontSave then leaves the puzzle.
        Run("key Escape", "key Escape", "click DontSave");
        Play(rotation: true);
        // With rotation on, three hints still place three pieces, so a hint also brings a turned
        // piece upright.
        Run("click Hint", "wait 2", "click Hint", "wait 2", "click Hint", "wait 2");
        Assert.Equal(3, PeiceScript.piecesInPlace);
    }

    [Fact]
    public void SaveAndContinue()
    {
        // German culture writes numbers with a decimal comma, so the save and load of the "(x, y,
        // z)" entries runs under a culture other than the invariant one.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Play(pieces: 16, rotation: true);
        // One hint places a piece, and the timer reaches 4 seconds by the save: 1 at start, plus
        // 2, plus 1.
        Run("click Hint", "wait 2", "wait 1");
        var before = Pieces.Select(p => (p.name, p.transform.position.ToString(), p.transform.eulerAngles.z)).ToArray();
        Run("key Escape");
        Assert.True(Shown("SavePanel"));
        Run("click Save");
        Assert.True(Shown("Gallery"));
        Assert.Equal("1/16", PlayerPrefs.GetString("savedData0"));
        Assert.Equal(4, PlayerPrefs.GetInt("savedTime0"));

        game = Game.Start();
        Run("click Gallery/0");
        Assert.Equal("Pieces 1/16", TextOf("SavedData"));
        Assert.Equal("00:00:04", TextOf("SavedTime"));
        Run("click Continue");
        // Names, positions and angles come back as saved, except that a z of -1.0 comes back as
        // 1.0, so the expected text is adjusted before comparing.
        Assert.Equal(before.Select(b => (b.name, b.Item2.Replace("-1.0)", "1.0)"), b.z)), Pieces.Select(p => (p.name, p.transform.position.ToString(), p.transform.eulerAngles.z)));
        Assert.Equal(1, PeiceScript.piecesInPlace);
        Assert.True(MainMenuControl.useRot);
        // Continuing shows the saved 4 seconds plus one, just as a new puzzle shows 1 at once.
        Assert.Equal("00:00:05", TextOf("Timer"));
        // A loaded turned piece still turns by 90 degrees on a tap.
        PeiceScript turned = Pieces.First(p => Top(p) == p && p.transform.eulerAngles.z != 0);
        float angle = turned.transform.eulerAngles.z;
        Drag(turned.transform.position, turned.transform.position);
        Assert.Equal((angle + 90) % 360, turned.transform.eulerAngles.z);

        // Leaving without saving clears the three saved-game prefs, so the picture opens the
        // difficulty panel again.
        Run("key Escape", "click DontSave", "click Gallery/0");
        Assert.True(Shown("DifficultyPanel"));
        Assert.False(PlayerPrefs.HasKey("lastDificult0") || PlayerPrefs.HasKey("savedData0") || PlayerPrefs.HasKey("savedTime0"));
    }

    [Fact]
    public void Timer()
    {
        Play();
        Run("wait 3");
        // Three seconds after the 1-second start the timer reads 4, with one tick sound per shown
        // second.
        Assert.Equal("00:00:04", TextOf("Timer"));
        Assert.Equal(4, game.audio.effectsAsrc.oneShots.Count(c => c == game.audio.timerTick));
        // The timer stands still while the save prompt or the settings are open, and runs again
        // once they close.
        Run("key Escape", "wait 2", "click Cancel");
        Assert.Equal("00:00:04", TextOf("Timer"));
        Run("click GameSettings", "wait 2", "click CloseSettings", "wait 1");
        Assert.Equal("00:00:05", TextOf("Timer"));
    }

    [Fact]
    public void GameOptions()
    {
        Play(pieces: 16);
        Run("click Options");
        Assert.True(Shown("OptionsPanel"));
        // There are three backgrounds, and each click moves to the next one.
        Assert.Equal("1/3", TextOf("BackgroundNumber"));
        Run("click Background");
        Assert.Equal("2/3", TextOf("BackgroundNumber"));
        Assert.Equal("background2", game.menu.bgTextureRend.sprite.name);
        Run("click Edges");
        Assert.True(Shown("EdgesCheck"));
        // With Edges on, the 4 inner pieces of the 4 by 4 board are taken out, leaving the 12 edge
        // pieces; turning it off brings back all 16.
        Assert.Equal(12, Pieces.Length);
        Assert.All(Pieces, p => Assert.Equal("Edge", p.tag));
        Run("click Edges");
        Assert.Equal(16, Pieces.Length);
        Run("click Preview");
        // Preview toggles the preview renderer and its check mark together.
        Assert.False(game.menu.previewRend.enabled || Shown("PreviewCheck"));
        Run("click Preview");
        Assert.True(game.menu.previewRend.enabled);

        Run("key Escape", "click DontSave", "click Gallery/1");
        // The chosen background carries over to the next puzzle.
        Assert.Equal("2/3", game.menu.currentBgDisplay.text);
    }

    [Fact]
    public void SlidingPreview()
    {
        Play();
        var rect = (RectTransform)game.menu.slidingPreview.transform;
        // The drag moves the preview by (100, 50), from (200, 200) to (300, 250).
        Run("drag SlidingPreview 210 210 310 260");
        Same(new Vector2(300, 250), rect.anchoredPosition);
        // The size follows the slider: 1.5 gives 450 by 450.
        Run("slide PreviewSlider 1.5");
        Same(new Vector2(450, 450), rect.sizeDelta);
        // Hiding stores the position, and the preview is gone after half a second; showing it
        // again puts it back where it was, at scale 1.
        Run("click Options", "click SlidingPreviewButton");
        Assert.Equal(300, PlayerPrefs.GetFloat("slidingPreviewX"));
        Run("wait 0.5");
        Assert.False(Shown("SlidingPreview"));
        Run("click SlidingPreviewButton", "wait 0.5");
        Assert.True(Shown("SlidingPreview"));
        Same(new Vector2(300, 250), rect.anchoredPosition);
        Assert.Equal(Vector3.one, rect.localScale);
        // Sliding to 0.5 hides the preview within half a second.
        Run("slide PreviewSlider 0.5", "wait 0.5");
        Assert.False(Shown("SlidingPreview"));
        Assert.Equal(1, PlayerPrefs.GetInt("UseSlidingPreview"));
        // Two toggles from hidden end hidden, and the hidden state carries into the next puzzle.
        Run("click SlidingPreviewButton", "click SlidingPreviewButton", "wait 1");
        Assert.False(Shown("SlidingPreview"));
        Run("key Escape", "click DontSave");
        Play();
        Assert.False(Shown("SlidingPreview"));
    }

    [Fact]
    public void Settings()
    {
        // Sound and Effects each toggle their own setting, and a stored 1 means off.
        Run("click Settings", "click Sound", "click Effects");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
        Assert.Equal("soundOff", SpriteOf("Sound"));
        Assert.False(game.audio.musicAsrc.isPlaying);
        Assert.True(game.audio.effectsAsrc.mute);
        Run("click Sound", "click CloseSettings");
        Assert.True(game.audio.musicAsrc.isPlaying);
        Assert.False(Shown("SettingsMenu"));
        Assert.True(Shown("Gallery"));

        Play();
        // In a puzzle, settings hide the game canvas; closing them brings it back without the menu
        // canvas.
        Run("click GameSettings");
        Assert.True(Shown("SettingsMenu"));
        Assert.False(Shown("GameCanvas"));
        Run("click CloseSettings");
        Assert.True(Shown("GameCanvas"));
        Assert.False(Shown("Canvas"));
    }

    [Fact]
    public void UnlockByVideo()
    {
        game.ads.IzAS_statusRewardVideo("");
        // Without the second game.ads call the video counts as not watched, and the picture stays
        // locked.
        Run("click Gallery/17", "click WatchVideo", "wait 1");
        Assert.Equal("Something went wrong while you were watching video...", TextOf("UnlockText"));
        Assert.Equal(0, PlayerPrefs.GetInt("unlocked17"));

        game.ads.IzAS_statusRewardVideo("");
        Run("click Gallery/17", "click WatchVideo");
        // After a finished video the difficulty panel opens between 0.5 and 0.7 seconds later,
        // with the picture unlocked and its frame updated.
        game.ads.IzAS_OdgledaoVideo("");
        Run("wait 0.5");
        Assert.False(Shown("DifficultyPanel"));
        Run("wait 0.2");
        Assert.True(Shown("DifficultyPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt("unlocked17"));
        Assert.Equal("unlockedFrame", SpriteOf("Gallery/17/Frame"));
        Assert.Contains("android: callFlurry(\"VideoToUnlock***17\")", output.ToString());
    }

    [Fact]
    public void RatePrompt()
    {
        // With noOfStarts at 2 the prompt shows on start; Later hides it for this start, and the
        // next start shows it again.
        PlayerPrefs.SetInt("noOfStarts", 2);
        game = Game.Start();
        Run("click Later");
        Assert.False(Shown("RatePrompt"));
        game = Game.Start();
        // RateNow calls the bridge and stores rated = 1, after which starts show no prompt.
        Run("click RateNow");
        Assert.Contains("android: Rate(\"\")\nandroid: callFlurry_single(\"RateClicked\")", output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("rated"));
        game = Game.Start();
        Assert.False(Shown("RatePrompt"));

        // Clearing prefs starts over at 5 starts; Never also stops the prompt, and after the two
        // starts the count reads 6.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("noOfStarts", 5);
        game = Game.Start();
        Run("click Never");
        game = Game.Start();
        Assert.False(Shown("RatePrompt"));
        Assert.Equal(6, PlayerPrefs.GetInt("noOfStarts"));
    }

    [Fact]
    public void ShareMoreGamesFacebookPrivacy()
    {
        // Each button writes one bridge call or opened URL to the log, in click order.
        Run("click Share", "click MoreGames", "click Facebook", "click Privacy");
        Assert.Contains("android: Share(\"\")\nandroid: More(\"\")\nopen url: https://www.facebook.com/example-games-page\nopen url: https://games.example/p/privacy-policy.html", output.ToString());
    }

    [Fact]
    public void SaveThePictureToTheGallery()
    {
        Play("Gallery/6");
        PlaceAll(3);
        // Once the done menu shows, SaveToGallery writes a 512 by 512 PNG named after the set and
        // picture and passes the same name to the bridge, followed by ShareMore.
        Run("wait 2", "click SaveToGallery", "click ShareMore");
        Png png = Png.Open(File.ReadAllBytes("Gallery/veraApp1Puzzle6.png"));
        Assert.Equal((512, 512), (png.Width, png.Height));
        Assert.Equal(new Pixel(0, 76, 128, 255, false), png.GetPixel(0, 0));
        Assert.Equal(new Pixel(0, 76, 128, 255, false), png.GetPixel(511, 300));
        Assert.Contains("android: createDirectoryAndSaveFile(android.graphics.Bitmap, \"veraApp1Puzzle6\")\nandroid: ShareMore(\"veraApp1Puzzle6\")", output.ToString());
    }

    [Fact]
    public void BackKey()
    {
        // In the gallery, Escape asks about exiting, and No closes the prompt.
        Run("key Escape");
        Assert.True(Shown("ExitPrompt"));
        Run("click No");
        Assert.False(Shown("ExitPrompt"));

        Play();
        game.ads.IzAS_statusRewardVideo("");
        // Escape closes the hint video panel without opening the save prompt; the next Escape
        // opens it, and one more closes it.
        Run("click Options", "click HintVideo", "key Escape");
        Assert.False(Shown("HintVideoPanel") || Shown("SavePanel"));
        Run("key Escape");
        Assert.True(Shown("SavePanel"));
        Run("key Escape");
        Assert.False(Shown("SavePanel"));
        // Save returns to the gallery, where Escape and then Yes quit; the stored prefs, including
        // the saved game, are then in PlayerPrefs.txt.
        Run("key Escape", "click Save", "key Escape", "click Yes");
        Assert.True(game.quit);
        Assert.Contains("lastDificult0", File.ReadAllText("PlayerPrefs.txt"));
    }

    [Fact]
    public void Sounds()
    {
        AudioManager a = game.audio;
        Action[] plays = { a.PlayClickAudio, a.PlayPuzzleSelectedSound, a.PlayPuzzleInPlaceSound, a.PlayPuzzleDonneSound, a.PlayTimerTickSound, a.PlayWheelSnapSound };
        // Each play method adds its clip to the effects one-shots in call order.
        foreach (Action play in plays) play();
        Assert.Equal(new[] { a.clickSound, a.puzzleSelectedSound, a.puzzleInPlaceSound, a.puzzleDoneSound, a.timerTick, a.wheelSnap }, a.effectsAsrc.oneShots);
        a.MuteEffects();
        // While effects are muted no clip is added, so the count stays 6.
        foreach (Action play in plays) play();
        Assert.Equal(6, a.effectsAsrc.oneShots.Count);
        a.MuteAudio();
        Assert.False(a.musicAsrc.isPlaying);
        a.EnableAudio();
        Assert.True(a.musicAsrc.isPlaying);
    }

    [Fact]
    public void AdsAndAnalyticsBridge()
    {
        // Clears the log so only the calls below are compared.
        output.GetStringBuilder().Clear();
        AdManager.ShowBanner();
        AdManager.HideBanner();
        AdManager.CheckIfVideoAvailable();
        AdManager.ShowInterstitial();
        AdManager.FlurrySingle("One");
        AdManager.FlurryStackedEvent("Name", "Value");
        game.ads.RateApp();
        game.ads.ShareApp();
        AdManager.MoreGames();
        // FlurryStackedEvent joins name and value with ***, and RateApp also stores rated = 1.
        Assert.Equal("android: ShowBanner(\"\")\nandroid: HideBanner(\"\")\nandroid: ImaLiVideoReward(\"\")\nandroid: Eclipse_Reklame(\"\")\n"
            + "android: callFlurry_single(\"One\")\nandroid: callFlurry(\"Name***Value\")\nandroid: Rate(\"\")\nandroid: Share(\"\")\nandroid: More(\"\")\n", output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("rated"));

        // Both flags start false and are true after both game.ads calls; ShowRewardVideo clears
        // both and logs its bridge call.
        Assert.False(AdManager.isVideoAvailable || AdManager.didFinishWatchingVideo);
        game.ads.IzAS_statusRewardVideo("");
        game.ads.IzAS_OdgledaoVideo("");
        Assert.True(AdManager.isVideoAvailable && AdManager.didFinishWatchingVideo);
        AdManager.ShowRewardVideo();
        Assert.False(AdManager.isVideoAvailable || AdManager.didFinishWatchingVideo);
        Assert.EndsWith("android: ShowRewardVide0(\"\")\n", output.ToString());
    }
}
