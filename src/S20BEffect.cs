/*
 * Component with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

public class S20BEffect : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
