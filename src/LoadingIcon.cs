/*
 * Spinning loading indicator used as a singleton: the first instance registers itself, survives
 * scene loads and starts hidden, and Show and Hide toggle its GameObject.
 */
using UnityEngine;
public class LoadingIcon : MonoBehaviour
{
    [SerializeField]
    private Transform loadingIcon;
    [SerializeField]
    private float rotateAngleSpeed = 5f;

    public static LoadingIcon Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
            Hide();
        }
    }

    private void Update()
    {
        // Turns by rotateAngleSpeed degrees each frame, so spin speed follows frame rate.
        if (loadingIcon)
            loadingIcon.Rotate(Vector3.back, rotateAngleSpeed);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
