// Stand-in for NGUI 3.0 (Tasharen Entertainment): UICamera, the buttons (UIButtonMessage, UIButton,
// UIImageButton), UIGrid, UIDraggablePanel and SpringPanel. Touches are delivered by the host as the
// messages OnHover/OnPress/OnClick on the touched object (UICamera.Click, the host's hook for a tap).
using System.Collections.Generic;
using UnityEngine;

/// <summary>The camera that turns touches into NGUI messages.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>What the last touch hit.</summary>
    public static RaycastHit lastHit;

    public LayerMask eventReceiverMask = -1;
    public KeyCode submitKey0 = KeyCode.Return;
    public KeyCode submitKey1 = KeyCode.JoystickButton0;

    /// <summary>Host hook (nothing in src/ calls it): a tap on go. lastHit is set to it, then it gets
    /// OnPress(true), OnPress(false) and OnClick, as NGUI delivers a touch; false, and nothing sent, when
    /// go's collider is switched off, since a touch hits only enabled colliders.</summary>
    public static bool Click(GameObject go)
    {
        var collider = go.GetComponent<Collider>();
        if (collider != null && !collider.enabled) return false;
        lastHit = new RaycastHit { collider = collider };
        go.SendMessage("OnPress", true);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
        return true;
    }
}

/// <summary>Calls functionName on target (itself when target is unset) when the chosen event happens.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    void OnHover(bool isOver)
    {
        if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Send();
    }

    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick) Send();
    }

    /// <summary>As Unity's SendMessage: the method gets this button's object if it takes an argument.</summary>
    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        if (!includeChildren)
        {
            go.SendMessage(functionName, gameObject);
            return;
        }
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            t.gameObject.SendMessage(functionName, gameObject);
    }
}

/// <summary>Tints the widget of its object: defaultColor when enabled, grey when not.</summary>
public class UIButton : MonoBehaviour
{
    public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);

    Color mDefaultColor = Color.white;
    bool mColorRead;

    public Color defaultColor
    {
        get { ReadColor(); return mDefaultColor; }
        set { mColorRead = true; mDefaultColor = value; }
    }

    void ReadColor()
    {
        if (mColorRead) return;
        mColorRead = true;
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null) mDefaultColor = w.color;
    }

    void OnHover(bool isOver)
    {
        if (enabled) SetColor(isOver ? hover : defaultColor);
    }

    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        SetColor(shouldBeEnabled ? defaultColor : Color.grey);
    }

    void SetColor(Color c)
    {
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null) w.color = c;
    }
}

/// <summary>Swaps the target sprite's image with the button state.</summary>
public class UIImageButton : MonoBehaviour
{
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    UISprite mTarget;
    bool mEnabled = true;

    /// <summary>The sprite to swap; the first sprite of the object or its children unless set.</summary>
    public UISprite target
    {
        get { if (mTarget == null) mTarget = GetComponentInChildren<UISprite>(); return mTarget; }
        set { mTarget = value; }
    }

    /// <summary>A disabled button's collider is off, so it takes no touches.</summary>
    public bool isEnabled
    {
        get { Collider c = GetComponent<Collider>(); return c != null ? c.enabled : mEnabled; }
        set
        {
            mEnabled = value;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            UpdateImage();
        }
    }

    void OnEnable() { UpdateImage(); }

    void OnHover(bool isOver)
    {
        if (isEnabled) SetSprite(isOver ? hoverSprite : normalSprite);
    }

    void OnPress(bool pressed)
    {
        if (pressed) SetSprite(pressedSprite);
        else UpdateImage();
    }

    void UpdateImage()
    {
        SetSprite(isEnabled ? normalSprite : disabledSprite);
    }

    void SetSprite(string name)
    {
        if (target != null && !string.IsNullOrEmpty(name)) target.spriteName = name;
    }
}

/// <summary>Lays its children out in cells, row by row (a new row after maxPerLine when that is set).</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;
    /// <summary>Order the children by name before laying them out.</summary>
    public bool sorted;

    public void Reposition()
    {
        Transform t = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        for (int i = 0; i < list.Count; ++i)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            float z = list[i].localPosition.z;
            list[i].localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
        }
    }
}

/// <summary>A panel dragged by touches; scale says on which axes it moves (1) or not (0).</summary>
public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
}

/// <summary>Springs a panel towards a position; present on panels that were sprung.</summary>
public class SpringPanel : MonoBehaviour { }
