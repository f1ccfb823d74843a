/*
 * Stand-in for the terrain deformer: there is no terrain here, so digging only records where the
 * ground was lowered. Not the package.
 */
using System.Collections.Generic;
using UnityEngine;

public class Deformer : MonoBehaviour
{
	public readonly List<Vector3> holes = new List<Vector3>();
	public void SubtractNow() { holes.Add(transform.position); }
	public void Smooth() { }
	public void SetHeights() { }
	public void SetAlphas() { }
}
