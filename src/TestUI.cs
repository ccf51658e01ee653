/*
 * After the GTextConst singleton finishes loading, translates every UILabel under this object,
 * then replaces the text of any label that UITextParserUtil.ParseCheck accepts with its
 * ParseString result.
 */
using WelbeTec.DesignPattern;
using UnityEngine;
using System.Collections;

public class TestUI : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return CoroutineManager.StartCoroutineEx(Singleton<GTextConst>.Inst.Load()).coroutine;
        AutoTranslate();
    }

    void AutoTranslate()
    {
        UILabel[] all = gameObject.GetComponentsInChildren<UILabel>();
        NGUITranslateUtil.TranslateLabel(all);

        //Symbol change
        for (int i = 0; i < all.Length; i++)
        {
            UILabel l = all[i];
            if (UITextParserUtil.ParseCheck(l.text))
                l.text = UITextParserUtil.ParseString(l.text);
        }
    }
}
