using System;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;

// Plays the editor's part: sets up a small scene, runs each menu path given on the command line, and prints the scene after each.
public static class Program
{
	public static int Main (string[] args) {
		Material stone = new Material { name = "stone" };
		GameObject prefab = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/Platforms/tileBasicSides/tileBasic_top.prefab", typeof(GameObject));

		// A row of five tops, two more above its start, and one alone; the gap at (2, 1) holds an outdated tile.
		foreach (Vector3 at in new[] {new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 1), new Vector3(7, 0, 0)}) {
			GameObject top = (GameObject)UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
			top.GetComponent<Renderer>().material = stone;
		}
		GameObject outdated = new GameObject("tile_Lab_light");
		outdated.transform.position = new Vector3(2, 0, 1);
		outdated.AddComponent<Renderer>().material = new Material { name = "lab" };

		new GameObject("Player").transform.position = new Vector3(1, 0.5f, 0);

		// A sector trigger over the first three columns, selected as a user would before Form Sector.
		GameObject trigger = new GameObject("SectorTrigger");
		trigger.AddComponent<SectorTrigger>().sectorName = "Sector A";
		trigger.transform.position = new Vector3(1, 0, 0.5f);
		trigger.AddComponent<BoxCollider>().size = new Vector3(3, 2, 2);
		Selection.transforms = new[] {trigger.transform};

		foreach (string path in args) {
			MethodInfo item = typeof(TileManager).GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
				.FirstOrDefault(method => method.GetCustomAttribute<MenuItem>()?.menuItem == path);
			if (item == null) {
				Console.Error.WriteLine("No menu item " + path);
				return 1;
			}
			item.Invoke(null, null);

			Console.WriteLine("After " + path + ":");
			foreach (GameObject obj in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) {
				Transform parent = obj.transform.parent;
				Console.WriteLine("  " + obj.name + "  tag " + obj.tag + "  at " + obj.transform.position + "  under " + (parent != null ? parent.name : "-") + "  yaw " + obj.transform.rotation.eulerAngles.y);
			}
		}
		return 0;
	}
}
