/*
 * Shows a smoothed frame rate in a UI Text, kept as a single instance across scenes. The text is
 * colored by comparing the rate with goodMock and mediumMock.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    public static FPSDisplay Instance;
    public Text _textFPS;
    public Color32 _goodColor;
    public Color32 _mediumColor;
    public Color32 _badColor;
    public float goodMock;
    public float mediumMock;
    public float badMock;
    private float deltaTime = 0.0f;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame moves the average 10% toward the latest frame time. Starting from 0, early
        // readings run high: one 0.02 s frame gives 0.002 s, shown as 500 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        // The "0." format rounds to a whole number, so 59.6 shows as "(60 fps)".
        string text = string.Format("({0:0.} fps)", fps);
        _textFPS.text = text;
        // Thresholds are checked from the top: with goodMock 50 and mediumMock 30, 40 fps gets the
        // medium color and 20 fps the bad one.
        if (fps >= goodMock)
            _textFPS.color = _goodColor;
        else if (fps >= mediumMock)
            _textFPS.color = _mediumColor;
        else
            _textFPS.color = _badColor;
    }
}
