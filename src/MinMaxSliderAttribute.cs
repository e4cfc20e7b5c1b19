/*
 * A PropertyAttribute carrying a float min and max for a serialized field.
 */
using UnityEngine;

public class MinMaxSliderAttribute : PropertyAttribute
{
	public readonly float max;
	public readonly float min;

	public MinMaxSliderAttribute(float min_, float max_)
	{
		this.min = min_;
		this.max = max_;
	}
}
