/*
 * On Start, turns the damage box on for 0.1 seconds after delayDamageTime and activates the
 * spawner objects one at a time in random order every 0.2 seconds; with RunWhenStart set it stops
 * both and recycles itself after timeToDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordAreaEffect : MonoBehaviour
{
    public float delayDamageTime = 0.5f;
    public BoxCollider2D areaBox;
    public float timeToDestroy = 5f;
    public List<GameObject> ListSpawner;
    public bool RunWhenStart = true;
    List<int> ListInt = new List<int>() { 0, 1, 2, 3, 4 };
    private static Random rnd = new Random();

    void Start()
    {
        areaBox.enabled = false;
        StartCoroutine(DoAreaBox());
        StartCoroutine(DoRandomSpawner());

        if (RunWhenStart)
        {
            Invoke("destroyMe", timeToDestroy);
        }
    }

    IEnumerator DoAreaBox()
    {
        areaBox.enabled = false;
        yield return new WaitForSeconds(delayDamageTime);
        areaBox.enabled = true;
        yield return new WaitForSeconds(0.1f);
        areaBox.enabled = false;
    }

    IEnumerator DoRandomSpawner()
    {
        if (ListSpawner.Count == 0)
            yield break;

        GameObject go = ListSpawner[Random.Range(0, ListSpawner.Count)];
        go.SetActive(true);
        // Removing the chosen spawner means each one is activated once and the chain ends when the
        // list is empty, which leaves the list emptied.
        ListSpawner.Remove(go);
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(DoRandomSpawner());
    }

    void destroyMe()
    {
        StopAllCoroutines();
        gameObject.Recycle();
    }
}
