/*
 * Runs a fixed step-by-step tutorial over the game UI. InitSteps pairs each message with an arrow
 * placement and a popup position from inspector arrays. ShowStep applies the current step and
 * ClosePreviousStep undoes it before OnClick advances. A release anywhere advances through the
 * clicker, except on steps that lift a real menu button, which must itself be pressed. After the
 * last step, completion is saved and play starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {
    public Text message;
    public RectTransform arrow;
    public RectTransform whale_menu;
    public RectTransform upgrages;
    public RectTransform window;
    public Button clicker;
    public RectTransform popup;

    /// <summary>
    /// Each entry packs the anchored x, the anchored y and the arrow's z rotation. Step n reads
    /// entry n, up to index 15, so the array needs at least 16 entries.
    /// </summary>
    [Header("pos: x, pos: y, rt: z")]
    public Vector3[] arrow_values;
    /// <summary>
    /// Only entries 0 and 1 are read: 0 for the early control steps and 1 from the step with
    /// message 9 onward.
    /// </summary>
    public Vector2[] popup_positions;
    public GameObject[] icons;

    private List<TutorialStep> steps;
    /// <summary>
    /// Index of the step on screen, advanced by OnClick.
    /// </summary>
    private int step;

    /// <summary>
    /// Where the lifted menu object came from, so that ClosePreviousStep can return it to the same
    /// parent and order.
    /// </summary>
    Transform previous_parent;
    int previous_sibling_index;

    private string[] messages = new string[]
    {
        "欢迎来到大象模拟之动物世界,现在你正式成为大象. 请享受游戏！",
        "控制你的大象很容易.使用左操纵杆向左/向右或向前/向后移动.",
        "使用攻击按钮攻击敌人. ",
        "使用跳跃按钮跳跃",
        "使用速度按钮可以更快地运行.这将加速你的大象片刻.",
        "你有健康指标,能量值和饥饿.你的大象需要吃东西,如果你的饥饿指标越来越低,你的健康状况就会开始下降. ",
        "健康指标非常重要,如果它变得很低,你的大象会感觉不好,如果指标会变为零,它就会死亡. ",
        "能量指示器表示你现在的大象有多强.如果它变低,你的大象就会变弱而且变慢.休息可以补充它.",
        "注意口渴指标.你需要找水并且饮用来补充它. ",
        "完成任务你将获得金币. 你可以花金来升级你的大象.",
        "点击大象图标进入主菜单",
        "在这里,您可以检查所有参数和当前任务.",
        "您也可以在这里检查您的孩子和同伴.",
        "要拥有同伴,你等级必须达到5级. 要生孩子,你等级必须达到10级.",
        "为了获得伴侣或宝宝你需要找到另一只大象并按下适当的按钮.",
        "在这里你也可以升级你的大象.赚取金钱并用于升级.",
        "祝好运！"
    };

    /// <summary>
    /// One tutorial screen. Fields left unset keep their defaults, so a step with no popup position
    /// places the popup at the anchored origin.
    /// </summary>
    class TutorialStep
    {
        public Vector3 arrow_value;
        public RectTransform refered_object;
        public GameObject icons_parent;

        public Vector2 popup_position;
        public string message = string.Empty;
        public bool show_arrow = true;

        /// <summary>
        /// Unpacks arrow_value: x and y become the anchored position, and z becomes the rotation
        /// about the screen axis.
        /// </summary>
        public Vector2 ArrowPosition
        {
            get { return new Vector2(arrow_value.x, arrow_value.y); }
        }

        public Vector3 ArrowRotation
        {
            get { return new Vector3(0, 0, arrow_value.z); }
        }
    }

    /// <summary>
    /// Builds 17 steps, with message n on step n. The step with message 11 sets no popup position,
    /// so its popup sits at (0,0).
    /// </summary>
    void InitSteps()
    {
        steps = new List<TutorialStep>();
        steps.Add(new TutorialStep()
        {
            message = messages[0],
            show_arrow = false
        });
        steps.Add(new TutorialStep()
        {
            message = messages[1],
            arrow_value = arrow_values[1],
            popup_position = popup_positions[0]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[2],
            arrow_value = arrow_values[2],
            popup_position = popup_positions[0]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[3],
            arrow_value = arrow_values[3],
            popup_position = popup_positions[0]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[4],
            arrow_value = arrow_values[4],
            popup_position = popup_positions[0]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[5],
            arrow_value = arrow_values[5],
            popup_position = popup_positions[0]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[6],
            arrow_value = arrow_values[6],
            popup_position = popup_positions[0]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[7],
            arrow_value = arrow_values[7],
            popup_position = popup_positions[0]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[8],
            arrow_value = arrow_values[8],
            popup_position = popup_positions[0]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[9],
            arrow_value = arrow_values[9],
            popup_position = popup_positions[1]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[10],
            arrow_value = arrow_values[10],
            refered_object = whale_menu,
            popup_position = popup_positions[1]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[11],
            arrow_value = arrow_values[11]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[12],
            arrow_value = arrow_values[12],
            popup_position = popup_positions[1]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[13],
            show_arrow = false,
            popup_position = popup_positions[1]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[14],
            show_arrow = false,
            popup_position = popup_positions[1]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[15],
            arrow_value = arrow_values[15],
            refered_object = upgrages,
            popup_position = popup_positions[1]
        });
        steps.Add(new TutorialStep()
        {
            message = messages[16],
            show_arrow = false,
            popup_position = popup_positions[1]
        });
    }

    void Start()
    {
        Show();
    }

    public void Show()
    {
        InitSteps();
        gameObject.SetActive(true);
        ShowStep();
    }

    /// <summary>
    /// Undoes the current step first, so a lifted button goes back before the index moves. When the
    /// index reaches the step count, completion is saved, both tutorial views hide and play starts.
    /// </summary>
    public void OnClick()
    {
        ClosePreviousStep();

        step++;
        if(step == steps.Count)
        {
            StaticData.TutorialCompleted = true;
            StaticData.Save();
            gameObject.SetActive(false);
            window.gameObject.SetActive(false);
            MainConroller.Instance.Play();
            return;
        }
        ShowStep();
    }

    void Update()
    {
        // While a step waits on a lifted button the clicker is disabled, so releases elsewhere do
        // nothing.
        if (Input.GetMouseButtonUp(0) && clicker.enabled)
        {
            OnClick();
        }
    }

    void ShowStep()
    {
        var item = steps[step];
        message.text = item.message;
        popup.anchoredPosition = item.popup_position;
        arrow.gameObject.SetActive(item.show_arrow);
        if (item.show_arrow)
        {
            arrow.anchoredPosition = item.ArrowPosition;
            // These are world euler angles, so z sets the arrow's screen rotation regardless of
            // its parent's rotation.
            arrow.eulerAngles = item.ArrowRotation;
        }
        if (item.icons_parent != null)
        {
            item.icons_parent.SetActive(true);
        }

        if (item.refered_object != null)
        {
            // Records the parent and sibling index, then reparents the button under this object.
            // The button's own click then advances the tutorial, and the general clicker is turned
            // off.
            previous_parent = item.refered_object.parent;
            previous_sibling_index = item.refered_object.GetSiblingIndex();
            item.refered_object.SetParent(this.transform);
            item.refered_object.GetComponent<Button>().onClick.AddListener(OnClick);
            clicker.enabled = false;
        }
    }

    private void ClosePreviousStep()
    {
        var item = steps[step];
        if (item.icons_parent != null)
        {
            item.icons_parent.SetActive(false);
        }

        if (item.refered_object != null)
        {
            // The parent is restored before the sibling index, because the index only has meaning
            // inside that parent. Removing the listener stops the button from advancing the
            // tutorial afterward.
            item.refered_object.SetParent(previous_parent);
            item.refered_object.SetSiblingIndex(previous_sibling_index);
            item.refered_object.GetComponent<Button>().onClick.RemoveListener(OnClick);
            clicker.enabled = true;
        }
    }

}
