/*
 * Draws a full-screen texture through OnGUI, with an alpha that moves toward 1 after FadeOut and
 * toward 0 after FadeIn at FadeSpeed per second. Nothing is drawn until Start has loaded the
 * texture from BattleSys. CloseAfterFadeIn deactivates the object after a delay.
 */
using UnityEngine;
using System.Collections;

public class CameraFadeInOut : MonoBehaviour
{
    public Texture2D FadeTexture;

    public float FadeSpeed = 1.0f;
    public int DrawDepth = -1000;

    private float mAplpha = 0.0f;
    private int mFadeDir = -1;

    private bool mIsLoaded = false;

    private void OnGUI()
    {
        if (!mIsLoaded)
            return;

        // OnGUI can run several times per frame, so alpha only advances on Repaint events. For
        // example, FadeSpeed 1, deltaTime 0.02 and fading out from 0.5 gives 0.52.
        if (Event.current.type == EventType.Repaint)
            mAplpha += mFadeDir * FadeSpeed * Time.deltaTime;
        mAplpha = Mathf.Clamp01(mAplpha);

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, mAplpha);
        GUI.depth = DrawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FadeTexture);
    }

    private IEnumerator Start()
    {
        yield return CoroutineManager.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.LoadBattleSceneTexutre(18)).coroutine;

        FadeTexture = MonoSingleton<BattleSys>.Inst.GetBattleSceneTexture(18);
        
        // If no texture comes back, mIsLoaded stays false and OnGUI draws nothing.
        if (FadeTexture != null)
        {
            mIsLoaded = true;
        }        
    }

    /// <summary>
    /// Fades the in.
    /// </summary>
    public void FadeIn()
    {
        mFadeDir = -1;
    }

    /// <summary>
    /// Fades the out.
    /// </summary>
    public void FadeOut()
    {
        mFadeDir = 1;
    }

    /// <summary>
    /// Closes the after fade in i enum.
    /// </summary>
    /// <returns>The after fade in i enum.</returns>
    private IEnumerator CloseAfterFadeInIEnum()
    {
        // The wait is FadeSpeed seconds; deactivating the object then stops OnGUI drawing.
        yield return new WaitForSeconds(FadeSpeed);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the after fade in.
    /// </summary>
    public void CloseAfterFadeIn()
    {
        CoroutineManager.StartCoroutineEx(CloseAfterFadeInIEnum());
    }
}
