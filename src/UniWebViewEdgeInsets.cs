using UnityEngine;
using System;

/// <summary>
/// Edge inset of webview for AddSafeArea method. 
/// </summary>
[Serializable]
public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    /// <summary>
    /// Create an instance for the edge insets of a webview.
    /// </summary>
    /// <param name="aTop">Top position to leave as a safe area.</param>
    /// <param name="aLeft">Left position to leave as a safe area.</param>
    /// <param name="aBottom">Bottom position to leave as a safe area.</param>
    /// <param name="aRight">Right position to leave as a safe area.</param>
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }

    /// <summary>
    /// Hashing the sum keeps equal insets hashing alike, but any insets with the same total
    /// collide: (1,2,3,4) and (4,3,2,1) both hash from 10. The fields are public, so changing one
    /// after use as a dictionary key loses the entry.
    /// </summary>
    public override int GetHashCode()
    {
        return (top + left + bottom + right).GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Exact type match: a subclass instance never equals a base instance.
        if (obj == null || GetType() != obj.GetType()) return false;

        UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets)obj;
        return top == inset.top && left == inset.left && bottom == inset.bottom && right == inset.right;
    }

    public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        // ReferenceEquals avoids calling this operator again; two nulls are equal.
        if (ReferenceEquals(inset1, null)) return ReferenceEquals(inset2, null);
        return inset1.Equals(inset2);
    }

    public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return !(inset1 == inset2);
    }
}
