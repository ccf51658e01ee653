/*
 * Holds a singleton whose init, ad-show, ad-remove and destroy methods all have empty bodies.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class FlurrySys : Singleton<FlurrySys>{

	public FlurrySys() {}

	public void InitFlurry()
	{
	}

	public void ShowAd()
	{
	}

	public void RemoveAd()
	{
	}

	protected override void OnDestoryInst ()
	{
	}
}
