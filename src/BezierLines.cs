using UnityEngine;

/// <summary>
/// Moves this object along a cubic Bezier curve (start, two control points, end), then turns it off.
/// </summary>
public class BezierLines : MonoBehaviour
{
    [SerializeField] private float duration = 1f;

    private Vector3[] _points;
    private float _time;

    public void DoMoveWithBezier(Vector3[] points)
    {
        _points = points;
        _time = 0;
        transform.position = points[0];
    }

    private void Update()
    {
        if (_points == null) return;
        _time += Time.deltaTime;
        float t = Mathf.Clamp01(_time / duration);
        float u = 1 - t;
        transform.position = u * u * u * _points[0] + 3 * u * u * t * _points[1] + 3 * u * t * t * _points[2] + t * t * t * _points[3];
        if (t >= 1)
        {
            _points = null;
            gameObject.SetActive(false);
        }
    }
}
