/*
 * Hides the completion-rate text when the item wakes; the cover image is only referenced here.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour {
    public Image CoverBk;
    public Text CompleteRate;

    private void Awake()
    {
        CompleteRate.gameObject.SetActive(false);
    }
}
