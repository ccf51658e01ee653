/*
 * Passes each dropped object to DrapFunc with the index given by SetIndex; drops are ignored when
 * no handler is set.
 */
using System;
using UnityEngine;

public class DrapExt : MonoBehaviour 
{
    private int mIndex;
    public Action<GameObject,int> DrapFunc;

    public void SetIndex(int index)
    {
        this.mIndex = index;
    }


    void OnDrop(GameObject go)
    {
        if (DrapFunc != null)
            DrapFunc(go, mIndex);
        
    }
	
}
