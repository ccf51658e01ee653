/*
 * Coroutines that poll a predicate every half second until it returns true or a timeout elapses.
 * They run only when started as a coroutine or yielded from another one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public static class CoroutineUtil
{
    const float WAIT_TIME = 0.5f;
    /// <summary>
    /// 當回傳為 true 時，wait 結束
    /// </summary>
    /// <param name="boolFunc">傳入一個方法體，它會返回 true 或 false</param>
    public static IEnumerator WaitBool(Func<bool> boolFunc,float timeout)
    {
        if (boolFunc == null)
        {
            D.warn("boolFunc is null, no wait.");
            yield break;
        }

        float timer = 0f;
        while (!boolFunc())
        {
            //休息，然後再 check func
            yield return new WaitForSeconds(WAIT_TIME);
            // With timeout 2, the predicate is checked at 0, 0.5, 1 and 1.5 seconds, and the loop
            // ends after the fourth wait without checking again. Success and timeout end the
            // coroutine the same way.
            timer += WAIT_TIME;
            if (timer >= timeout)
            {
                break;
            }
            
        }
    }

    public static IEnumerator WaitBool(Func<bool> boolFunc)
    {
        if (boolFunc == null)
        {
            D.warn("boolFunc is null, no wait.");
            yield break;
        }

        float timeout = 0f;
        while (!boolFunc())
        {
            //休息，然後再 check func
            yield return new WaitForSeconds(WAIT_TIME);
            timeout += WAIT_TIME;
            if (timeout >= 10f)//10秒 
            {
                break;
            }

        }
    }
}
