using UnityEngine;

public class AllyInfo
{
	/// <summary>
	/// Player levels at which each extra ally or child slot opens.
	/// </summary>
	public readonly int[] levels_to_ally = new int[] { 5, 15, 25, 35 };
	public readonly int[] levels_to_child = new int[] { 10, 20, 30 };

	private int ally_count, child_count;

	/// <summary>
	/// Each set writes the whole save at once.
	/// </summary>
	public int AllyCount { get { return ally_count; } set { ally_count = value; StaticData.Save(); } }
	public int ChildCount { get { return child_count; } set { child_count = value; StaticData.Save(); } }

	public void Init(int ally_count, int child_count)
	{
		this.ally_count = ally_count;
		this.child_count = child_count;
	}

	/// <summary>
	/// Counts the thresholds already reached. Example: at player level 12, ChildCapacity is 1 and
	/// AllyCapacity is 1; when every threshold is passed every slot is open.
	/// </summary>
	public int ChildCapacity { get { for (int i = 0; i < levels_to_child.Length; i++) { if (levels_to_child[i] > StaticData.PlayerLevel) return i; } return levels_to_child.Length; } }
	public int AllyCapacity { get { for (int i = 0; i < levels_to_ally.Length; i++) { if (levels_to_ally[i] > StaticData.PlayerLevel) return i; } return levels_to_ally.Length; } }

	public bool ChildAllowed { get { return child_count < ChildCapacity; } }
	public bool AllyAllowed { get { return ally_count < AllyCapacity; } }

	/// <summary>
	/// Once every slot is open, this returns the last threshold.
	/// </summary>
	public int NextAllyLevel { get { return levels_to_ally[System.Math.Min(AllyCapacity, levels_to_ally.Length - 1)]; } }
	public int NextChildLevel { get { return levels_to_child[System.Math.Min(ChildCapacity, levels_to_child.Length - 1)]; } }
}
