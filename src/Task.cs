/*
 * Describes one mission: which action it needs, how many of each keyed target remain, an optional
 * target zone given by a point and radius, its texts and a gold reward. TaskController works on a
 * Copy, reads TotalReq to track progress and ZoneReq to decide whether zone checks and the arrow
 * apply.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class Task {

    public TaskAction action_req;
    public TaskKeyValuePair[] task_keys_values;
    public Transform point;
    public float radius;
    public string shortDescription;
    public string description;
    public int reward;

    public bool ZoneReq
    {
        get
        {
            // A zone applies only with a point and a positive radius; a radius of zero or less
            // turns zone checks off even when a point is set.
            return point != null && radius > 0;
        }
    }

    public Task Copy()
    {
        TaskKeyValuePair[] tmpNew = new TaskKeyValuePair[task_keys_values.Length];
        task_keys_values.CopyTo(tmpNew, 0);

        return new Task()
        {
            task_keys_values = tmpNew,
            action_req = this.action_req,
            radius = this.radius,
            point = point,
            description = this.description.Replace("\\n", "\n"),
            shortDescription = this.shortDescription,
            reward = this.reward
        };
    }

    public int TotalReq
    {
        get
        {
            if (task_keys_values == null) return 0;
            // The remaining counts summed, e.g. pairs holding 3 and 2 give 5.
            return task_keys_values.Sum(x => x.value);
        }
    }

    [Serializable]
    public class TaskKeyValuePair
    {
        public string task_key;
        public int value;
    }
}
public enum TaskAction
{
    Eat,
    Reach,
    Kill,
    Bite
}
