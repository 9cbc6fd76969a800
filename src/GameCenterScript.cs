/*
 * Declares an empty serializable Unity component with no fields or behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class GameCenterScript : MonoBehaviour
{
}
