using UnityEngine;

/// <summary>
/// Attaching this script to a camera will allow it to be scaled and moved around without affecting other camera views.
/// Think of it as a replacement for Unity's Camera.rect.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;

		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftPoint = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightPoint = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight gives y and height. On a 400x1000 screen,
			// (100,500) and (300,200) give (0.25, 0.2, 0.5, 0.3).
			Rect rect = new Rect(topLeftPoint.x / Screen.width, bottomRightPoint.y / Screen.height, (bottomRightPoint.x - topLeftPoint.x) / Screen.width, (topLeftPoint.y - bottomRightPoint.y) / Screen.height);

			// Scaled so a full-height viewport uses fullSize.
			float size = fullSize * rect.height;

			if (rect != mCam.rect)
				mCam.rect = rect;

			if (mCam.orthographicSize != size)
				mCam.orthographicSize = size;
		}
	}
}
