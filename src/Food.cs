/*
 * Edible interactable. Eated reads the health and hunger amounts from values, shows them in a
 * pooled floating popup, then raises OnEat so listeners such as the spawner can react.
 */
using System;
using UnityEngine;

public class Food : MonoBehaviour, IInterractable 
{
	[Header("Food info")]
	public StatValuePair[] values;
	[SerializeField] protected InterractableType obj_interractable_type;

	public event Action<Food> OnEat;

	[SerializeField] FoodType type_of_food;
	public FoodType TypeOfFood { get { return type_of_food; } }

	public string[] task_keys;

	public bool enable_to_eat = true;

	public virtual void Eated()
	{
		// Both stay 0 when their stat is absent; if a stat appears twice, the last pair wins.
		int hp = 0;
		int food = 0;

		foreach (StatValuePair pair in values)
		{
			if (pair.type == StatType.health)
			{
                hp = pair.value;
			}

            if (pair.type == StatType.hunger)
            {
                food = pair.value;
            }
		}

		// The popup appears 3 units above the food and lasts 1 second.
		MonoPull.Instance.Pop("Popup").GetComponent<InGamePopup>().Show(transform.position + Vector3.up * 3f, Color.white, string.Format("健康 +{0} \n 饥饿 +{1}", hp, food), 1f);

        if (OnEat != null)
        {
            OnEat(this);
        }
	}

	public virtual InterractableType interractale_type
	{
		get
		{
			return obj_interractable_type;
		}
	}

	public MonoBehaviour GetMB()
	{
		return this;
	}
}

/// <summary>
/// Serializable so stat amounts can be edited in the inspector.
/// </summary>
[Serializable]
public class StatValuePair
{
	public StatType type;
	public int value;
}

public enum FoodType
{
	WaterSingle,
	WaterEndless,
	FoodSingle,
	FoodEndless
}
