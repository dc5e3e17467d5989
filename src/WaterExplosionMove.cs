using UnityEngine;

public class WaterExplosionMove : MonoBehaviour
{
	public float speedX,speedY,speedZ;
	private Vector3 auxPosition;

    // Moves the object by its per-axis speeds each frame
	void Update ()
	{
		// Position is a struct copy, so edits apply only when assigned back.
		auxPosition = transform.position;
		// Speeds are units per second, e.g. 2 × 0.02s moves 0.04.
		auxPosition.x += speedX*Time.deltaTime;
		auxPosition.y += speedY*Time.deltaTime;
		auxPosition.z += speedZ*Time.deltaTime;
		transform.position = auxPosition;
	}
}
