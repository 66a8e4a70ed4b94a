/*
 * Checks the rules at their edges: the slider values where the piece count steps up, the distance
 * and angle under which a piece counts as placed, whether dropped or loaded from a save, when a
 * finish time replaces the stored best, the order in which Escape closes stacked panels, and which
 * pictures start locked. Each fact sets PlayerPrefs or the board directly and reads results
 * through the same GameTest helpers as the job tests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, at their edges.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void SliderBandsGiveSquareCounts()
    {
        Run("click Gallery/0");
        // Each pair is a slider value and its piece count; the count steps from one square to the
        // next at 12, 20, 30, 42, 57, 72, 91, 111, 132, 155, 185 and 210, tops out at 225 = 15 *
        // 15, and 0 falls back to 9.
        var bands = new (float value, int pieces)[] { (11.9f, 9), (12, 16), (19.9f, 16), (20, 25), (29.9f, 25), (30, 36), (41.9f, 36), (42, 49),
            (56.9f, 49), (57, 64), (71.9f, 64), (72, 81), (90.9f, 81), (91, 100), (110.9f, 100), (111, 121), (131.9f, 121), (132, 144),
            (154.9f, 144), (155, 169), (184.9f, 169), (185, 196), (209.9f, 196), (210, 225), (225, 225), (0, 9) };
        foreach (var (value, pieces) in bands)
        {
            // Invariant formatting keeps a decimal point in the command whatever the culture.
            Run(FormattableString.Invariant($"slide Slider {value}"));
            Assert.Equal(pieces.ToString(), TextOf("PieceCount"));
        }
    }

    [Fact]
    public void APieceSnapsOnlyUnturnedAndCloserThanAFifth()
    {
        Play();
        PeiceScript p = Top(Pieces[0]);
        Vector3 slot = Slot(p, 3);
        // Without rotation, a tap leaves the piece unturned.
        Drag(p.transform.position, p.transform.position);
        Assert.Equal(0, p.transform.eulerAngles.z);
        // 0.3 away does not snap; (0.15, 0.1), about 0.18 away and under a fifth of the one-unit
        // spacing, does.
        Drag(p.transform.position, slot + new Vector3(0.3f, 0));
        Assert.False(p.isInPlace);
        Drag(p.transform.position, slot + new Vector3(0.15f, 0.1f));
        Assert.True(p.isInPlace);

        Run("key Escape", "click DontSave");
        Play(rotation: true);
        p = Pieces.First(q => Top(q) == q && q.transform.eulerAngles.z != 0);
        slot = Slot(p, 3);
        // A turned piece dropped right on its slot stays unplaced; taps turn it 90 degrees at a
        // time, and it counts as placed once it is upright.
        Drag(p.transform.position, slot);
        Assert.False(p.isInPlace);
        while (p.transform.eulerAngles.z != 0) Drag(slot, slot);
        Assert.True(p.isInPlace);
        Assert.Equal(1, PeiceScript.piecesInPlace);
    }

    [Fact]
    public void AContinuedPieceCountsOnlyUnturnedAndCloserThanAFifth()
    {
        // Four entries for a 2 by 2 board: only URIR is unturned and 0.1 off on each axis, about
        // 0.14 from (0.5, -0.5), so it alone counts and is snapped there; RIUR is on a slot but
        // turned, RIRI is further off, and URRU is far off and turned.
        PlayerPrefs.SetString("lastDificult2", "RIUR*(-0.5, -0.5, 1.0)*90/URIR*(0.6, -0.4, 1.0)*0/RIRI*(-0.2, 0.5, 1.0)*0/URRU*(3.0, 1.0, 1.0)*180/");
        Run("click Gallery/2", "click Continue");
        PeiceScript[] pieces = Pieces;
        Assert.Equal(new[] { "RIUR", "URIR", "RIRI", "URRU" }, pieces.Select(p => p.name));
        Assert.Equal(new[] { false, true, false, false }, pieces.Select(p => p.isInPlace));
        Assert.Equal((1, 4), (PeiceScript.piecesInPlace, PeiceScript.totalPieces));
        Same(new Vector2(0.5f, -0.5f), pieces[1].transform.position);
        Assert.False(Pickable(pieces[1]));
        Assert.Equal(new[] { 90f, 0, 0, 180 }, pieces.Select(p => p.transform.eulerAngles.z));
        // Loading also rebuilds each piece's picture cut, checked here through the fourth piece's
        // first UV.
        Same(new Vector2(0.75f, 0.75f), pieces[3].mFilter.mesh.uv[0]);
    }

    [Fact]
    public void OnlyAStrictlyShorterTimeReplacesTheBest()
    {
        // A stored best of 1 second is kept because finishing takes longer; a stored 100 is
        // replaced by the new 2 to 4 seconds.
        PlayerPrefs.SetInt("bestTime0", 1);
        Play();
        PlaceAll(3);
        Run("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("bestTime0"));
        Assert.Equal("00:00:01", TextOf("Gallery/0/Frame/BestTime"));

        PlayerPrefs.SetInt("bestTime0", 100);
        Run("click CloseDone");
        Play();
        PlaceAll(3);
        Run("wait 2");
        Assert.InRange(PlayerPrefs.GetInt("bestTime0"), 2, 4);
    }

    [Fact]
    public void BackKeyClosesTheTopmostPanelFirst()
    {
        // A noOfStarts of 2 puts the rate prompt on top of the panels opened below; each Escape
        // closes the topmost shown panel, and with none left, Escape opens and then closes the
        // exit prompt.
        PlayerPrefs.SetInt("noOfStarts", 2);
        game = Game.Start();
        Run("click Settings", "click Gallery/0", "click Gallery/17");
        foreach (string panel in new[] { "RatePrompt", "UnlockPanel", "DifficultyPanel", "SettingsMenu" })
        {
            Assert.True(Shown(panel));
            Run("key Escape");
            Assert.False(Shown(panel));
        }
        Run("key Escape");
        Assert.True(Shown("ExitPrompt"));
        Run("key Escape");
        Assert.False(Shown("ExitPrompt"));
    }

    [Fact]
    public void OnlyPicturesOverFifteenAreLockedUntilUnlocked()
    {
        // Picture 15 opens directly, while 16 shows the unlock panel until unlocked16 is 1.
        Run("click Gallery/15");
        Assert.True(Shown("DifficultyPanel"));
        Run("click CloseDifficulty", "click Gallery/16");
        Assert.True(Shown("UnlockPanel"));
        Assert.False(Shown("DifficultyPanel"));
        Run("click CloseUnlock");
        PlayerPrefs.SetInt("unlocked16", 1);
        Run("click Gallery/16");
        Assert.True(Shown("DifficultyPanel"));
    }
}
