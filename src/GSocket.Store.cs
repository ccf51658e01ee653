/*
 * Handles store replies in message group 002: egg purchases, prizes, box purchases, the sale item
 * list and the multi-egg effect. Each handler starts by reading a result byte and picks a branch
 * from it. Five of the six handlers call StoreSys.UnlockStorePage after the branch, whatever the
 * result, so the store page is released after both success and error codes. A code with no case
 * shows nothing but still unlocks in those handlers.
 */
using WelbeTec.DesignPattern;
using System.Runtime.CompilerServices;

public partial class GSocket : TPacket
{
    /// <summary>
    /// Handles the egg purchase result. The extra fields depend on the code: code 2 carries a byte
    /// and a double, code 3 a byte, and code 4 a byte, a word and a byte. Codes 10 to 14 only show
    /// a message.
    /// </summary>
    private static void netmsg_002_001(ref TNetMsg Msg)
    {
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        {
            switch (bufToByte)
            {
                case 1:
                    WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.BuyEggResult();
                    break;
                case 2:
                {
                    // The byte must be read before the double; both are passed to the BuyEggResult
                    // overload.
                    byte bufToByte2 = TPacket.GetBufToByte(ref Msg.Value);
                    double bufToDouble = TPacket.GetBufToDouble(ref Msg.Value);
                    WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.BuyEggResult(bufToByte2, bufToDouble);
                    break;
                }
                case 3:
                {
                    byte bufToByte3 = TPacket.GetBufToByte(ref Msg.Value);
                    WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.BuyEggResult(bufToByte3);
                    break;
                }
                case 4:
                {
                    // Reading order and argument order differ. If the fields read are A, then W,
                    // then B, the call is GetEggSoul(W, B, A).
                    byte bufToByte4 = TPacket.GetBufToByte(ref Msg.Value);
                    ushort bufToWord = TPacket.GetBufToWord(ref Msg.Value);
                    byte bufToByte5 = TPacket.GetBufToByte(ref Msg.Value);
                    WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.GetEggSoul(bufToWord, bufToByte5, bufToByte4);
                    break;
                }
                case 10:
                    WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26017u]);
                    break;
                case 11:
                    WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26010u]);
                    break;
                case 12:
                    WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20118u]);
                    break;
                case 13:
                    WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[21350u]);
                    break;
                case 14:
                    WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22407u]);
                    break;
            }
            // Runs after every code, including codes with no case.
            WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.UnlockStorePage();
        }
    }
    /// <summary>
    /// Handles the prize claim result. Code 1 hands off to GetPrizeResult, codes 2 and 3 show a
    /// message, and the page is unlocked in every case.
    /// </summary>
    private static void netmsg_002_002(ref TNetMsg Msg)
    {
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        {
            switch (bufToByte)
            {
                case 1:
                    WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.GetPrizeResult();
                    break;
                case 2:
                    WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[29888u]);
                    break;
                case 3:
                    WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26010u]);
                    break;
            }
            WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.UnlockStorePage();
        }
    }
    private static void netmsg_002_003(ref TNetMsg Msg)
    {
        // ProtocalFlag is cleared before anything is read, so it is reset even for codes with no
        // case.
        ProtocalFlag = false;
        // The dword comes first in the payload and is used only by code 1.
        uint bufToDWord = TPacket.GetBufToDWord(ref Msg.Value);
        // This byte is read and thrown away. Skipping it moves the read position forward so the
        // next read lands on the result byte.
        TPacket.GetBufToByte(ref Msg.Value);
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        switch (bufToByte)
        {
            case 1:
                WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.BuyStoreBoxResult(bufToDWord);
                break;
            case 2:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20117u]);
                break;
            case 3:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26010u]);
                break;
            case 4:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26030u]);
                break;
            case 5:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[21351u]);
                break;
            case 6:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[21352u]);
                break;
            case 11:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26563u]);
                break;
            case 12:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22662u]);
                break;
            case 30:
                // Codes 30 and 40 differ only in the argument passed to HeapPrizeSys.InitUI, 10 or
                // 11. Codes 31, 32, 41 and 42 all show text 26517.
                WelbeTec.DesignPattern.Singleton<HeapPrizeSys>.Inst.InitUI(10);
                WelbeTec.DesignPattern.Singleton<CelebrationSys>.Inst.UpdateUIBtn();
                break;
            case 31:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26517u]);
                break;
            case 32:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26517u]);
                break;
            case 40:
                WelbeTec.DesignPattern.Singleton<HeapPrizeSys>.Inst.InitUI(11);
                WelbeTec.DesignPattern.Singleton<CelebrationSys>.Inst.UpdateUIBtn();
                break;
            case 41:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26517u]);
                break;
            case 42:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26517u]);
                break;
        }
        WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.UnlockStorePage();
    }
    /// <summary>
    /// Reads a count N, then N words, each added as an activity sale item. N = 0 adds nothing; N =
    /// 2 reads two words, four bytes in all. After the loop it unlocks the store, renews the bag if
    /// it is visible, and may open the egg selection page.
    /// </summary>
    private static void netmsg_002_004(ref TNetMsg Msg)
    {
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        {
            for (int i = 0; i < (int)bufToByte; i++)
            {
                ushort bufToWord = TPacket.GetBufToWord(ref Msg.Value);
                WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.AddActivitySaleItem(bufToWord);
            }
        }
        WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.UnlockStorePage();
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI101_Bag))
        {
            UI101_Bag uI101_Bag = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI101_Bag) as UI101_Bag;
            uI101_Bag.RenewBag();
        }
        if (WelbeTec.DesignPattern.Singleton<SelectEggSys>.Inst.OpenSelectUIFlag)
        {
            // The flag is cleared before OpenUI, so one set of the flag opens the page only once.
            WelbeTec.DesignPattern.Singleton<SelectEggSys>.Inst.OpenSelectUIFlag = false;
            MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI114_SelectEgg);
        }
    }
    /// <summary>
    /// Uses the same layout as netmsg_002_001, with two extra paths: code 4 with a first byte of
    /// 147 goes to the multi-egg effect, and code 15 requests the server time. The page is unlocked
    /// afterwards in every case.
    /// </summary>
    private static void netmsg_002_005(ref TNetMsg Msg)
    {
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        switch (bufToByte)
        {
            case 1:
                WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.BuyEggResult();
                break;
            case 2:
            {
                byte bufToByte2 = TPacket.GetBufToByte(ref Msg.Value);
                double bufToDouble = TPacket.GetBufToDouble(ref Msg.Value);
                WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.BuyEggResult(bufToByte2, bufToDouble);
                break;
            }
            case 3:
            {
                byte bufToByte3 = TPacket.GetBufToByte(ref Msg.Value);
                WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.BuyEggResult(bufToByte3);
                break;
            }
            case 4:
            {
                byte bufToByte4 = TPacket.GetBufToByte(ref Msg.Value);
                ushort bufToWord = TPacket.GetBufToWord(ref Msg.Value);
                byte bufToByte5 = TPacket.GetBufToByte(ref Msg.Value);
                byte b = bufToByte4;
                // A first byte of 147 sends the word and the last byte to AddMutileEggEffect with
                // a fixed 2 and skips GetEggSoul. Any other value takes the same GetEggSoul path
                // as netmsg_002_001.
                if (b == 147)
                {
                    WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.AddMutileEggEffect(bufToWord, 2, bufToByte5);
                    break;
                }
                WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.GetEggSoul(bufToWord, bufToByte5, bufToByte4);
                break;
            }
            case 10:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26017u]);
                break;
            case 11:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26010u]);
                break;
            case 12:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20118u]);
                break;
            case 13:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[21350u]);
                break;
            case 14:
                WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22407u]);
                break;
            case 15:
                WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.GetSeverTime();
                break;
        }
        WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.UnlockStorePage();
    }
    /// <summary>
    /// A byte of 1 plays the multi-egg effect. Unlike the other handlers in this group, this one
    /// never calls UnlockStorePage.
    /// </summary>
    private static void netmsg_002_006(ref TNetMsg Msg)
    {
        byte bufToByte = TPacket.GetBufToByte(ref Msg.Value);
        byte b = bufToByte;
        if (b == 1)
        {
            WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.ShowMutileEggEffect();
        }
    }
}
