/*
 * Moves, zooms and rotates an orthographic camera from touch. One finger drags, and two fingers
 * pinch to zoom and twist to rotate. Touch positions are kept between frames. A change in finger
 * count resets them, so the first frame of a gesture only records positions.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{	
	private Vector2 oldTouchVector;
	private float oldTouchDistance;
	
	/// <summary>
	/// A null second slot marks a one-finger gesture, and both null means no touch.
	/// </summary>
	private Vector2?[] oldTouchPositions = {
		null,
		null
	};
	
	void Update()
	{
		if(Input.touchCount == 0)
		{
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;
		}
		else if(Input.touchCount == 1) // Camera position
		{
			// check positions
			if(oldTouchPositions[0] == null || oldTouchPositions[1] != null)
			{
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = null;
			}
			else // camera moving
			{
				Vector2 newTouchPosition = Input.GetTouch(0).position;
				
				// The pixel drag becomes world units through orthographicSize*2/pixelHeight, the
				// world height per pixel, so the content follows the finger.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight * 2f));
				oldTouchPositions[0] = newTouchPosition;
			}
		}
		else // Zooming behavior
		{
			if(oldTouchPositions[1] == null)
			{
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = Input.GetTouch(1).position;
				oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
				oldTouchDistance = oldTouchVector.magnitude;
			}
			else
			{
				Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);
				
				Vector2[] newTouchPositions = {
					Input.GetTouch(0).position,
					Input.GetTouch(1).position
				};
				Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
				float newTouchDistance = newTouchVector.magnitude;
				
				// Shifting by the old midpoint's offset from the centre, rescaling, then shifting
				// back by the new midpoint's offset keeps the point under the fingers fixed.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));
				// The angle is the asin of the cross product over both lengths, clamped to [-1,1]
				// and converted to degrees.
				transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1, 1)) / Mathf.PI * 180));
				// Spreading the fingers to twice their distance halves orthographicSize.
				GetComponent<Camera>().orthographicSize *= oldTouchDistance / newTouchDistance;
				transform.position -= transform.TransformDirection((Vector3)((newTouchPositions[0] + newTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));
				
				oldTouchPositions[0] = newTouchPositions[0];
				oldTouchPositions[1] = newTouchPositions[1];
				oldTouchVector = newTouchVector;
				oldTouchDistance = newTouchDistance;
			}
		}
	}
}
