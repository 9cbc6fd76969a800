using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GameCenterScript : MonoBehaviour
{
	public virtual void  Main()
	{
	}
}
