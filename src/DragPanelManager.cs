/*
 * Scrolls an NGUI panel along one axis and reacts to where its clip center is in one of three
 * modes; the mode depends on which Init overload ran. Normal mode keeps active only the children
 * in a window around an index derived from the clip center. The two recycling modes treat named
 * children as slots. When the center comes within a third of a unit of a neighbouring slot, the
 * page and center slot shift, a callback fills the slot that wraps around, and that slot moves one
 * unit past the row. Init must precede InitData or InitDataByOne.
 */
using UnityEngine;

/*
 * 視差滑動UI的判斷元件（滑動只能在單一方向滑動，非自由滑動）
 * 必須掛在包含UIPanel元件的UI GameObject上
 */
public class DragPanelManager : MonoBehaviour
{
   /// <summary>
   /// Axis the panel scrolls on; vertical mode flips signs because the next slot sits at a lower y.
   /// </summary>
   private enum USeKind { Horizen, Vertical};
   /// <summary>
   /// Normal keeps a window of children active, AutoTrans recycles three slots, and AutoTransByOne
   /// recycles every child of the group.
   /// </summary>
   private enum UseType { Normal, AutoTrans, AutoTransByOne};
   /// <summary>
   /// Direction of the last slot step; Nothing means no step is pending.
   /// </summary>
   private enum MoveDirection { Left, Right, Nothing};

   /// <summary>
   /// Snapshot taken by the recycling Init overloads: the clip center, the group position and the
   /// slot positions on the active axis, which ResetDragPanel puts back.
   /// </summary>
   public struct ReSetData
   {
       public float CenterPos;
       public float GroupPos;
       public float[] BtnGroupPos;
       
   }
   
    UIPanel mPanel;
    private float mUnitLength;    //單節滑動距離
    /// <summary>
    /// Slots, or children in Normal mode, indexed by flag; in the recycling modes the index wraps
    /// through TransFlag.
    /// </summary>
    private GameObject[] mButton;

    private UseType mType;
   private USeKind mKind;

    /// <summary>
    /// Does nothing until an Init overload sets hasInit; every Init overload sets it.
    /// </summary>
    void Update()
    {
        if (!hasInit)
        {
            return;
        }
        // The mode is the one set by whichever Init overload ran last.
        if (mType == UseType.Normal)
        {
            if (CheckMove())
            {
                // The flag is recalculated first because SetObjActive centers its active window on
                // it.
                CaculateNowFlag();
                SetObjActive();
            }
        }
        else if (mType == UseType.AutoTrans)
        {
            if (CheckCenter())
            {
                // CheckCenter has already moved mNowPage, mNowFlag and mNowDir, so UpdateData
                // fills the slot next to the new center; ResetPosTarget comes last because it
                // clears mNowDir, which TransButton reads.
                TransButton(UpdateData());
                ResetPosTarget();
            }
        }
        else if (mType == UseType.AutoTransByOne && CheckCenterByOne())
        {
            // Same order as AutoTrans: detect the step, fill the wrapped slot, move it, then
            // re-anchor the targets.
            TransButtonByOne(UpdateDataByeOne());
            ResetPosTargetByOne();
        }
    }

    /// <summary>
    /// Asks the callback to fill the slot one step beyond the new center, in the step's direction,
    /// and returns whether that slot should show. Example with three slots: after a right step to
    /// flag 2 and page 1, it requests page 2 for slot TransFlag(3) = 0.
    /// </summary>
    bool UpdateData()
    {
        int page = mNowPage;
        int flag = mNowFlag;
        int step = 1;
        switch (mNowDir)
        {
            case MoveDirection.Left:
                page -= step;
                flag = TransFlag(flag - step);
                break;
            case MoveDirection.Right:
                page += step;
                flag = TransFlag(flag + step);
                break;
            // With no step, the current page and slot are passed unchanged.
            case MoveDirection.Nothing:
                break;
        }
        return mUpdateFun(page, flag);
    }

