/*
 * Shows item, equipment, guard, fragment, skill, property and forge hints, all in one hint window,
 * UI108_HintUI. Each public Open method takes the window's component, cached after the first
 * lookup, fills it with one kind of content and button setup, and then asks UIManager to open that
 * window. Filling comes before opening, so the window is already set up when it appears. The two
 * preview methods can return early without opening anything. The private CloseUI is passed as a
 * button callback; it clears property state before closing the window.
 */
using UnityEngine;
using System;
using WelbeTec.DesignPattern;

public class HintSys : Singleton<HintSys>
{
    /// <summary>
    /// The trailing comments give each member's byte value, so inserting a member in the middle
    /// shifts the value of every later one.
    /// </summary>
    public enum eUIBtnKind : byte   
    {
        None = 0,   //对应0 沒有按鈕
        Single,     //对应1 單一按鈕（單）（左）
        Double,     //对应2 兩個按鈕（双）（左右）
        SingleSp,   //对应3 單一按鈕（特）（可裝備|修煉|穿戴）
        DoubleSp,   //对应4 兩個按鈕（特）（可出售或分解）
        TripleSp,   //对应5 三個按鈕     （強化、分解、出售）
    }

    public enum eUIKind : byte  //对应mUIMgr 物件介面种类
    {
        None = 0,
        Guard,
        Item,
        Equip,
        ActiveSkill,//主動技
        PassiveSkill,//被動技
        EquipFragment,//裝備碎片
        GuardFragment,//護衛獸碎片
        Property,//UI108角色屬性
        // UI109_Marauder: equipment / guard fragments
        U9 = EquipFragment,
        U10 = GuardFragment,
    }

    /// <summary>
    /// Null until GetHintUI first succeeds.
    /// </summary>
    UI108_HintUI mHintUI = null;
    /// <summary>
    /// The lookup uses 'as', so a missing component or one of another type leaves the cache null,
    /// and the next call tries again.
    /// </summary>
    UI108_HintUI GetHintUI()
    {
        if (mHintUI == null)
        {
            mHintUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI108_HintUI) as UI108_HintUI;
        }

