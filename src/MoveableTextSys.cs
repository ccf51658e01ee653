/*
 * Shows short texts that float upward above a target and reuses their labels. ShowText takes a
 * label from a pool, or creates one under a shared root panel, then places and tweens it. When the
 * tween ends, the label goes back to the pool. GetAdjustPos separately computes a horizontal shift
 * that keeps a label within the right half-width of the screen.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class MoveableTextSys : MonoSingleton<MoveableTextSys> {

    /// <summary>
    /// Static root, created with the first label, that parents every floating label.
    /// </summary>
    private static GameObject RootObjct;

    private readonly int DEFAULT_FONT_SIZE = 24;
    private readonly string DEFAULT_FONT = "Arial";
    private readonly float DEFAULT_SHOW_TIME = 1F;
    private readonly int DEFAULT_FONT_DEPTH = 50;

    private List<UILabel> mLabelPool = new List<UILabel>();

    private UILabel CreateLabel() {
        if (!RootObjct) {
            RootObjct = new GameObject("MoveableTextRoot");
            RootObjct.transform.parent = MonoSingleton<UIManager>.Inst.transform;
            RootObjct.transform.localPosition = Vector3.zero;
            RootObjct.transform.localScale = Vector3.one;
            UIPanel p = RootObjct.AddComponent<UIPanel>();
            // Panel depth sets the draw order of all floating labels together.
            p.depth = DEFAULT_FONT_DEPTH;
        }

        GameObject o = new GameObject("MoveabelText");
        UILabel l = o.AddComponent<UILabel>();
        l.ambigiousFont = MonoSingleton<UIManager>.Inst.GetAmbigiousFont(DEFAULT_FONT);
        l.fontSize = DEFAULT_FONT_SIZE;
        l.transform.parent = RootObjct.transform;
        l.transform.localScale = Vector3.one;
        l.depth = DEFAULT_FONT_DEPTH;
        l.width = 200;
        l.height = 250;

        return l;
    }

    private UILabel GetLabel() {
        // An empty pool creates a new label; otherwise the oldest pooled one is reused.
        if (mLabelPool.Count == 0) {
            return CreateLabel();
        }

        UILabel l = mLabelPool[0];
        mLabelPool.RemoveAt(0);
        return l;
    }

    private void AddLabel(UILabel label) {
        // Hidden while pooled; ShowText reactivates it.
        label.gameObject.SetActive(false);
        mLabelPool.Add(label);
    }

    public void ShowText(GameObject target, string text) {
        UILabel l = GetLabel();
        l.gameObject.SetActive(true);
        // Starts at the target's world x and y with z 0, is raised 30 local units, then tweens
        // another 60 up over one second before returning to the pool.
        l.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, 0);
        l.text = text;
        l.transform.localPosition = new Vector3(l.transform.localPosition.x, l.transform.localPosition.y + 30, 0);
        Vector3 t = new Vector3(l.transform.localPosition.x, l.transform.localPosition.y + 60, 0);
        HOTween.To(l.transform, DEFAULT_SHOW_TIME, new TweenParms().Prop("localPosition", t)
            .Ease(EaseType.Linear)
            .OnComplete(delegate(TweenEvent a) {
                AddLabel(l);
            }));        
    }

    public float GetAdjustPos(UILabel label) {
        Vector3 temp = MonoSingleton<UIManager>.Inst.UICameraObj.camera.WorldToViewportPoint(label.transform.position);
        float oH = WelbeTec.DesignPattern.Singleton<GData>.Inst.UIScreenHeight;
        float oW = WelbeTec.DesignPattern.Singleton<GData>.Inst.UIScreenWidth;

        // Subtracting 0.5 moves the origin to the screen center, and scaling turns viewport units
        // into UI pixels.
        temp -= new Vector3(0.5F, 0.5F, 0);

        temp = new Vector3(oW * temp.x, oH * temp.y, 0);
        int labelWidth = label.width;
        float offset = 0;
        float middleX = oW / 2;

        // labelWidth / 2 is integer division. Example: oW 960 gives middleX 480; a 200-wide label
        // at x 450 has its right edge at 550, so the offset is -70.
        if (temp.x + labelWidth / 2 > middleX) {
            offset = middleX - (temp.x + labelWidth / 2);
        } else if ((temp.x - labelWidth / 2 < -oH)) {
            offset = -oH - (temp.x - labelWidth / 2);
        }

        return offset;
    }
}