    /// <summary>
    /// ByOne counterpart: a left step refills the slot just before the center with page - 1, and a
    /// right step refills the last visible slot, mNowFlag + mCount - 2 wrapped. Example with five
    /// slots, new flag 2 and page 1: page 4 goes to slot TransFlag(5) = 0.
    /// </summary>
    bool UpdateDataByeOne()
    {
        int page = 0;
        int flag = 0;
        int step = 1;
        switch (mNowDir)
        {
            case MoveDirection.Left:
                page = mNowPage - step;
                flag = TransFlag(mNowFlag - step);
                break;
            case MoveDirection.Right:
                page = step + mNowPage + mCount - 2 - 1;
                flag = TransFlag(mNowFlag + mCount - 2 - 1 + step);
                break;
            // With no step, page 0 and slot 0 are passed.
            case MoveDirection.Nothing:
                break;
        }
        return mUpdateFun(page, flag);
    }

    /// <summary>
    /// Sets up AutoTransByOne mode over every child of groupObj, looked up by the names G01, G02
    /// and so on. The axis offset of G02 is added to the clip center in CheckCenterByOne, so G02
    /// acts as the starting center slot, matching mNowFlag = 1.
    /// </summary>
    public void Init(GameObject groupObj, float UnitLength, bool isHorizen, UpdateFunction fun,bool Type3)
    {
        hasInit = true;
        if (isHorizen)
            mKind = USeKind.Horizen;
        else
            mKind = USeKind.Vertical;

        mGroupObj = groupObj;
        mCount = groupObj.transform.childCount;
        
        mUnitLength = UnitLength;
        mType = UseType.AutoTransByOne;
        mButton = new GameObject[mCount];
        mPanel = this.gameObject.GetComponent<UIPanel>();
        // Assumes all but two slots show until InitDataByOne counts them.
        mShowCount = groupObj.transform.childCount - 2;
        
        mLocalPosTarget = new float[mCount];
        mNowMoveCount = 0;
        mPanel = this.gameObject.GetComponent<UIPanel>();
        mCenterEx = this.gameObject.GetComponent<UICenterOnChildEX>();
        for (int i = 0; i < groupObj.transform.childCount; i++)
        {
            // Names use two digits, so the eleventh child must be G11.
            GameObject child = GameObjectUtil.FindChildGameObjectByName(groupObj, string.Format("G{0:00}", i + 1));
            
            mButton[i] = child;

            

            if (mKind == USeKind.Horizen)
            {
                mLocalPosTarget[i] = child.transform.localPosition.x;
            }
            else
            {
                mLocalPosTarget[i] = child.transform.localPosition.y;
            }
            if (child.name == "G02")
            {
                if (isHorizen)
                    mCenterOffset = child.transform.localPosition.x;
                else
                    mCenterOffset = child.transform.localPosition.y;
            }
        }

        // Captures the starting layout that ResetDragPanel restores.
        ReSetData reset;
        reset = new ReSetData();
        if (isHorizen)
        {
            reset.CenterPos = mPanel.clipRange.x;
        }
        else
        {
            reset.CenterPos = mPanel.clipRange.y;
        }
        // GroupPos is read from x here and is overwritten with y in the vertical branch below.
        reset.GroupPos = groupObj.transform.localPosition.x;
        reset.BtnGroupPos = new float[mCount];
        if (isHorizen)
        {
            for (int i = 0; i < groupObj.transform.childCount; i++)
                reset.BtnGroupPos[i] = mButton[i].transform.localPosition.x;
        }
        else
        {
            reset.GroupPos = groupObj.transform.localPosition.y;
            for (int i = 0; i < groupObj.transform.childCount; i++)
                reset.BtnGroupPos[i] = mButton[i].transform.localPosition.y;
        }

        mResetData = reset;
        // Slot 1 starts as the center, with slot 0 before it.
        mNowFlag = 1;

        // A null callback leaves any earlier callback in place.
        SetUpdateFunction(fun);
    }

