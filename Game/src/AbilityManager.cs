/*
 * Builds a fixed, ordered list of 108 achievement-style abilities, gives each a composited icon
 * and an achievement template, restores saved progress, and then drives the per-frame checks.
 * Awake runs its steps in a set order: list, icons, templates, cipher, load, puzzle-flag check.
 * Instance is published only after all of them, so the static event methods in the other parts
 * cannot be used before Awake finishes. Start fires ten events once so counter-based rules
 * recompute, and Update polls onUpdate on abilities that are not yet complete. The nested Ability
 * class holds one rule's progress as a 0–100 rate, and completing it saves and adds a bonus to the
 * shared static multipliers.
 */
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public partial class AbilityManager : MonoBehaviour 
{
	/// <summary>
	/// Assigned at the very end of Awake; every static event method reads Instance.enabled, so
	/// calling one before then throws a null reference.
	/// </summary>
	public static AbilityManager Instance;

	void Awake()
	{
		// The order of this list is the save format and more: GetSaveData writes one token per
		// position and LoadData reads tokens back by index, the icon sheet is picked by index /
		// 25, the template id is index + 1, and the puzzle check groups indexes in blocks of 18.
		// Inserting or reordering entries therefore moves saved progress, art and puzzle
		// membership onto other abilities.
		Abilitys = new List<Ability>();
		Abilitys.Add( new Totalmoney_1000() );
		Abilitys.Add( new Totalmoney_10000() );
		Abilitys.Add( new Buymenu1_Bronze() );
		Abilitys.Add( new Buymenu2_Bronze() );
		Abilitys.Add( new MPS_100() );
		Abilitys.Add( new MPS_1000() );
		Abilitys.Add( new MPG_100() );
		Abilitys.Add( new TouchCount_Bronze() );
		Abilitys.Add( new FeverCount_5() );
		Abilitys.Add( new FeverMoney_Bronze() );
		Abilitys.Add( new FingerActive_Bronze() );
		Abilitys.Add( new FingerMoney_Bronze() );
		Abilitys.Add( new BuyCount_Bronze() );
		Abilitys.Add( new JamCount_Bronze() );
		Abilitys.Add( new JamUse_Bronze() );
		Abilitys.Add( new NoTouch_Bronze() );
		Abilitys.Add( new GoldMoney_Bronze() );
		Abilitys.Add( new HundredPotion_Bronze() );
		Abilitys.Add( new Totalmoney_Uk() );
		Abilitys.Add( new Totalmoney_Jo() );
		Abilitys.Add( new Buymenu1_Silver() );
		Abilitys.Add( new Buymenu2_Silver() );
		Abilitys.Add( new MPS_10000() );
		Abilitys.Add( new MPS_Uk() );
		Abilitys.Add( new MPG_10000() );
		Abilitys.Add( new TouchCount_Silver() );
		Abilitys.Add( new FeverCount_12() );
		Abilitys.Add( new FeverMoney_Silver() );
		Abilitys.Add( new FingerActive_Silver() );
		Abilitys.Add( new FingerMoney_Silver() );
		Abilitys.Add( new BuyCount_Silver() );
		Abilitys.Add( new JamCount_Silver() );
		Abilitys.Add( new JamUse_Silver() );
		Abilitys.Add( new NoTouch_Silver() );
		Abilitys.Add( new GoldMoney_Silver() );
		Abilitys.Add( new HundredPotion_Silver() );
		Abilitys.Add( new Totalmoney_Kyung() );
		Abilitys.Add( new Totalmoney_He() );
		Abilitys.Add( new Buymenu1_Gold() );
		Abilitys.Add( new Buymenu2_Gold() );
		Abilitys.Add( new MPS_Jo() );
		Abilitys.Add( new MPS_Kyung() );
		Abilitys.Add( new MPG_Jo() );
		Abilitys.Add( new TouchCount_Gold() );
		Abilitys.Add( new FeverCount_25() );
		Abilitys.Add( new FeverMoney_Gold() );
		Abilitys.Add( new FingerActive_Gold() );
		Abilitys.Add( new FingerMoney_Gold() );
		Abilitys.Add( new JamCount_Gold() );
		Abilitys.Add( new JamUse_Gold() );
		Abilitys.Add( new NoTouch_Gold() );
		Abilitys.Add( new GoldMoney_Gold() );
		Abilitys.Add( new HundredPotion_Gold() );
		Abilitys.Add( new Special_Gold() );
		Abilitys.Add( new Totalmoney_Ja() );
		Abilitys.Add( new Totalmoney_Yang() );
		Abilitys.Add( new Buymenu1_Platinum() );
		Abilitys.Add( new Buymenu2_Platinum() );
		Abilitys.Add( new MPS_10Kyung() );
		Abilitys.Add( new MPS_100Kyung() );
		Abilitys.Add( new MPG_He() );
		Abilitys.Add( new TouchCount_Platinum() );
		Abilitys.Add( new FeverCount_50() );
		Abilitys.Add( new FeverMoney_Platinum() );
		Abilitys.Add( new FingerActive_Platinum() );
		Abilitys.Add( new FingerMoney_Platinum() );
		Abilitys.Add( new BuyCount_Platinum() );
		Abilitys.Add( new JamCount_Platinum() );
		Abilitys.Add( new JamUse_Platinum() );
		Abilitys.Add( new NoTouch_Platinum() );
		Abilitys.Add( new GoldMoney_Platinum() );
		Abilitys.Add( new HundredPotion_Platinum() );
		Abilitys.Add( new Totalmoney_Je() );
		Abilitys.Add( new Totalmoney_Guck() );
		Abilitys.Add( new Buymenu1_Dia() );
		Abilitys.Add( new Buymenu2_Dia() );
		Abilitys.Add( new MPS_100Jung() );
		Abilitys.Add( new MPS_1000Jung() );
		Abilitys.Add( new MPG_Jung() );
		Abilitys.Add( new TouchCount_Dia() );
		Abilitys.Add( new FeverCount_200() );
		Abilitys.Add( new FeverMoney_Dia() );
		Abilitys.Add( new FingerActive_Dia() );
		Abilitys.Add( new FingerMoney_Dia() );
		Abilitys.Add( new BuyCount_Dia() );
		Abilitys.Add( new JamCount_Dia() );
		Abilitys.Add( new JamUse_Dia() );
		Abilitys.Add( new NoTouch_Dia() );
		Abilitys.Add( new GoldMoney_Dia() );
		Abilitys.Add( new HundredPotion_Dia() );
		Abilitys.Add( new End_OverUp_6() );
		Abilitys.Add( new End_OverUp_7() );
		Abilitys.Add( new End_OverUp_8() );
		Abilitys.Add( new End_OverUp_9() );
		Abilitys.Add( new End_OverUp_10() );
		Abilitys.Add( new End_OverUp_11() );
		Abilitys.Add( new End_OverUp_12() );
		Abilitys.Add( new End_OverUp_13() );
		Abilitys.Add( new End_OverUp_14() );
		Abilitys.Add( new End_OverUp_15() );
		Abilitys.Add( new End_MaxPotion_1() );
		Abilitys.Add( new End_MaxPotion_2() );
		Abilitys.Add( new End_MaxPotion_3() );
		Abilitys.Add( new End_MaxPotion_4() );
		Abilitys.Add( new End_MaxPotion_5() );
		Abilitys.Add( new End_OverUp_1() );
		Abilitys.Add( new End_OverUp_2() );
		Abilitys.Add( new End_OverUp_3() );

		for( int i = 0; i < Abilitys.Count; i++ )
		{
			Ability ability = Abilitys[i];
			// Sheets are shared by position: indexes 0–24 load item_1, 25–49 load item_2, and the
			// last index, 107, loads item_5 because 107 / 25 = 4.
			Texture2D baseIcon = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>( "UI/Ability/item_" + (i / 25 + 1), false );
			// A new texture receives a copy of the loaded pixels, so drawing the mark below
			// changes only this ability's icon and not the shared resource; GetPixels needs the
			// source texture to be readable.
			ability.Icon = new Texture2D( baseIcon.width, baseIcon.height );
			ability.Icon.SetPixels( baseIcon.GetPixels() );

			// An empty IconState skips the overlay and leaves the plain sheet image.
			if( ability.IconState != string.Empty )
			{
				Texture2D mark = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>( "UI/Ability/" + ability.IconState, false );
				for( int y = 0; y < mark.height; y++ )
				{
					for( int x = 0; x < mark.width; x++ )
					{
						// The mark is right-aligned and, since y starts at 0 and Unity textures
						// start at the bottom-left, sits on the bottom rows; with a 128-wide icon
						// and a 32-wide mark, mark column 0 lands on icon column 96. The mark must
						// be no wider or taller than the icon or the coordinates leave the
						// texture.
						int targetX = ability.Icon.width - mark.width + x;
						// Multiplying the whole color by the mark's alpha a scales its RGB and
						// also turns its alpha into a × a; the base then keeps weight 1 − a × a.
						// For a = 0.5 the mark adds half its RGB and the base keeps 0.75 of its
						// own.
						Color markColor = mark.GetPixel( x, y ) * mark.GetPixel( x, y ).a;
						Color baseColor = ability.Icon.GetPixel( targetX, y ) * (1.0f - markColor.a);
						ability.Icon.SetPixel( targetX, y, baseColor + markColor );
					}
				}
			}
			// SetPixels and SetPixel only change the CPU copy; without Apply neither the copied
			// base nor the mark would be uploaded for display.
			ability.Icon.Apply();
		}

		for( int i = 0; i < Abilitys.Count; i++ )
		{
			Ability ability = Abilitys[i];
			// Templates are numbered from 1, so the ability at index 0 uses template 1 and index
			// 107 uses template 108.
			uint templateId = (uint)(i + 1);
			AchievementTemplate template = AchievementTable.GetSingleton().Get( templateId );
			// Without a template the ability keeps a null IconSprite and a null achievement; only
			// a warning is logged and setup continues.
			if( template == null )
			{
				Debug.LogWarning( "Get achievement template failed templateId:" + templateId.ToString() );
			}
			else
			{
				ability.IconSprite = ResourceManager.GetSingleton().CreateResource<Sprite>( template.mIcon, false );
				// All abilities share the single AchievementUI held by this component; Complete
				// calls SetAbilityAlarm on it.
				ability.achievement = AchievementObject;
			}
		}

		// The cipher has to exist before either loader runs, because the local loader decrypts
		// with it, and SaveData later encrypts with the same key and IV so the file can be read
		// back.
		des = new DESCryptoServiceProvider();
		des.Key = Encoding.ASCII.GetBytes( "KEY_8CHR" );
		des.IV = Encoding.ASCII.GetBytes( "IV_8CHAR" );

		// Both loaders reset progress and multipliers first and set SaveDataPath, which every
		// later SaveData call depends on.
		if( LoginScene.DataLoadState == LoginScene.LOADSTATE_LOCAL )
		{
			LoadDataFromLocal();
		}
		else
		{
			LoadDataFromServer();
		}

		// Puzzles 1–6 each cover 18 consecutive abilities; puzzle 2, for example, checks indexes
		// 18 to 35.
		for( int puzzle = 1; puzzle <= 6; puzzle++ )
		{
			int completeCount = 0;
			for( int i = (puzzle - 1) * 18; i < puzzle * 18; i++ )
			{
				if( Abilitys[i].isComplete() )
				{
					completeCount++;
				}
			}

			int expected = completeCount == 18 ? 1 : 0;
			string key = "Puzzle_" + puzzle.ToString();
			int saved = PlayerPrefs.GetInt( key );
			// A stored flag is cleared only when it is nonzero and disagrees with the recount: a
			// stored 1 with all 18 complete is kept, a stored 1 with 17 complete becomes 0, and a
			// stored 0 is never raised here. GetInt returns 0 for a missing key, so absent flags
			// are left alone.
			if( saved != expected && saved != 0 )
			{
				PlayerPrefs.SetInt( key, 0 );
			}
		}

		// Published last, so any static event call made during the steps above would find Instance
		// unset.
		Instance = this;
	}

	void Start()
	{
		// Each call passes a neutral argument where one is needed (an empty jam string, roulette
		// index -1), so rules that derive their rate from global counters recompute it at startup
		// instead of waiting for the next real event.
		OnJamGet();
		OnJamUse( string.Empty );
		OnCompleteBingo();
		OnStartMinigame();
		OnSurpportobjGetmoney();
		OnTouch();
		OnFever();
		OnRullet( -1 );
		OnBuild();
		OnDonate();
	}

	void Update()
	{
		if( enabled == false ) return;

		// Only incomplete abilities are polled, so onUpdate overrides such as Totalmoney_1000 need
		// no isComplete guard of their own.
		for( int i = 0; i < Abilitys.Count; i++ )
		{
			if( false == Abilitys[i].isComplete() )
			{
				Abilitys[i].onUpdate();
			}
		}
	}

	/// <summary>
	/// Counts abilities whose rate has reached 100 by reading the static list, which exists only
	/// after Awake has run.
	/// </summary>
	public static int GetCompleteCount()
	{
		int count = 0;
		foreach( Ability each in Abilitys )
		{
			if( each.isComplete() )
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// One rule. Subclasses override only the On* hooks they react to, since every hook defaults to
	/// doing nothing. They call Complete once their condition holds, and AddAbility adds the rule's
	/// bonus to one of the static multipliers.
	/// </summary>
	public class Ability
	{
		/// <summary>
		/// Built in Awake from the sheet chosen by list position plus the IconState mark.
		/// </summary>
		public Texture2D Icon;

		public string name = string.Empty;						//이름
		public string explain_get = string.Empty;				//획득조건
		public string explain_ability = string.Empty;			//효과
		public string IconState = string.Empty;					//아이콘에 붙는 마크

		/// <summary>
		/// Progress as a percentage, where 100 or more counts as complete; rules may compute values
		/// above 100 just before calling Complete, which sets it back to exactly 100.
		/// </summary>
		protected float complete_rate = 0.0f;

		public bool isStackable = false;

		public Sprite IconSprite;
		public AchievementUI achievement;

		public Ability(){}

		/// <summary>
		/// Order matters: the rate becomes 100 before SaveData so the saved token is '!', and the
		/// bonus is applied after the save. Multipliers are never saved; they are rebuilt from
		/// completion tokens on load.
		/// </summary>
		protected virtual void Complete()				
		{
			complete_rate = 100.0f;
			achievement.SetAbilityAlarm(this, false);
			Instance.SaveData();
			AddAbility();	
		}
		public bool isComplete()								{ return complete_rate >= 100.0f; }

		protected virtual void AddAbility(){}
		public virtual void onUpdate(){}
		public virtual void OnTouch(){}
		public virtual void OnFever(){}
		public virtual void OnEndFever( Money _val ){}
		public virtual void OnGoldMoney(){}
		public virtual void OnInterest( Money _val ){}
		public virtual void OnRullet( int _index ){}
		public virtual void OnBuyItem(){}
		public virtual void OnBuyMenu2( int _index ){}
		public virtual void OnJamGet(){}
		public virtual void OnJamUse( string _val ){}
		public virtual void OnStartMinigame(){}
		public virtual void OnSurpportobjGetmoney(){}
		public virtual void OnCompleteBingo(){}
		public virtual void OnBuild(){}
		public virtual void OnDonate(){}

		public float GetComplete_rate(){ return complete_rate; }
		
		/// <summary>
		/// Re-applies the bonus for completed entries, so each load adds to the multipliers;
		/// SetZero must reset them to 1.0 beforehand or a bonus would be counted twice. A value of
		/// 0 never calls AddAbility.
		/// </summary>
		public virtual void LoadData( float _val )
		{
			complete_rate = _val;
			if( _val >= 100.0f )	AddAbility();
		}
	}
}
