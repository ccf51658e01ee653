/// <summary>
/// Replaces text of the form "@&lt;number&gt;@" with the GTextConst entry for that unsigned key and
/// returns any other text unchanged; TranslateLabel rewrites each label's text in place.
/// </summary>
public static class NGUITranslateUtil
{ 
    public static void TranslateLabel(UILabel[] labels)
    {
        if (labels == null || labels.Length == 0)
        {
            return;
        }
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].text = Translate(labels[i].text);
        }
    }

    public static string Translate(string needTranslate)
    {
        if (needTranslate == string.Empty)
        {
            return needTranslate;
        }
        // "@@" and shorter strings are returned as is. "@12@" looks up key 12, while "@ab@" fails
        // TryParse and stays unchanged.
        if (needTranslate.Length < 3)
        {
            return needTranslate;
        }
        if (needTranslate[0] != '@' || needTranslate[needTranslate.Length - 1] != '@')
        {
            return needTranslate;
        }
        string keyStr = needTranslate.Substring(1, needTranslate.Length - 2);
        uint keyInt = 0;
        if (!uint.TryParse(keyStr, out keyInt))
        {
            return needTranslate;
        }
        return GTextConst.Inst[keyInt];
    }
}
