/*
 * Static entry points that game code calls when something happens. Each one returns at once if the
 * manager component is disabled; most then hand the event to every ability in list order.
 * Completed abilities are called too, and most of their handlers return early on isComplete.
 * Because each method reads Instance, none may run before AbilityManager.Awake finishes. OnJamUse
 * also calls OnJamGet on every ability, and OnWidthdrawCancle and OnAbilityComplete do nothing
 * past the enabled check.
 */
using UnityEngine;

public partial class AbilityManager : MonoBehaviour
{
	/// <summary>
	/// Click-count rules recompute from PlayInfoManager.ClickCount here, and Special_Gold uses each
	/// touch to reset or record its gold streak.
	/// </summary>
	public static void OnTouch()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnTouch();
		}
	}
	public static void OnFever()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnFever();
		}
	}
	/// <summary>
	/// Fever-money rules test the passed Money value against their thresholds.
	/// </summary>
	public static void OnEndFever( Money _val )
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnEndFever( _val );
		}
	}
	/// <summary>
	/// Gold-coin rules recompute from PlayInfoManager.GoldCount, and Special_Gold advances its
	/// streak here.
	/// </summary>
	public static void OnGoldMoney()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnGoldMoney();
		}
	}
	public static void OnInterest( Money _val )
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnInterest( _val );
		}
	}
	/// <summary>
	/// No ability class overrides OnRullet, so each call reaches only the empty base hook.
	/// </summary>
	public static void OnRullet( int _index )
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnRullet( _index );
		}
	}
	/// <summary>
	/// Purchase rules re-read Menu1_Nodes levels and PlayInfoManager.BuyCount, so this needs to be
	/// called after the purchase has changed them.
	/// </summary>
	public static void OnBuyItem()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnBuyItem();
		}
	}
	/// <summary>
	/// The Buymenu2 rules treat _index as a minimum: 4, 9, 14, 19 or 39 and above.
	/// </summary>
	public static void OnBuyMenu2( int _index )
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnBuyMenu2( _index );
		}
	}
	public static void OnJamGet()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnJamGet();
		}
	}
	/// <summary>
	/// Right after each ability handles the use, its OnJamGet runs too; the jam-count rules also
	/// test PlayInfoManager.UseJamCount, so both kinds are checked in one pass.
	/// </summary>
	public static void OnJamUse( string _val )
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnJamUse( _val );
			each.OnJamGet();
		}
	}
	public static void OnStartMinigame()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnStartMinigame();
		}
	}
	/// <summary>
	/// Finger-money rules compare SupportObjManager.TotalMoney_bySupport here.
	/// </summary>
	public static void OnSurpportobjGetmoney()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnSurpportobjGetmoney();
		}
	}
	public static void OnCompleteBingo()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnCompleteBingo();
		}
	}
	/// <summary>
	/// Only the enabled check runs; no ability is notified.
	/// </summary>
	public static void OnWidthdrawCancle()
	{
		if( Instance.enabled == false ) return;

	}
	/// <summary>
	/// Only the enabled check runs; completion itself is handled inside Ability.Complete.
	/// </summary>
	public static void OnAbilityComplete()
	{
		if( Instance.enabled == false ) return;

	}
	public static void OnBuild()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnBuild();
		}
	}
	public static void OnDonate()
	{
		if( Instance.enabled == false ) return;

		foreach( Ability each in Abilitys )
		{
			each.OnDonate();
		}
	}
}
