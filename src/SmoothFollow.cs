/*
 * Moves this object toward a point 3 units above Target and fires OnFinishFollow once it is inside
 * a box around that point. Start caches the transform and the offsets, so Update relies on Start
 * having run first.
 */
using System;

using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	private const float maxFollowDistance = 15f;

	[SerializeField]
	protected float speed = 1;

    [SerializeField]
    private float smoothTime = .2f;

	[SerializeField]
	private float deltaTime = .2f;

	public Transform Target;
	private Vector2 DiffFollowCenter;
	private Vector2 DiffFollowLeft;
	private Vector2 DiffFollowRight;

	private Vector2 velocity = Vector2.zero;
	private Transform mytrans;

	private float timeBreakUnder = .3f;
	private float timeBreakToTeleportToTarget = 5f;
	private float timeRunBreakUnder;
	private float timeRunBreakTeleport;

	private int layerGround;

	public Action OnFinishFollow;

	void Awake ()
	{
		enabled = gameObject.activeInHierarchy;
	}

	void Start ()
	{
		mytrans = transform;

		DiffFollowCenter = new Vector2 (0, 3);
		DiffFollowLeft = new Vector2 (-1.5f, 3);
		DiffFollowRight = new Vector2 (1.5f, 3);

		layerGround = (1 << 8) | (1 << 24) | (1 << 25);
	}

	void Update ()
	{
		var myPosX = mytrans.position.x;
		var myPosY = mytrans.position.y;

		var tPos = Target.position;
		// The finish box is x within 1.5 of Target.x and y within 0.5 of Target.y + 3. The
		// callback fires every frame while the object is inside it.
		if (tPos.x + DiffFollowLeft.x < myPosX && myPosX < tPos.x + DiffFollowRight.x) {
			if (tPos.y + DiffFollowCenter.y - 0.5f < myPosY &&  myPosY < tPos.y + DiffFollowCenter.y + 0.5f) {
				OnFinishFollow ();
				return;
			}
		}

		// Beyond 15 units the object snaps into place: with Target at (0,0) and the follower at
		// (20,0), the distance to (0,3) is about 20.2, so it jumps straight there. Assigning a
		// Vector2 sets z to 0.
		if (Vector2.Distance (mytrans.position, (Vector2)Target.position + DiffFollowCenter) > maxFollowDistance) {
			mytrans.position = (Vector2)Target.position + DiffFollowCenter;
		} else {
			// SmoothDamp takes the serialized deltaTime rather than frame time and uses speed as
			// its maximum speed.
			mytrans.position = Vector2.SmoothDamp (mytrans.position, (Vector2)Target.position + DiffFollowCenter, ref velocity, smoothTime, speed, deltaTime);
		}
	}
}