    /// <summary>
    /// Sets up AutoTrans mode with slots named G01, G02 and so on, recording their axis positions
    /// as the left, center and right targets.
    /// </summary>
    public void Init(GameObject groupObj,float length, bool isHorizen,UpdateFunction fun)
    {
        hasInit = true;
        if (isHorizen)
            mKind = USeKind.Horizen;
        else
            mKind = USeKind.Vertical;
        mUnitLength = length;
        mType = UseType.AutoTrans;
        // Three slots: previous page, current page and next page.
        mCount = 3;

        
        mLocalPosTarget = new float[mCount];
        mButton = new GameObject[groupObj.transform.childCount];
        mPanel = this.gameObject.GetComponent<UIPanel>();
       mCenterEx = this.gameObject.GetComponent<UICenterOnChildEX>();
        for (int i = 0; i < groupObj.transform.childCount; i++)
        {
            GameObject child = GameObjectUtil.FindChildGameObjectByName(groupObj, string.Format("G0{0}", i + 1));
            if (mKind == USeKind.Horizen)
                mLocalPosTarget[i] = child.transform.localPosition.x;
            else
                mLocalPosTarget[i] = child.transform.localPosition.y;
            mButton[i] = child;
        }

        ReSetData reset;
        reset = new ReSetData();
        if (isHorizen)
        {
            reset.CenterPos = mPanel.clipRange.x;
        }
        else
        {
            reset.CenterPos = mPanel.clipRange.y;
        }
        reset.GroupPos = groupObj.transform.localPosition.x;
        reset.BtnGroupPos = new float[mCount];
        if (isHorizen)
        {
            for (int i = 0; i < groupObj.transform.childCount; i++)
                reset.BtnGroupPos[i] = mButton[i].transform.localPosition.x;
        }
        else
        {
            reset.GroupPos = groupObj.transform.localPosition.y;
            for (int i = 0; i < groupObj.transform.childCount; i++)
                reset.BtnGroupPos[i] = mButton[i].transform.localPosition.y;
        }
        mResetData = reset;
        mNowFlag = 1;
        SetUpdateFunction(fun);
    }

    /// <summary>
    /// Same as the AutoTrans overload above, plus fun2, which CheckCenter calls with the page index
    /// reached by a step.
    /// </summary>
    public void Init(GameObject groupObj, float length, bool isHorizen, 
        UpdateFunction fun, UpdateFunctionT2 fun2)
    {
        hasInit = true;
        if (isHorizen)
            mKind = USeKind.Horizen;
        else
            mKind = USeKind.Vertical;

        mUnitLength = length;
        mType = UseType.AutoTrans;

        mCount = 3;
        mButton = new GameObject[groupObj.transform.childCount];
        mPanel = this.gameObject.GetComponent<UIPanel>();

        
        mLocalPosTarget = new float[mCount];
        for (int i = 0; i < groupObj.transform.childCount; i++)
        {
            GameObject child = GameObjectUtil.FindChildGameObjectByName(groupObj, string.Format("G0{0}", i + 1));
            if (mKind == USeKind.Horizen)
                mLocalPosTarget[i] = child.transform.localPosition.x;
            else
                mLocalPosTarget[i] = child.transform.localPosition.y;
            mButton[i] = child;
        }

        ReSetData reset;
        reset = new ReSetData();
        if (isHorizen)
        {
            reset.CenterPos = mPanel.clipRange.x;
        }
        else
        {
            reset.CenterPos = mPanel.clipRange.y;
        }
        reset.GroupPos = groupObj.transform.localPosition.x;
        reset.BtnGroupPos = new float[mCount];
        if (isHorizen)
        {
            for (int i = 0; i < groupObj.transform.childCount; i++)
                reset.BtnGroupPos[i] = mButton[i].transform.localPosition.x;
        }
        else
        {
            reset.GroupPos = groupObj.transform.localPosition.y;
            for (int i = 0; i < groupObj.transform.childCount; i++)
                reset.BtnGroupPos[i] = mButton[i].transform.localPosition.y;
        }
        mResetData = reset;
        mNowFlag = 1;
        SetUpdateFunction(fun);
        mUpdateFunType2 = fun2;
    }

