/*
 * Registers this object's UISprite with UIManager during Awake when the name is S followed by six
 * numeric characters; for example, "S000007" gives Index 7.
 */
using UnityEngine;

public class SpriteAutoSubscribe : MonoBehaviour
{
    //用于表示当前的Index
    public int Index = 0;  

    //有关对象的名字
    private string mSpriteName = null;

    //该对象的头像
    private UISprite mSp = null;

    private void Awake() 
    {
        mSpriteName = gameObject.name;
        mSp = gameObject.GetComponent<UISprite>() as UISprite;

        CheckSpriteName();
    }

    private void CheckSpriteName() 
    {
        int idx = 0;

        // Names not starting with S in either case, or with other than six characters after it,
        // are ignored without a log.
        if (mSpriteName.Substring(0, 1).Equals("S", System.StringComparison.OrdinalIgnoreCase))
        {
            if (mSpriteName.Substring(1).Length != 6)
            {
                return;
            }
            if (int.TryParse(mSpriteName.Substring(1), out idx))
            {
               
                Index = idx;
                AddSpriteToData();
            }
            else 
            {
                D.log(mSpriteName + " is not a Label or it's name is wrong");
            }
        }
    }

    private void AddSpriteToData()
    {
       
        // Registration needs both a UISprite and an Index above zero, so "S000000" is logged
        // rather than registered.
        if (mSp && Index > 0)
        {
            UIManager.Inst.AddSpriteInData(this.Index, mSp);
        }
        else if (mSp == null)
        {
            D.log(mSpriteName + " not find UILabel's Component");
        }
        else if (Index <= 0)
        {
            D.log(mSpriteName + " waong number");
        }
    }
}
