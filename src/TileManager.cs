using UnityEngine;
using UnityEditor;

// Script for some editor only tasks, such as replacing old prefab names.
[ExecuteInEditMode] // Optional
public class TileManager
{
	public static bool DEBUG_MSGS = false;

	// Tile side attacher variables
	private static bool removeSides = false;
	private static bool replacePrefabs = false;

	private static string[] REP_PREFAB_NAMES = new string[] {"tile_Lab_light", "tile_Lab_dark", "tile_Purple"}; // Array of which outdated platform prefabs to actively replace.

	void Start ()
	{
 
	}

	void Update ()
	{
 
	}

	// === FUNCTION DEFINITIONS ===

	// This function checks whether a given GameObject "nom" is an old platform prefab.
	private static bool KnownPrefab (GameObject nom) {
		for (int i = 0; i < REP_PREFAB_NAMES.Length; i++) { // Loop through the length of the array.
			// Matching is by substring, so any name containing a listed entry, such as a "(Clone)"
			// instance, also counts.
			if (nom.name.Contains(REP_PREFAB_NAMES[i])) {
				return true; // Return true if the string at this array position is contained in the name of the given GameObject "nom".
			}
		}
		return false; // Otherwise return false.
	}

	// This function searches through the scene, determines surrounding tiles of each core tile (tileBasic_top), substitutes each found tile with an updated version if needed, and adds tile sides into the scene. The function also removes redundant old tile parts in the scene.
	[MenuItem ("[Tile Manager]/Repopulate Tile Sides", false, 0)]
	private static void CompleteTileSides () {

		// Declare variables
		int tops = 0;
		int removed = 0;

		// Start discovery preparation
		if (DEBUG_MSGS) {
			Debug.Log("TILE MANAGER: Discovering all tiles...");
		}

		// Acquire all instances of GameObjects in the scene
		GameObject[] allObjs = (GameObject[])Object.FindObjectsOfType(typeof(GameObject));

		// Loop through found GameObjects
		for (int i = 0; i < allObjs.Length; i++) {

			// Make sure the GameObject is not null.
			if (allObjs[i]) {

				// Searches for tile breakage prefab instances, and makes corrections if they appear in the scene.
				if (allObjs[i].name.Contains("tileBasic_top")) { // Check for breakages (e.g. tileBasic_top(Clone), tileBasic_top_broken).
					// Renaming to exactly "tileBasic_top" is required, because AddTileSides
					// accepts only that exact name in the second pass.
					allObjs[i].name = "tileBasic_top"; // Rename the tile simply to rid it of clone or breakage naming.

					tops++; // Iterate tiles found.

				} else if (allObjs[i].name.Contains("tileBasic_") || (allObjs[i].name == "New Game Object")) { // In this algorithm, this should only be called upon when sides already exist. Remove them to replace them.
					// DestroyImmediate leaves a destroyed entry in allObjs; the truthiness checks
					// in both passes skip such entries.
					Object.DestroyImmediate(allObjs[i], false);

					removed++; // Iterate tiles removed.

				} else if (replacePrefabs && KnownPrefab(allObjs[i]) && allObjs[i].GetComponent<Renderer>() != null) {
					// ^^^ Searches for outdated tile prefab version, replaces them by copying their rendered material to a new prefab instance. Destroys the old prefab instance afterwards.

					// Load in the new tile top instance.
					GameObject newTile = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/Platforms/tileBasicSides/tileBasic_top.prefab", typeof(GameObject));

					// Bring the new tile instance into the scene, with its positioning ready.
					newTile = (GameObject)Object.Instantiate(newTile, allObjs[i].transform.position, Quaternion.identity);

					// Sanity check for the detected renderer component in both instantiated objects before assigning material differences.
					if (newTile.GetComponent<Renderer>() != null) {
						newTile.GetComponent<Renderer>().material = allObjs[i].GetComponent<Renderer>().sharedMaterial; // Transpose the material layout of the old version to the new.
					}

					// Call new object by same name as old.
					newTile.name = "tileBasic_top";

					// Finally, remove deprecated prefab.
					Object.DestroyImmediate(allObjs[i], false);
					// Hand the new top on to the second pass, which adds its sides.
					allObjs[i] = newTile;

					tops++; // Iterate tiles found.
				}
			}
		}

		// Completion stage feedback
		if (DEBUG_MSGS) {
			Debug.Log("TILE MANAGER: Found " + tops + " tile tops." + "\n" + "Destroyed " + removed + " old tile sides/bottoms.");
		}

		// Skip adding ground sides if this behaviour is requested by user.
		if (removeSides) {
			// Both flags are static and set by the menu wrappers, so they are reset after each
			// run; otherwise later plain runs would inherit the mode.
			removeSides = false;
			return;
		}

		// Core Algorithm - Loop Through Found Tile Tops to Add Tile Sides Accordingly ---

		// Loop through again, this time adding tile sides to the tile tops found.
		for (int i = 0; i < allObjs.Length; i++) { // Loop through found GameObjects
			
			// Make sure the GameObject is not null.
			if (allObjs[i]) {
				
				// Information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: Confirmed GameObject for iteration #" + i);
				}

				// Call algorithm to add tile sides to a tile top.
				if (AddTileSides (allObjs[i])) {

					// Completion stage feedback
					if (DEBUG_MSGS) {
						Debug.Log("TILE MANAGER: Tile sides check complete for platform #"+ tops + " (of iteration #" + i + ").");
					}
					// tops keeps counting from the first pass, so the logged platform numbers
					// continue from the count of tops found there.
					tops++; // Iterate tiles found.
					
				} else {

					// Completion stage feedback
					if (DEBUG_MSGS) {
						Debug.Log("TILE MANAGER: Iteration #" + i + " - GameObject not a valid platform. Moving on...");
					}
				}
			}
		}
		
