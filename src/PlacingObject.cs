using UnityEngine;

/// <summary>
/// This script makes it easy to place out objects on the surface of a sphere
/// only by entering local positions of the object. Very good for placing signs in space stages.
/// </summary>

[ExecuteInEditMode]
public class PlacingObject : MonoBehaviour {

	/// <summary>
	/// Distance from the parent's local origin that every placed object is pushed out to, in local
	/// units.
	/// </summary>
	static float targetRadius = 27f;

	void Update () {

		if (Application.isPlaying) return;
		
		float dist = Vector3.Distance(Vector3.zero, transform.localPosition);

		if (dist == 0f) return;

		// Rescales along the same direction so only the distance changes; the zero check above
		// avoids dividing by zero.
		transform.localPosition *= targetRadius / dist;

		RaycastHit hit;
		Quaternion rot;
		
		// Casts back toward the parent origin so the hit normal faces away from the surface.
		if (Physics.Raycast(transform.position, -transform.localPosition, out hit)) {
			rot = Quaternion.identity;
			rot.SetLookRotation(hit.normal);
			transform.rotation = rot;
		}
	}
}
