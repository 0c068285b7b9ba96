/*
 * Holds two integers, order and index, hidden from the inspector, with no behavior of its own.
 */
using UnityEngine;

public class SortingLayers3D : MonoBehaviour 
{
	[HideInInspector] public int order;
	[HideInInspector] public int index;
}
