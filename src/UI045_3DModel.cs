/*
 * Shows one warrior's 3D model in front of a background picked from the warrior's attribute.
 * OnShow(int[]) takes the first entry as a warrior ID and starts the LoadModel coroutine. Once the
 * ID passes its check, the coroutine opens UI 9 and closes it again at each exit. An existing
 * model is kept when its model number matches, and only its material is swapped if needed.
 * Otherwise the old model is deleted and a new one is loaded under the G02 anchor, which is then
 * placed from WARRIOR_RACE by skeleton. OnLoadComplete must run first, since it finds the
 * background texture and that anchor.
 */
using WelbeTec.DesignPattern;
using System;
using System.Collections;
using UnityEngine;

public class UI045_3DModel : BaseUI
{
	private int mBackGroundNum;

	private GameObject mModelPos;

	private CMController mMan;

	private UITexture mBackGround;

	/// <summary>
	/// Local position and scale of the model anchor, indexed by the warrior's Skeleton value; row 0
	/// also serves as the fallback for any index outside the table's 11 rows.
	/// </summary>
	private readonly UI045_3DModel.sShowPos[] WARRIOR_RACE = new UI045_3DModel.sShowPos[]
	{
		new UI045_3DModel.sShowPos(new Vector3(0f, -100f, 0f), new Vector3(350f, 350f, 350f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -100f, 0f), new Vector3(350f, 350f, 350f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -260f, 0f), new Vector3(400f, 400f, 400f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -220f, 0f), new Vector3(350f, 350f, 350f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -200f, 0f), new Vector3(500f, 500f, 500f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -220f, 0f), new Vector3(350f, 350f, 350f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -240f, 0f), new Vector3(350f, 350f, 350f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -220f, 0f), new Vector3(350f, 350f, 350f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -200f, 0f), new Vector3(450f, 450f, 450f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -360f, 0f), new Vector3(400f, 400f, 400f)),
		new UI045_3DModel.sShowPos(new Vector3(0f, -200f, 0f), new Vector3(350f, 350f, 350f))
	};

	public override string ResName
	{
		get
		{
			return "UI045";
		}
	}

	/// <summary>
	/// Attributes 1 to 4 get their own background numbers; 5 and every other value give 17. For
	/// example, attribute 3 gives 11, which LoadModel turns into the resource path
	/// "BattleMaterial/TB011".
	/// </summary>
	private int GetWarriorBackGround(byte kind)
	{
		int result = 17;
		switch (kind)
		{
		case 1:
			result = 8;
			break;
		case 2:
			result = 7;
			break;
		case 3:
			result = 11;
			break;
		case 4:
			result = 5;
			break;
		case 5:
			result = 17;
			break;
		}
		return result;
	}

	private void SetWarriorRacePos(byte kind)
	{
		// An out-of-range skeleton value is replaced by 0. For example, skeleton 2 puts the anchor
		// at y -260 with scale 400, and every model gets the same 145 degree yaw.
		if (!GCheck.ChkIdx(this.WARRIOR_RACE, (uint)kind))
		{
			kind = 0;
		}
		this.mModelPos.transform.localPosition = this.WARRIOR_RACE[(int)kind].ShowPos;
		this.mModelPos.transform.localScale = this.WARRIOR_RACE[(int)kind].ShowScale;
		this.mModelPos.transform.localRotation = Quaternion.Euler(new Vector3(0f, 145f, 0f));
	}

	private IEnumerator LoadModel(ushort wID)
	{
		if (!GCheck.CheckWarriorID((uint)wID))
		{
			yield break;
		}
		MonoSingleton<UIManager>.Inst.OpenUI(9);
		sWarriorType warrior = Singleton<GData>.Inst.GetWarriorType(wID);
		int useBackGroundNum = this.GetWarriorBackGround(warrior.Attribute);
		// mBackGroundNum starts at 0, and GetWarriorBackGround never returns 0, so the first load
		// always sets a texture; later loads skip the reload when the number is unchanged.
		if (this.mBackGroundNum != useBackGroundNum)
		{
			this.mBackGround.mainTexture = null;
			this.mBackGroundNum = useBackGroundNum;
			if (!this.mBackGround.mainTexture)
			{
				// D3 pads the number to three digits, so 8 becomes "BattleMaterial/TB008".
				this.mBackGround.mainTexture = (Resources.Load(string.Format("{0}/{1}{2}", "BattleMaterial", "TB", this.mBackGroundNum.ToString("D3"))) as Texture);
			}
		}
		if (this.mMan)
		{
			// Module packs the model number into its last four decimal digits and the material
			// number into the rest. For example, 30125 gives model 125 and material 3.
			int modelID = warrior.Module % 10000;
			// Same model: if the material also matches, nothing changes; otherwise the material is
			// swapped in place and no new model is loaded.
			if (this.mMan.ModelID == modelID)
			{
				byte materrialNo = (byte)(warrior.Module / 10000);
				if (this.mMan.MaterialID == materrialNo)
				{
					MonoSingleton<UIManager>.Inst.CloseUI(9);
					yield break;
				}
				yield return this.mMan.ChangeMaterialEx((byte)(warrior.Module / 10000));
				MonoSingleton<UIManager>.Inst.CloseUI(9);
				D.log("ChangeMaterial_End", new object[0]);
				yield break;
			}
			else
			{
				// A different model is released through MMS before a new one is created, so only
				// one model is held in mMan.
				MonoSingleton<MMS>.Inst.DelInGameModel(this.mMan);
				this.mMan = null;
			}
		}
		LoadModelInfo pInfo = new LoadModelInfo((ushort)(warrior.Module % 10000), (byte)(warrior.Module / 10000));
		this.mMan = MonoSingleton<MMS>.Inst.LoadModelEx(pInfo, new bool[0]);
		// The transform is not touched until the model reports isLoaded.
		yield return CoroutineUtil.WaitBool(() => this.mMan.isLoaded);
		yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.ClearUnUseData()).coroutine;
		// The model is zeroed relative to the anchor, so its final placement comes only from the
		// anchor values set by SetWarriorRacePos.
		this.mMan.transform.parent = this.mModelPos.transform;
		this.mMan.LocalPosition = Vector3.zero;
		this.mMan.LocalRotation = Vector3.zero;
		this.mMan.Scale = Vector3.one;
		this.SetWarriorRacePos(warrior.Skeleton);
		MonoSingleton<UIManager>.Inst.CloseUI(9);
		yield break;
	}

	private void InitUI()
	{
	}

	private void ReturnUI()
	{
		MonoSingleton<UIManager>.Inst.LastPage();
	}

	protected override void OnLoadComplete()
	{
		this.mBackGround = ComponentUtil.GetComponent<UITexture>(this.ResName + "/G01/T01");
		this.mModelPos = GameObject.Find(this.ResName + "/G02");
	}

	protected override void InitBtnFunc()
	{
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(45001, new Action(this.ReturnUI));
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			this.InitUI();
		}
	}

	protected override void OnShow(int[] pageAy)
	{
		// An empty array does nothing; the first entry is cast to ushort as the warrior ID.
		if (pageAy.Length == 0)
		{
			return;
		}
		int num = pageAy[0];
		CoroutineManager.StartCoroutineEx(this.LoadModel((ushort)num));
	}

	private struct sShowPos
	{
		public Vector3 ShowPos;

		public Vector3 ShowScale;

		public sShowPos(Vector3 pos, Vector3 scale)
		{
			this.ShowPos = pos;
			this.ShowScale = scale;
		}
	}
}
