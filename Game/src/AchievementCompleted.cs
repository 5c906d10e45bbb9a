/*
 * Holds the icon, name, effect and condition UI elements of a completed-achievement display.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementCompleted : MonoBehaviour {
    public Image Icon;
    public Text Name;
    public Text Effect;
    public Text Condition;
}
