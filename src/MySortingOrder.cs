/*
 * Holds a sorting order and a sorting layer name for other code to read.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MySortingOrder : MonoBehaviour
{
    public int Order;
    public string OrderLayerName;
}
