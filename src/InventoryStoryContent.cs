/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InventoryStoryContent : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

}
