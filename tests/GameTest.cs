using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The scripts keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the example does, on a new scene with empty PlayerPrefs,
/// and catches what reaches the console (the Android side's lines among it).</summary>
public abstract class GameTest : IDisposable
{
    protected Game game;
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    readonly float frameTime = Engine.deltaTime;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Console.SetOut(output);
        game = Game.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        CultureInfo.CurrentCulture = culture;
        Engine.deltaTime = frameTime;
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) game.Run(line);
    }

    protected static bool Shown(string name) => Game.Find(name) != null;
    protected static string TextOf(string name) => Game.Find(name).GetComponent<Text>().text;
    protected static string SpriteOf(string name) => Game.Find(name).GetComponent<Image>().sprite.name;
    protected static PeiceScript[] Pieces => Object.FindObjectsOfType<PeiceScript>();
    protected static bool Pickable(PeiceScript p) => p.GetComponent<BoxCollider>().enabled;

    /// <summary>A difficulty chosen by the slider, rotation on or off, and Play.</summary>
    protected void Play(string tile = "Gallery/0", int pieces = 9, bool rotation = false)
    {
        Run("click " + tile, "slide Slider " + pieces);
        if (rotation) Run("click Rotation");
        Run("click Play");
    }

    /// <summary>Where a piece belongs: its UV centre over an n by n board centred on 0.</summary>
    protected static Vector3 Slot(PeiceScript p, int n)
    {
        Vector2 uv = p.mFilter.mesh.uv[0];
        return new Vector3(uv.x * n - n / 2f, uv.y * n - n / 2f);
    }

    /// <summary>The piece that a touch at its place picks: the topmost pickable one there.</summary>
    protected static PeiceScript Top(PeiceScript p) => Pieces.Where(q => Pickable(q)
        && Math.Abs(q.transform.position.x - p.transform.position.x) <= 0.5f && Math.Abs(q.transform.position.y - p.transform.position.y) <= 0.5f)
        .OrderBy(q => q.transform.position.z).First();

    /// <summary>Equal as the engine compares: closer than 1e-5.</summary>
    protected static void Same(Vector2 expected, Vector2 actual) => Assert.True(expected == actual, expected + " != " + actual);

    protected void Drag(Vector3 from, Vector3 to) => Run(FormattableString.Invariant($"drag {from.x} {from.y} {to.x} {to.y}"));

    /// <summary>Drags the pieces into their slots, count of them at most.</summary>
    protected void PlaceAll(int n, int count = int.MaxValue)
    {
        for (PeiceScript p; count-- > 0 && (p = Pieces.FirstOrDefault(Pickable)) != null;)
        {
            p = Top(p);
            Drag(p.transform.position, Slot(p, n));
        }
    }

    /// <summary>Checks an n by n board: every inner side fits its neighbour's, borders are flat,
    /// and each UV centre is cut from its own slot.</summary>
    protected static void CheckBoard((string name, Vector3 pos, Vector2 uv)[] pieces, int n)
    {
        Assert.Equal(n * n, pieces.Length);
        float start = -n / 2f + 0.5f;
        var at = pieces.ToDictionary(p => (Mathf.RoundToInt(p.pos.x - start), Mathf.RoundToInt(p.pos.y - start)));
        for (int x = 0; x < n; x++)
            for (int y = 0; y < n; y++)
            {
                var (name, _, uv) = at[(x, y)];
                Same(new Vector2((x + 0.5f) / n, (y + 0.5f) / n), uv);
                // Letters: left, right, top, bottom; an R side is flat.
                Assert.Equal(x == 0, name[0] == 'R');
                Assert.Equal(x == n - 1, name[1] == 'R');
                Assert.Equal(y == n - 1, name[2] == 'R');
                Assert.Equal(y == 0, name[3] == 'R');
                if (x > 0) Assert.NotEqual(at[(x - 1, y)].name[1], name[0]);
                if (y > 0) Assert.NotEqual(at[(x, y - 1)].name[2], name[3]);
            }
    }
}
