using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour (systems, static socket code). They all run
/// on one private host object that survives scene loads, created on first use (and again if it was
/// destroyed), so StopAllCoroutineEx stops every coroutine started here and nothing else.
/// </summary>
public static class CoroutineManager
{
    /// <summary>What StartCoroutineEx returns: <c>yield return handle.coroutine</c> waits for the routine.</summary>
    public class CoroutineHandle
    {
        public Coroutine coroutine;
    }

    private class CoroutineHost : MonoBehaviour
    {
    }

    private static CoroutineHost mHost;

    private static CoroutineHost Host
    {
        get
        {
            if (mHost == null) {
                GameObject go = new GameObject("CoroutineManager");
                // It outlives scene loads: RMSData's ReLoadScene keeps running on it across LoadLevel.
                Object.DontDestroyOnLoad(go);
                mHost = go.AddComponent<CoroutineHost>();
            }
            return mHost;
        }
    }

    public static CoroutineHandle StartCoroutineEx(IEnumerator routine)
    {
        CoroutineHandle handle = new CoroutineHandle();
        handle.coroutine = Host.StartCoroutine(routine);
        return handle;
    }

    public static void StopAllCoroutineEx()
    {
        if (mHost != null) {
            mHost.StopAllCoroutines();
        }
    }
}
