using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start. It does the engine's part: builds the scene, runs frames of 1/60 s and hops the hero
/// forward, printing the strips under Yer as it goes.
/// </summary>
public static class Program
{
    public const float FRAME = 1f / 60;

    public static int Main(string[] args)
    {
        if (args.Length != 2 || !int.TryParse(args[0], out int seed) || !int.TryParse(args[1], out int hops) || hops < 0)
        {
            System.Console.WriteLine("usage: dotnet run --project example -- SEED HOPS");
            return 1;
        }
        Random.InitState(seed);
        RoadCreate road = BuildScene();
        Transform hero = GameObject.Find("Hero").transform;
        Engine.Frame(FRAME);
        Print("opening road", road);
        for (int hop = 0; hop < hops; hop++)
        {
            hero.position = new Vector3(0, 0, hero.position.z + 2);
            for (int frame = 0; frame < 10; frame++) Engine.Frame(FRAME);
        }
        Print($"after {hops} hops, hero at z {hero.position.z}", road);
        road.DestroyEnemy();
        Print("game over", road);
        hero.position = new Vector3(0, 0, 0);
        road.restart();
        Print("restart", road);
        return 0;
    }

    /// <summary>
    /// Builds the scene: "Yer" with RoadCreate and its prefabs, "Hero" and "GameController".
    /// </summary>
    public static RoadCreate BuildScene()
    {
        new GameObject("Hero");
        new GameObject("GameController");
        RoadCreate road = new GameObject("Yer").AddComponent<RoadCreate>();
        road.road1 = Strip("road1", 2);
        road.road2 = Strip("road2", 4);
        road.road3 = Strip("road3", 8);
        road.earth1 = Strip("earth1", 2);
        road.earth2 = Strip("earth2", 4);
        road.earth3 = Strip("earth3", 6);
        road.nehir1 = Strip("nehir1", 2);
        road.nehir2 = Strip("nehir2", 4);
        road.nehir3 = Strip("nehir3", 6);
        road.railway = Strip("railway", 2);
        road.car1 = Mover<CarScript>("car1");
        road.car2 = Mover<CarScript>("car2");
        road.car3 = Mover<CarScript>("car3");
        road.car4 = Mover<CarScript>("car4");
        road.car5 = Mover<CarScript>("car5");
        road.car6 = Mover<CarScript>("car6");
        road.car7 = Mover<CarScript>("car7");
        road.train = Mover<TrainScript>("train");
        road.tree1 = Engine.Prefab("tree1").transform;
        road.tree2 = Engine.Prefab("tree2").transform;
        road.tree3 = Engine.Prefab("tree3").transform;
        road.coin = Engine.Prefab("coin").transform;
        return road;
    }

    /// <summary>
    /// RoadCreate's own list of the strips it still keeps, rearmost first.
    /// </summary>
    public static List<Transform> Kept(RoadCreate road) =>
        (List<Transform>)typeof(RoadCreate).GetField("backgroundPart", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(road);

    private static Transform Strip(string name, float depth)
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.AddComponent<BoxCollider>().size = new Vector3(0, 0, depth);
        return prefab.transform;
    }

    private static Transform Mover<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.AddComponent<T>();
        prefab.AddComponent<Rigidbody>();
        return prefab.transform;
    }

    /// <summary>
    /// A line a strip under Yer, in z order: z, the prefab's name and what it carries. A strip that
    /// RoadCreate has dropped stays under Yer, as nothing in this scene receives "destroychild".
    /// </summary>
    private static void Print(string title, RoadCreate road)
    {
        System.Console.WriteLine($"== {title}: {road.transform.childCount} strips");
        List<Transform> kept = Kept(road);
        foreach (Transform strip in road.transform.Cast<Transform>().OrderBy(t => t.position.z))
        {
            string dropped = kept.Contains(strip) ? "" : " (dropped)";
            IEnumerable<string> load = strip.Cast<Transform>().Select(Describe);
            System.Console.WriteLine($"z {strip.position.z} {strip.gameObject.name}{dropped}: {string.Join(", ", load)}");
        }
    }

    private static string Describe(Transform thing)
    {
        CarScript car = thing.GetComponent<CarScript>();
        if (car != null) return $"car x {thing.position.x:0.#} yon {car.yon} speed {car.speed}";
        if (thing.GetComponent<TrainScript>() != null) return $"train x {thing.position.x:0.#}";
        return thing.gameObject.name;
    }
}
