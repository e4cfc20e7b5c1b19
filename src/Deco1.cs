/*
 * On Awake, applies sortingLayer to this object's Renderer, but only if a sorting layer with that
 * exact name exists.
 */
using UnityEngine;

public class Deco1 : MonoBehaviour
{
    public string sortingLayer;

    void Awake()
    {
        for (int i = 0; i < SortingLayer.layers.Length; i++)
        {
            if (SortingLayer.layers[i].name == sortingLayer)
            {
                GetComponent<Renderer>().sortingLayerName = sortingLayer;
            }
        }
    }
}
