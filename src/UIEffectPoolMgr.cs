/*
 * Loads effect prefabs from Resources into one EffectPool per numeric id and plays them by id.
 * LoadAllEffect loads every EFFECT_ID in turn and advances the loading screen once per id.
 * PlayEffect, PlayEffectLoop and EndLoop do nothing, or return null, for an id whose pool was
 * never added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeTec;
using WelbeTec.DesignPattern;

public class UIEffectPoolMgr : Singleton<UIEffectPoolMgr>
{
	/// <summary>
	/// EFFECT ID
	/// </summary>
	public enum EFFECT_ID
	{
		BATTLEUI_DAMAGE = 100,

		EGG_EFFECT = 108,
		UPGRATE_EFFECT = 111,
		LEGEND_EFFECT = 115,
		EPIC_EFFECT = 116,

		EVO_LIGHT = 711,
		EVO_DARK = 710,
		EVO_LEADER_LIGHT = 713,
		EVO_LEADER_DARK = 712,
	}

	Dictionary<ushort, EffectPool> mEffectPoolDic= new Dictionary<ushort, EffectPool>();

	public IEnumerator LoadEffect(ushort num)
	{
		if (!mEffectPoolDic.ContainsKey(num))
		{
			EffectPool pool = new EffectPool();

			string effectName = StringUtil.GetEffectName(num);

			// The path is Effect/<name>, with the name built from the id by StringUtil.
			var obj = Resources.Load(string.Format("{0}/{1}", "Effect", effectName));

			// A failed load adds no pool, so later plays of this id return null.
			if(!obj)
			{
				D.log("EffectLoad Occurs Error");
				yield break;
			}
			yield return null;
			pool.Init(obj as GameObject);

			yield return CoroutineManager.StartCoroutineEx(pool.LoadAudio()).coroutine;
			// The pool is added only after its audio has loaded.
			mEffectPoolDic.Add(num, pool);
		}
	}

	public IEnumerator LoadAllEffect()
	{
		// Enum.GetValues returns values in ascending order, so the ids load from 100 up to 713.
		var allEffect = Enum.GetValues(typeof(EFFECT_ID));
		for(int i = 0; i<allEffect.Length; ++i)
		{
			EFFECT_ID effctNum = (EFFECT_ID)allEffect.GetValue(i);
			ushort num = (ushort)effctNum;

			yield return CoroutineManager.StartCoroutineEx(LoadEffect(num)).coroutine;

			// Runs even when LoadEffect failed, so the loading bar moves once per enum value.
			MonoSingleton<LoadingMgr>.Inst.ScenesLoadingMoveNext();
		}
	}

	public EffectControl PlayEffect(ushort id, params Action[] action)
	{
		if ( mEffectPoolDic.ContainsKey(id) )
		{
			mEffectPoolDic[id].PlayAudio();

			// Only the first action is passed on; the audio plays before the effect in both
			// branches.
			if( action != null && action.Length > 0 ) 
				return mEffectPoolDic[id].Play(action[0]);
			else
				return mEffectPoolDic[id].Play();
		}
		return null;
	}
	public EffectControl PlayEffect(EFFECT_ID id, params Action[] action)
	{
		ushort num = (ushort)id;
		if (action != null && action.Length > 0)
			return PlayEffect(num, action[0]);
		else
			return PlayEffect(num);
	}

	public EffectControl PlayEffectLoop(EFFECT_ID id)
	{
		ushort num = (ushort)id;

		if ( mEffectPoolDic.ContainsKey(num) )
		{
			return mEffectPoolDic[num].PlayLoop();
		}
		return null;
	}

	public void EndLoop(EFFECT_ID id, EffectControl effect)
	{
		ushort num = (ushort)id;

		if (mEffectPoolDic.ContainsKey(num))
		{
			mEffectPoolDic[num].EndLoop(effect);
		}
	}
}
