using UnityEngine;

// Marks a trigger whose collider bounds a sector; Form Sector From Trigger groups what lies inside it under sectorName.
public class SectorTrigger : MonoBehaviour
{
	public string sectorName;
}
