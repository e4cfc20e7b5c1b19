/*
 * Spawns one Ice at SpawnPoint, mirrors it by the sign of _normalForce.x, and starts it travelling
 * in the direction the parent object faces.
 */
using UnityEngine;

public class DropIceSpawner : MonoBehaviour {

    [SerializeField] private Vector2 _delaySpawn;

    public Transform SpawnPoint;

    public GameObject Ice;

    [SerializeField] private Vector2 _normalForce;
    [SerializeField] private Vector2 _quickerForce;

    void DropIce()
    {
        var ice = Instantiate(Ice, SpawnPoint.position, Quaternion.identity);
        if(_normalForce.x < 0f)
            ice.transform.localScale = new Vector3(-1, 1, 1);
        else
            ice.transform.localScale = new Vector3(1, 1, 1);
        
        // A positive parent x scale sends the ice right, while a zero or negative one sends it
        // left.
        ice.GetComponent<Ice>().MoveRight = transform.parent.localScale.x > 0f;
        ice.GetComponent<Ice>().startMoving = true;
        ice.GetComponent<Ice>().ChangeVelocity();
        
    }
}
