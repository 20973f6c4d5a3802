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
}
