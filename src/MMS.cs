/*
 * Keeps a shared cache of loaded model resources and materials, builds scene instances wrapped in
 * CMController, and counts the live instances of each model. Requests come in through LoadModel
 * (callback), LoadModelCoroutine (IEnumerator) or LoadModelEx (returns a root at once and fills it
 * in later), and each one checks the model's cache entry: Error reports null, Loading defers the
 * request, Done builds it at once, and a missing entry starts a load through RMS. Deferred
 * requests wait in mLoadQueue until the first load finishes and CheckLoadQueue replays them. The
 * coroutine path polls once per frame instead. Every instance is built only after LoadMaterial
 * calls back, and DelInGameModel frees the model resource once its instance count drops to zero.
 */
#define DEBUG_LEVEL_ERROR

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using WelbeTec.DesignPattern;

/// <summary>
/// 스마트 몬스터, 플레이어 모델 매니져
/// </summary>
public class MMS : MonoSingleton<MMS> 
{
	/// <summary>
	/// Passed with the model id to StringUtil.GetModelName to form the model resource name, and
	/// material names are built by adding a suffix to that result.
	/// </summary>
	public const string MODEL_RES_LETTER = "C";

	/// <summary>
	/// Static and set by Init through Shader.Find, so it is null if that shader cannot be found.
	/// </summary>
	public static Shader ModelShader;

	#region 3d model variable
	/// <summary>
	/// Each channel is divided by 255, so 150 becomes about 0.588, which gives a mid gray at full
	/// alpha.
	/// </summary>
	public readonly Color ModelColor = new Color(150, 150, 150, 255) / 255;
	#endregion

	/// <summary>
	/// Keyed by model id. An entry is created as soon as a load starts, so later requests see its
	/// State instead of starting a second load, and its Count tracks the registered instances.
	/// </summary>
	private static Dictionary<int, ModelResObjData> mModelROList = new Dictionary<int, ModelResObjData>(); // 로딩한 모델 리스트
	/// <summary>
	/// Keyed by the Unity instance id of each CMController component, which stops the same
	/// controller from being registered twice.
	/// </summary>
	private static Dictionary<int, CMController> mInGameList = new Dictionary<int, CMController>(); // 게임내에 생성된 모델 리스트
	/// <summary>
	/// Keyed by the name from GetMaterailName, for example GetModelName(id) + "_m1".
	/// </summary>
	private static Dictionary<string, ResObj> mMaterialDic = new Dictionary<string, ResObj>(); // 머터리얼 리스트
	/// <summary>
	/// Holds requests that arrived while their model was still Loading, until CheckLoadQueue serves
	/// them.
	/// </summary>
	private static List<LoadModelQueue> mLoadQueue = new List<LoadModelQueue>();

	protected override void Init()
	{
		base.Init();

		ModelShader = Shader.Find("Custom/OneSidedTransparent");
	}

	public override string ResName { get { return this.GetType().ToString(); } }

	/// <summary>
	/// 모델관련 쿼리
	/// </summary>
	public static string GetModelName(int modid)
	{
		return StringUtil.GetModelName(MODEL_RES_LETTER, modid);
	}

	public static string GetMaterailName(int modelId, int materialID)
	{
		// A material id of 0 is treated as 1, so (id, 0) and (id, 1) share one name and one cache
		// entry.
		if (materialID == 0)
			materialID = 1;

		return GetModelName(modelId) + "_m" + materialID;
	}

	private ModelResObjData FindModelFormROLis(int modid)
	{
		// A null result means the model was never requested or has been freed, and the load paths
		// respond by starting a new load.
		if (mModelROList.ContainsKey(modid))
			return mModelROList[modid];
		else
			return null;
	}

