/*
 * Keeps this object on the player's x position during play. Its own y and z are left alone.
 */
using UnityEngine;

public class PlayerEffectController : MonoBehaviour
{
    void Update()
    {
        // Following stops when there is no player controller or the state is not Playing.
        if (!GameManager.Instance.playerController || GameManager.Instance.gameState != GameState.Playing)
        {
            return;
        }
        Vector3 pos = GameManager.Instance.playerController.transform.position;
        transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
    }
}