		// Resets prefab replacement variable. (Passed from: Tile Sides + Unify Prefabs)
		replacePrefabs = false;
		
		// Completion stage feedback
		if (DEBUG_MSGS) {
			Debug.Log("TILE MANAGER: Operation complete -- tile sides filled.");
		}
	}

	// This function handles determining platform tile sides necessary.
	private static bool AddTileSides (GameObject target) {
		// Declare variables
		Vector3 sensor = Vector3.zero;
		GameObject[] others = new GameObject[8];
		int surCount = 0; // number of surrounding tiles found so far
		int firstTileIndex = -1; // Cardinal index of the first surrounding tile found.
		int firstEmptyIndex = -1; // Cardinal index of the first empty side found.
		bool double_support = false; // e.g. for the case of [0 4] or [2 6]
		GameObject newSide;

		// Check if platform found is a tile top and has a renderer (e.g. background parallax shouldn't conform)
		if (target.name == "tileBasic_top" && target.GetComponent<Renderer>() != null) {

			// Information
			if (DEBUG_MSGS) {
				Debug.Log("TILE MANAGER: Confirmed valid platform target.");
			}
			
			// form circular array sweep (meanwhile check for near tiles [sends a raycast down], and check for empty side)

			// 1.025 + 0.25 = standard height of prefab, 1.0 full height, 0.5 half height, 0.25 object-point to btm.

			for (int i = 0; i < 8; i++) { // Starting from north and rotating clockwise

				// Get direction vector of sweep iteration
				float r = 1.025f; // Radius outwards (note Coordinates of adjacent tile indexes: (0 +1) x (+1 0))
				// Diagonal probes use radius 1.025 + 0.414, about 1.44, so a probe reaches the
				// centre of a diagonal neighbour instead of stopping between tiles.
				r += (i % 2 == 1) ? Mathf.Sqrt(2.0f)-1.0f : 0.0f; // ± Factor in diagonal proximity for adjustment.
				// Sweep index i steps 45 degrees from +x; even i are the four cardinal sides, odd
				// i the diagonals, so cardinal index i/2 maps 0,2,4,6 to 0,1,2,3.
				sensor = new Vector3(Mathf.Cos(i * (Mathf.PI/4)), 0.0f, Mathf.Sin(i * (Mathf.PI/4))); // Mathf methods use radians, in which PI/4 = 45 degrees.
				sensor *= r;
				// The probe starts 0.26 above the tile origin and casts down 0.52, so it tests a
				// band from +0.26 to -0.26 around the tile's height.
				sensor = new Vector3(sensor.x, 0.26f, sensor.z);

				// Information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: Set offset vector for tile check iteration #" + i + "; vector is " + sensor + ".");
				}

				// Send sweep ray iteration and record
				RaycastHit[] results = Physics.RaycastAll (target.transform.position + sensor, Vector3.down, 0.52f);

				// Record at first, or as many entries as had collision with this sweep. NOT accepting platforms that are below border to account for platforms being inside the background parallax.
				for (int j = 0; j < results.Length; j++) {

					// A hit counts only if its collider spans at least the target's full height,
					// so lower or shorter platforms behind the tile are ignored.
					if (results[j].transform.gameObject.tag == "Platform" && results[j].collider.bounds.max.y >= target.GetComponent<Collider>().bounds.max.y && results[j].collider.bounds.min.y <= target.GetComponent<Collider>().bounds.min.y) { // Account for tiles with proper height
						others[i] = results[j].transform.gameObject; // May get overriden by a different platform, but own colliders on a platform are accounted for in above set of if-statements.

						// Information
						if (DEBUG_MSGS) {
							Debug.Log("TILE MANAGER: Confirmed nearby platform for circular sweeping iteration #" + i + ".");
						}

						// Count platform found if sweep counts as directly surrounding cardinal direction.
						if (i % 2 == 0) {
							surCount++;

							// Information
							if (DEBUG_MSGS) {
								Debug.Log("TILE MANAGER: Platform counts as surrounding. surCount is now " + surCount + ".");
							}

							if (firstTileIndex == -1) { // Check presence of current tile.	
								firstTileIndex = i/2;

								// Information
								if (DEBUG_MSGS) {
									Debug.Log("TILE MANAGER: This platform is the first detected nearby.");
								}
							}
						}

						// Only the first qualifying hit per direction is recorded, so a neighbour
						// with several colliders is counted once.
						break;
					}
				}

				// Record for empty space in between iterations recorded
				if (i % 2 == 0 && firstEmptyIndex == -1 && !(others[i])) { // Check for the main intervals, and for the absence of a location defined, and for empty points before a tile is found.
					firstEmptyIndex = i/2;
					
					// Information
					if (DEBUG_MSGS) {
						Debug.Log("TILE MANAGER: First empty space for circular sweeping iteration #" + i + " found.");
					}
				}
			}

			// Information
			if (DEBUG_MSGS) {
				Debug.Log("TILE MANAGER: Completed circular sweeping check for current platform target.");
			}

			// Prepare dummy GameObject for use with future AssetDatabase instantiated tile side instances.
			newSide = new GameObject();
			// The blank object is destroyed at once, so newSide is a destroyed reference that
			// tests false; when no case instantiates a prefab, nothing is parented or renamed.
			Object.DestroyImmediate(newSide, false); // Frustratingly immediate destruction of GameObject blank "New Game Object" is needed.

			// Prepare parallel tile flag
			if (((others[0] == null) && (others[4] == null)) || ((others[2] == null) && (others[6] == null))) {
				double_support = true;
			}

			// Search for surrounding cases (Note 2 = corner case double supported)
			if (surCount == 4) { // Fully surrounded case

				// Information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: --- END --- Detected fully surrounded case.");
				}

			} else if (surCount == 3) { // Should always determine 'sides empty' using ([0]...[firstEmptyIndex]...[2/4] to find immediate empty facing side.

				// Information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: --- END --- Detected need for singular tile side.");
				}
				
				newSide = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/Platforms/tileBasicSides/tileBasic_sidesOne_P.prefab", typeof(GameObject));
				// Rotation is -(90 * firstEmptyIndex + 90) degrees about up; for example, an empty side at
				// index 1 gives -180.
				newSide = (GameObject)Object.Instantiate(newSide, target.transform.position, Quaternion.AngleAxis(-1.0f * (90.0f * firstEmptyIndex + 90.0f), Vector3.up));

				// Information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: --- END --- Final rotation value: " + (90.0f * firstEmptyIndex + 90.0f));
				}

			} else if (surCount == 1) { // Single surrounding tile case.

				// Information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: --- END --- Detected need for three tile sides.");
				}
				
				newSide = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/Platforms/tileBasicSides/tileBasic_sidesThree_P.prefab", typeof(GameObject));
				// With one neighbour at index 2, the rotation is -(180 - 180) = 0 degrees.
				newSide = (GameObject)Object.Instantiate(newSide, target.transform.position, Quaternion.AngleAxis(-1.0f * (90.0f * firstTileIndex - 180.0f), Vector3.up));

				// Information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: --- END --- Final rotation value: " + (90.0f * firstTileIndex - 180.0f));
				}

			} else if (surCount == 2) { // surCount == 2, supported tiles at [0], [firstEmptyIndex]. Identifying empty side, 0, and side between tiles, firstEmptyIndex, is important.

				// Use which parallel case or corner case flag as needed for filling empty side combos.
				if (double_support) { // Parallel case.

					// Information
					if (DEBUG_MSGS) {
						Debug.Log("TILE MANAGER: --- END --- Detected need for 2 parallel tile sides.");
					}
				
					newSide = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/Platforms/tileBasicSides/tileBasic_sidesTwoParallel_P.prefab", typeof(GameObject));
					newSide = (GameObject)Object.Instantiate(newSide, target.transform.position, Quaternion.AngleAxis(-1.0f * (90.0f * firstTileIndex), Vector3.up));

					// Information
					if (DEBUG_MSGS) {
						Debug.Log("TILE MANAGER: --- END --- Final rotation value: " + (90.0f * firstTileIndex));
					}

				} else { // Corner Case

					// Information
					if (DEBUG_MSGS) {
						Debug.Log("TILE MANAGER: --- END --- Detected need for singular 2 tile sides in a corner.");
					}
				
					newSide = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/Platforms/tileBasicSides/tileBasic_sidesTwoCorner_P.prefab", typeof(GameObject));
					// Mathf.Sign returns 1 for zero, so firstEmptyIndex 1 adds +1 and firstEmptyIndex 0 adds -1; for
					// example, neighbours at 1 and 2 with firstEmptyIndex 0 give -(90 * (1 + 0 - 1)) = 0
					// degrees.
					newSide = (GameObject)Object.Instantiate(newSide, target.transform.position, Quaternion.AngleAxis(-1.0f * (90.0f * (firstTileIndex + firstEmptyIndex + Mathf.Sign(firstEmptyIndex - 1.0f))), Vector3.up));
					
					// Information
					if (DEBUG_MSGS) {
						Debug.Log("TILE MANAGER: --- END --- Final rotation value: " + (90.0f * (firstTileIndex + firstEmptyIndex + Mathf.Sign(firstEmptyIndex - 1.0f))));
					}
				}

			} else if (surCount == 0) { // Completely empty, just for my sanity. ;-;

				// Information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: --- END --- Detected need for all four tile sides.");
				}
				
				newSide = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/Platforms/tileBasicSides/tileBasic_sidesFour_P.prefab", typeof(GameObject));
				newSide = (GameObject)Object.Instantiate(newSide, target.transform.position, Quaternion.identity);
			}

			// Confirm valid generation of tile sides, then Add as child of main platform. 
			if (newSide) {
				// Check for renderer component in instantiated object before assigning material difference.
				if (newSide.GetComponent<Renderer>() != null) {
					newSide.GetComponent<Renderer>().material = target.GetComponent<Renderer>().sharedMaterial; // Transpose the material layout of the core tile top to ensure set stylings.
					newSide.transform.parent = target.transform;

					if (newSide.name.Contains("(Clone)")) { // Account for removal of "(Clone)" naming suffix
						// Removing 7 characters strips the "(Clone)" suffix that Instantiate
						// appends, so the side matches the tileBasic_ names that a later run
						// removes.
						newSide.name = newSide.name.Substring(0, (newSide.name.Length - 7));
					}

				} else { // Stop if renderer component not applicable (could not access tile sides or did not create).
					Debug.Log("TILE MANAGER: ERROR - No renderer exists for prefab " + newSide.name + ".");
				}

				// Further information
				if (DEBUG_MSGS) {
					Debug.Log("TILE MANAGER: Placed tile side for current tile.");
				}

				// An object still named "New Game Object" means no prefab replaced the
				// placeholder, so it is removed rather than left in the scene.
				if (newSide.name == "New Game Object") { // Go straight to deletion in event that it concludes prefab was not created.
					Object.DestroyImmediate(newSide, false);
				}
			}
			return true; // Tile sides instantiated, so return true!
		}
		return false; // Could not add sides, so stay false your silly self.
	}

	// This function deprecates old platform prefabs with updated ones instead.
	[MenuItem ("[Tile Manager]/Tile Sides + Unify Prefabs", false, 1)]
	private static void ReplacePrefabs () {
		replacePrefabs = true; // Pass a flag to signal tile prefab updates in this tile side completion process.
		CompleteTileSides ();
	}

	// This function removes only tile sides that exist in the scene.
	[MenuItem ("[Tile Manager]/Only Remove Tile Sides", false, 2)]
	private static void RemoveTileSides () {
		removeSides = true;
		CompleteTileSides ();
	}

	// Tile to Sector FormSector action button initiation
	[MenuItem ("[Tile Manager]/Form Sector From Trigger", false, 20)]
	private static void FormSector () {
		Transform[] selection = Selection.transforms;

		if (selection.Length > 0) { // Loop through current selection.

			int i;

			// Search for sector trigger
			for (i = 0; i < selection.Length; i++) { // Look for presence of a sector trigger in the array of transforms given by the current selection.
			
				if (selection[i].GetComponent(typeof(SectorTrigger))) {
					break; // Breaks out before end of array length.
				}
			}

			// Form sector if sector trigger found
			if (i < selection.Length) {
				Debug.Log ("Found trigger: " + ((SectorTrigger)selection[i].GetComponent(typeof(SectorTrigger))).sectorName);

				GameObject[] allObjs = (GameObject[])Object.FindObjectsOfType(typeof(GameObject));
				// sector starts as the trigger itself as a marker; it still equals the trigger
				// afterwards only when no matching root "Sector" object was found.
				Transform sector = selection[i]; // Prepare empty GameObject for top-level parent.

				// Search for sector tag
				for (int j = 0; j < allObjs.Length; j++) { 
					// The group must be a root object tagged "Sector" whose name equals the
					// trigger's sectorName.
					if (allObjs[j] && (allObjs[j].transform.parent == null) && (allObjs[j].tag == "Sector") && (allObjs[j].name == ((SectorTrigger)selection[i].GetComponent(typeof(SectorTrigger))).sectorName)) {
						
						sector = allObjs[j].transform;
						break;
					}
				}

				// Create group if it isn't identified
				if (sector == selection[i]) {
						GameObject newSector = new GameObject();

						newSector.transform.position = Vector3.zero;
						newSector.tag = "Sector";
						newSector.name = ((SectorTrigger)selection[i].GetComponent(typeof(SectorTrigger))).sectorName;

						sector = newSector.transform;
				}

				// Assign sector trigger to group
				selection[i].parent = sector;

				// Loop through GameObjects again, this time identifying within bounds of sector around collider of trigger (acquire with .bounds)
				for (int j = 0; j < allObjs.Length; j++) {
					if (allObjs[j] && ForSector(allObjs[j].transform, selection[i])) {
						allObjs[j].transform.parent = sector;
					}
				}

			} else {
				Debug.Log ("No sector trigger found in selection.");
			}

		} else {
			Debug.Log ("No selection detected.");
		}
	}

	private static bool ForSector (Transform test, Transform sec) {
		// The trigger's collider bounds are read before the null checks, so sec must not be null
		// and must have a Collider.
		Bounds other = sec.GetComponent<Collider>().bounds;

		if ((test !=  null) && (sec !=  null)) {

			// Rule out parents from instant satisfying the condition before actually checking for child check.
			bool parentCase = false;
			if (test.parent != null && test.parent.tag == "Sector") {
				parentCase = true;
			}

			// Only root objects that are not sectors, or direct children of a sector, are
			// candidates, so children of a tile top move with their parent and are never regrouped
			// on their own.
			if (((test.parent == null) && test.tag != "Sector") || parentCase) { // Only consider original parent GameObjects, or GameObjects from one additional level below for child check. This allows ignoring children of already checked parents to not introduce confusion with tile sides and the like of main tile tops (also crashes editor if fights with random stuff inside like default shaders).
				// The bounds test is exclusive on the minimum and inclusive on the maximum, so an
				// object lying exactly on a shared face joins only one of two adjacent sectors.
				if (
					(test.position.x <= other.max.x) && 
					(test.position.x > other.min.x) &&  
					(test.position.y <= other.max.y) && 
					(test.position.y > other.min.y) &&  
					(test.position.z <= other.max.z) && 
					(test.position.z > other.min.z) &&
					(test.GetComponent(typeof(SectorTrigger)) == null) &&
					test.name != "Player" && test.name != "Main Camera"
				) {
					return true;
				}
			}
		}
		return false;
	}
}
