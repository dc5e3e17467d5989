/*
 * Describes a hit on an opponent: contact point, transform, back or not.
 */
using System;
using UnityEngine;

public class OpponentHitEventArgs : EventArgs
{
	public Vector3 ContactPoint { get; set; }
	public Transform MyTransform { get; set; }
	public bool BackHit { get; set; }
}
