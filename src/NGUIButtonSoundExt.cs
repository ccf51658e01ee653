/*
 * Plays a button sound in response to the one NGUI hover, press or click message chosen by
 * trigger. The sound comes from function, and while IsLock is set, audio 1004 plays in its place.
 * All playback goes through the MultimediaSys singleton.
 */
using UnityEngine;

/// <summary>
/// Plays the specified sound on click.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Sound Ext")]
public class NGUIButtonSoundExt : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
    }

    public enum Function
    {
        None,
        Cancel,//关闭
        GeneralButton,//非关闭的确认按钮，通常表示进入下一级UI
        Custom, //自定义SoundId播放
    }

    public bool IsLock = false;
    public Trigger trigger = Trigger.OnClick;
    public int SoundId = 0;//仅仅当function设置为Custom的时候起作用
    public Function function = Function.GeneralButton;

    /// <summary>
    /// isOver true matches OnMouseOver and false matches OnMouseOut; a disabled component plays
    /// nothing.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) ||
                (!isOver && trigger == Trigger.OnMouseOut))
            {
                if (IsLock)
                {
                    MonoSingleton<MultimediaSys>.Inst.PlayAudio(1004);
                }
                else
                    playSound();
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            // The press edge matches OnPress and the release edge matches OnRelease, so each press
            // plays at most one sound.
            if ((isPressed && trigger == Trigger.OnPress) ||
                (!isPressed && trigger == Trigger.OnRelease))
            {
                if (IsLock)
                {
                    MonoSingleton<MultimediaSys>.Inst.PlayAudio(1004);
                }
                else
                    playSound();
            }
        }
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            if (IsLock)
            {
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(1004);
            }
            else
                playSound();
        }
    }
    /// <summary>
    /// Maps function to an audio id: GeneralButton plays 1001, Cancel plays 1002 and Custom plays
    /// SoundId. None, or Custom with a SoundId of 0, plays nothing. IsLock is checked by the
    /// callers, not here.
    /// </summary>
    void playSound() 
    {
        switch (function)
        {
            case Function.None:
                break;
            case Function.GeneralButton:
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(1001);
                break;
            case Function.Cancel:
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(1002);
                break;
            case Function.Custom:
                if (SoundId == 0)
                {
                    return;
                }
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(SoundId);
                break;
            default:
                break;
        }
    }
}
