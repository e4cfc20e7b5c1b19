/*
 * Stores a per-trap Damage amount, default 20; IceThornDown derives from it.
 */
using UnityEngine;

public class DamageTrap : MonoBehaviour
{
	public int Damage = 20;
}
