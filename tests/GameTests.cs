/*
 * Tests the game's behaviours end to end through the editor's commands and frames, sometimes
 * setting planet fields directly to reach a state quickly. Each test gets a fresh instance, so the
 * constructor sends Console output to a new StringWriter, restarts at the menu scene and reseeds
 * Random. Count then reads only that test's printed lines, such as the "Sound n" line of each
 * played clip. The scene, the editor and Console are all static, which is why the tests must not
 * run in parallel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in and the editor keep one scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of ../shared/JOBS.md through the example's scene and frames, then the rules that the
/// jobs rest on. Random is seeded so that events repeat.
/// </summary>
public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Set before Start so that even its "Loading scene 0" line goes to this test's writer.
        Console.SetOut(output);
        Editor.Start();
        // Seeded after Start so the random draws are the same in every run.
        UnityEngine.Random.InitState(1);
    }

    private static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Editor.Command(command);
        }
    }

    private static PlanetClass Planet(string name) => Editor.planets[name];

    private static bool Shows(PlanetClass planet, string icon) => Editor.Get<GameObject>(planet, icon).activeSelf;

    /// <summary>
    /// Trim drops a trailing '\r', so Windows line endings still match; only whole lines count.
    /// </summary>
    private int Count(string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);

    /// <summary>Flings a charged planet's rock and drags it far enough for its hit to count.</summary>
    private static void Fling(string planet) => Run("press " + planet, "drag 0 0", "drag 1 0", "release");

    [Fact]
    public void PlayLoadsThePlayScene()
    {
        Run("play");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // The keys must come out in PlanetNames order.
        Assert.Equal(Editor.PlanetNames, Editor.planets.Keys);
    }

    [Fact]
    public void PlanetsChargeToTwoAndShowTheSpriteForTheirCharge()
    {
        // The first charge comes on frame 135 (2.25 s of Time.time), the second 135 frames later,
        // at 270, the count other tests use to fully charge; the charge never passes 2.
        Run("play", "frames 134");
        Assert.Equal(0, Planet("Ice").charge);
        Run("frames 1");
        Assert.Equal(1, Planet("Ice").charge);
        Run("frames 135");
        Assert.Equal(2, Planet("Ice").charge);
        Run("frames 200");
        Assert.Equal(2, Planet("Ice").charge);
        Assert.Equal("Ice 2", Planet("Ice").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void OnlyAFullyChargedPlanetGivesItsRock()
    {
        // At charge 1 the press and drag make no rock and keep the charge; at charge 2 the rock
        // appears at the cursor with z = -1, the charge resets and clip 1 plays once.
        Run("play", "frames 135", "press Fire", "drag 0 0", "release");
        Assert.Empty(Editor.Rocks);
        Assert.Equal(1, Planet("Fire").charge);
        Run("frames 135", "press Fire", "drag 0 0");
        AsteroidClass rock = Assert.Single(Editor.Rocks);
        Assert.Equal(AsteroidClass.asteroidType.Fire, rock.type);
        Assert.Equal(new Vector3(0, 0, -1), rock.transform.position);
        Assert.Equal(0, Planet("Fire").charge);
        Assert.Equal(1, Count("Sound 1"));
    }

    [Fact]
    public void ADraggedRockFollowsTheCursorAndKeepsItsLastVelocity()
    {
        // The expected velocity is ten times the last mouse move (1, 0.5); after release, further
        // drags move nothing and the velocity stays.
        Run("play", "frames 270", "press Ice", "drag 0 0", "drag 1 0.5");
        AsteroidClass rock = Assert.Single(Editor.Rocks);
        Assert.Equal(new Vector3(1, 0.5f, -1), rock.transform.position);
        Assert.Equal(new Vector2(10, 5), rock.GetComponent<Rigidbody2D>().velocity);
        Run("release", "drag 2 2");
        Assert.Equal(new Vector3(1, 0.5f, -1), rock.transform.position);
        Assert.Equal(new Vector2(10, 5), rock.GetComponent<Rigidbody2D>().velocity);
    }

    /// <summary>
    /// Each row: rock type, Fire's climate before the hit, its climate after; Ice lowers it by one,
    /// Fire raises it by one, Life and Machine leave it.
    /// </summary>
    [Theory]
    [InlineData("Ice", 2, 1)]
    [InlineData("Ice", 1, 0)]
    [InlineData("Fire", 0, 1)]
    [InlineData("Fire", 1, 2)]
    [InlineData("Life", 0, 0)]
    [InlineData("Machine", 2, 2)]
    public void EachRockTypeChangesThePlanetItHits(string type, int climate, int changed)
    {
        Run("play", "frames 270");
        Fling(type);
        PlanetClass target = Planet("Fire");
        // Set after Fling, so every change comes from the hit alone, which also uses up the rock.
        target.climate = climate;
        target.atWar = target.diseased = true;
        Run("hit Fire");
        Assert.Equal(changed, target.climate);
        Assert.Equal(type == "Life", target.life);
        Assert.Equal(type == "Machine", target.technology);
        Assert.Equal(type is "Fire" or "Life", !target.diseased);
        Assert.Equal(type is "Ice" or "Machine", !target.atWar);
        Assert.Equal(type == "Life" ? 1 : 0, Count("Sound 4"));
        Assert.Equal(type == "Machine" ? 1 : 0, Count("Sound 5"));
        Assert.Empty(Editor.Rocks);
    }

    [Fact]
    public void AHitRightAfterSpawningIsIgnored()
    {
        // A hit before release leaves the rock in place and Fire at its starting climate 2.
        Run("play", "frames 270", "press Ice", "drag 0 0", "hit Fire");
        Assert.Single(Editor.Rocks);
        Assert.Equal(2, Planet("Fire").climate);
    }

    [Fact]
    public void LifeOffNormalClimateDiesAfter480Frames()
    {
        // Machine's life lasts 480 frames off climate 1 and dies on the 481st, along with
        // technology, leaving only the hot icon.
        Run("play", "frames 1");
        PlanetClass machine = Planet("Machine");
        machine.climate = 2;
        Run("frames 480");
        Assert.True(machine.life);
        Run("frames 1");
        Assert.False(machine.life || machine.technology);
        Assert.Equal(1, Count("Sound 8"));
        Assert.True(Shows(machine, "HotUI"));
        Assert.False(Shows(machine, "Life") || Shows(machine, "Technology"));
    }

    [Fact]
    public void LifeSurvivesWhenTheClimateTurnsNormalInTime()
    {
        Run("play", "frames 1");
        PlanetClass machine = Planet("Machine");
        machine.climate = 2;
        // The return to 1 before the 481st frame keeps life; the later 0 is watched for 10 frames
        // only.
        Run("frames 479");
        machine.climate = 1;
        Run("frames 1");
        machine.climate = 0;
        Run("frames 10");
        Assert.True(machine.life);
    }

    [Fact]
    public void APlagueKillsWhenItsTimerRunsOut()
    {
        Run("play", "frames 1");
        PlanetClass life = Planet("Life");
        life.diseased = true;
        // A timer of 10 lasts 10 frames; the 11th kills life and clears the plague.
        life.plagueDeathTimer = 10;
        Run("frames 10");
        Assert.True(life.life && Shows(life, "Plague"));
        Run("frames 1");
        Assert.False(life.life || life.diseased);
        Assert.Equal(1, Count("Sound 8"));
    }

    [Fact]
    public void AWarThatRunsOutWipesThePlanetAndWarmsIt()
    {
        Run("play", "frames 1");
        PlanetClass machine = Planet("Machine");
        machine.atWar = true;
        // Likewise, the 11th frame of war wipes life, technology and war and sets climate 2.
        machine.armageddonTimer = 10;
        Run("frames 10");
        Assert.True(machine.technology && Shows(machine, "War"));
        Run("frames 1");
        Assert.False(machine.life || machine.technology || machine.atWar);
        Assert.Equal(2, machine.climate);
        Assert.Equal(1, Count("Sound 8"));
    }

    [Fact]
    public void PlagueWarAndTechnologyAreClearedWithoutLife()
    {
        Run("play", "frames 1");
        PlanetClass fire = Planet("Fire");
        fire.diseased = fire.atWar = fire.technology = true;
        // Without life, plague, war and technology all clear within one frame, even with full
        // timers.
        fire.plagueDeathTimer = fire.armageddonTimer = 480;
        Run("frames 1");
        Assert.False(fire.diseased || fire.atWar || fire.technology);
    }

    [Fact]
    public void TheBannerSoundPlaysOnlyWhenTheBannerFirstAppears()
    {
        // Over 100 frames Machine's banner shows and clip 9 plays exactly once.
        Run("play", "frames 100");
        Assert.True(Shows(Planet("Machine"), "Banner"));
        Assert.Equal(1, Count("Sound 9"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ARandomEventStrikesOnlyAFittingPlanet(bool fitting)
    {
        Run("play");
        foreach (PlanetClass planet in Editor.planets.Values)
        {
            planet.life = planet.technology = fitting;
        }
        // Frames run until the first "Event" line or 480 frames; it must strike one planet when
        // all have life and technology, and none otherwise.
        for (int i = 0; i < 480 && Count("Event") == 0; i++)
        {
            Editor.Frame();
        }
        Assert.Equal(1, Count("Event"));
        PlanetClass[] struck = Editor.planets.Values.Where(p => p.diseased || p.atWar).ToArray();
        Assert.Equal(fitting ? 1 : 0, struck.Length);
        Assert.Equal(struck.Length, Count("Sound 6") + Count("Sound 7"));
        if (fitting)
        {
            // A fresh plague or war starts its timer at 480.
            Assert.Equal(480, struck[0].diseased ? struck[0].plagueDeathTimer : struck[0].armageddonTimer);
        }
    }

    [Fact]
    public void AllFourWorldsSavedLoadsTheWinScene()
    {
        Run("play", "frames 1");
        foreach (PlanetClass planet in Editor.planets.Values)
        {
            // Climate 1 with life and technology on all four loads build index 2 within one frame.
            planet.climate = 1;
            planet.life = planet.technology = true;
        }
        Run("frames 1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Editor.ended);
    }

    [Fact]
    public void TheInstructionsButtonTogglesThePanel()
    {
        Run("play", "frames 1");
        // Read by field, since Find cannot see the hidden panel; it starts hidden.
        GameObject panel = Editor.Get<GameObject>(Editor.Controller, "instructions");
        Assert.False(panel.activeSelf);
        Run("instructions");
        Assert.True(panel.activeSelf);
        Run("instructions");
        Assert.False(panel.activeSelf);
    }
}
