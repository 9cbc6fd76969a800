/*
 * Wraps touch input so the same calls work on a device and, when State.testing_in_editor is set,
 * with the left mouse button acting as one touch. Raycast_Hit_Something casts from the main camera
 * through that point and stores the result in static fields that sGame reads.
 */
using System;
using UnityEngine;



[Serializable]
public class InputTools : MonoBehaviour
{
	public static bool raycast_hit_something;
	public static GameObject hit_object;
	public static RaycastHit hit;
	
	
	
	/// <summary>
	/// In editor mode the count is 1 on any frame the left button is held, pressed or released, and
	/// 0 otherwise.
	/// </summary>
	public static int Get_Touch_Count (){return (!State.testing_in_editor) ? Input.touchCount : ((Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) ||  Input.GetMouseButtonUp(0)) ? 1 : 0);}
	
	public static bool Phase_is_Began (UnityEngine.Touch touch){return (!State.testing_in_editor) ? touch.phase == TouchPhase.Began : Input.GetMouseButtonDown(0);}
	
	public static bool Phase_is_Ended (UnityEngine.Touch touch){return (!State.testing_in_editor) ? touch.phase == TouchPhase.Ended : Input.GetMouseButtonUp(0);}
	
	public static UnityEngine.Vector2 Get_Position (UnityEngine.Touch touch){return (!State.testing_in_editor) ? touch.position : new Vector2(Input.mousePosition.x, Input.mousePosition.y);}
	
	public static bool Raycast_Hit_Something (UnityEngine.Touch touch)
	{
		// While the flag is set, the stored hit and hit_object are reused and no new ray is cast;
		// sGame.LateUpdate clears the flag each frame.
		if(raycast_hit_something)
			return true;
		Ray ray = Camera.main.ScreenPointToRay(Get_Position(touch));
		if(Physics.Raycast(ray, out hit, 100))
		{
			hit_object = hit.collider.gameObject;
			return true;
		}
		else
			return false;
	}
}
