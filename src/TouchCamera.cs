/*
 * Moves the camera with touches. One finger pans on the horizontal plane, while two fingers twist
 * to rotate about the ground point at screen center and pinch to push the camera along its view
 * direction. SetRotation runs at Start and on Battle_Angle_Change messages, and it switches pitch
 * between 45 and 90 degrees with a separate zoom offset per mode. Shaking suspends touch and
 * LateUpdate work.
 */
using UnityEngine;

public class TouchCamera : CameraControl {
	public enum Angle
	{
		angle45 = 45,
		angle90 = 90
	}
	public static Angle cameraAngle = Angle.angle45;
	public override void Start(){
		base.Start ();
		MessageCenter.AddMessage<Angle> (EMessage.Battle_Angle_Change, SetRotation);
		SetRotation(Angle.angle45);
		// This config position replaces whatever position SetRotation just produced.
		transform.position = new Vector3 (DataSet.world.client_camera_start_position [0], DataSet.world.client_camera_start_position [1], DataSet.world.client_camera_start_position [2]);
	}
	private void SetRotation(Angle angle){
		// Removes the zoom offset along the old forward before pitching, so it can be re-added
		// along the new forward.
		transform.position -= camera.transform.TransformDirection (Vector3.forward) * scaleDistance;
		if (cameraAngle == Angle.angle45)
			lastScaleDistance45 = scaleDistance;
		cameraAngle = angle;
		// Pitch becomes the enum value in degrees, and yaw and roll are kept.
		transform.localRotation = Quaternion.Euler (((int)angle), transform.eulerAngles.y, transform.eulerAngles.z);
		targetActor = lastTargetActor;
		if (angle == Angle.angle45) {
			SwitchAngle45();
		} else {
			SwitchAngle90();
		}
	}

	Vector2 oldTouchVector;
	float oldTouchDistance;
	/// <summary>
	/// Offset along forward from the base position; the code subtracts it before changing it and
	/// re-adds it afterwards.
	/// </summary>
	float scaleDistance;
	protected bool can_move{
		get{
			if(disableInput || isShaking || GameMap.Instance.pause || UICamera.hoveredObject != null)
				return false;
			if(GameMap.IsAIControl || GameMap.IsPlayVideo)
				return false;
			GameMapFB fb = GameMap.Instance as GameMapFB;
			bool is_play_script = fb != null && fb.IsPlayingScript();
			bool is_play_action = GameMap.Instance.IsPlayAction();
			if(is_play_action || is_play_script)
				return false;
			return true;
		}
	}
	bool can_rotate{
		get{
			return true;
		}
	}
	bool can_scale{
		get{
			return true;
		}
	}

	bool force_rotate = false;
	float target_time = 0;
	float rotate_time = 0;
	/// <summary>
	/// Starts a forced turn that LateUpdate applies at 90 degrees per second until rotate_time
	/// reaches time, so Rotate(1) turns about 90 degrees.
	/// </summary>
	public void Rotate(float time){
		force_rotate = true;
		target_time = time;
		rotate_time = 0f;
	}

