/*
 * UI meter whose Value drives an Image fill and whose Panic sets the animator's LOW flag, but only
 * when that flag changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour 
{
	public Image fill;
	public Animator anim;

	float value;
	bool panic;

	public float Value
	{
		get { return value; }
		set
		{
			fill.fillAmount = value;
			this.value = value;
		}
	}

	public bool Panic
	{
		get { return panic; }
		set
		{
			if (panic == value)
			{
				return;
			}

			anim.SetBool("LOW", value);
			panic = value;
		}
	}
}
