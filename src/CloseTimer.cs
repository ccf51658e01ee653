/*
 * Deactivates its GameObject after CloseTime seconds, once CloseTime is nonzero. It then zeroes
 * both values so it idles until CloseTime is set again.
 */
using UnityEngine;

public class CloseTimer : MonoBehaviour
{
    private float mNowTime = 0.0f;

    public float CloseTime = 0.0f;

    private void Update()
    {
        if (CloseTime == 0.0f)
            return;

        if (mNowTime < CloseTime)
        {
            mNowTime += Time.deltaTime;
        }
        else
        {
            mNowTime = 0.0f;
            CloseTime = 0.0f;

            this.gameObject.SetActive(false);
        }
    }
}
