/*
 * Empty ScriptableObject type with no fields or asset menu entry.
 */
using UnityEngine;

public class ReviveData : ScriptableObject
{   
}
