using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ballistic flight under gravity (no drag) for the cast line end and the ground-bait throw: the
/// launch velocity that reaches a target at a given elevation angle, the flight time, and points
/// along the arc.
/// </summary>
public static class HelperTrajectory
{
	public const float Gravity = 9.81f;

	/// <summary>
	/// The velocity that, launched from start's position toward target (its horizontal
	/// direction, raised by angleDeg), lands on target. Zero if target is straight above or below
	/// or cannot be reached at that angle.
	/// </summary>
	public static Vector3 GetVelocityWithAngleAndTarget(Transform start, Vector3 target, float angleDeg)
	{
		Vector3 from = start.position;
		float dx = target.x - from.x;
		float dz = target.z - from.z;
		double distance = Math.Sqrt(dx * dx + dz * dz);
		if (distance < 1e-5) {
			return Vector3.zero;
		}
		double angle = angleDeg * Math.PI / 180.0;
		double height = target.y - from.y;
		// From height = d*tan(a) - g*d^2 / (2*v^2*cos^2(a)).
		double rise = distance * Math.Tan(angle) - height;
		double cos = Math.Cos(angle);
		if (rise <= 0 || Math.Abs(cos) < 1e-6) {
			return Vector3.zero;
		}
		double speed = Math.Sqrt(Gravity * distance * distance / (2.0 * cos * cos * rise));
		double horizontal = speed * cos;
		return new Vector3((float)(dx / distance * horizontal), (float)(speed * Math.Sin(angle)), (float)(dz / distance * horizontal));
	}

	/// <summary>
	/// Seconds until a body launched with velocity from height startY comes down to targetY.
	/// </summary>
	public static float TimeToReachTarget(Vector3 velocity, float angleDeg, float startY, float targetY)
	{
		double up = velocity.y;
		double discriminant = up * up + 2.0 * Gravity * (startY - targetY);
		if (discriminant < 0) {
			// Never comes down that low: the time of the top of the arc.
			return (float)Math.Max(0.0, up / Gravity);
		}
		return (float)((up + Math.Sqrt(discriminant)) / Gravity);
	}

	/// <summary>
	/// numPoints positions along the arc, evenly spaced in time from 0 to totalTime.
	/// </summary>
	public static List<Vector3> GetTrajectoryPath(Vector3 velocity, Vector3 startPos, int numPoints, float totalTime)
	{
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < numPoints; i++) {
			float t = numPoints > 1 ? totalTime * i / (numPoints - 1) : 0f;
			points.Add(new Vector3(startPos.x + velocity.x * t, startPos.y + velocity.y * t - 0.5f * Gravity * t * t, startPos.z + velocity.z * t));
		}
		return points;
	}
}
