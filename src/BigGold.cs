/*
 * Gold block struck by the Sword layer. Each hit while totalHit is positive uses up one hit and
 * may spawn a small gold piece according to dropRate, and the block recycles once its hits run
 * out.
 */
using UnityEngine;

public class BigGold : MonoBehaviour
{
    [Range(0f, 100f)]
    public float dropRate;
    public GameObject smallGoldPrefab;
    [Range(0, 20)]
    public int totalHit;

    void DropSmallGold()
    {
        // Spawns up to 2 units left or right and 1 unit above, parented under the shared drop
        // items transform.
        Vector3 pos = new Vector3(transform.position.x + Random.Range(-2f, 2f), transform.position.y + 1, transform.position.z);
        GameObject smallGold = Instantiate(smallGoldPrefab, pos, Quaternion.identity);
        smallGold.transform.parent = GameManager.Instance.DropItemsTran;
    }

    protected virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.layer == LayerMask.NameToLayer("Sword"))
        {
            if(totalHit > 0)
            {
                totalHit--;
                if (Utilities.GetDecision(dropRate))
                    DropSmallGold();

                if(totalHit <= 0)
                    gameObject.Recycle();
            }
        }
    }
}
