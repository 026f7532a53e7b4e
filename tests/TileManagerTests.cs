/*
 * These tests drive TileManager's menu items through reflection, as the editor would, and then
 * read the results back from the scene. The scene is a static list shared by every test, so the
 * constructor empties it and clears the selection first. Each test builds tops from the prefab
 * file, adds any other objects it needs, runs one or more menu paths, and checks parents, names,
 * yaw and materials.
 */
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using Xunit;

// Runs the menu items as the editor does, each test on an empty scene. One class, so the tests never run in parallel.
public class TileManagerTests
{
	private const string Repopulate = "[Tile Manager]/Repopulate Tile Sides";
	private readonly Material stone = new Material { name = "stone" };

	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every test. Destroying a
	/// GameObject also destroys its children, and the selection is cleared so that a trigger
	/// selected by one test cannot change the next.
	/// </summary>
	public TileManagerTests () {
		foreach (GameObject obj in Object.FindObjectsOfType(typeof(GameObject))) {
			Object.DestroyImmediate(obj, false);
		}
		Selection.transforms = new Transform[0];
	}

	private static void Run (string path) {
		// Single throws when no item has the path, or when more than one does. A mistyped or
		// renamed path therefore fails the test instead of doing nothing.
		typeof(TileManager).GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
			.Single(method => method.GetCustomAttribute<MenuItem>()?.menuItem == path).Invoke(null, null);
	}

	private static GameObject[] Scene () {
		return (GameObject[])Object.FindObjectsOfType(typeof(GameObject));
	}