    /// <summary>
    /// Returns to page 0 with slot 1 centered and turns every slot back on. It also puts the slots,
    /// the panel transform and the clip center back at the values captured by Init.
    /// </summary>
    public void ResetDragPanel()
    {
        mNowDir = MoveDirection.Nothing;
        mNowPage = 0;
        mNowFlag = 1;
        mNowMoveCount = 0;
        for (int i = 0; i < mButton.Length; i++)
        {
            mButton[i].gameObject.SetActive(true);
        }
        // The center helper is called only if Init found the component.
        if (mCenterEx)
        {
            mCenterEx.ReSetCenterObject();
        }
        if (mKind == USeKind.Horizen)
        {
            for (int i = 0; i < mPanel.gameObject.transform.childCount; i++)
            {
                mLocalPosTarget[i] = mResetData.BtnGroupPos[i];
                TransformUtil.SetLocalPositionX(mButton[i].transform, mResetData.BtnGroupPos[i]);
            }
            TransformUtil.SetLocalPositionX(mPanel.gameObject.transform, mResetData.GroupPos);
            // Only the axis component of the clip is replaced; the clip size in z and w is kept.
            mPanel.clipRange = new Vector4(mResetData.CenterPos, mPanel.clipRange.y, mPanel.clipRange.z, mPanel.clipRange.w);
        }
        else
        {
            for (int i = 0; i < mPanel.gameObject.transform.childCount; i++)
            {
                mLocalPosTarget[i] = mResetData.BtnGroupPos[i];
                TransformUtil.SetLocalPositionY(mButton[i].transform, mResetData.BtnGroupPos[i]);
            }
            TransformUtil.SetLocalPositionY(mPanel.gameObject.transform, mResetData.GroupPos);
            mPanel.clipRange = new Vector4(mPanel.clipRange.x, mResetData.CenterPos, mPanel.clipRange.z, mPanel.clipRange.w);
        }
    }

    /// <summary>
    /// Fills the three AutoTrans slots for the given page through the callback. The center gets
    /// page, and the next slot gets page + 1 and is hidden if the callback returns false. The
    /// previous slot gets page - 1 only when page is at least 1, and is hidden otherwise.
    /// </summary>
    public void InitData(int page)
    {
        mNowPage = page;

        // The center slot's return value is ignored, so its active state is left as it is.
        mUpdateFun(mNowPage, mNowFlag);
        if (!mUpdateFun(mNowPage + 1, TransFlag(mNowFlag + 1)))
        {
            mButton[TransFlag(mNowFlag + 1)].SetActive(false);
        }else
        {
            mButton[TransFlag(mNowFlag + 1)].SetActive(true);
        }

        if (mNowPage >= 1)
        {
            mUpdateFun(mNowPage - 1, TransFlag(mNowFlag - 1));
        }
        else
        {
            mButton[TransFlag(mNowFlag - 1)].SetActive(false);
        }
        CheckPage();
    }

    /// <summary>
    /// ByOne counterpart: sets the move counter to page, then fills slots mNowFlag - 1 through
    /// mNowFlag + mCount - 2 with pages page - 1 through page + mCount - 2, showing each slot as
    /// the callback returns. Example with five slots, flag 1 and page 0: slots 0 to 4 get pages -1
    /// to 3.
    /// </summary>
    public void InitDataByOne(int page = 0)
    {
        int nextFlag = 0;
        
        mNowPage = page;
        mNowMoveCount = page;

        int showCount = 0;

        for (int i = -1; i < mCount - 1; i++)
        {
            bool isShow = false;
            nextFlag = TransFlag( mNowFlag + i);
            isShow = mUpdateFun(mNowPage + i, nextFlag);
            mButton[nextFlag].SetActive(isShow);
            if (isShow)
                showCount++;
        }
        mShowCount = showCount;
        // When no more than mCount - 2 slots show, the group's UIDraggablePanel drag scale is
        // zeroed; otherwise the scale on the scrolling axis is set to 1. With five slots, three or
        // fewer shown zeroes it.
        if(mShowCount <= (mCount-2))
        {
            UIDraggablePanel panel = mGroupObj.GetComponent<UIDraggablePanel>();
            panel.scale = Vector3.zero;
           
        }
        else
        {
            UIDraggablePanel panel = mGroupObj.GetComponent<UIDraggablePanel>();
            if (mKind == USeKind.Horizen)
            {
                panel.scale.x = 1;
            }
            else
            {
                panel.scale.y = 1;
            }
        }
       
        
        InitPosition();
        CheckPage();
    }

    /// <summary>
    /// Disables the group's SpringPanel if it is enabled, so a spring motion in progress stops
    /// moving the group.
    /// </summary>
    void InitPosition()
    {
        SpringPanel sp = mGroupObj.gameObject.GetComponent<SpringPanel>();
        if (sp != null && sp.enabled)
        {
            sp.enabled = false;
        }
    }

