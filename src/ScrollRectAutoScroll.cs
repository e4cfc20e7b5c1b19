/*
 * Scrolls its ScrollRect once from bottom to top, over three seconds starting at Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectAutoScroll : MonoBehaviour {
    private ScrollRect m_ScrollRect;
    public float scrollSpeed = 10.0f;
    void OnEnable() {

    }
    // Use this for initialization
    void Awake() {
        m_ScrollRect = GetComponent<ScrollRect>();
    }

    // Use this for initialization
    void Start() {
        StartCoroutine(UpdateCoinText(0, 1f));
    }

    // Update is called once per frame
    void Update() {

    }


    IEnumerator UpdateCoinText(float current, float target) {
        float timer = 0;
        // Each frame sets verticalNormalizedPosition to the elapsed fraction, where 0 is the
        // bottom and 1 the top: 1.5 s in, progress is 0.5 and the view sits halfway.
        while(timer < 3f) {
            float progress = timer / 3f;
            current = Mathf.Lerp(0, target, progress);
            m_ScrollRect.verticalNormalizedPosition = current;
            yield return null;
            timer += Time.deltaTime;
        }
    }
}
