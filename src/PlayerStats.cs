/*
 * Holds the current and maximum value of each stat type and raises a change event when a current
 * value is written. Each write through the indexer, SetCurrentValue, AddValue, Incriment or
 * Decriment clamps the new value into zero through the stat's maximum before storing it, and the
 * event receives the stored value. Both constructors start every stat they are given full, with
 * current equal to maximum.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStats
{
	Dictionary<StatType, int> current_values;
	Dictionary<StatType, int> max_values;

	event System.Action<StatType, int>  valueChanged;
	public event System.Action<StatType, int> OnValueChanged
	{
		add
		{
			valueChanged += value;
		}
		remove
		{
			valueChanged -= value;
		}
	}

	public PlayerStats(int max_hp, int max_en, int max_hunger, int max_water)
	{
		max_values = new Dictionary<StatType, int>();
		current_values = new Dictionary<StatType, int>();

		max_values.Add(StatType.health, max_hp);
		max_values.Add(StatType.energy, max_en);
		max_values.Add(StatType.hunger, max_hunger);
		max_values.Add(StatType.water, max_water);

		current_values.Add(StatType.health, max_hp);
		current_values.Add(StatType.energy, max_en);
		current_values.Add(StatType.hunger, max_hunger);
		current_values.Add(StatType.water, max_water);
	}

	public PlayerStats(Dictionary<StatType, int> values)
	{
		max_values = new Dictionary<StatType, int>();
		current_values = new Dictionary<StatType, int>();

		// Each entry becomes both current and maximum, so a stat missing from the dictionary
		// throws KeyNotFoundException on any later access.
		foreach(var i in values)
		{
			current_values.Add(i.Key, i.Value);
			max_values.Add(i.Key, i.Value);
		}
	}

	public int this[StatType type]
	{
		get { return current_values[type]; }
		set
		{
			// Example: with max 100, setting 130 stores 100 and setting -5 stores 0.
			int v = Mathf.Clamp(value, 0, max_values[type]);
			current_values[type] = v;
			if (valueChanged != null) valueChanged(type, v);
		}
	}

	public int GetMaxValue(StatType type) { return max_values[type]; }
	public int GetCurrentValue(StatType type) { return current_values[type]; }

	/// <summary>
	/// Only the maximum changes; the current value is not reclamped and no event is raised, so it
	/// can stay above a lowered maximum until the next write.
	/// </summary>
	public void SetMaxValue(StatType type, int value)
	{
		max_values[type] = value;
	}

	public void SetCurrentValue(StatType type, int value)
	{
		value = Mathf.Clamp(value, 0, max_values[type]);
		current_values[type] = value;

		if (valueChanged != null) valueChanged(type, value);
	}

	public void AddValue(StatType type, int value)
	{
		value = Mathf.Clamp(current_values[type] + value, 0, max_values[type]);
		current_values[type] = value;

		if (valueChanged != null) valueChanged(type, value);
	}

	public void Incriment(StatType type)
	{
		current_values[type] = Mathf.Clamp(current_values[type] + 1, 0, max_values[type]);
		if (valueChanged != null)
			valueChanged(type, current_values[type]);
	}

	public void Decriment(StatType type)
	{
		current_values[type] = Mathf.Clamp(current_values[type] - 1, 0, max_values[type]);
		if (valueChanged != null)
			valueChanged(type, current_values[type]);
	}
}

public enum StatType
{
	health,
	energy,
	hunger,
	water
}