    /// <summary>
    /// The slot before the center shows only from page 1 on, so page 0 has no previous slot to drag
    /// onto.
    /// </summary>
    void CheckPage()
    {
        int flag = TransFlag(mNowFlag - 1);
        if (mNowPage >= 1)
        {
            mButton[flag].SetActive(true);
        }
        else
        {
            mButton[flag].SetActive(false);
        }
    }

    /// <summary>
    /// Changes the page index only; no slot is refilled.
    /// </summary>
    public void SetNowPage(int page)
    {
        mNowPage = page;
    }

    /// <summary>
    /// Moves the slot leaving one end of the three-slot row to the other end. After a right step,
    /// front goes one unit past the right target; after a left step, back goes one unit before the
    /// left target. With three slots, mNowFlag - 2 and mNowFlag + 2 wrap to mNowFlag + 1 and
    /// mNowFlag - 1, the slots UpdateData just filled.
    /// </summary>
    void TransButton(bool isShow)
    {
        int front = TransFlag(mNowFlag - 2);
        int back = TransFlag(mNowFlag + 2);
           
        if (mNowDir == MoveDirection.Right)
        {
            if (mKind == USeKind.Horizen)
                TransformUtil.SetLocalPositionX(mButton[front].transform, mLocalPosTarget[2] + mUnitLength);
            else
            TransformUtil.SetLocalPositionY(mButton[front].transform, mLocalPosTarget[2] - mUnitLength);
            
            
            
            
            mButton[front].SetActive(isShow);
        }
        else if (mNowDir == MoveDirection.Left)
        {
            if (mKind == USeKind.Horizen)
                TransformUtil.SetLocalPositionX(mButton[back].gameObject.transform, mLocalPosTarget[0] - mUnitLength);
            else
                TransformUtil.SetLocalPositionY(mButton[back].gameObject.transform, mLocalPosTarget[0] + mUnitLength);
            
            
            
            
            mButton[back].SetActive(isShow);
        }
    }

    /// <summary>
    /// ByOne counterpart: after a right step, slot mNowFlag - 2 moves one unit past the last
    /// target. After a left step, slot mNowFlag + mCount - 1, which wraps to mNowFlag - 1, moves
    /// one unit before the first target. isShow then decides whether the moved slot stays active.
    /// </summary>
    void TransButtonByOne(bool isShow)
    {
        int front = TransFlag(mNowFlag -2);
        int back = TransFlag(mNowFlag + mCount-1);

        if (mNowDir == MoveDirection.Right)
        {
            mButton[front].SetActive(true);
            if (mKind == USeKind.Horizen)
                TransformUtil.SetLocalPositionX(mButton[front].gameObject.transform, mLocalPosTarget[mCount-1] + mUnitLength);
            else
                TransformUtil.SetLocalPositionY(mButton[front].gameObject.transform, mLocalPosTarget[mCount-1] - mUnitLength);

            mButton[front].gameObject.SetActive(isShow);
        }
        else if (mNowDir == MoveDirection.Left)
        {
            if (mKind == USeKind.Horizen)
                TransformUtil.SetLocalPositionX(mButton[back].gameObject.transform, mLocalPosTarget[0] - mUnitLength);
            else
                TransformUtil.SetLocalPositionY(mButton[back].gameObject.transform, mLocalPosTarget[0] + mUnitLength);

            mButton[back].gameObject.SetActive(isShow);
        }
        CheckPage();
    }

    /// <summary>
    /// Re-anchors the three targets on the new center slot's actual position, one unit to either
    /// side, with vertical targets running downward. Example: a center at x = 300 with unit 300
    /// gives targets 0, 300 and 600.
    /// </summary>
    void ResetPosTarget()
    {
        mNowDir = MoveDirection.Nothing;
        if (mKind == USeKind.Horizen)
        {
            mLocalPosTarget[1] = mButton[mNowFlag].gameObject.transform.localPosition.x;
            mLocalPosTarget[0] = mLocalPosTarget[1] - mUnitLength;
            mLocalPosTarget[2] = mLocalPosTarget[1] + mUnitLength;
        }
        else
        {
            mLocalPosTarget[1] = mButton[mNowFlag].gameObject.transform.localPosition.y;
            mLocalPosTarget[0] = mLocalPosTarget[1] + mUnitLength;
            mLocalPosTarget[2] = mLocalPosTarget[1] - mUnitLength;
        }
    }