	/// <summary>
	/// 접근성을 위해;
	/// LoadModel 에서만 호출 하도록
	/// </summary>
	private void InitNewInGameModel(UnityEngine.Object modgo, LoadModelInfo lminfo)
	{
		// Unity's overloaded bool check also treats a destroyed object as missing, and the
		// caller's callback gets null.
		if (!modgo)
		{
			if (lminfo.SysAction != null)
				lminfo.SysAction(null);

			return;
		}

		// The instance is built inside this action so that it is created only after LoadMaterial
		// calls back. LoadMaterial calls back on a cache hit, a successful load and a failed load
		// alike.
		Action endEvent = () =>
		{
			GameObject ingameGO = new GameObject();
			CMController cmctr = ingameGO.AddComponent<CMController>();
			GameObject cmcgo = Instantiate(modgo) as GameObject;

			cmctr.InitModelInfo(lminfo.ModelID, cmcgo);
			cmctr.ChangeMaterial(lminfo.MaterialID);

			ingameGO.transform.position = lminfo.Position;
			ingameGO.transform.rotation = Quaternion.Euler(lminfo.Rotation);
			ingameGO.transform.localScale = lminfo.Scale;

			// This registers the instance and raises its model's Count, but only while the model
			// still has an entry in mModelROList.
			AddInGameModel(cmctr);

			cmctr.isLoaded = true;

			if (lminfo.SysAction != null)
				lminfo.SysAction(cmctr);
		};

		LoadMaterial(lminfo, endEvent);
	}

	private void InitNewInGameModelAsync(UnityEngine.Object modgo, LoadModelQueue lmqueue)
	{
		InitNewInGameModelAsync(modgo, lmqueue.Target, lmqueue.Info);
	}

	/// <summary>
	/// Fills in a root that LoadModelEx has already created and registered, so unlike
	/// InitNewInGameModel it does not call AddInGameModel again.
	/// </summary>
	private void InitNewInGameModelAsync(UnityEngine.Object modgo, GameObject rootgo, LoadModelInfo lminfo)
	{
		if (!rootgo || !modgo)
		{
			if (lminfo.SysAction != null)
				lminfo.SysAction(null);

			return;
		}

		// The root must already carry its CMController. If it does not, the request is reported as
		// failed with null.
		var cmctr = rootgo.GetComponent<CMController>();
		if (!cmctr)
		{
			if (lminfo.SysAction != null)
				lminfo.SysAction(null);

			return;
		}

		Action endEvent = () =>
		{
			GameObject cmcgo = Instantiate(modgo) as GameObject;

			cmctr.InitModelInfo(lminfo.ModelID, cmcgo);
			cmctr.ChangeMaterial(lminfo.MaterialID);


			rootgo.transform.position = lminfo.Position;
			rootgo.transform.rotation = Quaternion.Euler(lminfo.Rotation);
			rootgo.transform.localScale = lminfo.Scale;

			cmctr.isLoaded = true;

			if (lminfo.SysAction != null)
				lminfo.SysAction(cmctr);
		};

		LoadMaterial(lminfo, endEvent);
	}

