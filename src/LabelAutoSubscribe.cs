/*
 * Registers this object's UILabel with UIManager under a number read from the GameObject name
 * during Awake; for example, "L000012" gives Index 12.
 */
using UnityEngine;

public class LabelAutoSubscribe : MonoBehaviour
{
    //用于表示当前Label的编号，固定为当前的名字
    public int Index = 0;

    //该Lable的名字
    private string mLabelName = null;

    //该组件对对象
    private UILabel mlab = null;

    private void Awake()
    {
        mLabelName = gameObject.name;
        mlab = gameObject.GetComponent<UILabel>() as UILabel;
        CheckLabelName();
    }

    private void CheckLabelName()
    {
        int idx = 0;
        // Only names starting with L in either case and followed by exactly six characters are
        // considered; a suffix that does not parse is logged.
        if (mLabelName.Substring(0, 1).Equals("L", System.StringComparison.OrdinalIgnoreCase))
        {
            if (mLabelName.Substring(1).Length != 6)
            {
                return;
            }
            if (int.TryParse(mLabelName.Substring(1), out idx))
            {
                Index = idx;
                AddLabelToData();
            }
            else
            {
                D.log(mLabelName + " is not a Label or it's name is wrong");
            }
        }
    }

    private void AddLabelToData()
    {
        // Registration needs both a UILabel and an Index above zero, so "L000000" is logged rather
        // than registered.
        if (mlab && Index > 0)
        {
            UIManager.Inst.AddLabelInData(this.Index, mlab);
        }
        else if (mlab == null)
        {
            D.log(mLabelName + " not find UILabel's Component");
        }
        else if (Index <= 0)
        {
            D.log(mLabelName + " waong number");
        }
    }

}