	/// <summary>
	/// Every top shares the single stone material, so later checks can use Assert.Same to prove a
	/// side reuses its top's material rather than a copy.
	/// </summary>
	private GameObject Top (float x, float z) {
		GameObject prefab = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/Platforms/tileBasicSides/tileBasic_top.prefab", typeof(GameObject));
		GameObject top = (GameObject)Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity);
		top.GetComponent<Renderer>().material = stone;
		return top;
	}

	private static GameObject[] SidesOf (GameObject top) {
		// A side is found by its parent link alone; its position is not checked.
		return Scene().Where(obj => obj.transform.parent == top.transform).ToArray();
	}

	private static GameObject Thing (string name, float x, float y, float z) {
		GameObject thing = new GameObject(name);
		thing.transform.position = new Vector3(x, y, z);
		return thing;
	}

	// A sector trigger for "Lab" whose collider spans -2 to 2 on each axis.
	private static GameObject Trigger () {
		GameObject trigger = Thing("trigger", 0, 0, 0);
		trigger.AddComponent<SectorTrigger>().sectorName = "Lab";
		trigger.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		return trigger;
	}

	[Fact]
	public void RepopulateGivesEachTopTheSideItsNeighboursCallFor () {
		// A 3x3 block, a row of two from its east edge, and one top alone.
		GameObject[,] block = new GameObject[3, 3];
		for (int x = 0; x < 3; x++) {
			for (int z = 0; z < 3; z++) {
				block[x, z] = Top(x, z);
			}
		}
		// In the block, (2,1) has (3,1) to its east and so is closed on all four sides. The row of
		// two: (3,1) has neighbours east and west, which calls for TwoParallel, while (4,1) has
		// only its west one, which calls for Three.
		var expected = new (GameObject top, string side, float yaw)[] {
			(block[0, 0], "tileBasic_sidesTwoCorner_P", 90), (block[2, 0], "tileBasic_sidesTwoCorner_P", 0),
			(block[2, 2], "tileBasic_sidesTwoCorner_P", 270), (block[0, 2], "tileBasic_sidesTwoCorner_P", 180),
			(block[1, 0], "tileBasic_sidesOne_P", 0), (block[0, 1], "tileBasic_sidesOne_P", 90), (block[1, 2], "tileBasic_sidesOne_P", 180),
			(Top(3, 1), "tileBasic_sidesTwoParallel_P", 0), (Top(4, 1), "tileBasic_sidesThree_P", 0), (Top(9, 9), "tileBasic_sidesFour_P", 0),
		};

		Run(Repopulate);
		// A second run must replace the sides instead of adding more, which Assert.Single and the
		// count of 10 below check.
		Run(Repopulate);

		foreach (var (top, side, yaw) in expected) {
			GameObject child = Assert.Single(SidesOf(top));
			Assert.Equal((side, yaw), (child.name, child.transform.rotation.eulerAngles.y));
			Assert.Same(stone, child.GetComponent<Renderer>().sharedMaterial);
		}
		// Fully surrounded tops get no side.
		Assert.Empty(SidesOf(block[1, 1]));
		Assert.Empty(SidesOf(block[2, 1]));
		Assert.Equal(10, Scene().Count(obj => obj.name.StartsWith("tileBasic_sides")));
	}

	[Fact]
	public void UnifyReplacesOutdatedTileWithTopKeepingItsMaterial () {
		Material purple = new Material { name = "purple" };
		GameObject outdated = Thing("tile_Purple (1)", 5, 0, 5);
		outdated.AddComponent<Renderer>().material = purple;

		Run(Repopulate);
		// Repopulate alone leaves the outdated tile in place.
		Assert.True(outdated);

		// After this run, the test expects exactly one object named "tileBasic_top". Tops made by
		// Top() are named with "(Clone)", so only the replacement can match.
		Run("[Tile Manager]/Tile Sides + Unify Prefabs");
		Assert.False(outdated);
		GameObject top = Assert.Single(Scene(), obj => obj.name == "tileBasic_top");
		// Comparing the two-decimal text avoids an exact float comparison.
		Assert.Equal("(5.00, 0.00, 5.00)", top.transform.position.ToString());
		Assert.Same(purple, top.GetComponent<Renderer>().sharedMaterial);
		// The new top gets its sides in the same run.
		Assert.Equal("tileBasic_sidesFour_P", Assert.Single(SidesOf(top)).name);
	}

	[Fact]
	public void OnlyRemoveTakesSidesAwayAndTheNextRunAddsThemAgain () {
		GameObject top = Top(0, 0);
		Run(Repopulate);
		Assert.Single(SidesOf(top));

		Run("[Tile Manager]/Only Remove Tile Sides");
		Assert.Empty(SidesOf(top));
		Assert.True(top);

		Run(Repopulate);
		Assert.Single(SidesOf(top));
	}

	[Fact]
	public void FormSectorGroupsWhatLiesInsideTheTrigger () {
		GameObject trigger = Trigger();
		GameObject inside = Top(1, 1);
		Run(Repopulate);
		GameObject side = Assert.Single(SidesOf(inside));
		GameObject outside = Thing("crate", 5, 0, 0);
		GameObject player = Thing("Player", 0, 0, 0);
		GameObject camera = Thing("Main Camera", 0, 1, 0);

		// Nothing selected, or no trigger among the selection, changes nothing.
		Run("[Tile Manager]/Form Sector From Trigger");
		Selection.transforms = new[] {inside.transform};
		Run("[Tile Manager]/Form Sector From Trigger");
		// Only the tag is checked here, so both runs above must leave no object tagged "Sector".
		Assert.All(Scene(), obj => Assert.NotEqual("Sector", obj.tag));

		Selection.transforms = new[] {inside.transform, trigger.transform};
		Run("[Tile Manager]/Form Sector From Trigger");
		GameObject sector = Assert.Single(Scene(), obj => obj.tag == "Sector");
		Assert.Equal("Lab", sector.name);
		Assert.Null(sector.transform.parent);
		Assert.Same(sector.transform, inside.transform.parent);
		Assert.Same(sector.transform, trigger.transform.parent);
		// The side keeps its top as parent; only the top itself moves under the sector.
		Assert.Same(inside.transform, side.transform.parent);
		// The crate at x 5 lies outside the box. Player and Main Camera lie inside it but are
		// expected to stay at the root.
		Assert.All(new[] {outside, player, camera}, obj => Assert.Null(obj.transform.parent));

		// A second run reuses the root of that name.
		GameObject later = Thing("crate", -1, 0, 0);
		Run("[Tile Manager]/Form Sector From Trigger");
		Assert.Single(Scene(), obj => obj.tag == "Sector");
		Assert.Same(sector.transform, later.transform.parent);
	}

	[Fact]
	public void NeighbourLowerOrShorterThanTheTileDoesNotCount () {
		GameObject top = Top(0, 0);
		// A drop of 0.1 is enough to stop this neighbour from counting.
		Top(1, 0).transform.position = new Vector3(1, -0.1f, 0);
		// Shorter, with its top flush with the tile's.
		GameObject shorter = Thing("ledge", -1, 0, 0);
		shorter.tag = "Platform";
		BoxCollider box = shorter.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.05f, 0);
		box.size = new Vector3(1, 0.4f, 1);

		Run(Repopulate);

		Assert.Equal("tileBasic_sidesFour_P", Assert.Single(SidesOf(top)).name);
	}

	[Fact]
	public void TopWithoutRendererGetsNoSides () {
		GameObject top = Top(0, 0);
		// Only the Renderer is removed; the top itself stays in the scene.
		Object.DestroyImmediate(top.GetComponent<Renderer>(), false);

		Run(Repopulate);

		Assert.Empty(SidesOf(top));
	}

	[Fact]
	public void SectorTakesItsMaximumFaceButNotItsMinimumFace () {
		GameObject trigger = Trigger();
		// The box runs from -2 to 2. A point exactly on the maximum corner is expected to be
		// grouped, while one on the minimum x face is not.
		GameObject onMax = Thing("crate", 2, 2, 2);
		GameObject onMin = Thing("crate", -2, 0, 0);
		Selection.transforms = new[] {trigger.transform};

		Run("[Tile Manager]/Form Sector From Trigger");

		Assert.NotNull(onMax.transform.parent);
		Assert.Null(onMin.transform.parent);
	}
}
