using UnityEngine;

public class Rotor : MonoBehaviour {

    public float rotSpeed;

    private const float EFACTOR = 0.05f;
    private float curSpeed;

	// Use this for initialization
	void Start () {
        curSpeed = 0;
	}

	// Update is called once per frame
	void Update () {
        // Eases the spin speed up from zero by 5% of the gap each frame; speed is in degrees per
        // frame, so it depends on frame rate.
        float diff = (rotSpeed - curSpeed) * EFACTOR;
        curSpeed += diff;
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + curSpeed);
	}
}