        return mHintUI;
    }

    /// <summary>
    /// Every tab passes text 26006 for the left button and the caller's right text, which defaults
    /// to 20000. Guard, Equip and both fragment tabs pass 0 as the count. Any other tab passes the
    /// bag count of data.ItemID: an Item tab entry with 7 in the bag passes 7.
    /// </summary>
    public void OpenBagHint(BagSys.BagData data, eUIKind tabkind, Action<BagSys.BagData> left, Action<BagSys.BagData> right,uint rightTextID = 20000)
    {
        switch (tabkind)
        {
            case eUIKind.Guard:
                GetHintUI().OpenBagHint(data, tabkind, left, right, 26006, rightTextID, 0);
                break;
            case eUIKind.Equip:
                GetHintUI().OpenBagHint(data, tabkind, left, right, 26006, rightTextID, 0);
                break;
            case eUIKind.EquipFragment:
                GetHintUI().OpenBagHint(data, tabkind, left, right, 26006, rightTextID, 0);
                break;
            case eUIKind.GuardFragment:
                GetHintUI().OpenBagHint(data, tabkind, left, right, 26006, rightTextID, 0);
                break;
            default:
                int num = Singleton<BagSys>.Inst.GetItemNum(data.ItemID);
                GetHintUI().OpenBagHint(data, tabkind, left, right, 26006, rightTextID, num);
                break;
        }

        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    public void OpenFragmentHint(eUIKind uikind, sItemType itemdata, int numstack)
    {
        GetHintUI().OpenFragmentHint(uikind, itemdata, numstack);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    /// <summary>
    /// The same as the overload above, plus a left-button callback and its text ID.
    /// </summary>
    public void OpenFragmentHint(eUIKind uikind, sItemType itemdata, int numstack, Action left, uint textID1)
    {
        GetHintUI().OpenFragmentHint(uikind, itemdata, numstack, left, textID1);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    /// <summary>
    /// There is no button callback here; the window gets text 20001.
    /// </summary>
    public void OpenStoreHint(sItemType itemdata, int numstack)
    {
        GetHintUI().OpenItem(itemdata, numstack, null, 20001);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    public void OpenSkillHint(int slot, ushort manIdx)
    {
        GetHintUI().OpenSkill(slot, manIdx);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    /// <summary>
    /// The count comes from ValueBoundAy[2].UpBound, so the bounds array needs at least three
    /// entries. The left button only closes the hint window.
    /// </summary>
    public void OpenEncyEquipHint(sItemType itemdata)
    {
        GetHintUI().OpenEquip(itemdata, (int)itemdata.ValueBoundAy[2].UpBound, () => MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI108_HintUI), 26005);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    public void OpenEncyGuardHint(sItemType itemdata)
    {
        // Guards always get the fixed value 5 here, and the button only closes the window.
        GetHintUI().OpenGuard(itemdata, 5, () => MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI108_HintUI), 26005);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    /// <summary>
    /// Dispatches on Kind. Kinds 1–5 use ValueBoundAy[0].DnBound as the value; Kind 8 uses 1; Kinds
    /// 9 and 10 open fragment hints with count 0. Every other nonzero kind, including 6, 7 and 11
    /// and up, shows as a plain item with its bag count. Kind 0 returns before the window is
    /// opened.
    /// </summary>
    public void OpenPreviewBoxHint(sItemType itemdata)
    {
        if (itemdata.Kind == 0)
        {
            return;
        }

        // 武器、首飾、鞋子
        if (itemdata.Kind <= 5)
        {
            GetHintUI().OpenEquip(itemdata, (int)itemdata.ValueBoundAy[0].DnBound);
        }
        // 護衛獸
        else if (itemdata.Kind == 8)
        {
            GetHintUI().OpenGuard(itemdata, 1);
        }
        // 裝備碎片
        else if (itemdata.Kind == 9)
        {
            GetHintUI().OpenFragmentHint(eUIKind.EquipFragment, itemdata, 0);
        }
        // 護衛獸碎片
        else if (itemdata.Kind == 10)
        {
            GetHintUI().OpenFragmentHint(eUIKind.GuardFragment, itemdata, 0);
        }
        // 其餘
        else
        {
            int num = Singleton<BagSys>.Inst.GetItemNum(itemdata.ID);
            GetHintUI().OpenItem(itemdata, num);
        }

        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }


    /// <summary>
    /// Passes all three button callbacks and text IDs straight through to the equipment view.
    /// </summary>
    public void OpenRoleEquipHint
    (   BagSys.BagData itemData,//遊戲內物品資料
        Action<BagSys.BagData> left, Action<BagSys.BagData> mid, Action<BagSys.BagData> right,
        uint textID1, uint textID2, uint textID3)
    {
        GetHintUI().OpenEquip(itemData, left, mid, right, textID1, textID2, textID3);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    /// <summary>
    /// Every button here runs CloseUI with text 20000. Equipment and fragments take their value
    /// from ValueBoundAy[2].UpBound. Kinds 6, 7, 11–14 and anything above 27 return without
    /// opening, just as Kind 0 does.
    /// </summary>
    public void OpenPreviewStagePrize(sItemType itemdata)
    {
        if (itemdata.Kind == 0)
        {
            return;
        }

        if (itemdata.Kind <= 5)
        {
            GetHintUI().OpenEquip(itemdata, (int)itemdata.ValueBoundAy[2].UpBound, CloseUI, 20000);
        }
        else if (itemdata.Kind == 8)
        {
            GetHintUI().OpenGuard(itemdata, 1, CloseUI, 20000);
        }
        else if (itemdata.Kind == 9)
        {
            GetHintUI().OpenFragmentHint(eUIKind.EquipFragment, itemdata, (int)itemdata.ValueBoundAy[2].UpBound, CloseUI, 20000);
        }
        else if (itemdata.Kind == 10)
        {
            GetHintUI().OpenFragmentHint(eUIKind.GuardFragment, itemdata, (int)itemdata.ValueBoundAy[2].UpBound, CloseUI, 20000);
        }
        else if (itemdata.Kind >= 15 && itemdata.Kind <= 27)
        {
            GetHintUI().OpenItem(itemdata, Singleton<BagSys>.Inst.GetItemNum(itemdata.ID), CloseUI, 20000);
        }
        else
        {
            return;
        }

        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    public void OpenPropertyHint(ushort manIdx)
    {
        // PropertyFlag decides whether CloseUI resets property state when this hint is closed.
        GetHintUI().OpenProperty(manIdx, CloseUI, 20000);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }

    /// <summary>
    /// The property reset runs before the close so the window's property state is cleared first.
    /// </summary>
    private void CloseUI()
    {
        if (GetHintUI().PropertyFlag)
        {
            GetHintUI().ReSetProperty();
        }

        MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI108_HintUI);
    }

	public void OpenForgeHint(BagSys.BagData data, eUIKind tabkind)
    {
        // Forge hints always pass 0 as the count.
        GetHintUI().OpenForge(data, tabkind, 0);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI108_HintUI);
    }
}
