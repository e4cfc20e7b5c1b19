/*
 * Moves each background sideways against the main camera's movement, scaled by its depth, and
 * eases toward that target every frame.
 */
using UnityEngine;

public class Parallaxing : MonoBehaviour {

	public Transform[] backgrounds;
	public float[] parallaxScales;
	public float smoothing = 1f;

	private Transform cam;
	private Vector3 previousCamPos;

	void Awake ()
    {
		cam = Camera.main.transform;
	}

	void Start ()
    {
		previousCamPos = cam.position;
		parallaxScales = new float [backgrounds.Length];
		for (int i = 0; i < backgrounds.Length; i++) {
			// The scale is the negated z. A layer at z = -2 gets a target offset of twice the
			// camera's step in the opposite direction, while z = 0 stays put.
			parallaxScales[i] = backgrounds[i].position.z * -1;
		}
	}

	void Update ()
    {
		for(int i = 0; i < backgrounds.Length; i++) {
			float parallax = (previousCamPos.x - cam.position.x) * parallaxScales[i];
			float backgroundTargetPosX = backgrounds[i].position.x + parallax;
			Vector3 backgroundTargetPos = new Vector3(backgroundTargetPosX,backgrounds[i].position.y,backgrounds[i].position.z);
			backgrounds[i].position = Vector3.Lerp(backgrounds[i].position, backgroundTargetPos, smoothing * Time.deltaTime);
		}
		previousCamPos = cam.position;
	}
}
