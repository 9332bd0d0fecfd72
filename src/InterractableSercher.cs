using System;
using UnityEngine;

public class InterractableSercher : MonoBehaviour
{
	public event Action<IInterractable> OnObjectEnter;
	public event Action<IInterractable> OnObjectExit;

	/// <summary>
	/// Handlers add to any subscribed before; calling Init twice fires each one twice.
	/// </summary>
	public void Init(Action<IInterractable> OnEnter, Action<IInterractable> OnExit)
	{
		OnObjectEnter += OnEnter;
		OnObjectExit += OnExit;
	}

	/// <summary>
	/// Only colliders carrying an IInterractable component are reported.
	/// </summary>
	void OnTriggerEnter(Collider trigger)
	{
		var check = trigger.GetComponent<IInterractable>();

		if (check != null && OnObjectEnter != null)
		{
			OnObjectEnter(check);
		}
	}

	void OnTriggerExit(Collider trigger)
	{
		var check = trigger.GetComponent<IInterractable>();

		if (check != null && OnObjectExit != null)
		{
			OnObjectExit(check);
		}
	}
}

public interface IInterractable
{
	InterractableType interractale_type { get; }
	MonoBehaviour GetMB();
}

/// <summary>
/// An animal answers hit when its corpse can be eaten and forbidden while it lives; those are the
/// Food and Enemy that the player reads.
/// </summary>
public enum InterractableType
{
	Food,
	Enemy,
	Ally,
	hit = Food,
	forbidden = Enemy
}
