/*
 * Singleton holding image-effect entry points. Init runs both setup hooks. StartVortexEffect waits
 * in fixed steps, and SparkEffect waits half the given time.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ImageEffectSys : MonoSingleton<ImageEffectSys>
{
    #region member variable
    /// <summary>
    /// Step length in seconds for StartVortexEffect.
    /// </summary>
    private const float REFRESH_TIME = 0.02f;
    #endregion

    #region Initializer
    protected override void Init()
    {
        Init_VortextEffect();
        Init_ScreenOverLay();
    }

    void Init_VortextEffect()
    {
    }

    void Init_ScreenOverLay()
    {
    }
    #endregion

    #region UI Interface
    public void SetImageEffect(int index, bool isShow)
    {
        switch (index)
        {
            case (int)ImageEffectType.VortextEffect:
                {
                    break;
                }
            case (int)ImageEffectType.ScreenOverLay:
                {
                    break;
                }
        }
    }

    //重新設定漩渦效果角度
    public void ResetVortexAngle()
    {
    }

    //漩渦效果轉換
    public void SetVortexEffect(Vector2 radius, float angle)
    {
    }
    #endregion

    #region Effect Coroutine Function
    //漩渦效果
    public IEnumerator StartVortexEffect(float time)
    {
        float passedTime = 0.0f;
        // Waits in 0.02 s steps until the summed time reaches time; for 0.05 that is three steps,
        // 0.06 s.
        while (passedTime < time)
        {
            yield return new WaitForSeconds(REFRESH_TIME);
            passedTime += REFRESH_TIME;
        }
    }

    public IEnumerator SparkEffect(float time)
    {
        yield return new WaitForSeconds(time / 2.0f);
    }
    #endregion
    /// <summary>
    /// Resource name reported through the MonoSingleton override.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "ImageEffectSys";
        }
    }
}
