/*
 * Turns the assigned camera from user input each frame, with touch drags on handheld devices and
 * the Horizontal and Vertical input axes elsewhere. Pitch and yaw live in rotX and rotY, start
 * from the camera's angles in Start, and are written back as whole euler angles with zero roll.
 */
using UnityEngine;

public class RotateCamera : MonoBehaviour {

	public Camera cam;
	public float speed = 100f;
	private float arrowMouseSpeed = 1f;
	private bool isTouchDevice;
	private Touch initTouch = new Touch();
	public float rotSpeed = 0.3f;
	public float dir= -1;
	private float rotX;
	private float rotY;
	private Vector3 origRot;
	private float mouseX;
    private float mouseY;
    
    // Use this for initialization
    void Start () {
		origRot = cam.transform.eulerAngles;
		rotX = origRot.x;
		// eulerAngles reads 0..360, so a pitch above the horizon (350) is taken as negative (-10)
		// before the touch drag holds it within ±45 degrees.
		if (rotX > 180f) {
			rotX -= 360f;
		}
		rotY = origRot.y;

		if (SystemInfo.deviceType== DeviceType.Handheld) {
			isTouchDevice = true;
		} else {
			isTouchDevice = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isTouchDevice) {
			moveWithTouchInput();
		}
		else {
			moveWithArrowAndMouse();
		}
	}

	void moveWithTouchInput() {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				initTouch = touch;
			}
			else if (touch.phase == TouchPhase.Moved) {
				// The offset is taken from where the finger went down, not from the last frame, so
				// a finger held still away from that point keeps turning the camera. Example: 100
				// px right of start, dt 0.02, rotSpeed 0.3, dir -1 gives rotY += 0.6 degrees per
				// frame.
				float deltaX = initTouch.position.x - touch.position.x;
				float deltaY = initTouch.position.y - touch.position.y;
				
					rotX -= deltaY * Time.deltaTime * rotSpeed* dir;
					rotY += deltaX * Time.deltaTime * rotSpeed* dir;
					// Pitch is limited only on this path; the axis path in moveCamera adds to rotX
					// without a limit.
					rotX = Mathf.Clamp(rotX, -45f, 45f);
					cam.transform.eulerAngles = new Vector3(rotX,rotY,0f);
				

			}
			else if (touch.phase == TouchPhase.Ended) {
				initTouch = new Touch();
			}
		}
	}

	void moveWithArrowAndMouse() {
		moveCamera(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), arrowMouseSpeed);
	}

	void moveCamera(float horizontal, float vertical, float moveSpeed) {
		mouseX = horizontal;
		// The vertical axis is negated so a positive value lowers the x angle, which tilts the
		// camera upward.
		mouseY = -vertical;
        rotY += mouseX * moveSpeed;
        rotX += mouseY * moveSpeed;
        cam.transform.eulerAngles = new Vector3(rotX, rotY, 0f);
	}
}
