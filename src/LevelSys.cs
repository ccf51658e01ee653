/*
 * Advances role records (level plus experience) against per-level thresholds read from GData, and
 * does the same for a separate blood level that has its own formula. AddPrestigeExp is the batch
 * entry point: it applies prestige to the player first, then experience to each warrior. Each
 * adder works the same way: when the gain reaches what the current level still needs, it raises
 * the level, zeroes experience and recurses with the leftover; otherwise it adds the gain to the
 * current level's experience.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class LevelSys {

	/// <summary>
	/// Uses the Prestige threshold of the role's current level. Example: Prestige 100, Exp 70, Pre
	/// 50 gives tmpExp 30, so Lv rises by one, Exp becomes 0 and the call recurses with 20.
	/// </summary>
	private static void AddPrestige( ushort Pre, ref sLv2nExp4 role )
	{
		if( Pre == 0 )
		{ return; }
		
		if( role.Lv >= GData.Inst.GetPlayerMaxLv() )
		{ return; }
		
		sPrestigeExpType pre_exp_tSelf = GData.Inst.GetPrestigeExp( role.Lv );
		
		// A table row whose Lv is 0 means no data exists for this level, so nothing is added.
		if( pre_exp_tSelf.Lv == 0 )
		{ return; }
		
		if( pre_exp_tSelf.Prestige < role.Exp )
		{ return; }
		
		uint tmpExp = pre_exp_tSelf.Prestige - role.Exp;

		if( Pre >= tmpExp )
		{
			if( role.Lv < GData.Inst.GetPlayerMaxLv() )
			{
				int cMaxTmp = Pre - (int)tmpExp;
				role.Lv++;
				role.Exp = 0;
				AddPrestige( (ushort)cMaxTmp, ref role );
			}
			else
			{
				role.Lv	= GData.Inst.GetPlayerMaxLv();
				role.Exp = 0;
			}
		}
		else
		{
			// Keeps Exp from wrapping past uint.MaxValue, and caps the amount added in this step
			// at 65535.
			uint tmpMaxAdd = uint.MaxValue - role.Exp;

			int cTmp = 0;
			if( Pre > tmpMaxAdd )
			{
				if( tmpMaxAdd > 65535 )
				{ cTmp = 65535; }
				else
				{ cTmp = (int)tmpMaxAdd; }
			}else
			{ cTmp = Pre; }
			
			role.Exp += (uint)cTmp;
				
		}

	}
	
	/// <summary>
	/// Same carry scheme as AddPrestige, but it reads the row's Exp threshold. player is only
	/// checked for a nonzero Lv, and warriors are bounded by the warrior limit level from
	/// GPlayerData.
	/// </summary>
	public static void AddExp( sLv2nExp4 player, uint exp, ref sLv2nExp4 role )
	{

		if( exp == 0 )
		{ return; }
		
		if( player.Lv == 0 )
		{ return; }

		int cWarriorLimitLv = GPlayerData.Inst.GetWarriorLimitLv();
		// A role already at or above the limit is snapped to the limit and its experience is
		// cleared.
		if( role.Lv >= cWarriorLimitLv )
		{
			role.Lv = (ushort)cWarriorLimitLv;
			role.Exp = 0;
			return;
		}
		
		if( role.Lv >= 230 )
		{ return; }
		
		sPrestigeExpType prestigeExpTypeSelf = GData.Inst.GetPrestigeExp( role.Lv );
		
		if( prestigeExpTypeSelf.Lv == 0 )
		{ return; }
		
		if( prestigeExpTypeSelf.Exp < role.Exp )
		{ return; }
			
		uint tmpExp = prestigeExpTypeSelf.Exp - role.Exp;
		
		if( exp >= tmpExp )
		{
			if( role.Lv < cWarriorLimitLv && role.Lv < 230 )
			{
				uint cMaxTmp = exp - tmpExp;
				role.Lv++;
				role.Exp = 0;
				AddExp( player, cMaxTmp, ref role );
			}
			else
			{
				role.Lv	= 230;
				role.Exp = 0;
			}
		}
		else
		{
			uint tmpMaxAdd = uint.MaxValue - role.Exp;
			
			uint cTmp = 0;
			if( exp > tmpMaxAdd )
			{
				if( tmpMaxAdd > 65535 )
				{ cTmp = 65535; }
				else
				{ cTmp = (uint)tmpMaxAdd; }
			}else
			{ cTmp = exp; }
			
			role.Exp += cTmp;
		}
	}

	/// <summary>
	/// The player is updated first and then passed by value to every AddExp call, so each warrior
	/// sees the player's post-prestige level.
	/// </summary>
	public static void AddPrestigeExp( ushort pre, ushort exp, ref sLv2nExp4 player, ref sLv2nExp4[] warriors )
	{
		AddPrestige( pre, ref player );
		
		for( int num1 = 0 ; num1 < warriors.Length ; num1++ )
		{
			AddExp( player, exp, ref warriors[num1] );
		}
	}
	
	/// <summary>
	/// Needed experience is the formula value minus the current bloodExp. Levels stop at 40, and
	/// leftover experience carries into the next level recursively.
	/// </summary>
	public static bool CaculateBloodLevel( ref byte bloodLv, ref ushort bloodExp, byte bloodApt, uint totalExp )
	{
		bool isExp = false;

		uint bloodneedExp = 0;
		uint expTmp = 0;
		uint bloodExpMaxAdd = 0;

		bool isLvChange = false;

		if( bloodLv <= 0 )
		{ return isLvChange; }

		if( totalExp == 0 )
		{ return isLvChange; }

		bloodneedExp = GetBloodNeedExp(bloodLv , bloodApt) - bloodExp;
		if( totalExp >= bloodneedExp )
		{ isExp = true; }
		
		if( isExp )
		{
			if( bloodLv < 40 )
			{
				expTmp = totalExp - bloodneedExp;
				
				bloodLv = (byte)( bloodLv + 1 );
				
				bloodExp = 0;

				isLvChange = true;

				CaculateBloodLevel( ref bloodLv, ref bloodExp, bloodApt , expTmp );
			}else
			{
				bloodLv	= 40;
				bloodExp = 0;
			}
		}else
		{
			bloodExpMaxAdd = (uint)uint.MaxValue - bloodExp;
			
			if( totalExp > bloodExpMaxAdd )
			{ expTmp = bloodExpMaxAdd; }
			else
			{ expTmp = totalExp; }
			
			bloodExp += (ushort)expTmp;
		}
		return true;
	}

	//The calculating formula of blood level experience.//
	//Exp = INT[ (血脈等級) * 50 * ( 1 + ( 血脈適性值 - 1 ) * 0.5 ) ]//
	public static uint GetBloodNeedExp( byte lv, byte apt )
	{
		uint need = 0;
		// Example: apt 3 gives a multiplier of 2, so level 3 needs Floor(3*50*2) = 300; apt 1
		// gives a multiplier of 1.
		float aptAdapt = ( ( apt - 1 ) * 0.5f ) + 1;
		need = ( uint )Mathf.Floor( lv * 50 * aptAdapt );
		
		return need;
	}
	
	/// <summary>
	/// Sums the total experience of the level below the warrior limit, minus the total at the
	/// current level, plus what the current level still needs.
	/// </summary>
	public static long GetNeedExpToMaxLv( sLv2nExp4 lv )
	{
		long need = 0;

		sPrestigeExpType prestigeExpMax = GData.Inst.GetPrestigeExp( (ushort)( GPlayerData.Inst.GetWarriorLimitLv() - 1 ) );
		
		sPrestigeExpType prestigeExpMaxNow = GData.Inst.GetPrestigeExp( lv.Lv );
		
		sPrestigeExpType prestigeExpNow = GData.Inst.GetPrestigeExp( lv.Lv );
		
		need = prestigeExpMax.TotalExp - prestigeExpMaxNow.TotalExp + ( prestigeExpNow.Exp - lv.Exp );

		return need;
	}
}
