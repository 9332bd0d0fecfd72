/*
 * Tracks the active mission and raises OnComplete when it is done. SetTask copies a listed task,
 * stores its starting total, fills the mission box and, for zone tasks, resizes this object's
 * sphere trigger and moves it to the task point. Init subscribes to bot death and eating events,
 * which, like ItemEated, decrement a matching key's count and call Progress. Player trigger enter
 * and exit track whether the player is in the zone, and Reach tasks complete on entry.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Linq;

public class TaskController : MonoBehaviour {

    public List<Task> tasks;
    public PopupInfo popup;
    public MissionBox task_box;
    public Transform arrow;

    private Vector3 tmpVect3;
    private Task current_task = null;
    private int total_req = 0;
    /// <summary>
    /// True while the player is inside this trigger; it gates zone-limited kills and eats and hides
    /// the arrow.
    /// </summary>
    private bool correct_zone = false;

    /// <summary>
    /// Every half second this moves the trigger to the task point, so it follows a moving point,
    /// and shows the arrow only while the task has a zone and the player is outside it.
    /// </summary>
    IEnumerator cr_FollowDestination()
    {
        while (true)
        {
            if (current_task != null)
            {
                transform.position = current_task.point.transform.position;
            }
            arrow.gameObject.SetActive(current_task.ZoneReq && !correct_zone);
            yield return new WaitForSeconds(0.5f);
        }
    }

    void Update()
    {
        if (current_task != null && !current_task.ZoneReq) return;
        if (arrow != null)
        {
            arrow.LookAt(transform);
            tmpVect3 = arrow.eulerAngles;
            // After LookAt, the pitch is fixed at 60 degrees, so only the heading toward the zone
            // follows the target.
            tmpVect3.x = 60;
            arrow.eulerAngles = tmpVect3;
        }
    }

    public event Action OnComplete;

    void OnTriggerEnter(Collider trigger)
    {
        if (trigger.tag == "Player")
        {
            correct_zone = true;
            if (current_task != null && current_task.action_req == TaskAction.Reach && OnComplete != null)
            {
                OnComplete();
            }
        }
    }

    void OnTriggerExit(Collider trigger)
    {
        if (trigger.tag == "Player")
        {
            correct_zone = false;
        }
    }

    void Progress()
    {
        var total = current_task.TotalReq;
        // Shows the amount done against the starting total: with a start of 5 and 2 left, the box
        // gets 3 of 5.
        task_box.SetProgress(total_req - total, total_req);
        // Completion fires when the remaining sum reaches zero. A non-Reach task whose counts are
        // all zero therefore completes at once from SetTask.
        if (total == 0 && OnComplete != null)
        {
            OnComplete();
        }
    }

    public void Init()
    {
        BotController.Instance.OnDeath += (obj) =>
        {
            if (current_task.action_req == TaskAction.Kill)
            {

                // Takes the first task key that the killed bot also carries and then that key's
                // pair. With no shared key, the kill does not count.
                string[] keys_in_task = current_task.task_keys_values.Select(x => x.task_key).Intersect(obj.task_keys).ToArray();
                var task_element = (keys_in_task.Length != 0) ? current_task.task_keys_values.First(x => x.task_key == keys_in_task[0]) : null;
                if (task_element != null && task_element.value > 0)
                {

                    // Counts only when the task has no zone or the player is inside it.
                    if ((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq)
                    {
                        task_element.value--;
                        Progress();
                    }
                }
            }
        };
        BotController.Instance.OnEated += (obj) =>
        {
            if (current_task.action_req == TaskAction.Eat)
            {
                var task_element = current_task.task_keys_values.FirstOrDefault(x => obj.task_keys.Contains(x.task_key));
                if (task_element != null && task_element.value > 0)
                {
                    if ((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq)
                    {
                        task_element.value--;
                        Progress();
                    }
                }
            }
        };
    }

    public void CompleteMission()
    {
        OnComplete();
    }

    public void ItemEated(Food obj)
    {
        if (current_task.action_req == TaskAction.Eat)
        {
            var task_element = current_task.task_keys_values.FirstOrDefault(x => obj.task_keys.Contains(x.task_key));
            if (task_element != null && task_element.value > 0)
            {
                if ((current_task.ZoneReq && correct_zone) || !current_task.ZoneReq)
                {
                    task_element.value--;
                    Progress();
                }
            }
        }
    }

    public void SetTask(int ID)
    {
        if (ID >= tasks.Count) return;
        current_task = tasks[ID].Copy();
        // Keeps the starting total so that Progress can show how much is done.
        total_req = current_task.TotalReq;
        task_box.SetText(current_task.shortDescription);
        if (current_task.action_req == TaskAction.Reach)
        {
            task_box.HideProgress();
        }
        else
        {
            Progress();
        }

        if (current_task.ZoneReq)
        {
            GetComponent<SphereCollider>().radius = current_task.radius;
            transform.position = current_task.point.position;
            // The coroutine is started by name; one left from an earlier zone task is stopped first.
            StopCoroutine("cr_FollowDestination");
            StartCoroutine("cr_FollowDestination");
            arrow.gameObject.SetActive(true);
        }
        // The point object is switched on even when a zero radius leaves the task without a zone.
        if (current_task.point != null)
        {
            current_task.point.gameObject.SetActive(true);
        }
        popup.Show(current_task.description);
    }

    void OnDrawGizmos()
    {
        if (current_task != null)
        {
            Gizmos.color = new Color(1, 0, 0, 200 / 255f);
            Gizmos.DrawSphere(transform.position, current_task.radius);
        }
    }

    public Task Current_task
    {
        get
        {
            return current_task;
        }
    }
}
