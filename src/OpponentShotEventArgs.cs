using System;
using UnityEngine;

public class OpponentShotEventArgs : EventArgs
{
	// The point the shot leaves from.
	public Transform ParticleParent { get; set; }
}
