/*
 * Empty MonoBehaviour holding only a parameterless constructor, without any behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoWindow : MonoBehaviour 
{
	public InfoWindow()
	{

	}
}
