/*
 * Several MonoBehaviours drive battle and UI models. CMController wraps a model's root GameObject.
 * InitModelInfo puts a body under that root and collects the body's Animation clips into a sorted
 * name list. The PlayAni family turns a TPlayAniType into a clip name through GetAniName, checks
 * the name with CheckAni, then plays it, while Update fires end callbacks and chained follow-up
 * clips. Materials are fetched or loaded through MMS, either at once or through a coroutine or
 * callback. The smaller components run short per-frame effects, and UIModelViewer loads one
 * preview model through MMS and places it under the UI camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CMController : MonoBehaviour {
	/// <summary>
	/// PlayAni compares clip names against ANI_STR[0] to make that clip loop, and queues it after
	/// every clip played through the CrossFade overload.
	/// </summary>
	private static readonly string[] ANI_STR = new string[]{"idle","attack","skill","defense","hit","victory"};

	/// <summary>
	/// Holds a flag and nothing more; UIModelViewer.Load polls it to learn when a model from MMS
	/// has finished loading.
	/// </summary>
	public bool isLoaded {
		get {
			return mIsLoaded;
		}
		set {
			mIsLoaded = value;
		}
	}
	
	/// <summary>
	/// 获取或设置这个实例的位置
	/// </summary>
	/// <value>The position.</value>
	public Vector3 Position {
		// Every transform property below works on mRoot, which Awake sets to this GameObject, so
		// none of them can be used before Awake has run.
		get {
			return mRoot.transform.position;
		}
		set {
			mRoot.transform.position = value;
		}
	}

	/// <summary>
	/// 获取或设置这个实例的局部位置
	/// </summary>
	/// <value>The local position.</value>
	public Vector3 LocalPosition {
		get {
			return mRoot.transform.localPosition;
		}
		set {
			mRoot.transform.localPosition = value;
		}
	}

	/// <summary>
	/// 获取或设置这个实例的欧拉
	/// </summary>
	/// <value>The rotation.</value>
	public Vector3 Rotation {
		get {
			return mRoot.transform.rotation.eulerAngles;
		}
		set {
			mRoot.transform.rotation = Quaternion.Euler(value);
		}
	}

	/// <summary>
	/// 获取或设置这个实例的局部欧拉 
	/// </summary>
	/// <value>The local rotation.</value>
	public Vector3 LocalRotation {
		get {
			return mRoot.transform.localRotation.eulerAngles;
		}
		set  {
			mRoot.transform.localRotation = Quaternion.Euler (value);
		}
	}
	
	public Vector3 Scale {
		get {
			return mRoot.transform.localScale;
		}
		set {
			mRoot.transform.localScale = value;
		}
	}

	public int ModelID {
		get {
			return this.mModelID;
		}
	}

	public int MaterialID {
		get {
			return this.mMaterailID;
		}
	}

	public bool Visible {
		get {
			// The getter reads activeInHierarchy, so it can return false just after Visible = true
			// when a parent object is inactive.
			return mRoot.activeInHierarchy;
		}
		set {
			mRoot.SetActive(value);
		}
	}

	public GameObject Body {
		get {
			return mBody;
		}
	}

	/// <summary>
	/// 通过点名称获取点坐标
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="name">Name.</param>
	public GameObject GetPoint(string name) {
		// Searches the body's hierarchy, so mBody must already be set by InitModelInfo; a missing
		// point is logged and null is returned.
		GameObject go = GameObjectUtil.FindChildGameObjectByName(mBody, name);
		if (	null == go) {
			D.log("Not Find " + mBody.name + " -> " + name);
		}
		return go;
	}

	/// <summary>
	/// 初始化模型信息
	/// </summary>
	/// <param name="modid">Modid.</param>
	/// <param name="bodygo">Bodygo.</param>
	public void InitModelInfo(int modid, GameObject bodygo)
	{
		// The id is stored even when the method returns early, so ModelID and the MMS material
		// lookups still work without a body.
		mModelID = modid;
		
		if(mRoot == null)
		{
			return;
		}
		
		mRoot.name = BattleCour.GetModelName(modid);
		
		if(bodygo == null)
		{
			return;
		}
		
		mBody = bodygo;
		mBody.name = MODEL_BODY_NAME;
		// The body is parented under the root at local zero, so moving or rotating the root moves
		// the whole model.
		mBody.transform.parent = mRoot.transform;
		mBody.transform.localPosition = Vector3.zero;
		
		// Clip names are gathered here; without this step CheckAni fails and no PlayAni call plays
		// anything.
		if(!InitAnimationAndSkeleton())
		{
			D.error(gameObject.name + " can't get animation component");
			return;
		}
		
		return;
	}
	
	/// <summary>
	/// 连接到指定的点位置
	/// </summary>
	/// <param name="target">Target.</param>
	public void AttachTo(GameObject target) {
		AttachTo(target,Vector3.zero);
	}
	/// <summary>
	/// A null target is ignored; otherwise the root is re-parented and placed at localpos in the
	/// target's space, not kept at its world position.
	/// </summary>
	public void AttachTo(GameObject target, Vector3 localpos) {
		if (target == null) {
			return;
		}

		mRoot.transform.parent = target.transform;
		mRoot.transform.localPosition = localpos;
	}

	public void MoveTo(TMoveToInfo moveto, TweenDelegate.TweenCallbackWParms tcparm, params object[] p_funparms) {

		// The root snaps to Start before tweening, so the move always begins from a known point;
		// this version uses HOTween's default easing.
		mRoot.transform.position = moveto.Start;
		HOTween.To(mRoot.transform, moveto.SpendTime, new
		           TweenParms().Prop("position",moveto.End).OnComplete(tcparm, p_funparms));
	}

	/// <summary>
	/// 线性移动
	/// </summary>
	/// <param name="moveto">Moveto.</param>
	/// <param name="p_funparms">P_funparms.</param>
	public void LinearMoveTo(TMoveToInfo moveto, TweenDelegate.TweenCallbackWParms tcparm, params object[] p_funparms) {
		mRoot.transform.position = moveto.Start;
		// Same as MoveTo but with linear easing, so speed stays constant for the whole SpendTime.
		HOTween.To(mRoot.transform, moveto.SpendTime, new
		           TweenParms().Prop("position",moveto.End).Ease(EaseType.Linear).OnComplete(tcparm, p_funparms));
	}

	// 获得动作的SRTing
	private string GetAniString(TModelAni ma) {
		// The enum's integer value indexes ANI_STR directly; any value outside 0 to 5 gives a
		// warning and an empty name, which CheckAni then rejects.
		int index = (int)ma;
		if(index < 0 || index >= ANI_STR.Length) {
			D.warn("Can't find Animation name.");
			return string.Empty;
		}
		return ANI_STR[index];
	}
		
	// battle 获得动作名称
	private string GetWarriorAni(TPlayAniType planitype) {
		// Any TPlayAniType without a case below, such as Invalid, falls back to the idle clip.
		TModelAni ma = TModelAni.Idle;
		
		switch(planitype) {
		case TPlayAniType.Attack:
			ma = TModelAni.Attack;
			break;
		case TPlayAniType.Hit:
			ma = TModelAni.Hit;
			break;
		case TPlayAniType.Idle:
			ma = TModelAni.Idle;
			break;
		case TPlayAniType.Skill:
			ma = TModelAni.Skill;
			break;
		case TPlayAniType.Victory:
			ma = TModelAni.Victory;
			break;
		}


		return GetAniString(ma);

	}

	// 获得动作名称
	private string GetAniName(TPlayAniType planitype) {
		return GetWarriorAni(planitype);
	}

	// 初始化动作
	bool InitAnimationAndSkeleton() {
		mAniComp = null;
		
		if(mBody == null) {
			return false;
		}
		
		// A body without an Animation component leaves mAniComp null, which makes every later
		// CheckAni call fail.
		if(mBody.animation != null) {
			
			mAniComp = mBody.animation;
			mAniList = GetAniListAndSkeleton(mAniComp);
			
			return true;
			
		}

		return false;
	}
	
	List<string> GetAniListAndSkeleton(Animation ani) {
		
		List<string> mAniList = new List<string>();
		
		foreach(AnimationState aniState in ani) {
			
			// The skeleton id is taken from each clip's name. A warning is logged when two clips
			// give different non-zero ids, and mSkeletonID ends up holding the last clip's value.
			int tSke = StringUtil.SplitAnimaionSkeleton(aniState.name);
			
			if(mSkeletonID != 0 && tSke != 0 && mSkeletonID != tSke) {
				D.log("Model:{0}'s animation skeleton warning",mModelID);
			}
			
			mSkeletonID = tSke;
			
			string temp = StringUtil.SplitAnimaionName(aniState.name);
			
			if(temp == string.Empty) {
				continue;
			}
			
			// Each clip is renamed to its short name, so later Play, CrossFade and IsPlaying calls
			// can use the plain names from ANI_STR.
			aniState.name = temp;
			
			mAniList.Add(aniState.name);
			
		}
		
		// Sorting is required because CheckAni finds names with BinarySearch, which only works on
		// a sorted list.
		mAniList.Sort();
		
		return mAniList;
		
	}
	
	private bool CheckAni(string aniname) {
		
		if(mAniComp == null) {
			D.warn("animation component not extsis");
			return false;
		}
		if(mAniList == null) {
			D.warn("have no any animation clip");
			return false;
		}
		
		if(mAniList.Count == 0) {
			D.warn("not find animation: "+aniname);
			return false;
		}
		
		// A negative BinarySearch result means the name is absent; with the list sorted by default
		// string order, "hit" is found only if a clip was renamed to exactly "hit".
		if(mAniList.BinarySearch(aniname) < 0) {
			D.warn("not find animation: "+aniname);
			return false;
		}
		
		return true;
		
	}
	
	public void SetAniSpeed(float speed) {
		
		// Negative speeds are ignored. The speed is set on every clip state, not only on playing
		// ones, so clips started later also run at it.
		if(speed < 0) {
			return;
		}
		
		if(mAniComp == null) {
			return;
		}
		
		foreach(AnimationState aniState in mAniComp) {
			aniState.speed = speed;
		}
		
	}

	bool IsDefaultPlayAni(string aniname) {
		
		if (!CheckAni(aniname)) {
			return false;
		}
		
		return mAniComp.IsPlaying(aniname);
		
	}
	
	bool IsPlayerPlayAni(TPlayAniType planitype) {
		
		string aniname = string.Empty;
		
		switch(planitype) {
		case TPlayAniType.Attack:
			bool isplaying = IsDefaultPlayAni(aniname);
			
			if(isplaying) {
				return true;
			}
			break;
		case TPlayAniType.Skill:
			isplaying = IsDefaultPlayAni(aniname);
			
			if(isplaying) {
				return true;
			}	
			break;
		default:
			aniname = GetAniName(planitype);
			break;
		}
		
		return IsDefaultPlayAni(aniname);
	}

	bool IsWarriorPlayAni(TPlayAniType planitype) {
		
		string aniname = GetAniName(planitype);

		return IsDefaultPlayAni(aniname);
	}

	#region ReAni
	
	/// <summary>
	/// Setting mReAniType back to Invalid is what switches off the chaining branch in Update.
	/// </summary>
	public void ClearReAni() {
		mLoopNum 	= 0;
		mAniTime 	= 0f;
		mDelayTime 	= 0f;
		mReAniType	= TPlayAniType.Invalid;
	}
	
	#endregion
	
	public bool IsPlayAni(TPlayAniType planitype) {
		return IsWarriorPlayAni(planitype);
	}
	
	public void PlayAni(TPlayAniType planitype) {
		PlayAni(planitype,PlayMode.StopSameLayer,null);
	}

	public void PlayAni(TPlayAniType planitype,Action endEvent) {
		PlayAni(planitype,PlayMode.StopSameLayer,endEvent);
	}

	/// <summary>
	/// Order matters here. Any pending chain is cleared, the end callback is stored, the clip is
	/// cross-faded in, mLockTime is set to the clip length and the clip is rewound to 0, and idle
	/// is queued so the model returns to it once the clip ends.
	/// </summary>
	public void PlayAni(TPlayAniType planitype,PlayMode mode,Action end) {
		
		string aniname = GetAniName(planitype);
		
		if (!CheckAni(aniname)) {
			return;
		}
		ClearReAni();

		if(aniname == ANI_STR[0]) {
			if(mAniComp[aniname])
				mAniComp[aniname].wrapMode = WrapMode.Loop;
		}

		mAniEndEvent = end;
		mAniComp.CrossFade(aniname);
		mAniName = aniname;
		// mLockTime lets Update fire the end callback even for a looping clip that never stops on
		// its own; a 1.2 s clip fires after about 1.2 s.
		mLockTime = mAniComp.animation.GetClip(aniname).length;
		mAniComp[aniname].time =0f;
		mAniComp.PlayQueued(ANI_STR[0]);
	}

	public float GetClipLength(TPlayAniType planitype){
		string aniname = GetAniName(planitype);
		
		if (!CheckAni(aniname)) {
			return 0;
		}

		return mAniComp.animation.GetClip(aniname).length;
	}

	/// <summary>
	/// This version plays the clip at once, with no cross-fade. Update then counts loopNum passes
	/// of its length before playing reanitype; a loopNum of 0 or less starts the follow-up on the
	/// next Update.
	/// </summary>
	public void PlayAni(TPlayAniType planitype,TPlayAniType reanitype, int loopNum = 1) {
		
		string aniname = GetAniName(planitype);
		
		if (!CheckAni(aniname)) {
			return;
		}
		mDelayTime 	= 0f;
		mReAniType 	= reanitype;
		mLoopNum 	= loopNum;
		
		// One pass of the clip is timed from its length at normal speed, so SetAniSpeed does not
		// change when the follow-up starts.
		mAniTime = mAniComp.animation.GetClip(aniname).length;
		mAniComp.Stop();

		if(aniname == ANI_STR[0]) {
			if(mAniComp[aniname])
				mAniComp[aniname].wrapMode = WrapMode.Loop;
		}
		mAniName = aniname; 
		mAniComp.Play(aniname,PlayMode.StopSameLayer);
		
	}
	
	/// <summary>
	/// Only cross-fades the clip; unlike PlayAni it sets no end callback or lock time and queues
	/// nothing after it.
	/// </summary>
	public void PlayAniCrossFade(TPlayAniType planitype) {
		
		string aniname = GetAniName(planitype);
		
		if (!CheckAni(aniname)) {
			return;
		}
		
		mAniComp.CrossFade(aniname);
		
	}
	
	public void SettingLayer(string LayerName)
	{
		GFunction.SetChildObjLayer(mRoot, LayerName);
	}
	
	/// <summary>
	/// stopTime is a normalized time, so 0.5 stops the clip halfway through its first pass.
	/// </summary>
	public void PlayAniAndFreeze(TPlayAniType playtype, float stopTime)
	{
		string aniName = GetAniName(playtype);
		if(!CheckAni(aniName))
		{
			return;
		}
		
		mAniComp.CrossFade(aniName);
		
		CoroutineManager.StartCoroutineEx(FreezeAniAt(aniName, stopTime));
	}	

	/// <summary>
	/// The clip is checked only every 0.1 s, so it may run up to about 0.1 s past stopTime before
	/// Stop takes effect.
	/// </summary>
	IEnumerator FreezeAniAt(string aniname, float stopTime)
	{
		// 如果没有播放任何动作，就不用等
		if(!mAniComp.IsPlaying(aniname))
		{
			yield break;
		}
		
		while(mAniComp[aniname].normalizedTime < stopTime){
			// 每隔0.1秒检查
			yield return new WaitForSeconds(0.1f);
		}
		
		mAniComp.Stop(aniname);

	}	

	/// <summary>
	/// 给当前gameObject添加特效
	/// </summary>
	/// <param name="pointName">给点添加的名字</param>
	/// <param name="isParent">是否以当前gameObject为父节点</param>
	/// <param name="effect">添加的特效</param>
	public void AddEffectToPoint(string pointName, GameObject effect) {
		AddEffectToPoint(false,true,pointName,effect);
	}

	public void AddEffectToPoint(bool isParent , string pointName, GameObject effect) {
		AddEffectToPoint(false,isParent,pointName,effect);
	}

	public void AddEffectToPoint(bool isLoop , bool isParent , string pointName, GameObject effect) {
		// An empty pointName places the effect on this GameObject instead of on a named point; a
		// missing point or a null effect does nothing.
		if(pointName != string.Empty) {
			GameObject point = GetPoint (pointName);
			if(effect == null || point == null) {
				return;
			}
			if(isParent) {
				// With isParent true the effect follows the point from then on; otherwise it is
				// only placed at the point's pose once.
				effect.transform.parent = point.transform;
			}
			
			effect.transform.position = point.transform.position;
			effect.transform.rotation = point.transform.rotation;
		}
		else {
			if(effect == null) {
				return;
			}
			
			if(isParent) {
				effect.transform.parent = gameObject.transform;
			}
			
			effect.transform.position = gameObject.transform.position;
			effect.transform.rotation = gameObject.transform.rotation;
		}
	}

	public void ChangeShader(Shader tagetShader)
	{
		SkinnedMeshRenderer skin = null;
		
		// Only the first SkinnedMeshRenderer found under this object is changed; reading .material
		// gives that renderer its own material copy, so other models are not affected.
		skin = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if(skin == null)
		{
			return;
		}
		skin.material.shader = tagetShader;
	}

	//-----------------------------------------
	// 生命周期

	void Awake() {

		// mRoot must be set before any property or method that uses it; Awake runs before any
		// outside code can call in.
		mRoot = this.gameObject;

	}

	void Update () {
		
		if (mAniEndEvent != null) {
			// The callback fires when the clip has stopped or when mLockTime has run out,
			// whichever comes first.
			if (!mAniComp.IsPlaying(mAniName)) {
				// mAniName is cleared before the callback runs, so a callback that starts a new
				// clip is not wiped out by the lines after it. mAniEndEvent is likewise set to
				// null before the callback, so an end event that callback registers is kept.
				mAniName = string.Empty;
				Action endEvent = mAniEndEvent;
				mAniEndEvent = null;
				endEvent();
			}
			else {
				if (mLockTime <= 0f)
				{
					mLockTime = 0f;
					mAniName = string.Empty;
					Action endEvent = mAniEndEvent;
					mAniEndEvent = null;
					endEvent();
				}
				else
				{
					mLockTime -= Time.deltaTime;
				}
			}
		}
		
		if(mReAniType != TPlayAniType.Invalid) {
			mDelayTime += Time.deltaTime;
			
			// Each time mDelayTime reaches mAniTime one pass is counted and the timer restarts, so
			// with loopNum 3 and a 1.0 s clip the follow-up clip starts after about three seconds.
			if (mDelayTime >= mAniTime) {
				mLoopNum --;
				mDelayTime = 0f;
			}
			
			if (mLoopNum > 0) {
				return;
			}
			
			// PlayAni clears the chain itself only when the clip is found, so ClearReAni runs
			// again to stop the chain in every case.
			PlayAni(mReAniType);
			ClearReAni();
		}
	}

	/// <summary>
	/// When you change the material, you should call this function
	/// </summary>
	/// <returns>The material ex.</returns>
	/// <param name="materialId">Material identifier.</param>
	public IEnumerator ChangeMaterialEx(int materialId)
	{
		// Applies a cached material at once, or else waits for MMS to load it first; callers must
		// run this as a coroutine.
		Material material = MMS.Inst.GetMaterail(mModelID, materialId);
		bool isShow = gameObject.activeInHierarchy;
		
		// The object is switched on for the lookup because GetComponentInChildren skips inactive
		// children, and it is switched back off further down.
		if(!isShow)
		{
			gameObject.SetActive(true);
		}
		if(material == null)
		{
			// The id being loaded is kept in a field shared with ChangeAfterLoadMaterial, and the
			// loaded material is then looked up by that field.
			mLoadingMaterialID = materialId;
			yield return MMS.Inst.LoadMaterialEx(mModelID, materialId);
			material = MMS.Inst.GetMaterail(mModelID, mLoadingMaterialID);
			
			if(material == null)
			{
				string materialName = MMS.GetMaterailName(mModelID, mLoadingMaterialID);
				D.error(materialName + " material not exsist!");
				yield break;
			}
			
			// Every applied material gets MMS's shader and colour, whether it came from the cache
			// or from a fresh load.
			material.shader = MMS.ModelShader;
			material.color = MMS.Inst.ModelColor;
			SkinnedMeshRenderer meshRender = null;
			meshRender = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			
			if(meshRender == null) 
			{
				yield break;
			}
			meshRender.material = material;
			mMaterailID = mLoadingMaterialID;
			
			if(material.shader.name != "Custom/OneSidedTransparent")
			{
				D.log(this.mModelID + " " + this.mMaterailID + " Shader Gone");
			}
			// The loading id is reset to 1 once a load finishes, the same value the field starts
			// with.
			mLoadingMaterialID = 1;
			}
		else
		{
			material.shader = MMS.ModelShader;
			material.color = MMS.Inst.ModelColor;
			SkinnedMeshRenderer meshRender = null;
			meshRender = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			
			if(meshRender == null) 
			{
				yield break;
			}
			meshRender.material = material;
			mMaterailID = materialId;
			}
		
		if(!isShow)
		{
			gameObject.SetActive(false);
		}
		
		if(material.shader.name != "Custom/OneSidedTransparent")
		{
			D.log(this.mModelID + " " + this.mMaterailID + " Shader Gone");
		}
		
		yield return null;
	}
	
	/// <param name="materialId">Material identifier.</param>
	public void ChangeMaterial(int materialId)
	{
		// The cached case is applied at once. Otherwise the load is asynchronous and
		// ChangeAfterLoadMaterial finishes the work later, so mMaterailID keeps its old value
		// until then.
		Material material = MMS.Inst.GetMaterail(mModelID, materialId);
		bool isShow = gameObject.activeInHierarchy;

		if(!isShow)
		{
			gameObject.SetActive(true);
		}
		
		if(material == null)
		{
			// If a second call comes in before the first load's callback runs, this field is
			// overwritten, and the callback applies the latest requested id.
			mLoadingMaterialID = materialId;
			MMS.Inst.LoadMaterial(mModelID, materialId, ChangeAfterLoadMaterial);
			}
		else
		{
			material.shader = MMS.ModelShader;
			material.color = MMS.Inst.ModelColor;
			SkinnedMeshRenderer meshRender = null;
			meshRender = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			
			if(meshRender == null) 
			{
				return;
			}
			meshRender.material = material;
			mMaterailID = materialId;
			}

		if(!isShow)
		{
			gameObject.SetActive(false);
		}
		
		// The shader check runs only on the cached path; on the load path material is still null
		// here, and the callback does the check instead.
		if(material != null && material.shader.name != "Custom/OneSidedTransparent")
		{
			D.log(this.mModelID + " " + this.mMaterailID + " Shader Gone");
		}
		
	}
	
	private void ChangeAfterLoadMaterial()
	{	
		// Looks up the material by mLoadingMaterialID, the id most recently set by ChangeMaterial.
		Material material = MMS.Inst.GetMaterail(mModelID, mLoadingMaterialID);
		
		if(material == null)
		{
			string name = MMS.GetMaterailName(mModelID, mLoadingMaterialID);
			D.error(name + " material not exsist!");
			return;
		}
		
		material.shader = MMS.ModelShader;
		material.color = MMS.Inst.ModelColor;
		SkinnedMeshRenderer meshRender = null;
		// The object is active only for the renderer lookup; the material is assigned after its
		// original active state has been restored.
		bool isShow = gameObject.activeInHierarchy;
		if(!isShow)
		{
			gameObject.SetActive(true);
		}
		meshRender = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if(!isShow)
		{
			gameObject.SetActive(false);
		}
		
		if(meshRender == null) 
		{
			return;
		}
		meshRender.material = material;
		mMaterailID = mLoadingMaterialID;
		
		if(material.shader.name != "Custom/OneSidedTransparent")
		{
			D.log(this.mModelID + " " + this.mMaterailID + " Shader Gone");
		}
		
		mLoadingMaterialID = 1;
	}


	#region variable
	 
	private const string MODEL_BODY_NAME = "Body";

	private int mModelID;
	private int mSkeletonID;
	private int mMaterailID;
	private int mLoadingMaterialID = 1;     // 当前正在读取的材质ID


	private GameObject mRoot;
	private GameObject mBody;

	private List<string> mAniList = new List<string>();
	private Animation mAniComp;
	
	// 动作连播状态--开始
	private TPlayAniType mReAniType = TPlayAniType.Invalid;
	private int mLoopNum;
	private float mAniTime;
	private float mDelayTime;
	//动作连播状态--结束

	private bool mIsLoaded = false;
	
	private Action mAniEndEvent;
	private float mLockTime;
	private string mAniName;

	#endregion 
} // end class


	//拖尾特效
public class MeshTrails : MonoBehaviour
{
	/// <summary>
	/// A new copy is placed every 0.05 s, taken from a pool of three copies made in Start.
	/// </summary>
	const float MAX_LIFETIME = 0.05f;
	const int MAX_TRIALS = 3;
	private GameObject[] mEffectObj;
	private GameObject mFollowObj;
	private float mLifeTime;
	private bool mInit = false;
	private Material mTrialMaterial;
	private int mObjIndex = 0;

	/// <summary>
	/// Start is a coroutine, so Update does nothing until mInit is set, after the material has
	/// loaded and the copies exist.
	/// </summary>
	IEnumerator Start()
	{
		mFollowObj = this.gameObject;
		ResObj resobj = new ResObj();
		yield return CoroutineManager.StartCoroutineEx(WelbeTec.DesignPattern.Singleton<RMS>.Inst.LoadEx("TrailsMaterial", resobj)).coroutine;

		mTrialMaterial = Instantiate(resobj.Obj) as Material;
		mEffectObj = new GameObject[MAX_TRIALS];
		GameObject rootObj = new GameObject(this.gameObject.name + "TrailsRoot");

		for(int i = 0; i < MAX_TRIALS; ++i)
		{
	    	// Each copy is a clone of this whole object, including this component.
	    	mEffectObj[i] = Instantiate(this.gameObject) as GameObject;
			mEffectObj[i].transform.parent = rootObj.transform;

			MeshTrails tempTrails = mEffectObj[i].GetComponent<MeshTrails>();
			// The MeshTrails component is removed from each copy, so the copies do not start
			// trails of their own.
			if(tempTrails)
				GameObject.Destroy(tempTrails);

			mEffectObj[i].transform.localRotation = Quaternion.Euler(Vector3.zero);

			SkinnedMeshRenderer effectRender = mEffectObj[i].GetComponentInChildren<SkinnedMeshRenderer>();
			effectRender.material = mTrialMaterial;

		  	// The copy's child named ShadowPlane_01 is destroyed, and the copy stays hidden until
		  	// SetEffectObj shows it.
		  	DeleteShadows(i);
		  	mEffectObj[i].SetActive(false);
		}
		
		mInit = true;
  	}
	
	private bool CheckIndex(int index)
	{
		if((index < 0) || (index >= MAX_TRIALS))
			return false;
		return true;
	}
	
	private void DeleteShadows(int index)
	{
		if (!CheckIndex(index))
			return;
		
		Transform planeTransform = mEffectObj[index].transform.FindChild("ShadowPlane_01");
		if(planeTransform)
			GameObject.Destroy(planeTransform.gameObject);
	}
	
	private void SetEffectObj(int index)
	{
		if (!CheckIndex(index))
			return;
		
		// The copy takes the followed object's current pose and stays there, and the copies placed
		// in turn form the trail.
		mEffectObj[index].transform.position = mFollowObj.transform.position;
		mEffectObj[index].transform.rotation = mFollowObj.transform.rotation;
		
		mEffectObj[index].SetActive(true);
		
		CloseTimer closeTimer = mEffectObj[index].GetComponent<CloseTimer>();
		if(!closeTimer)
			closeTimer = mEffectObj[index].AddComponent<CloseTimer>();
		
		// An existing CloseTimer is reused rather than added again, so a copy shown more than once
		// never has two.
		closeTimer.CloseTime = 2.0f;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!mInit)
			return;
  		mLifeTime += Time.deltaTime;
		
		// The index runs 0 to 4 and then wraps. CheckIndex rejects 3 and 4, so in each cycle of
		// five ticks only the first three place a copy.
		if(mLifeTime >= MAX_LIFETIME)
		{
			SetEffectObj(mObjIndex);
			mLifeTime = 0;
			mObjIndex++;
			if(mObjIndex >= 5)
				mObjIndex = 0;
		}
	}

	void OnDestroy()
	{
		if(mInit)
		{
			// The root is found through the first copy's parent, since Start made it the parent of
			// every copy.
			GameObject rootObj = mEffectObj[0].transform.parent.gameObject;

			for(int i = 0; i < mEffectObj.Length; ++i)
				Destroy(mEffectObj[i]);
			Destroy(rootObj);
		}
	}
}

public class ModelFadeIn : MonoBehaviour {
	
	#region variables
	private SkinnedMeshRenderer mSkinnedRender;
	private float mOriAphla;
	private bool mIsInit = false;
	#endregion
	
	void Awake() {
		// The fade starts from Awake only when a SkinnedMeshRenderer is found and its material
		// colour can be read; otherwise FadeIn exits at once.
		mSkinnedRender = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		
		if(mSkinnedRender) {
			try {
				mOriAphla = mSkinnedRender.material.color.a;
				mIsInit = true;
				CoroutineManager.StartCoroutineEx(FadeIn(2f));
			}
			catch{
				D.log("material doesnt contains color");
			}
		}
	}

	public IEnumerator FadeIn(float time)
	{
		if(!mIsInit) {
			yield break;
		}
		
		// Alpha starts at 0 and rises toward the material's original alpha.
		mSkinnedRender.material.color = new Color(
			mSkinnedRender.material.color.r,
			mSkinnedRender.material.color.g,
			mSkinnedRender.material.color.b, 
			0);
		
		while(mSkinnedRender.material.color.a < mOriAphla) {
			// Each 0.02 s step adds 0.02 / time to alpha; with time 2 that is 0.01 per step, so an
			// alpha of 1 is reached after about 100 steps, about 2 s.
			float rate = 1 / time * 0.02f;

			mSkinnedRender.material.color = new Color(
				mSkinnedRender.material.color.r,
				mSkinnedRender.material.color.g,
				mSkinnedRender.material.color.b,
				mSkinnedRender.material.color.a + rate); 
			yield return new WaitForSeconds(0.02f);
		}

		// Alpha is set back exactly to the original, so the last step cannot leave it above that
		// value.
		mSkinnedRender.material.color = new Color(
			mSkinnedRender.material.color.r,
			mSkinnedRender.material.color.g,
			mSkinnedRender.material.color.b, 
			mOriAphla);
		
		// Only this component is removed; the model stays.
		Destroy(this);
	}
}

public class ModelFadeOut : MonoBehaviour {

	#region variables
	private SkinnedMeshRenderer mSkinnedRender;
	private Color mOriColor;
	private bool mIsInit = false;
	/// <summary>
	/// A safety timer in seconds that Update counts down; at zero the fade ends whatever the alpha
	/// is.
	/// </summary>
	private float mSafeyCount = DEFAULT_SAFEY_COUNT;
	private float mCountTime = DEFAULT_COUNT_TIME;
	private float mFadeOutTime = 3.0f;         // 用多长时间淡出
	private float mFadeRate;
	private float mSafetyCount;
	public System.Action EndFunc;
	public Color FadeOutColor = new Color(255, 255,255);
	private const float DEFAULT_COUNT_TIME = 0.02f;
	private const float DEFAULT_SAFEY_COUNT = 5.0f;
	#endregion
	
	public Color OriColor {
		get {return mOriColor;}
	}

	public float FadeOutTime
	{
		set
		{
			mFadeOutTime = value;
			// Setting FadeOutTime gives a per-step amount without the factor of 5 used in Awake; a
			// FadeOutTime of 2 gives 0.01 per step.
			mFadeRate = 1 / mFadeOutTime * DEFAULT_COUNT_TIME;
		}
	}
	
	void Awake() {
		mSkinnedRender = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		
		if(mSkinnedRender) {
			try {
				mOriColor = mSkinnedRender.material.color;
				// With the default 3 s this gives 1/3 × 0.02 × 5 ≈ 0.033 alpha per 0.02 s step, so
				// full alpha fades out in about 0.6 s.
				mFadeRate = 1 / mFadeOutTime * DEFAULT_COUNT_TIME * 5;
				mIsInit = true;
			}
			catch{
				D.log("material doesnt contains color");
			}
		}
	}

	/// <summary>
	/// The object is hidden before its colour is put back, so the restored colour is never seen,
	/// then EndFunc runs and the component removes itself.
	/// </summary>
	private void EndTrigger()
	{
		this.gameObject.SetActive(false);
		mSkinnedRender.material.color = mOriColor;

		if(EndFunc != null)
		{
			this.EndFunc();
		}

		GameObject.Destroy(this);
	}

	public void ResumeColor()
	{
		mSkinnedRender.material.color = mOriColor;
	}
	
	void Update() {
		if(!mIsInit) {
			return;
		}

		// This timer ends the fade after 5 s no matter what alpha has been reached, so that the
		// fade always finishes. Update returns right after EndTrigger, which destroys the
		// component.
		if(mSafeyCount <= 0f) {
			EndTrigger();
			return;
		}
		else {
			mSafeyCount -= Time.deltaTime;
		}
		
		// Every DEFAULT_COUNT_TIME seconds the colour becomes FadeOutColor's RGB with alpha
		// lowered by mFadeRate, and once alpha is at or below 0 the fade ends.
		if(mCountTime <= 0f) {
			// 不透明
			if(mSkinnedRender.material.color.a > 0) {
				mSkinnedRender.material.color = new Color(
					this.FadeOutColor.r,
					this.FadeOutColor.g,
					this.FadeOutColor.b,
					mSkinnedRender.material.color.a - mFadeRate); 
					mCountTime = DEFAULT_COUNT_TIME;
			}
			else {
				EndTrigger();
			}
		}
		else {
			mCountTime -= Time.deltaTime;
		}
	}
}

// 震屏效果
public class TrembleEffect : MonoBehaviour {

	public bool Loop;
	private Vector3 mOriPos;
	private float mPassedTime = 0f;
	private float mTotalTime = 0f;
	public float TrembleXValue = 0.01f;
	public float TrembleYValue = 0.01f;
	public float TrembleTime = 3.0f;
	public float TrembleInterval = 0.04f;

	System.Random rd = new System.Random();
	void Start () {
		// Offsets are applied to the position taken at Start, so the shakes never add up and the
		// object stays near that point.
		mOriPos = this.gameObject.transform.position;
	}
	
	private void Shake()
	{
		// Picks one of eight directions, the four axes and four diagonals, each scaled by
		// TrembleXValue and TrembleYValue.
		int dir = rd.Next(0, 8);
		
		switch(dir)
		{
		case 0:
			this.gameObject.transform.position = mOriPos + new Vector3(0, TrembleYValue);
			break;
		case 1:
			this.gameObject.transform.position = mOriPos + new Vector3(TrembleXValue, TrembleYValue);
			break;
		case 2:
			this.gameObject.transform.position = mOriPos + new Vector3(TrembleXValue, 0);
			break;
		case 3:
			this.gameObject.transform.position = mOriPos + new Vector3(TrembleXValue, -TrembleYValue);
			break;
		case 4:
			this.gameObject.transform.position = mOriPos + new Vector3(0, -TrembleYValue);
			break;
		case 5:
			this.gameObject.transform.position = mOriPos + new Vector3(-TrembleXValue, -TrembleYValue);
			break;
		case 6:
			this.gameObject.transform.position = mOriPos + new Vector3(-TrembleXValue, 0);
			break;
		case 7:
			this.gameObject.transform.position = mOriPos + new Vector3(-TrembleXValue, TrembleYValue);
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// With Loop set, the object shakes every frame and never stops; otherwise it shakes once
		// per TrembleInterval and removes itself after TrembleTime.
		if(Loop) {
			Shake();
		}
		else {
			mPassedTime += Time.deltaTime;
			mTotalTime += Time.deltaTime;
			
			if(mPassedTime > TrembleInterval) {
				mPassedTime = 0f;
				Shake();
			}
			
			if(mTotalTime > TrembleTime) {
				GameObject.Destroy(this);			
			}
		}
	}
}

/// <summary>
/// Keeps at most one preview model: each load releases the previous one through MMS before asking
/// for a new one.
/// </summary>
public class UIModelViewer : WelbeTec.DesignPattern.Singleton<UIModelViewer> {
	private Shader UIViewShader;
	private CMController MainModel;
	private bool LoadComplete;
	
	private readonly Vector3 DefalutPos 		= new Vector3(0,0,   150);
	private readonly Vector3 DefalutScale 	    = new Vector3(150,150,150);
	
	private void LoadShader() {
		if(!UIViewShader) {
			// The shader is looked up once and then reused on later loads.
			UIViewShader = Shader.Find("Custom/OneSideRAfterUI");
		}
	}
	
	private IEnumerator Load(ushort modelID,Vector3 pos,Vector3 rot) {
		
		LoadShader();
		
		LoadComplete = false;
		// The previous preview is released, whether or not it had finished loading.
		if(MainModel != null) {
			MMS.Inst.DelInGameModel(MainModel);
		}
		// The id is split in two: the remainder modulo 10000 is passed as the model id and the
		// quotient as a byte; 31005 gives 1005 and 3.
		LoadModelInfo info = new LoadModelInfo(modelID%10000,Vector3.zero,Vector3.zero,Vector3.one,(byte)(modelID/10000));

		MainModel = MMS.Inst.LoadModelEx(info);
		
		// Waits until MMS marks the model as loaded; setting shader, parent or pose earlier would
		// act on a model that is not ready.
		yield return CoroutineUtil.WaitBool(() => {
			return MainModel.isLoaded;
		});
		
		MainModel.ChangeShader(UIViewShader);
		// The model is parented to the UI camera and given the world position first. Its local z
		// is then replaced by 150, so its distance in front of the camera is fixed while x and y
		// follow pos.
		MainModel.transform.parent   = MonoSingleton<UIManager>.Inst.UICameraObj.transform;
		MainModel.transform.position = pos;
		MainModel.Rotation           = rot;
		
		//设置在屏幕中的位置
		Vector3 localpos = MainModel.transform.localPosition;
		MainModel.transform.localPosition = new Vector3(localpos.x,localpos.y,DefalutPos.z);
		MainModel.transform.localScale    = DefalutScale;
		
		LoadComplete = true;
	}
	
	public void LoadModel(ushort modelID,Vector3 pos,Vector3 rot) {
		CoroutineManager.StartCoroutineEx(Load(modelID,pos,rot));
	}
	
	/// <summary>
	/// These setters use MainModel directly, so they act on whichever model the last LoadModel call
	/// requested, even if it is still loading.
	/// </summary>
	public void ModelRotate(Vector3 rot) {
		MainModel.Rotation = rot;
	}
	
	public void ModelScale(Vector3 scal) {
		MainModel.Scale = scal;
	}
	
	public void ModelShow(bool isShow) {
		MainModel.Visible = isShow;
	}
}
