using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in has one scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of ../shared/JOBS.md, each through the example's scene, Random seeded with 7 and the
/// stand-in's frames. Seed 7 lays roads of each width, grass with coins and one railway.
/// </summary>
public class JobTests
{
    private readonly RoadCreate road;
    private readonly Transform hero;

    public JobTests()
    {
        foreach (string name in new[] { "Yer", "Hero", "GameController" })
            if (GameObject.Find(name) != null) Object.Destroy(GameObject.Find(name));
        Random.InitState(7);
        road = Program.BuildScene();
        hero = GameObject.Find("Hero").transform;
        Engine.Frame(Program.FRAME);
    }

    private static float Depth(Transform strip) => strip.GetComponent<BoxCollider>().size.z;

    private static string Kind(Transform strip) => strip.gameObject.name.TrimEnd('1', '2', '3');

    /// <summary>
    /// RoadCreate's list holds every strip under Yer in z order, from z 0 until the running z
    /// reaches 64, each butted against the one before.
    /// </summary>
    private void AssertLaidFromZeroTo64()
    {
        List<Transform> strips = Program.Kept(road);
        Assert.Equal(road.transform.Cast<Transform>().OrderBy(t => t.position.z), strips);
        Assert.Equal(0, strips[0].position.z - Depth(strips[0]) / 2);
        Assert.InRange(strips.Last().position.z, 64 - Depth(strips.Last()) / 2, 64 + Depth(strips.Last()) / 2);
        AssertButted(strips);
    }

    /// <summary>
    /// Each strip starts where the one before ends, and no kind sits twice side by side.
    /// </summary>
    private static void AssertButted(List<Transform> strips)
    {
        for (int i = 1; i < strips.Count; i++)
        {
            Assert.Equal(strips[i - 1].position.z + Depth(strips[i - 1]) / 2 + Depth(strips[i]) / 2, strips[i].position.z);
            Assert.NotEqual(Kind(strips[i - 1]), Kind(strips[i]));
        }
    }

    [Fact]
    public void OpeningRoadIsLaidFromZeroTo64()
    {
        AssertLaidFromZeroTo64();
    }

    /// <summary>
    /// Counts the warnings that the trains ask GameController for.
    /// </summary>
    private class Counter : MonoBehaviour
    {
        public int sounds;

        private void TrainSound() => sounds++;
    }

    [Fact]
    public void TrainNearTheHeroAsksForOneWarningIn8Seconds()
    {
        Counter counter = GameObject.Find("GameController").AddComponent<Counter>();
        Transform train = Program.Kept(road).Single(s => s.gameObject.name == "railway").GetChild(0);
        // Holds the train at x with the hero heroOffset from its z for the seconds given.
        int Warnings(float x, int yon, float heroOffset, float seconds)
        {
            train.GetComponent<TrainScript>().yon = yon;
            for (int frame = 0; frame < seconds * 60; frame++)
            {
                train.position = new Vector3(x, 0, train.position.z);
                hero.position = new Vector3(0, 0, train.position.z + heroOffset);
                Engine.Frame(Program.FRAME);
            }
            return counter.sounds;
        }
        Assert.Equal(0, Warnings(-40, 1, 10, 1));
        Assert.Equal(0, Warnings(-40, 1, -10, 1));
        Assert.Equal(1, Warnings(-40, 1, 0, 7.9f));
        Assert.Equal(2, Warnings(-40, 1, 0, 0.2f));
        Assert.Equal(2, Warnings(0, -1, 0, 8.1f));
        Assert.Equal(2, Warnings(-40, -1, 0, 1));
        Assert.Equal(3, Warnings(40, -1, 0, 1));
    }
}
