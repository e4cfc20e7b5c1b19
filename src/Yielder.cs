/*
 * Caches one WaitForSeconds per distinct duration, so repeated waits of the same length reuse one
 * object instead of allocating.
 */
using System.Collections.Generic;
using UnityEngine;


public static class Yielder
{
	static Dictionary<float, WaitForSeconds> timeInterval = new Dictionary<float, WaitForSeconds>();

	public static WaitForSeconds Get(float time)
	{
		if(!timeInterval.ContainsKey(time))
		{
			timeInterval.Add(time, new WaitForSeconds(time));
		}
		return timeInterval[time];
	}
	
}
