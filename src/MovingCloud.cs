using UnityEngine;

public class MovingCloud : MonoBehaviour
{
	[SerializeField] private float _speed;

	[SerializeField] private float _startTransX;

	[SerializeField] private float _restartTransX;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Wraps the cloud back to _startTransX once it reaches _restartTransX. Start should be to
		// the right of restart.
		if (transform.position.x <= _restartTransX)
		{
			transform.position = new Vector3(_startTransX, transform.position.y, 0);
		}

		// Moves left at _speed units per second in local space.
		transform.Translate(Vector3.left * Time.deltaTime * _speed);
	}
}
