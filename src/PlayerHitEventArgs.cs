/*
 * Describes a hit on the player's car: front or not, contact point, transform.
 */
using System;
using UnityEngine;

public class PlayerHitEventArgs : EventArgs
{
	public bool FrontHit { get; set; }
	public Vector3 ContactPoint { get; set; }
	public Transform MyTransform { get; set; }
}
