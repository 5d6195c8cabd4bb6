using UnityEngine;

/// <summary>
/// Rotate a gameobject clock wise and counter clockwise from its initial position. Either about the Y axis of the Z axis
/// </summary>
[ExecuteInEditMode]
public class RotatePendulum : MonoBehaviour {
	public enum RotationAxis {
		Y,
		Z
	};
	public RotatePendulum.RotationAxis
		rotationAxis = RotatePendulum.RotationAxis.Z;
	public float 
		rotationSpeed = 2.0F,
		maxRotation = 10.0f;
	/// <summary>
	/// Null swings forever. Otherwise the component disables itself lifeTime seconds after its
	/// latest enable.
	/// </summary>
	public float?
		lifeTime = null;
	private float
		angleTilt=0.0f,
		initialAngle = 0.0f,
		startTime;
	private bool 
		isIncreasing=true;
	
	
	/// <summary>
	/// The base angle is captured once, so re-enabling keeps swinging around the same base.
	/// </summary>
	void Start() {
		switch (rotationAxis) {
			case RotatePendulum.RotationAxis.Y:{
				initialAngle = transform.eulerAngles.y;
				break;
			}
			case RotatePendulum.RotationAxis.Z:{
				initialAngle = transform.eulerAngles.z;
				break;
			}
		}
		angleTilt = 0;
		isIncreasing = true;
	}
	void OnEnable() {
		// The lifetime timer restarts on every enable.
		startTime = Time.time;
	}
	// Update is called once per frame
	void Update() {
		if (lifeTime != null) {
			// The rest of this Update still runs once after disabling.
			if(Time.time - startTime> lifeTime)
				enabled=false;
		}
		if(isIncreasing){
						// Speed 2 adds 2 degrees per second, so with maxRotation 10 one swing from
						// -10 to 10 takes 10 seconds.
						angleTilt += rotationSpeed * Time.deltaTime;
				}else{
						angleTilt -= rotationSpeed * Time.deltaTime;
				}
		// Check whether we should switch ides
		if (maxRotation > 0.0f) {
			// Snapping to the limit keeps overshoot from building up. With maxRotation at zero or
			// below there is no limit and the object keeps turning one way.
			if (angleTilt >= maxRotation) {
				isIncreasing = false;
				angleTilt = maxRotation;
			} else if (angleTilt <= -maxRotation) {
				isIncreasing = true;
				angleTilt = -maxRotation;
			}
		}
		switch (rotationAxis) {
			case RotatePendulum.RotationAxis.Y: {
				// Only the chosen axis is replaced; the other Euler angles are read back from the
				// current rotation.
				transform.rotation = Quaternion.Euler(transform.eulerAngles.x, initialAngle + angleTilt, transform.eulerAngles.z);
				break;
				}
			case RotatePendulum.RotationAxis.Z: {
				transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, initialAngle + angleTilt);
				break;
				}
		}
	}
}
