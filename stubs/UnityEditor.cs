// Stand-in of the Unity editor: the menu attribute, the selection and prefab loading that the editor scripts call.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace UnityEditor
{
	// The editor's menu finds an item by its path in menuItem.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MenuItem : Attribute
	{
		public string menuItem;

		public MenuItem (string itemName, bool isValidateFunction, int priority) {
			menuItem = itemName;
		}
	}

	// What the user selected; the editor's part sets it.
	public static class Selection
	{
		public static Transform[] transforms = new Transform[0];
	}

	public static class AssetDatabase
	{
		// Reads a placeholder prefab at path, from the project root: a "tag" line, then a line for each component by
		// its type name, a BoxCollider followed by its center and size. Returns a GameObject named after the file,
		// outside the scene, or null where there is no file.
		public static UnityEngine.Object LoadAssetAtPath (string path, Type type) {
			if (!File.Exists(path)) {
				return null;
			}
			GameObject asset = new GameObject(Path.GetFileNameWithoutExtension(path), false);
			foreach (string line in File.ReadAllLines(path)) {
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) {
					continue;
				}
				if (words[0] == "tag") {
					asset.tag = words[1];
					continue;
				}
				Component component = asset.AddComponent(typeof(GameObject).Assembly.GetType("UnityEngine." + words[0], true));
				if (component is BoxCollider box) {
					box.center = Read(words, 1);
					box.size = Read(words, 4);
				}
			}
			return asset;
		}

		private static Vector3 Read (string[] words, int first) {
			float[] f = Array.ConvertAll(words[first..(first + 3)], word => float.Parse(word, CultureInfo.InvariantCulture));
			return new Vector3(f[0], f[1], f[2]);
		}
	}
}
