/*
 * Returns true when a random integer from 0 to 100 is below percent.
 */
using UnityEngine;

public class ChanceManager
{
	public static bool GetChance(int percent)
	{
		int random = Random.Range (0, 101);
		return random < percent;
	}
}
