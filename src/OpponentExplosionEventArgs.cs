/*
 * Carries the exploding opponent's transform, which places the explosion effect.
 */
using System;
using UnityEngine;

public class OpponentExplosionEventArgs : EventArgs
{
	public Transform MyTransform { get; set; }
}
