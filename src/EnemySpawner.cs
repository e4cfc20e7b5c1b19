/*
 * On enable, instantiates the enemies entry indexed by EnemyType under the spawner's parent, then
 * recycles itself after 1.5 seconds.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField]
    public enum enemyType
    {
        ENEMY0,
        ENEMY1,
        ENEMY2,
        ENEMY3,
        ENEMY4,
        ENEMY5,
        ENEMY6,
        ENEMY7,
        ENEMY8,
        ENEMY9,
        ENEMY10,
        ENEMY11,
        BOSS1,
        BOSS2,
        BOSS3,
    }
    public enemyType EnemyType;
    public GameObject[] enemies;

    void OnEnable()
    {
        // The enum value is the array index, so BOSS3 (14) needs fifteen entries.
        var reap = Instantiate(enemies[(int)EnemyType], transform.position, Quaternion.identity);
        reap.transform.parent = transform.parent;
        Invoke(nameof(destroyMe), 1.5f);
    }
    private void destroyMe() => gameObject.Recycle();
}
