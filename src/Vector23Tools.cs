/*
 * Extension methods that compare vectors component by component against a tolerance.
 */
using UnityEngine;

public static class Vector23Tools
{
	/// <summary>
	/// The test is strictly less-than. With the default 0.01, (0,0) against (0.005,0.02) is false
	/// because y differs by 0.02, and a difference of exactly 0.01 also fails.
	/// </summary>
	public static bool ApproximatelyEquals (this Vector2 a, Vector2 b, float measureUnit = 0.01f)
	{
		float xDiff = Mathf.Abs (a.x - b.x);
		float yDiff = Mathf.Abs (a.y - b.y);
		if (xDiff < measureUnit && yDiff < measureUnit) {
			return true;
		}
		return false;
	}

	public static bool ApproximatelyEquals (this Vector3 a, Vector3 b, float measureUnit = 0.01f, bool compareZ = true)
	{
		float xDiff = Mathf.Abs (a.x - b.x);
		float yDiff = Mathf.Abs (a.y - b.y);
		float zDiff = Mathf.Abs (a.z - b.z);
		if (xDiff < measureUnit && yDiff < measureUnit && (zDiff < measureUnit || !compareZ)) {
			return true;
		}
		return false;
	}
}
