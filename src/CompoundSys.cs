/*
 * Holds the state of one forge attempt and sends it to the server. Callers set the recipe and
 * whether the optional success boost is used. InitForge resets the boost to the first of three
 * tiers at a cost of 100, ChangeForgeAddStatus cycles through the tiers, and GetForgeSuccessRate
 * reports the base or boosted rate. ForgeSend checks the player's money, writes the packet and
 * sends it.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class CompoundSys : WelbeTec.DesignPattern.Singleton<CompoundSys> {
	sCompoundItemType mForgeCompoundData;
	sItemType mForgeResultItem;
	byte mForgeAdd;
	ushort mForgeAddCost;
	bool mCheckForgeAdd;
    /// <summary>
    /// Boost tiers in percentage points; a value's position, 0 to 2, is its tier index.
    /// </summary>
    readonly byte[] mForgeKindPercent = { 30, 50, 80 };

	public ushort ForgeAddCost {
		get { return mForgeAddCost; }
		set { mForgeAddCost = value; }
	}

	public byte ForgeAdd {
		get { return mForgeAdd; }
		set { mForgeAdd = value; }
	}

	public bool CheckForgeAdd {
		get { return mCheckForgeAdd; }
		set { mCheckForgeAdd = value; }
	}

	public sItemType ForgeResultItem {
		get { return mForgeResultItem; }	
		set { mForgeResultItem = value; }
	}
	
	
	public sCompoundItemType ForgeCompoundData {
		get { return mForgeCompoundData; }
		set { mForgeCompoundData = value; }
	}

	public void InitForge() {
		mForgeAdd = mForgeKindPercent[0];
		mForgeAddCost = 100;
	}

	/// <summary>
	/// 30 goes to 50, 50 to 80, and 80 wraps back to 30; a value not in the table stays unchanged.
	/// </summary>
	public void ChangeForgeAddStatus() {
		for(int i = 0; i < mForgeKindPercent.Length; ++i) {
			if(mForgeAdd == mForgeKindPercent[i]) {
				if(i != mForgeKindPercent.Length - 1) {
					mForgeAdd = mForgeKindPercent[i + 1];
					break;
				}
				else {
					mForgeAdd = mForgeKindPercent[0];
				}
			}
		}

	}

	public byte GetForgeAddStatus() {
		if(mForgeAdd == mForgeKindPercent[0]) {
			return 0;
		}
		else if(mForgeAdd == mForgeKindPercent[1]) {
			return 1;
		}
		else if(mForgeAdd == mForgeKindPercent[2]) {
			return 2;
		}
		// Any value not in the table is reset to the first tier as a side effect of this query.
		mForgeAdd = mForgeKindPercent[0];
		return 0;
	}

	public int GetForgeSuccessRate(byte type) {
		switch(type) {
		case 0:
			return mForgeCompoundData.SuccessRate;
		case 1:
			if(CheckForgeAdd) {
                // The boosted rate is capped at 100: base 60 plus 50 returns 100, and base 40 plus
                // 50 returns 90.
                if (mForgeCompoundData.SuccessRate + Singleton<CompoundSys>.Inst.ForgeAdd < 100) {
                    return mForgeCompoundData.SuccessRate + mForgeAdd;
                }
                else {
                    return 100;
                }
			}
			else {
				return mForgeCompoundData.SuccessRate;
			}
		default:
			return mForgeCompoundData.SuccessRate;
		}
	}

	public void ForgeSend() {
		// The money check applies only to CostType 1; the boost cost is checked against gold
		// separately below.
		if(mForgeCompoundData.CostType == 1 && mForgeCompoundData.CostNum > Singleton<GPlayerData>.Inst.GetMoney()) {
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22407]);
			return;
		}

		if(mCheckForgeAdd && Singleton<GPlayerData>.Inst.GetGoldMoney() < mForgeAddCost) {
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
			return;
		}

		// Fields go out as Kind, ID and a tier byte, which is 0 without a boost and otherwise the
		// tier index plus one, so 50 sends 2.
		TPacket.PushByte(mForgeCompoundData.Kind);
		TPacket.PushWord(mForgeCompoundData.ID);
		
		if(mCheckForgeAdd) {
			if(GetForgeAddStatus() == 0) {
                TPacket.PushByte((byte)1);
            }
			else if(GetForgeAddStatus() == 1) {
                TPacket.PushByte((byte)2);
            }
			else if(GetForgeAddStatus() == 2) {
                TPacket.PushByte((byte)3);
            }
		}
		else
			TPacket.PushByte((byte)0);
		
		GSocket.SendMsg((byte)MAIN.COMPOUND, (byte)CompoundS.FORGE);
		
		GSocket.ProtocalFlag = true;
	}
}