	#region LoadModel
	public void LoadModel(int modid)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid);
		LoadModel(lminfo);
	}

	public void LoadModel(int modid, Vector3 pos)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, pos);
		LoadModel(lminfo);
	}

	public void LoadModel(int modid, Vector3 pos, Vector3 rotation)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, pos, rotation);
		LoadModel(lminfo);
	}

	public void LoadModel(int modid, Action<CMController> sysact)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, sysact);
		LoadModel(lminfo);
	}

	public void LoadModel(LoadModelInfo lminfo)
	{
		// Id 0 is rejected before any cache entry is created, so it never reaches LoadMaterial.
		if (lminfo.ModelID == 0)
		{
			D.error("Model ID is invalid.");
			if (lminfo.SysAction != null)
				lminfo.SysAction(null);
			return;
		}

		ModelResObjData mrodata = FindModelFormROLis(lminfo.ModelID);
		if (mrodata != null)
		{
			switch (mrodata.State)
			{
				case ModelLoadState.Error:
					if (lminfo.SysAction != null)
						lminfo.SysAction(null);
					break;

				case ModelLoadState.Loading:
					// Queued with no target and with IsAsync false, so CheckLoadQueue later builds
					// a fresh root for it through InitNewInGameModel.
					LoadModelQueue lmq = new LoadModelQueue(null, lminfo, false);
					mLoadQueue.Add(lmq);
					break;

				case ModelLoadState.Done:
					InitNewInGameModel(mModelROList[lminfo.ModelID].Source.Obj, lminfo);
					break;
			}
		}
		else
		{
			// The entry is registered before the load starts, so requests for the same id made
			// during the load find it instead of loading again.
			mrodata = NewModelSource(lminfo.ModelID);
			// When the load completes, the entry is marked Done and the resource is stored in it.
			// This request is built first, and then the queued requests for the same id are
			// served.
			RMS.Inst.LoadEx(GetModelName(lminfo.ModelID), new EndEvent((UnityEngine.Object obj) => {
				mrodata.State = ModelLoadState.Done;
				mrodata.Source.Obj = obj;
				InitNewInGameModel(mrodata.Source.Obj, lminfo);
				CheckLoadQueue(lminfo.ModelID);
            }));
		}
	}
	#endregion

	#region LoadModelCoroutine
	public Coroutine LoadModelCoroutine(MonoBehaviour mono, int modid)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid);
		return mono.StartCoroutine(LoadModelCoroutine(lminfo));
	}

	public Coroutine LoadModelCoroutine(MonoBehaviour mono, int modid, Vector3 pos)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, pos);
		return mono.StartCoroutine(LoadModelCoroutine(lminfo));
	}

	public Coroutine LoadModelCoroutine(MonoBehaviour mono, int modid, Vector3 pos, Vector3 rotation)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, pos, rotation);
		return mono.StartCoroutine(LoadModelCoroutine(lminfo));
	}

	public Coroutine LoadModelCoroutine(MonoBehaviour mono, int modid, byte materialID, Action<CMController> sysact)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, materialID, sysact);
		return mono.StartCoroutine(LoadModelCoroutine(lminfo));
	}

	public Coroutine LoadModelCoroutine(MonoBehaviour mono, int modid, Action<CMController> sysact)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, sysact);
		return mono.StartCoroutine(LoadModelCoroutine(lminfo));
	}

	public Coroutine LoadModelCoroutine(MonoBehaviour mono, LoadModelInfo lminfo)
	{
		return mono.StartCoroutine(LoadModelCoroutine(lminfo));
	}

	/// <summary>
	/// Follows the same rules as LoadModel, except that a request made during Loading waits frame
	/// by frame here instead of joining mLoadQueue.
	/// </summary>
	public IEnumerator LoadModelCoroutine(LoadModelInfo lminfo)
	{
		if (lminfo.ModelID == 0)
		{
			D.error("Model ID is invalid.");
			if (lminfo.SysAction != null)
				lminfo.SysAction(null);

			yield break;
		}

		ModelResObjData mrodata = FindModelFormROLis(lminfo.ModelID);
		if (mrodata != null)
		{
			switch (mrodata.State)
			{
				case ModelLoadState.Error:
					if (lminfo.SysAction != null)
						lminfo.SysAction(null);

					yield break;

				// Polls once per frame until another load of the same model marks it Done or Error,
				// or its entry is removed.
				case ModelLoadState.Loading:
					bool isLoaded = false;
					while (!isLoaded)
					{
						var chkmrodata = FindModelFormROLis(lminfo.ModelID);

						if (chkmrodata == null || chkmrodata.State == ModelLoadState.Error)
						{
							if (lminfo.SysAction != null)
								lminfo.SysAction(null);

							yield break;
						}

						if (chkmrodata.State != ModelLoadState.Done)
						{
							yield return null;
							continue;
						}

						isLoaded = true;

						InitNewInGameModel(mModelROList[lminfo.ModelID].Source.Obj, lminfo);
						yield break;
					}
					break;

				case ModelLoadState.Done:
					InitNewInGameModel(mModelROList[lminfo.ModelID].Source.Obj, lminfo);
					yield break;
			}
		}
		else
		{
			mrodata = NewModelSource(lminfo.ModelID);
			ResObj rObj = new ResObj();
			// Runs the RMS load on CoroutineManager and waits until it finishes, then reads the
			// loaded object from rObj.
			yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadEx(GetModelName(lminfo.ModelID), rObj)).coroutine;

			// Marking the entry Error makes every later request fail at once. Queued requests are
			// still drained, and each gets whatever the entry's source holds, so their callbacks
			// receive null when that object is missing.
			if (rObj.Obj == null)
			{
				mrodata.State = ModelLoadState.Error;
				if (lminfo.SysAction != null)
					lminfo.SysAction(null);
				CheckLoadQueue(lminfo.ModelID);
				yield break;
			}

			mrodata.State = ModelLoadState.Done;
			mrodata.Source.Obj = rObj.Obj;
			InitNewInGameModel(mrodata.Source.Obj, lminfo);
			CheckLoadQueue(lminfo.ModelID);
		}
	}
	#endregion

	#region LoadExModel
	public CMController LoadModelEx(int modid)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid);
		return LoadModelEx(lminfo);
	}

	public CMController LoadModelEx(int modid, Vector3 pos)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, pos);
		return LoadModelEx(lminfo);
	}

	public CMController LoadModelEx(int modid, Vector3 pos, Vector3 rotation)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, pos, rotation);
		return LoadModelEx(lminfo);
	}

	public CMController LoadModelEx(int modid, Vector3 pos, Vector3 rotation, Vector3 scale)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, pos, rotation, scale);
		return LoadModelEx(lminfo);
	}

	public CMController LoadModelEx(int modid, Action<CMController> sysact)
	{
		LoadModelInfo lminfo = new LoadModelInfo(modid, sysact);
		return LoadModelEx(lminfo);
	}

	/// <summary>
	/// Returns the root controller right away, before the model object exists. Only the first
	/// isShow flag is used, and it sets whether the root is active.
	/// </summary>
	public CMController LoadModelEx(LoadModelInfo lminfo, params bool[] isShow)
	{
		if (lminfo.ModelID == 0)
		{
			D.error("Model ID is invalid.");
			if (lminfo.SysAction != null)
				lminfo.SysAction(null);
			return null;
		}

		var root = new GameObject();
		CMController ch = root.AddComponent<CMController>();
		// No model object is passed here. InitNewInGameModelAsync supplies it later to this same
		// root.
		ch.InitModelInfo(lminfo.ModelID, null);

		ModelResObjData mrodata = FindModelFormROLis(lminfo.ModelID);
		if (mrodata != null)
		{
			switch (mrodata.State)
			{
				case ModelLoadState.Error:
					if (lminfo.SysAction != null)
						lminfo.SysAction(null);

					break;

				case ModelLoadState.Loading:
					// Queued with its root and with IsAsync true, so CheckLoadQueue fills this
					// root instead of creating a new one.
					LoadModelQueue lmq = new LoadModelQueue(root, lminfo, true);
					mLoadQueue.Add(lmq);
					break;

				case ModelLoadState.Done:
					InitNewInGameModelAsync(mModelROList[lminfo.ModelID].Source.Obj, root, lminfo);
					break;
			}
		}
		else
		{
			mrodata = NewModelSource(lminfo.ModelID);
			RMS.Inst.LoadEx(GetModelName(lminfo.ModelID), new EndEvent((UnityEngine.Object obj) => {
				// The entry is looked up again because it may have been removed while loading, for
				// example by ClearModelSource. In that case the request ends without calling its
				// callback.
				mrodata = FindModelFormROLis(lminfo.ModelID);
				if (mrodata == null)
					return;

				if (obj == null)
				{
					mrodata.State = ModelLoadState.Error;
					if (lminfo.SysAction != null)
						lminfo.SysAction(null);
					CheckLoadQueue(lminfo.ModelID);
					return;
				}

				mrodata.State = ModelLoadState.Done;
				mrodata.Source.Obj = obj;
				InitNewInGameModelAsync(mrodata.Source.Obj, root, lminfo);
				CheckLoadQueue(lminfo.ModelID);
			}));
		}

		// The root is registered on every path, including Error, and its model's Count already
		// includes this pending instance.
		AddInGameModel(ch);

		if (isShow.Length > 0)
			ch.gameObject.SetActive(isShow[0]);

		return ch;
	}
	#endregion

	/// <summary>
	/// Serves every queued request for modid with the entry's current source object.
	/// </summary>
	private void CheckLoadQueue(int modid)
	{
		if (mLoadQueue.Count == 0)
			return;

		ModelResObjData mrodata = FindModelFormROLis(modid);
		if (mrodata == null)
			return;

		// Walks backwards so that removing item i does not shift the items not yet visited.
		for (int i = mLoadQueue.Count - 1; i >= 0; i--)
		{
			if (mLoadQueue[i].Info.ModelID != modid)
				continue;

			if(mLoadQueue[i].IsAsync)
				InitNewInGameModelAsync(mrodata.Source.Obj, mLoadQueue[i]);
			else
				InitNewInGameModel(mrodata.Source.Obj, mLoadQueue[i].Info);

			mLoadQueue.Remove(mLoadQueue[i]);
		}
	}

	/// <summary>
	/// Keeps only the materials used by battle slots 0 to 8 that have a non-null Man, and deletes
	/// every other cached material.
	/// </summary>
	public void ClearUnUseMaterial()
	{
		List<string> materialList = new List<string>();

		for (int i = 0; i < 9; ++i)
		{
			BatBody batBody = BattleSys.Inst.GetBatBody(i);
			if (batBody.Man == null)
				continue;

			string mname = GetMaterailName(batBody.ModelID, batBody.MaterialID);
			materialList.Add(mname);
		}

		// Keys are copied to an array first because removing from a dictionary while enumerating
		// its Keys throws.
		string[] keysArray = new string[mMaterialDic.Keys.Count];
		mMaterialDic.Keys.CopyTo(keysArray, 0);

		for (int i = 0, imax = keysArray.Length; i < imax; ++i)
		{
			if (materialList.Contains(keysArray[i]))
				continue;

			mMaterialDic[keysArray[i]].DelObj();
			mMaterialDic[keysArray[i]] = null;
			mMaterialDic.Remove(keysArray[i]);
		}
	}

	public void ClearMaterialSource()
	{
		if (mMaterialDic.Count == 0)
			return;

		ResObj[] mrModel = new ResObj[mMaterialDic.Values.Count];
		mMaterialDic.Values.CopyTo(mrModel, 0);

		for (int i = 0; i < mrModel.Length; i++)
		{
			mrModel[i].DelObj();
			mrModel[i] = null;
		}

		mMaterialDic.Clear();
	}

	/// <summary>
	/// 프로그램 종료 시
	/// </summary>
	public void ClearModelSource()
	{
		// Frees every cached model resource. The scene instances in mInGameList and the requests
		// in mLoadQueue are left as they are.
		ModelResObjData[] mrModel = new ModelResObjData[mModelROList.Values.Count];
		mModelROList.Values.CopyTo(mrModel, 0);

		for (int i = 0; i < mrModel.Length; i++)
		{
			mrModel[i].Source.DelObj();
			mrModel[i].Source = null;
		}

		mModelROList.Clear();
	}

	/// <summary>
	/// for LoadModel
	/// </summary>
	private ModelResObjData NewModelSource(int modid)
	{
		// If the entry already exists, it is returned instead of adding it again, which avoids the
		// duplicate-key exception from Dictionary.Add.
		if (FindModelFormROLis(modid) != null)
			return mModelROList[modid];

		ModelResObjData mrModel = new ModelResObjData(null);
		mModelROList.Add(modid, mrModel);

		return mModelROList[modid];
	}

	/// <summary>
	/// for CleanUpMemory C_LevelManager
	/// </summary>
	private void DelModelSource(int modid)
	{
		if (FindModelFormROLis(modid) == null)
			return;

		mModelROList[modid].Source.DelObj();
		mModelROList[modid].Source = null;
		mModelROList.Remove(modid);
	}

    /// <summary>
    /// 이투 마지막 필드맵 삭제 시 사용
    /// </summary>
    public void ClearInGameModel()
	{
		// Destroys all tracked instances but does not lower the Count of their models in
		// mModelROList.
		CMController[] mrModel = new CMController[mInGameList.Values.Count];
		mInGameList.Values.CopyTo(mrModel, 0);

		for (int i = 0; i < mrModel.Length; i++)
		{
			Destroy(mrModel[i].gameObject);
		}

		mInGameList.Clear();
	}


	private void AddInGameModel(CMController ch)
	{
		// Skips models with no entry and controllers that are already registered, so each instance
		// raises Count at most once.
		if (!mModelROList.ContainsKey(ch.ModelID))
			return;

		int instanceID = ch.GetInstanceID();
		if (mInGameList.ContainsKey(instanceID))
			return;

		mModelROList[ch.ModelID].Count++;
		mInGameList.Add(instanceID, ch);
	}

	/// <summary>
	/// Unregisters and destroys the instance and lowers its model's Count. At zero or below, the
	/// model resource is freed, and the next request for that model loads it again.
	/// </summary>
	public void DelInGameModel(CMController cmc)
	{
		if (!cmc)
			return;

		int instanceID = cmc.GetInstanceID();
		if (!mInGameList.ContainsKey(instanceID))
			return;

		mInGameList.Remove(instanceID);

		int modelId = cmc.ModelID;
		Destroy(cmc.gameObject);

		if (!mModelROList.ContainsKey(modelId))
			return;

		mModelROList[modelId].Count--;

		if (mModelROList[modelId].Count > 0)
			return;

		DelModelSource(modelId);
	}


	#region LoadMaterial
	/// <summary>
	/// A coroutine form with no callback. It returns at once on a cache hit, and it stores the
	/// result only if the load succeeded and no other load has stored the same name in the
	/// meantime.
	/// </summary>
	public IEnumerator LoadMaterialEx(int modelId, int materialId)
	{
		if (modelId == 0)
			yield break;

		string materialName = GetMaterailName(modelId, materialId);
		if (mMaterialDic.ContainsKey(materialName))
		{
			yield break;
		}

		ResObj resObj = new ResObj();
		yield return RMS.Inst.LoadEx(materialName, resObj);
		if (resObj.Obj != null && !mMaterialDic.ContainsKey(materialName))
		{
			mMaterialDic.Add(materialName, resObj);
		}
		yield return null;
	}

	/// <summary>
	/// Calls endEvnet on a cache hit, on success and on an error event, but returns without calling
	/// it when modelId is 0.
	/// </summary>
	public void LoadMaterial(int modelId, int materialId, Action endEvnet)
	{
		if (modelId == 0)
			return;

		string materialName = GetMaterailName(modelId, materialId);
		if (mMaterialDic.ContainsKey(materialName))
		{
			endEvnet();
			return;
		}

		RMS.Inst.LoadEx(materialName,
			new EndEvent((UnityEngine.Object obj) => {
				// The key is checked again because two loads of the same material name can be in
				// flight at once, and only the first to finish is stored.
				if (obj != null && !mMaterialDic.ContainsKey(materialName))
				{
					ResObj resObj = new ResObj();
					resObj.Obj = obj;
					mMaterialDic.Add(materialName, resObj);
				}
				endEvnet();
			}),
			new ErrorEvent((int kind) => {
				endEvnet();
			})
		);
	}
	public void LoadMaterial(LoadModelInfo lminfo, Action endEvnet)
	{
		LoadMaterial(lminfo.ModelID, lminfo.MaterialID, endEvnet);
	}

	/// <summary>
	/// Returns null when the material is not cached, and also when the cached object is not a
	/// Material, because of the "as" cast.
	/// </summary>
	public Material GetMaterail(int modelId, int materialId)
	{
		string materialName = GetMaterailName(modelId, materialId);
		if (mMaterialDic.ContainsKey(materialName))
		{
			return mMaterialDic[materialName].Obj as Material;
		}
		return null;
	}
	#endregion

	/// <summary>
	/// Clears the static model, instance and queue collections. The material cache is not cleared
	/// here.
	/// </summary>
	private void Awake()
	{
		mModelROList.Clear();
		mInGameList.Clear();
		mLoadQueue.Clear();
	}
}