    /// <summary>
    /// Same re-anchoring for all ByOne slots: target 0 is one unit before the center and later
    /// targets follow one unit apart. Example with five slots, unit 100 and center 100: 0, 100,
    /// 200, 300, 400.
    /// </summary>
    void ResetPosTargetByOne()
    {
        mNowDir = MoveDirection.Nothing;
        if (mKind == USeKind.Horizen)
        {
            mLocalPosTarget[1] = mButton[mNowFlag].gameObject.transform.localPosition.x;
            mLocalPosTarget[0] = mLocalPosTarget[1] - mUnitLength;
            
            for (int i = 1; i < mCount-1; i++)
            {
                mLocalPosTarget[i+1] = mLocalPosTarget[i] + mUnitLength;
            }

        }
        else
        {
            mLocalPosTarget[1] = mButton[mNowFlag].gameObject.transform.localPosition.y; 
            mLocalPosTarget[0] = mLocalPosTarget[1] + mUnitLength;
            for (int i = 1; i < mCount-1; i++ )
            {
                mLocalPosTarget[i+1] = mLocalPosTarget[i] - mUnitLength;
            }
        }
        
        
    }

    /// <summary>
    /// Detects a step in AutoTrans mode by testing whether the clip center lies strictly within a
    /// third of a unit of the right or left target. Example with unit 300 and right target 300: any
    /// center between 200 and 400 is a right step. On a step it updates the page, center slot and
    /// direction and returns true; otherwise it sets Nothing and returns false.
    /// </summary>
    bool CheckCenter()
    {
        int rightPosFlag = 2;
        int leftPosFlag = 0;
        float centerPos = 0.0f;
        if (mKind == USeKind.Horizen)
            centerPos = mPanel.clipRange.x;
        else
            centerPos = mPanel.clipRange.y;

        float unitLength = mUnitLength / 3.0f;
        if (centerPos < (mLocalPosTarget[rightPosFlag] + unitLength) && centerPos > (mLocalPosTarget[rightPosFlag] - unitLength))
        {    //check center Button and un-show button.
            int nextFlag = TransFlag(mNowFlag + 1);
            // A hidden next slot means there is no next page, so the step is refused and no state
            // changes.
            if (!mButton[nextFlag].activeInHierarchy)
            {
                return false;
            }
            mNowDir = MoveDirection.Right;
            mNowPage++;
            mNowFlag = TransFlag(mNowFlag + 1);
            // fun2 hears about the new page only when the page is not negative.
            if (mUpdateFunType2 != null && mNowPage >= 0)
            {
                mUpdateFunType2(mNowPage);
            }
            D.log(mNowDir);
        }
        else if (centerPos < (mLocalPosTarget[leftPosFlag] + unitLength) && centerPos > (mLocalPosTarget[leftPosFlag] - unitLength))
        {
            int nextFlag = TransFlag(mNowFlag - 1);
            if (!mButton[nextFlag].activeInHierarchy)
            {
                return false;
            }

            // A left step is refused once the page is already -1 or lower.
            if (mNowPage <= -1)
            {
                return false;
            }
            // Unlike the right step, fun2 is called before the decrement, with the page being
            // moved to.
            if (mUpdateFunType2 != null)
            {
                int nowPage = mNowPage - 1;
                mUpdateFunType2(nowPage);
            }
            mNowDir = MoveDirection.Left;
            mNowPage--;
            mNowFlag = TransFlag(mNowFlag - 1);
            D.log(mNowDir);
        }
        else
        {
            mNowDir = MoveDirection.Nothing;
        }
        if (mNowDir == MoveDirection.Nothing)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same test as CheckCenter with two differences. The clip center is shifted by the G02 offset
    /// before comparing. The page follows mNowMoveCount, which counts right steps minus left steps
    /// from the page given to InitDataByOne.
    /// </summary>
    bool CheckCenterByOne()
    {
        int rightPosFlag = 2;
        int leftPosFlag = 0;
        float centerPos = 0.0f;
        if (mKind == USeKind.Horizen)
            centerPos = mPanel.clipRange.x;
        else
            centerPos = mPanel.clipRange.y;

        float unitLength = mUnitLength / 3.0f;
        float newCenterPos = centerPos + mCenterOffset;
        if (newCenterPos < (mLocalPosTarget[rightPosFlag] + unitLength) && newCenterPos > (mLocalPosTarget[rightPosFlag] - unitLength))
        {    //check center Button and un-show button.
            int nextFlag = TransFlag(mNowFlag + 1);
            if (!mButton[nextFlag].activeInHierarchy)
            {
                return false;
            }
            mNowDir = MoveDirection.Right;
            mNowMoveCount++;
            mNowPage = mNowMoveCount;
            mNowFlag = TransFlag(mNowFlag + 1);
            if (mUpdateFunType2 != null && mNowPage >= 0)
            {
                mUpdateFunType2(mNowPage);
            }
           
        }
        else if (newCenterPos < (mLocalPosTarget[leftPosFlag] + unitLength) && newCenterPos > (mLocalPosTarget[leftPosFlag] - unitLength))
        {
            int nextFlag = TransFlag(mNowFlag - 1);
            if (!mButton[nextFlag].activeInHierarchy)
            {
                return false;
            }

            if (mNowPage <= -1)
            {
                return false;
            }
            if (mUpdateFunType2 != null)
            {
                int nowPage = mNowPage - 1;
                mUpdateFunType2(nowPage);
            }
            mNowDir = MoveDirection.Left;
            mNowMoveCount--;
            mNowPage = mNowMoveCount;
            mNowFlag = TransFlag(mNowFlag - 1);
        }
        else
        {
            mNowDir = MoveDirection.Nothing;
        }
        if (mNowDir == MoveDirection.Nothing)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Wraps a slot index into 0..mCount-1 with at most one addition or subtraction of mCount, so
    /// the input must lie within one mCount of that range. With three slots, 3 becomes 0, -1
    /// becomes 2 and -2 becomes 1.
    /// </summary>
    int TransFlag(int flag)
    {
        if (flag > (mCount - 1))
        {
            flag = flag - mCount;
        }
        if (flag < 0)
        {
            flag = flag + mCount;
        }
        return flag;
    }

    void SetUpdateFunction(UpdateFunction fun)
    {
        if (fun == null)
        {
            return;
        }
        mUpdateFun = fun;
    }

    /// <summary>
    /// Snaps the panel to a whole number of units. The group position and the clip both use
    /// rounding, so the two always land on the same unit.
    /// </summary>
    public void ReCenterObj()
    {
        // Example with unit 100: a center of 240 snaps to 200 and the panel moves to -200.
        // RoundToInt sends halves to the even integer, so 250 also snaps to 200.
        if (mKind == USeKind.Horizen)
        {
            float snapped = Mathf.RoundToInt(mPanel.clipRange.x / mUnitLength) * mUnitLength;
            TransformUtil.SetLocalPositionX(mPanel.gameObject.transform, -snapped);
            mPanel.clipRange = new Vector4(snapped, mPanel.clipRange.y, mPanel.clipRange.z, mPanel.clipRange.w);
        }
        else
        {
            float snapped = Mathf.RoundToInt(mPanel.clipRange.y / mUnitLength) * mUnitLength;
            TransformUtil.SetLocalPositionY(mPanel.gameObject.transform, -snapped);
            mPanel.clipRange = new Vector4(mPanel.clipRange.x, snapped, mPanel.clipRange.z, mPanel.clipRange.w);
        }
    }

    #region
    /// <summary>
    /// Normal mode keeps only the slots near the current index active. It sets hasInit but does
    /// not read child names.
    /// </summary>
    public void Init(GameObject groupObj, float unitLength, bool isHorizen)
    {
        hasInit = true;
        if (isHorizen)
            mKind = USeKind.Horizen;
        else
            mKind = USeKind.Vertical;
        mType = UseType.Normal;
        mPanel = this.gameObject.GetComponent<UIPanel>();
        // Every child becomes an element in transform order, without the name lookup the slot
        // modes use.
        mButton = new GameObject[groupObj.transform.childCount];
        for (int i = 0; i < groupObj.transform.childCount; i++)
        {
            GameObject child = groupObj.transform.GetChild(i).gameObject;
            
            mButton[i] = child;
        }
        mUnitLength = unitLength;
        // Applies the window right away, with mNowFlag as it stands, before the first Update.
        SetObjActive();
    }

    /// <summary>
    /// Default Normal window: 8 children before the current index and 12 from it onward stay
    /// active.
    /// </summary>
    private int mFrontReserve = 8;
    private int mAfterReserve = 12;
    private MoveDirection mNowDir = MoveDirection.Nothing;
    /// <summary>
    /// New sizes take effect at the next SetObjActive, which runs after the clip center moves.
    /// </summary>
    public void SetReserved(int front, int after)
    {
        mFrontReserve = front;
        mAfterReserve = after;
    }

    /// <summary>
    /// Reports whether the clip center on the active axis differs from the stored value and stores
    /// the new one, so Normal mode recalculates only after the panel moves. mBeforeCenter starts at
    /// 0, so a nonzero starting center counts as a move on the first frame.
    /// </summary>
    bool CheckMove()
    {
        if (mKind == USeKind.Horizen)
        {
            if (mBeforeCenter != mPanel.clipRange.x)
            {
                mBeforeCenter = mPanel.clipRange.x;
                return true;
            }
        }
        else
        {
            if (mBeforeCenter != mPanel.clipRange.y)
            {
                mBeforeCenter = mPanel.clipRange.y;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Activates children whose index is in [mNowFlag - mFrontReserve, mNowFlag + mAfterReserve)
    /// and deactivates the rest, calling SetActive only when the state changes. With flag 10 and
    /// the defaults, indices 2 to 21 are active.
    /// </summary>
    void SetObjActive()
    {
        for (int i = 0; i < mButton.Length; i++)
        {
            if (i >= (mNowFlag - mFrontReserve) && i < (mNowFlag + mAfterReserve))
            {//中心位置前後 mFrontReserve，mAfterReserve 個 Active，其餘 disactive
                if (!mButton[i].activeInHierarchy)
                {
                    mButton[i].SetActive(true);
                }
            }
            else
            if (mButton[i].activeInHierarchy)
            {
                mButton[i].SetActive(false);
            }
            // When the flag is past the end, the last child is kept active.
            if(mNowFlag > mButton.Length)
            {
                mButton[mButton.Length - 1].SetActive(true);
            }
        }
    }

    /// <summary>
    /// The Normal-mode index is the clip center divided by the unit, floored. With unit 100, 250
    /// gives 2 and -30 gives -1.
    /// </summary>
    void CaculateNowFlag()
    {
        float posFlag = 0.0f;
        if (mKind == USeKind.Horizen)
        {
            posFlag = mPanel.clipRange.x / mUnitLength;
        }
        else
        {
            posFlag = mPanel.clipRange.y / mUnitLength;
        }
        mNowFlag = (int)Mathf.Floor(posFlag);
    }

    public int GetNowFlag()
    {
        return mNowFlag;
    }
    public int GetNowPage()
    {
        return mNowPage;
    }
    #endregion

    /// <summary>
    /// In the recycling modes this is the slot count; Normal mode does not set it.
    /// </summary>
    public int GetChildCount()
    {
        return mCount;
    }
   
    /// <summary>
    /// Last clip center seen by CheckMove.
    /// </summary>
    private float mBeforeCenter;
    /// <summary>
    /// Center slot index in the recycling modes, child index in Normal mode.
    /// </summary>
    private int mNowFlag;
    
    /// <summary>
    /// Page-fill callback; its bool result decides whether the filled slot is shown.
    /// </summary>
    UpdateFunction mUpdateFun;
    UpdateFunctionT2 mUpdateFunType2;
    /// <summary>
    /// Axis positions the slots should occupy: index 0 is before the center, 1 is the center, and
    /// higher indices come after it.
    /// </summary>
    private float[] mLocalPosTarget;
    private int mNowPage;
    private ReSetData mResetData;
    /// <summary>
    /// ByOne step counter that mNowPage follows.
    /// </summary>
    private int mNowMoveCount;
    private UICenterOnChildEX mCenterEx;
    private int mCount;
    private int mShowCount;
    private bool hasInit = false;
    /// <summary>
    /// Axis position of G02, added to the clip center in ByOne mode.
    /// </summary>
    private float mCenterOffset = 0.0f;

    /// <summary>
    /// Group holding the slots; only the ByOne Init sets it, and InitDataByOne and InitPosition
    /// read it.
    /// </summary>
    private GameObject mGroupObj;
}
