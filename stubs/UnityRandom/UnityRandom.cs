// Stand-in for UnityRandom (asset): the one shape the game draws, a uniform random point in the unit disk.
using System;
using UnityEngine;

public class UnityRandom
{
	System.Random _random = new System.Random();

	public Vector2 PointInADisk()
	{
		// sqrt of the radius keeps the points uniform over the area
		float radius = (float)Math.Sqrt(_random.NextDouble());
		float angle = (float)(_random.NextDouble() * 2 * Math.PI);
		return new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle));
	}
}