	Vector2?[] oldTouchPositions = {
		null,
		null
	};
	/// <summary>
	/// Fixed offset for 90-degree mode, while the 45-degree offset is saved in lastScaleDistance45
	/// when leaving that mode.
	/// </summary>
	float scaleDistance90 = -8;
	float lastScaleDistance45 = 0;
	void Update(){
		UpdateShaking ();
		if (isShaking)
			return;
		if(Input.touchCount > 0 && can_move)
			targetActor = null;
		if (Input.touchCount == 0) {
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;
		} else if (Input.touchCount == 1) {
			// A single touch after a two-finger frame only re-anchors, so lifting one finger of a
			// pinch does not make the view jump.
			if (oldTouchPositions[0] == null || oldTouchPositions[1] != null) {
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = null;
			} else {
				Vector2 newTouchPosition = Input.GetTouch(0).position;
				if(can_move){
					// View height is 2 * orthographicSize, so this converts pixels to world units.
					// For example, 100 pixels at size 5 on a 1080-pixel screen moves about 0.93
					// units, opposite the finger.
					Vector3 r = transform.TransformDirection (((Vector2)oldTouchPositions[0] - newTouchPosition) * camera.orthographicSize / camera.pixelHeight * 2);
					r.y = 0;
					transform.position += r;
				}
				oldTouchPositions[0] = newTouchPosition;
			}
		} else {
			if (oldTouchPositions[1] == null) {
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = Input.GetTouch(1).position;
				oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
				oldTouchDistance = oldTouchVector.magnitude;
			} else {
				Vector2 screen = new Vector2(camera.pixelWidth, camera.pixelHeight);

				Vector2[] newTouchPositions = {
					Input.GetTouch(0).position,
					Input.GetTouch(1).position
				};
				Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
				float newTouchDistance = newTouchVector.magnitude;
				
				if(can_rotate){
					// The 2D cross product divided by both lengths is the sine of the angle
					// between the old and new finger vectors, and clamping keeps Asin defined
					// under float error.
					float newRotateAngle = Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1f, 1f)) / Mathf.PI * 180 * DataSet.world.client_touch_rotate_factor;
					Vector3 center = Vector3.zero;
					Ray r2 = camera.ViewportPointToRay(new Vector3(.5f, .5f, 0f));
					RaycastHit k;
					// The pivot is the collider hit within 1000 units at screen center, else the
					// y=0 plane, else the origin.
					if (Physics.Raycast (r2, out k, 1000f)) {
						center = k.point;
					} else {
						Plane p = new Plane (Vector3.up, Vector3.zero);
						float d;
						if (p.Raycast (r2, out d))
							center = r2.GetPoint (d);
					}
					transform.RotateAround(center, Vector3.up, -newRotateAngle);
				}
				
				if(can_scale){
					transform.position -= camera.transform.TransformDirection (Vector3.forward) * scaleDistance;
					// With a factor of 0.02, fingers spreading 50 pixels add 1 to scaleDistance
					// before clamping.
					float zoomValue = (newTouchDistance - oldTouchDistance) * DataSet.world.client_touch_scale_factor;
					scaleDistance += zoomValue;
					scaleDistance = Mathf.Clamp(scaleDistance, DataSet.world.client_camera_scale_min, DataSet.world.client_camera_scale_max);

					transform.position += camera.transform.TransformDirection (Vector3.forward) * scaleDistance;
				}
				
				oldTouchPositions[0] = newTouchPositions[0];
				oldTouchPositions[1] = newTouchPositions[1];
				oldTouchVector = newTouchVector;
				oldTouchDistance = newTouchDistance;
			}
		}
	}
	private void LateUpdate(){
		if (isShaking)
			return;
		if(force_rotate){
			rotate_time += Time.deltaTime;
			if(rotate_time >= target_time)
				force_rotate = false;
			Vector3 center = Vector3.zero;
			Ray r2 = camera.ViewportPointToRay(new Vector3(.5f, .5f, 0f));
			RaycastHit k;
			if (Physics.Raycast (r2, out k, 1000f)) {
				center = k.point;
			} else {
				Plane p = new Plane (Vector3.up, Vector3.zero);
				float d;
				if (p.Raycast (r2, out d))
					center = r2.GetPoint (d);
			}
			transform.RotateAround(center, Vector3.up, 90 * Time.deltaTime);
		}
		if(targetActor != null) {
			UpdateFollow();
		}
		WrapCameraPos();
	}
	void OnDestroy(){
		MessageCenter.RemoveMessage<Angle> (EMessage.Battle_Angle_Change, SetRotation);
	}
	private void SwitchAngle45(){
		scaleDistance = Mathf.Clamp(lastScaleDistance45, DataSet.world.client_camera_scale_min, DataSet.world.client_camera_scale_max);
		transform.position += camera.transform.TransformDirection (Vector3.forward) * scaleDistance;
	}
	private void SwitchAngle90(){
		scaleDistance = Mathf.Clamp(scaleDistance90, DataSet.world.client_camera_scale_min, DataSet.world.client_camera_scale_max);
		transform.position += camera.transform.TransformDirection (Vector3.forward) * scaleDistance;
	}
}
