/*
 * Drives a helper character that earns money when its animation hits the cloud. SetRod turns a rod
 * level into MPG and rod sprites. HitCloud pays MPG times the clone count. Touches are ignored
 * while the animator's "fever" flag is set.
 */
using UnityEngine;

public class SubCharacter : MonoBehaviour
{
	public Animator anim;

	public Animator cloud_anim;

	public SpriteRenderer Rod;

	public SpriteRenderer Rod_Extra;

	public Money MPG { get; protected set; }

	public TextMesh Clone_Count_Label;

	public GameObject Clone_Max_Effect;

	private int Clone_Count = 1;

	public virtual void OnTouch()
	{
		if (!anim.GetBool("fever"))
		{
			anim.SetBool("click", true);
			cloud_anim.SetTrigger("click");
		}
	}

	public virtual void HitCloud()
	{
		// The payout is MPG multiplied by the clone count, so a clone count of 3 pays three times
		// MPG.
		moneyapear.Instance.MoneyAppearsAtHit(moneymanager.MulNumString(MPG, Clone_Count), base.transform.position, false);
		anim.SetBool("click", false);
	}

	public virtual void SetRod(int _rod_level)
	{
		// The rod level packs a node index (level / 3) and a step (level % 3). Steps 0, 1 and 2
		// multiply the node state by 1, 2 and 5. For example, level 8 is node 2 times 5.
		MPG = moneymanager.MulNumString(moneymanager.Menu2_Nodes[_rod_level / 3].state, (_rod_level % 3 == 2) ? 5 : (_rod_level % 3 + 1));
		int item2ImgIndex = moneymanager.GetItem2ImgIndex(_rod_level / 3);
		Rod.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("Character/Rod/item_2_" + (item2ImgIndex + 1) + "_0", false);
		int rodIndex = _rod_level / 3;
		// The extra sprite shows from node 80 up. Nodes 80 to 160 use no suffix, and each further
		// band of 80 steps the suffix from 2 up to 7, with 7 from node 561.
		if (rodIndex >= 80)
		{
			Rod_Extra.gameObject.SetActive(true);
			Rod_Extra.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("Character/Rod/item_2_EX" + ((rodIndex >= 561) ? "7" : ((rodIndex >= 481) ? "6" : ((rodIndex >= 401) ? "5" : ((rodIndex >= 321) ? "4" : ((rodIndex >= 241) ? "3" : ((rodIndex >= 161) ? "2" : string.Empty)))))), false);
		}
		else
		{
			Rod_Extra.gameObject.SetActive(false);
		}
	}

	public virtual void SetCloneCount(int _count)
	{
		// Counts of zero or below are ignored and keep the previous count.
		if (_count <= 0)
		{
			return;
		}
		Clone_Count = _count;
		if (Clone_Count > 1)
		{
			Clone_Count_Label.gameObject.SetActive(true);
			Clone_Count_Label.text = "x" + Clone_Count;
			if (Clone_Count >= 100)
			{
				// The max-clone effect is shown only when the LowQuality preference is 0.
				Clone_Max_Effect.SetActive(PlayerPrefs.GetInt("LowQuality") == 0);
			}
		}
		else
		{
			Clone_Count_Label.gameObject.SetActive(false);
			Clone_Max_Effect.SetActive(false);
		}
	}

	public virtual void EndFever()
	{
		anim.SetBool("fever", false);
	}
}
