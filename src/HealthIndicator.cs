/*
 * World-space health bar. value scales the fill sprite on x relative to its original width. Update
 * turns the bar toward the camera around the vertical axis only. Show and Hide fade both sprites'
 * alpha over anim_time.
 */
using UnityEngine;
using System.Collections;

public class HealthIndicator : MonoBehaviour
{
	public SpriteRenderer sr_fill;
	public SpriteRenderer sr_back;
	public float anim_time;
	
	Transform fill_trans;
	float base_x_scale;
	float x_scale;
	bool inited;

	Vector3 tmp_vect = Vector3.one;

	/// <summary>
	/// Safe to call repeatedly; it must run before value is set, since fill_trans is assigned only
	/// here.
	/// </summary>
	public void Init()
	{
		if (inited)
		{
			return;
		}

		fill_trans = sr_fill.transform;
		base_x_scale = fill_trans.localScale.x;
		x_scale = base_x_scale;

		inited = true;
	}

	public float value
	{
		get
		{
			return  x_scale / base_x_scale;
		}
		set
		{
			// With an original x scale of 2, value 0.5 gives x 1; y and z are always written as 1.
			x_scale = base_x_scale * value;
			tmp_vect.x = x_scale;
			fill_trans.localScale = tmp_vect;
		}
	}

	public void Update()
	{
		transform.LookAt(PlayerController.Instance.camera.transform);
		// Keeps only the yaw from LookAt so the bar stays upright.
		transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
	}

	public void Show()
	{
		StartCoroutine("cr_Show");
	}

	public void Hide()
	{
		StartCoroutine("cr_Hide");
	}

	/// <summary>
	/// Alpha rises from 0 to 1; Show and Hide do not stop each other, so calling both quickly runs
	/// two fades at once.
	/// </summary>
	IEnumerator cr_Show()
	{
		Color col = Color.white;
		float t = 0;

		while (t < anim_time)
		{
			yield return null;
			t += Time.deltaTime;
			col.a = t / anim_time;
			sr_back.color = col;
			sr_fill.color = col;
		}
	}

	IEnumerator cr_Hide()
	{
		Color col = Color.white;
		float t = anim_time;

		while (t > 0)
		{
			yield return null;
			t -= Time.deltaTime;
			col.a = t / anim_time;
			sr_back.color = col;
			sr_fill.color = col;
		}
	}
}
