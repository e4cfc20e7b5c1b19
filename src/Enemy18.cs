using Spine;
using UnityEngine;
using Event = Spine.Event;

/// <summary>
/// Component with empty Start and Update methods.
/// </summary>
public class Enemy18 : MonoBehaviour
{
   
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
