/*
 * Declares a Unity component whose per-frame Update does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class GetChildComponent : MonoBehaviour
{
	public virtual void  Update()
	{
	}
}
