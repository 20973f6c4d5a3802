/*
 * Each test rebuilds the example scene, runs one frame, then moves the hero or calls RoadCreate's
 * methods and runs more frames. Results come from RoadCreate's private strip list through
 * Program.Kept and from Yer's children. Depth and Kind read a strip's collider size and prefab
 * name, and AssertButted checks how neighbours meet. Counters and positions carry over within a
 * test, so later asserts depend on earlier steps.
 */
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
        // This frame gives the new behaviours Awake and Start; the tests treat the road as laid
        // after it.
        RunFrames(1);
    }

    private static float Depth(Transform strip) => strip.GetComponent<BoxCollider>().size.z;

    /// <summary>
    /// Drops the width digit: road3 gives road, nehir2 gives nehir, railway stays railway.
    /// </summary>
    private static string Kind(Transform strip) => strip.gameObject.name.TrimEnd('1', '2', '3');

    /// <summary>
    /// RoadCreate's list holds every strip under Yer in z order, from z 0 until the running z
    /// reaches 64, each butted against the one before.
    /// </summary>
    private void AssertLaidFromZeroTo64()
    {
        List<Transform> strips = Program.Kept(road);
        // Comparing with the z-sorted children checks count and order, so no child of Yer is
        // missing from the list.
        Assert.Equal(road.transform.Cast<Transform>().OrderBy(t => t.position.z), strips);
        // position is a strip's center, so center minus half depth is its rear edge: depth 2 at z
        // 1 gives 0.
        Assert.Equal(0, strips[0].position.z - Depth(strips[0]) / 2);
        Assert.InRange(strips.Last().position.z, 64 - Depth(strips.Last()) / 2, 64 + Depth(strips.Last()) / 2);
        AssertButted(strips);
    }

    /// <summary>
    /// Each strip starts where the one before ends, and no kind sits twice side by side. A river is
    /// followed by grass and grass by road; rivers and railways are one wide.
    /// </summary>
    private static void AssertButted(List<Transform> strips)
    {
        for (int i = 1; i < strips.Count; i++)
        {
            // Depths are small whole numbers, so exact equality holds: road2 centered at 2, then
            // earth1, must sit at 2 + 2 + 1 = 5.
            Assert.Equal(strips[i - 1].position.z + Depth(strips[i - 1]) / 2 + Depth(strips[i]) / 2, strips[i].position.z);
            Assert.NotEqual(Kind(strips[i - 1]), Kind(strips[i]));
            if (Kind(strips[i - 1]) == "nehir") Assert.Equal("earth", Kind(strips[i]));
            if (Kind(strips[i - 1]) == "earth") Assert.Equal("road", Kind(strips[i]));
        }
        foreach (Transform strip in strips.Where(s => Kind(s) == "nehir" || Kind(s) == "railway"))
            Assert.Equal(2, Depth(strip));
    }

    /// <summary>
    /// Clones keep their prefab's name, so "car" matches car1 to car7.
    /// </summary>
    private List<Transform> Load(string prefab) =>
        Program.Kept(road).SelectMany(s => s.Cast<Transform>()).Where(t => t.gameObject.name.StartsWith(prefab)).ToList();

    private static void RunFrames(int count)
    {
        for (int frame = 0; frame < count; frame++) Engine.Frame(Program.FRAME);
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

        /// <summary>
        /// Being private is fine: Engine.Call also finds non-public methods.
        /// </summary>
        private void TrainSound() => sounds++;
    }

    [Fact]
    public void TrainNearTheHeroAsksForOneWarningIn8Seconds()
    {
        Counter counter = GameObject.Find("GameController").AddComponent<Counter>();
        Transform train = Load("train")[0];
        // Holds the train at x with the hero heroOffset from its z for the seconds given.
        int Warnings(float x, int yon, float heroOffset, float seconds)
        {
            train.GetComponent<TrainScript>().yon = yon;
            for (int frame = 0; frame < seconds * 60; frame++)
            {
                // Resetting x every frame keeps the train parked despite its velocity.
                train.position = new Vector3(x, 0, train.position.z);
                hero.position = new Vector3(0, 0, train.position.z + heroOffset);
                Engine.Frame(Program.FRAME);
            }
            return counter.sounds;
        }
        // The count is never reset, so each expectation is a running total: a hero 10 off the
        // train's z hears nothing, a train short of x 0 and heading toward it warns, one at 0 or
        // heading away stays silent, and after a warning none comes within 7.9 s but one does by
        // 8.1 s.
        Assert.Equal(0, Warnings(-40, 1, 10, 1));
        Assert.Equal(0, Warnings(-40, 1, -10, 1));
        Assert.Equal(1, Warnings(-40, 1, 0, 7.9f));
        Assert.Equal(2, Warnings(-40, 1, 0, 0.2f));
        Assert.Equal(2, Warnings(0, -1, 0, 8.1f));
        Assert.Equal(2, Warnings(-40, -1, 0, 1));
        Assert.Equal(3, Warnings(40, -1, 0, 1));
    }

    [Fact]
    public void StripsCarryCarsTreesCoinsAndTrains()
    {
        foreach (Transform strip in Program.Kept(road).Where(s => Kind(s) == "road"))
        {
            List<Transform> cars = strip.Cast<Transform>().ToList();
            // One lane per 2 units of depth: road3, 8 deep, has 4 distinct lane z values.
            Assert.Equal(Depth(strip) / 2, cars.GroupBy(car => car.localPosition.z).Count());
            Assert.All(cars.GroupBy(car => car.localPosition.z), lane => Assert.InRange(lane.Count(), 3, 7));
            // Lowest speed by width: 2 deep gives 6 to 9, 4 deep 5 to 8, 8 deep 3 to 6.
            float slowest = Depth(strip) == 2 ? 6 : Depth(strip) == 4 ? 5 : 3;
            foreach (Transform car in cars)
            {
                CarScript script = car.GetComponent<CarScript>();
                Assert.Contains(script.yon, new[] { -1, 1 });
                Assert.Equal(script.yon == 1, car.localScale.x < 0);
                Assert.InRange(script.speed, slowest, slowest + 3);
            }
        }
        Assert.All(Program.Kept(road).Where(s => Kind(s) == "earth"), grass => Assert.NotEmpty(grass.Cast<Transform>()));
        Assert.All(Load("coin"), coin => Assert.Equal(0, coin.localPosition.x % 2));
        foreach (Transform railway in Program.Kept(road).Where(s => Kind(s) == "railway"))
        {
            Transform train = Assert.Single(railway.Cast<Transform>());
            // One frame has moved it already.
            Assert.InRange(train.localPosition.x - 30 * train.GetComponent<TrainScript>().yon * Program.FRAME, -135.01f, -90.99f);
        }
        Assert.Equal(new[] { 2f, 4f, 8f }, Program.Kept(road).Where(s => Kind(s) == "road").Select(Depth).Distinct().OrderBy(d => d));
        Assert.NotEmpty(Load("coin"));
        Assert.NotEmpty(Load("train"));
    }

    [Fact]
    public void CarsAndTrainsMoveAlongXAndWrapPast140()
    {
        CarScript car = Load("car").Select(t => t.GetComponent<CarScript>()).First(c => c.yon == -1);
        TrainScript train = Load("train")[0].GetComponent<TrainScript>();
        AssertMovesAndWraps(car.transform, -car.speed);
        train.yon = -1;
        AssertMovesAndWraps(train.transform, -30);
    }

    private static void AssertMovesAndWraps(Transform mover, float velocity)
    {
        // Sixty frames make one second, so from x 0 the mover ends at x equal to its velocity.
        mover.position = new Vector3(0, mover.position.y, mover.position.z);
        RunFrames(60);
        Assert.Equal(velocity, mover.position.x, 0.01);
        foreach (float past in new[] { 140.5f, -140.5f })
        {
            mover.position = new Vector3(past, mover.position.y, mover.position.z);
            RunFrames(1);
            // Update wraps before the Rigidbody step in a frame, so a train at 140.5 with velocity
            // -30 ends at -140 - 0.5 = -140.5.
            Assert.Equal((past > 0 ? -140 : 140) + velocity * Program.FRAME, mover.position.x, 0.01);
        }
    }

    [Fact]
    public void RoadDropsTheRearStripAndAddsOneInFront()
    {
        List<Transform> before = Program.Kept(road).ToList();
        // Ten units ahead of the rear strip's center keeps it; 10.5 drops it.
        hero.position = new Vector3(0, 0, before[0].position.z + 10);
        RunFrames(30);
        Assert.Equal(before, Program.Kept(road));
        hero.position = new Vector3(0, 0, before[0].position.z + 10.5f);
        RunFrames(1);
        List<Transform> after = Program.Kept(road);
        Assert.Equal(before.Skip(1), after.Take(before.Count - 1));
        Assert.Equal(before.Count, after.Count);
        // Yer still holds the dropped strip, so it has one child more than the list.
        Assert.Equal(before.Count + 1, road.transform.childCount);
        Assert.Equal(before.Last().position.z + Depth(before.Last()) / 2 + Depth(after.Last()) / 2, after.Last().position.z);
        for (int hop = 0; hop < 100; hop++)
        {
            hero.position = new Vector3(0, 0, hero.position.z + 2);
            RunFrames(10);
        }
        after = Program.Kept(road);
        Assert.Equal(before.Count, after.Count);
        AssertButted(after);
        Assert.DoesNotContain(after.Except(before), strip => Kind(strip) == "railway");
    }

    [Fact]
    public void GameOverDestroysEveryStrip()
    {
        road.DestroyEnemy();
        // Yer must be empty right after the call, before any frame, and the later frames must lay
        // nothing.
        Assert.Equal(0, road.transform.childCount);
        hero.position = new Vector3(0, 0, 40);
        RunFrames(30);
        Assert.Equal(0, road.transform.childCount);
    }

    [Fact]
    public void RestartLaysAFreshRoadAndTheLoopGoesOn()
    {
        hero.position = new Vector3(0, 0, 40);
        RunFrames(30);
        road.DestroyEnemy();
        hero.position = new Vector3(0, 0, 0);
        road.restart();
        // With the hero back at 0, restart alone lays the opening span again, with no frame run.
        AssertLaidFromZeroTo64();
        float front = Program.Kept(road).Last().position.z;
        hero.position = new Vector3(0, 0, 40);
        RunFrames(30);
        // The front must pass its old z, so laying goes on after restart.
        Assert.True(Program.Kept(road).Last().position.z > front);
    }
}
