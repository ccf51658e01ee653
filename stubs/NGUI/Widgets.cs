// Stand-in for NGUI 3.0 (Tasharen Entertainment): the widgets (UIWidget, UILabel, UISprite, UITexture),
// UIAtlas/UISpriteData/UIFont, UIPanel, UIRoot, UIAnchor and UIInput, as components holding their values.
// Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of everything NGUI draws: colour, depth, size and pivot.</summary>
public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public Pivot pivot = Pivot.Center;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public Vector2 localSize { get { return new Vector2(width, height); } }

    /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            int p = (int)pivot;
            float x0 = -(p % 3) * 0.5f * width;
            float y0 = -(2 - p / 3) * 0.5f * height;
            float x1 = x0 + width, y1 = y0 + height;
            return new Vector3[] { ToWorld(new Vector3(x0, y0, 0f)), ToWorld(new Vector3(x0, y1, 0f)),
                ToWorld(new Vector3(x1, y1, 0f)), ToWorld(new Vector3(x1, y0, 0f)) };
        }
    }

    Vector3 ToWorld(Vector3 p)
    {
        for (Transform t = transform; t != null; t = t.parent) p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
        return p;
    }
}

/// <summary>A text widget.</summary>
public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public FontStyle fontStyle = FontStyle.Normal;
    public Color effectColor = Color.black;

    Object mFont;

    /// <summary>The font whatever its kind (an NGUI bitmap font or a dynamic font).</summary>
    public Object ambigiousFont { get { return mFont; } set { mFont = value; } }

    public UIFont bitmapFont { get { return mFont as UIFont; } set { mFont = value; } }
}

/// <summary>A sprite from an atlas.</summary>
public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    public UIAtlas atlas;
    public string spriteName = "";
    public Type type = Type.Simple;
    public FillDirection fillDirection = FillDirection.Radial360;

    float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

/// <summary>A widget showing a whole texture.</summary>
public class UITexture : UIWidget
{
    Material mMat, mDynamicMat;
    /// <summary>The material given; without one, as NGUI draws the texture with a material it makes itself, that one (made on first use).</summary>
    public Material material
    {
        get { return mMat != null ? mMat : (mDynamicMat ?? (mDynamicMat = new Material(Shader.Find("Unlit/Transparent Colored")))); }
        set { mMat = value; }
    }

    Texture mTexture;
    public Texture mainTexture
    {
        get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
        set { mTexture = value; }
    }
}

/// <summary>The sprites of an atlas by name.</summary>
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in spriteList)
            if (s != null && s.name == name) return s;
        return null;
    }
}

/// <summary>One sprite of an atlas.</summary>
public class UISpriteData
{
    public string name = "";
}

/// <summary>A bitmap font.</summary>
public class UIFont : MonoBehaviour { }

/// <summary>Groups widgets; clipRange is the clipped area (centre x, y and size z, w).</summary>
public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
    public Vector4 clipRange = Vector4.zero;
}

/// <summary>The root of the UI; manualHeight is the virtual screen height.</summary>
public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

/// <summary>Keeps its object at a side of the screen as seen by uiCamera.</summary>
public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

/// <summary>A text field: value is the entered text, shown in label.</summary>
public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public KeyboardType keyboardType = KeyboardType.Default;
    public Validation validation = Validation.None;
    public int characterLimit;

    string mValue = "";
    string mDefaultText;

    /// <summary>
    /// Setting it shows the text in the label (stars for a password); an empty value brings back the
    /// text the label had before anything was entered.
    /// </summary>
    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (label != null)
            {
                if (mValue.Length == 0 && v.Length > 0) mDefaultText = label.text;
                if (v.Length > 0) label.text = inputType == InputType.Password ? new string('*', v.Length) : v;
                else if (mValue.Length > 0) label.text = mDefaultText;
            }
            mValue = v;
        }
    }

    /// <summary>Host hook (nothing in src/ calls it): text typed into the field, as a keyboard enters
    /// it: each character through the validation (the game sets only Alphanumeric: ASCII letters and
    /// digits), and no more than characterLimit characters when that is above 0.</summary>
    public void Type(string text)
    {
        var typed = new System.Text.StringBuilder();
        foreach (char ch in text ?? "")
        {
            if (characterLimit > 0 && typed.Length >= characterLimit) break;
            if (validation != Validation.Alphanumeric || char.IsAsciiLetterOrDigit(ch)) typed.Append(ch);
        }
        value = typed.ToString();
    }
}
