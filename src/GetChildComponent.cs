using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GetChildComponent : MonoBehaviour
{
	public virtual void  Update()
	{
	}
	
	public virtual void  Main()
	{
	}
}
