using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Damage number: after delay it shows number, floats up and goes back to the pool.
/// </summary>
public class TextDamage : MonoBehaviour
{
    public int number;
    public float delay;

    [SerializeField] private TMP_Text text;
    [SerializeField] private float floatHeight = 1f;
    [SerializeField] private float lifeTime = 0.6f;

    public void init(int number, float delay, Vector3 scale)
    {
        this.number = number;
        this.delay = delay;
        transform.localScale = scale;
    }

    private void OnEnable()
    {
        if (text != null)
        {
            text.text = string.Empty;
        }
        StartCoroutine(Play());
    }

    private IEnumerator Play()
    {
        // Callers set number and delay right after spawning, so they are read a frame later.
        yield return null;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (text != null)
        {
            text.text = number.ToString();
        }
        var start = transform.position;
        float time = 0;
        while (time < lifeTime)
        {
            time += Time.deltaTime;
            transform.position = start + Vector3.up * floatHeight * Mathf.Clamp01(time / lifeTime);
            yield return null;
        }
        gameObject.Recycle();
    }
}
