/*
 * An NGUI drag-and-drop slot. On press, the item copies its texture, color sprite and evo sprite
 * onto a drag root that then follows the mouse. When dropped on another item, it fires mDropEvent
 * with the source and target IDs. The static mDragID is shared by all instances and holds the
 * pressed item, with -1 meaning none. DropCondition delegates gate each stage: mDragCom for
 * dragging and double-clicking, mDropCom for dropping.
 */
using UnityEngine;

public class DragDropSpriteItem : MonoBehaviour
{
    private bool pattern;
    private bool onDrag = false;

    /// <summary>
    /// Static so the item receiving OnDrop can read where the press began. mDropID is passed to
    /// callbacks but never assigned in this class.
    /// </summary>
    public static int mDragID = -1;
    public static int mDropID = -1;
    public DropCondition mDropEvent;
    public DropCondition mDropCom;
    public DropCondition mDragCom;
    public DropCondition mDoubleClickEvent;
    public UISprite mColorSprite;
    public UISprite mColorDragSprite;
    public UITexture mTexture;
    public UITexture mDragTexture;
    public GameObject mDragRootObj;
    public UISprite mEvoDragSprite;
    public UISprite mEvoSprite;

    private int mID;

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            if (mTexture == null)
            {
                return;
            }

            // The ID is stored before the mDragCom check, so a refused drag still leaves mDragID
            // set until release.
            mDragID = mID;

            if (mDragCom != null && mDragCom(mDragID, mDropID) == false)
            {
                return;
            }

            if (!mDragTexture)
            {
                return;
            }

            if (!mDragRootObj)
            {
                return;
            }

            mDragRootObj.SetActive(true);

            // Reparenting under the item's own parent makes the copied local position and scale
            // line up with the item.
            mDragRootObj.gameObject.transform.parent = this.transform.parent;
            mDragRootObj.gameObject.transform.localPosition = this.transform.localPosition;

            // Sets the root's z to 2 less than the drag texture's local z.
            TransformUtil.SetLocalPositionZ(mDragRootObj.gameObject.transform, mDragTexture.gameObject.transform.localPosition.z - 2);

            mDragRootObj.gameObject.transform.localScale = this.transform.localScale;

            mDragTexture.mainTexture = mTexture.mainTexture;
            mDragTexture.width = mTexture.width;
            mDragTexture.height = mTexture.height;

            mColorDragSprite.color = mColorSprite.color;
            mColorDragSprite.width = mColorSprite.width;
            mColorDragSprite.height = mColorSprite.height;

            mEvoDragSprite.enabled = mEvoSprite.enabled;
            if (mEvoDragSprite.enabled)
            {
                mEvoDragSprite.spriteName = mEvoSprite.spriteName;
            }
        }
        else
        {
            // A release without dragging clears mDragID. After a drag it is kept so the target's
            // OnDrop can still read it.
            if (onDrag == false)
            {
                mDragID = -1;
            }
            else
            {
                onDrag = false;
            }

            if (!mDragTexture)
            {
                return;
            }

            if (!mDragRootObj)
            {
                return;
            }

            mDragRootObj.gameObject.SetActive(false);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!mTexture)
        {
            return;
        }        

        if (mTexture.mainTexture == null)
        {
            return;
        }

        if (mDragCom != null && mDragCom(mDragID, mDropID) == false)
        {
            return;
        }

        if (!mDragTexture)
        {
            return;
        }        

        if (!mDragRootObj)
        {
            return;
        }

        // pattern flips on each call, so only every other OnDrag event moves the root. The first
        // event also marks onDrag.
        if (pattern == true)
        {
            pattern = false;
            return;
        }
        else
        {
            onDrag = true;
            pattern = true;
        }

        // The mouse point goes through the UI camera; the root keeps its current z.
        Vector3 tPos = MonoSingleton<UIManager>.Inst.UICameraObj.camera.ScreenToWorldPoint(Input.mousePosition);
        mDragRootObj.transform.position = new Vector3(tPos.x, tPos.y, mDragRootObj.transform.position.z);
    }

    void OnDrop(GameObject go)
    {
        if (mDragID == -1)
        {
            return;
        }

        //檢查是否可以drag
        if (mDragCom != null && mDragCom(mDragID, mDropID) == false)
        {
            // A refused drag returns without clearing mDragID.
            return;
        }

        //檢查是否可以drop
        if (mDropCom != null && mDropCom(mDragID, mID) == false)
        {
            // A refused drop clears the drag so later drops are ignored.
            mDragID = -1;
            return;
        }

        // The target receives the source ID and its own ID.
        mDropEvent(mDragID, mID);

        mDragID = -1;
    }

    void OnDoubleClick()
    {
        if (mDragCom != null && mDragCom(mDragID, mDropID) == false)
        {
            return;
        }

        // Double click passes this item's ID and mDropID.
        if (mDoubleClickEvent != null)
            mDoubleClickEvent(mID, mDropID);
    }

    public int ID
    {
        get { return mID; }
        set { mID = value; }
    }

    public UITexture TextureUI
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
