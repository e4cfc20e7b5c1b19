/*
 * A Unity component whose Start and Update are both empty.
 */
using UnityEngine;

public class EnemyGen1 : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
