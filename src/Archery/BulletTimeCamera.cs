using UnityEngine;

namespace Archery {
	/// <summary>
	/// The arrow camera: it follows a flying arrow from behind, and ResetCam puts it back where it started.
	/// </summary>
	public class BulletTimeCamera : MonoBehaviour {
		public static BulletTimeCamera Instance;
		public float distance = 3;

		Vector3 startPosition;
		Quaternion startRotation;

		void Awake()
		{
			Instance = this;
			startPosition = transform.position;
			startRotation = transform.rotation;
		}

		void Update()
		{
			AS_Bullet arrow = FindObjectOfType<AS_Bullet>();
			if (arrow != null) {
				transform.position = arrow.transform.position - arrow.transform.forward * distance;
				transform.rotation = arrow.transform.rotation;
			}
		}

		public void ResetCam()
		{
			transform.position = startPosition;
			transform.rotation = startRotation;
		}
	}
}
