/*
 * A test harness for the battle scene: Start waits for resource data, collects model and effect
 * names into static lists, sets up the battle course and camera, then loads two models and a hit
 * effect. OnGUI draws buttons each frame to pick models, an animation, the close or ranged mode
 * and effects, and starts coroutines that tween, animate and spawn pooled effects. The isPlaying
 * flag, set when an attack or effect test begins and cleared when it ends, hides both action
 * buttons so runs do not overlap. Effect pools are cached by name in mEffectDic and loaded on
 * first use.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// バトルシーン組み込み確認用スクリプト
/// </summary>
public class BattleTestScene : MonoBehaviour
{
    /// <summary>
    /// Folder under Application.dataPath whose file names supply the effect list; it must exist, or
    /// Directory.GetFiles throws during Start.
    /// </summary>
    private const string PATH_MODEL = "/FirstData/Resources/Effect/";

    /// <summary>
    /// Static, so both lists outlive this component; a second Start in the same session appends to
    /// what is already there.
    /// </summary>
    public static List<string> ModelNameList = new List<string>();
    public static List<string> EffectNameList = new List<string>();

    private string[] _Folders;
    //Area高度
    private float modAreaHeight;

    private Vector2 mMyModelScPos;
    private Vector2 mRivalModelScPos;
    private Vector2 mAnimationScPos;
    private Vector2 mEffectScPos;

    private string mMyModelName;
    private CMController mMyModel;
    private string mRivalModelName;
    private CMController mRivalModel;

    /// <summary>
    /// Cache of loaded pools keyed by effect name; each name is loaded once and every later play
    /// reuses its pool.
    /// </summary>
    private Dictionary<string, EffectPool> mEffectDic = new Dictionary<string, EffectPool>();
    private TPlayAniType mAnimationClip;
    private string mAttackEffectName;

    private AttackType mAttackType;
    private enum AttackType
    {
        Close = 1,
        Fat = 2,
    }

    /// <summary>
    /// Cycled by SelectEffectPoint; TestEffect only tells SceneMiddle apart from the other two
    /// values.
    /// </summary>
    private EffectPointType effectType;
    private enum EffectPointType
    {
        Model = 0,
        FBattlePoint = 1,
        SceneMiddle = 2,
    }

    public BattleCour cour = new BattleCour();

    /// <summary>
    /// Order matters: names must be collected before index 0 of either list is read, and cour.Init
    /// must finish before its camera and character points are used.
    /// </summary>
    private IEnumerator Start()
    {
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.RD.StartLoad()).coroutine;
        CheckBattleDataInRMSData();
        yield return CoroutineManager.StartCoroutineEx(cour.Init()).coroutine;
        // The long-to-short side ratio picks the field of view: 1920x1080 gives 1.78, so 28;
        // 1024x768 gives 1.33, so 32.
        var max = Math.Max(Screen.width, Screen.height);
        var min = Math.Min(Screen.width, Screen.height);
        var Aspect = (float)max / (float)min;
        if (Aspect >= 1.5f)
        {
            cour.BattleSceneCon.BattleCamera.fieldOfView = 28;
        }
        else
        {
            cour.BattleSceneCon.BattleCamera.fieldOfView = 32;
        }
        yield return CoroutineManager.StartCoroutineEx(cour.ChangeBattleScene(3)).coroutine;

        // Both sides start with the first model name, so an empty ModelNameList throws here.
        mMyModelName = ModelNameList[0];
        yield return CoroutineManager.StartCoroutineEx(LoadModel(mMyModelName, 0)).coroutine;

        mRivalModelName = ModelNameList[0];
        yield return CoroutineManager.StartCoroutineEx(LoadModel(mRivalModelName, 1)).coroutine;

        // If this effect fails to load, nothing is added to the cache and the lookup below throws.
        yield return CoroutineManager.StartCoroutineEx(LoadEffect("E00002")).coroutine;
        mHitEffect = mEffectDic["E00002"];

        mAnimationClip = TPlayAniType.Attack;
        mAttackEffectName = EffectNameList[0];
        PlayEffect = EffectNameList[0];
        mAttackType = AttackType.Close;
    }

    private bool isPlaying;

    /// <summary>
    /// 攻撃開始
    /// </summary>
    private void StartAttack()
    {
        isPlaying = true;
        if (mAttackType == AttackType.Close)
        {
            var oriPos = mMyModel.gameObject.transform.position;
            var rivalPos = mRivalModel.gameObject.transform.position;
            // Subtracting (-1.3, 0, 0) adds 1.3 on x, so the attacker stops beside the rival
            // instead of on top of it.
            rivalPos = rivalPos - new Vector3(-1.3f, 0, 0);

            mMyModel.PlayAni(TPlayAniType.Idle);
            // The attack only begins once the 0.2 s approach tween completes; oriPos is captured
            // first so PlayAttack can tween the model back.
            HOTween.To(mMyModel.gameObject.transform, 0.2f, new TweenParms()
                .Prop("position", rivalPos).Ease(EaseType.EaseInQuad).OnComplete(((TweenEvent tEve) =>
            {
                CoroutineManager.StartCoroutineEx(PlayAttack(oriPos));
            })));
        }
        else
        {
            CoroutineManager.StartCoroutineEx(PlayDisAttack());
        }

    }

    /// <summary>
    /// RMSから入っているデータを確認する
    /// </summary>
    private void CheckBattleDataInRMSData()
    {
        // Every resource key is checked, and only names shaped like a model id are kept.
        var keys = new string[RMS.Inst.RD.ResDataAy().Count];
        RMS.Inst.RD.ResDataAy().Keys.CopyTo(keys, 0);

        for (int i = 0; i < keys.Length; i++)
        {
            AddIsModelName(keys[i]);
        }

        var path = Application.dataPath + PATH_MODEL;
        var files = System.IO.Directory.GetFiles(path);
        foreach (var file in files)
        {
            // The first six characters after the folder path become the effect name, so a file and
            // its .meta file give the same entry and Contains keeps one. A file name shorter than
            // six characters makes Substring throw.
            var s = file.Substring(path.Length, 6);
            if (!EffectNameList.Contains(s))
            {
                EffectNameList.Add(s);
            }
        }
    }

    private EffectPool mHitEffect;
    /// <summary>
    /// エフェクト読み込み
    /// </summary>
    private IEnumerator LoadEffect(string name)
    {
        // A name already cached returns at once without loading anything.
        if (!mEffectDic.ContainsKey(name))
        {
            var pool = new EffectPool();
            var obj = Resources.Load(string.Format("{0}/{1}", "Effect", name));
            // On failure the coroutine just ends; callers that then index mEffectDic with this
            // name get a KeyNotFoundException.
            if (!obj)
            {
                D.log("EffectLoad Occurs Error");
                yield break;
            }
            yield return null;
            pool.Init(obj as GameObject);
            yield return CoroutineManager.StartCoroutineEx(pool.LoadAudio()).coroutine;

            mEffectDic.Add(name, pool);
        }
    }

    public bool CheckModelNameExisit(string modelName)
    {
        return ModelNameList.Contains(modelName);
    }

    /// <summary>
    /// modelがあるかどうか調べる
    /// </summary>
    public void AddIsModelName(string modelName)
    {
        // Accepts 'C' plus five digits: "C00123" is added, while "E00002" and "C0012A" are not.
        // Index 0 is read before the length test, so an empty string throws. Repeated names are
        // not filtered here.
        if (modelName[0] != 'C')
            return;
        if (modelName.Length != 6)
            return;
        for (int i = 1; i < modelName.Length; i++)
        {
            var keta = modelName[i];
            if (!"0123456789".Contains(keta.ToString()))
            {
                return;
            }
        }
        ModelNameList.Add(modelName);
    }

    /// <summary>
    /// 自分から攻撃を仕掛ける
    /// </summary>
    private IEnumerator PlayAttack(Vector3 oriPos)
    {
        mMyModel.PlayAni(mAnimationClip);
        // Waits until 0.5 s into the attack animation before the effects appear.
        yield return new WaitForSeconds(0.5f);//エフェクト発動のタイミングを取る

        yield return CoroutineManager.StartCoroutineEx(LoadEffect(mAttackEffectName)).coroutine;
        var pool = mEffectDic[mAttackEffectName];
        var effect = pool.Play();
        mRivalModel.AddEffectToPoint(string.Empty, effect.gameObject);
        mRivalModel.PlayAni(TPlayAniType.Hit, TPlayAniType.Idle);
        mRivalModel.AddEffectToPoint(string.Empty, mHitEffect.Play().gameObject);
        // The return trip waits for the attacker's selected animation to finish.
        yield return CoroutineUtil.WaitBool(() =>
        {
            return !mMyModel.IsPlayAni(mAnimationClip);
        });

        HOTween.To(mMyModel.gameObject.transform, 0.2f, new TweenParms()
                .Prop("position", oriPos).Ease(EaseType.EaseInQuad));
        // Matches the 0.2 s return tween, so isPlaying clears only once the model is back in
        // place.
        yield return new WaitForSeconds(0.2f);
        isPlaying = false;
    }

    /// <summary>
    /// 遠距攻撃
    /// </summary>
    private IEnumerator PlayDisAttack()
    {
        mMyModel.PlayAni(mAnimationClip);
        yield return new WaitForSeconds(0.5f);
        yield return CoroutineManager.StartCoroutineEx(LoadEffect(mAttackEffectName)).coroutine;
        var pool = mEffectDic[mAttackEffectName];
        var effect = pool.Play();
        mRivalModel.AddEffectToPoint(string.Empty, effect.gameObject);
        mRivalModel.PlayAni(TPlayAniType.Hit, TPlayAniType.Idle);
        mRivalModel.AddEffectToPoint(string.Empty, mHitEffect.Play().gameObject);
        yield return CoroutineUtil.WaitBool(() =>
        {
            return !mMyModel.IsPlayAni(mAnimationClip);
        });
        isPlaying = false;
    }

    /// <summary>
    /// typeが0だったら自分、1だったら対戦相手
    /// </summary>
    private IEnumerator LoadModel(string modelName, byte type)
    {
        // type 0 targets mMyModel and any other value targets mRivalModel; the existing model is
        // destroyed before the new one loads.
        var obj = type == 0 ? mMyModel : mRivalModel;
        if (obj)
        {
            GameObject.Destroy(obj.gameObject);
        }
        // Drops the leading letter and parses the rest, so "C00123" gives id 123; a name whose
        // tail is not an integer throws.
        var id = int.Parse(modelName.Substring(1));
        var info = new LoadModelInfo(id, Vector3.zero, Vector3.zero, Vector3.one);
        obj = MMS.Inst.LoadModelEx(info);
        // The field still refers to the destroyed model until loading finishes and the assignment
        // below runs.
        yield return CoroutineUtil.WaitBool(() =>
        {
            return obj.isLoaded;
        });
        // The own model goes on character point 0 and the rival on point 9, then the local
        // transform is reset so it sits exactly on that point.
        obj.gameObject.transform.parent = cour.BattlePos.CharacterPointAy[type == 0 ? 0 : 9].transform;
        obj.gameObject.transform.localPosition = Vector3.zero;
        obj.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        obj.gameObject.transform.localScale = Vector3.one;
        {
            if (type == 0)
            {
                mMyModel = obj;
            }
            else
            {
                mRivalModel = obj;
            }
        }
    }

    /// <summary>
    /// 選択されたエフェクトを展開
    /// </summary>
    private IEnumerator TestEffect()
    {
        isPlaying = true;
        yield return CoroutineManager.StartCoroutineEx(LoadEffect(PlayEffect)).coroutine;
        var pool = mEffectDic[PlayEffect];
        // SceneMiddle plays the effect at the pool's local origin; the other two point types share
        // the branch that alternates between models.
        if (effectType == EffectPointType.SceneMiddle)
        {
            var effect = pool.Play();
            effect.transform .localPosition = Vector3.zero;
        }
        else
        {
            if (mEffectTarget)
            {
                var effect = pool.Play();
                effect.transform.localPosition = Vector3.zero;
                effect.transform.position = mMyModel.transform.position;
            }
            else
            {
                var rivaleffect = pool.Play();
                rivaleffect.transform.localPosition = Vector3.zero;
                rivaleffect.transform.position = mRivalModel.transform.position;
            }
            // mEffectTarget starts false, so the first test lands on the rival and the next on the
            // own model.
            mEffectTarget = !mEffectTarget;
        }
        isPlaying = false;
    }

    /// <summary>
    /// モデル名を表示、切り替える
    /// </summary>
    private void DrawModelName()
    {
        if (ModelNameList.Count == 0)
            return;

        // One 26-pixel row per name plus one for the label, capped at 200: 3 models give 104, and
        // 10 give 286, cut to 200.
        modAreaHeight = (ModelNameList.Count + 1) * 26;    //26 1スペースを使用します。←改行すると　 +1 になる。スペースエリアを計算に追加しなかった場合、箇条書きよけられたAreaが表示されなくなります。
        modAreaHeight = Mathf.Min(modAreaHeight, 200);
        // The area is 26 pixels taller than the scroll view to leave room for the label above it.
        GUILayout.BeginArea(new Rect(0, Screen.height - 200, Screen.height - 50, modAreaHeight + 26));

        GUILayout.Label("自己: " + mMyModelName);
        mMyModelScPos = GUILayout.BeginScrollView(mMyModelScPos, GUILayout.Width(120), GUILayout.Height(modAreaHeight));
        foreach (var name in ModelNameList)
        {
            if (GUILayout.Button(name))
            {
                mMyModelName = name;
                CoroutineManager.StartCoroutineEx(LoadModel(mMyModelName, 0));
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        modAreaHeight = modAreaHeight + 26;
    }
    /// <summary>
    /// モデル名を表示、切り替える
    /// </summary>
    private void DrawRivalModelName()
    {
        if (ModelNameList.Count == 0)
            return;

        modAreaHeight = (ModelNameList.Count + 1) * 26;    //26 1スペースを使用します。←改行すると　 +1になる。スペースエリアを計算に追加しなかった場合、箇条書きよけられたAreaが表示されなくなります。
        modAreaHeight = Mathf.Min(modAreaHeight, 200);
        GUILayout.BeginArea(new Rect(120, Screen.height - 200, Screen.height - 50, modAreaHeight + 26));

        GUILayout.Label("對手: " + mRivalModelName);
        mRivalModelScPos = GUILayout.BeginScrollView(mRivalModelScPos, GUILayout.Width(120), GUILayout.Height(modAreaHeight));
        foreach (var name in ModelNameList)
        {
            if (GUILayout.Button(name))
            {
                mRivalModelName = name;
                CoroutineManager.StartCoroutineEx(LoadModel(mRivalModelName, 1));
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        modAreaHeight = modAreaHeight + 26;
    }

    /// <summary>
    /// 近距が遠距かの判断
    /// </summary>
    private void ChooseAttackMode()
    {
        var n = mAttackType == AttackType.Close ? "近戰" : "遠程";
        // Toggles between Close and Fat; any value other than Close is treated as ranged by
        // StartAttack.
        if (GUI.Button(new Rect(240, Screen.height - 200, 120, 26), n))
        {
            if (mAttackType == AttackType.Close)
                mAttackType = AttackType.Fat;
            else
                mAttackType = AttackType.Close;
        }
    }

    /// <summary>
    /// 攻撃アニメーション
    /// </summary>
    private void DrawSelectAnimation()
    {
        // Fixed at six 26-pixel rows, so the cap at 200 leaves it at 156.
        modAreaHeight = 156;    //26 1スペースを使用します。←改行すると　 +1になる。スペースエリアを計算に追加しなかった場合、箇条書きよけられたAreaが表示されなくなります。
        modAreaHeight = Mathf.Min(modAreaHeight, 200);
        // Starts 26 pixels below the other columns, leaving room for the mode button drawn above
        // it at the same x.
        GUILayout.BeginArea(new Rect(240, Screen.height - 174, Screen.height - 50, modAreaHeight + 26));

        GUILayout.Label("動作: " + mAnimationClip.ToString());
        mAnimationScPos = GUILayout.BeginScrollView(mAnimationScPos, GUILayout.Width(120), GUILayout.Height(modAreaHeight));
        var keys = Enum.GetValues(typeof(TPlayAniType));
        for (int i = 0; i < keys.Length; i++)
        {
            var name = (TPlayAniType)keys.GetValue(i);
            if (GUILayout.Button(name.ToString()))
            {
                mAnimationClip = name;
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        modAreaHeight = modAreaHeight + 26;
    }

    /// <summary>
    /// 攻撃エフェクトの選択的用
    /// </summary>
    private void DrawEffectSelect()
    {
        if (EffectNameList.Count == 0)
            return;

        modAreaHeight = (EffectNameList.Count + 1) * 26;    //26 1スペースを使用します。←改行すると　 +1になる。スペースエリアを計算に追加しなかった場合、箇条書きよけられたAreaが表示されなくなります。
        modAreaHeight = Mathf.Min(modAreaHeight, 200);
        GUILayout.BeginArea(new Rect(360, Screen.height - 200, Screen.height - 50, modAreaHeight + 26));

        GUILayout.Label("攻擊特效: " + mAttackEffectName);
        // This scroll position is shared with DrawEffectTest, so scrolling either list moves both.
        mEffectScPos = GUILayout.BeginScrollView(mEffectScPos, GUILayout.Width(120), GUILayout.Height(modAreaHeight));
        foreach (var name in EffectNameList)
        {
            if (GUILayout.Button(name))
            {
                mAttackEffectName = name;
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        modAreaHeight = modAreaHeight + 26;
    }

    /// <summary>
    /// 攻撃開始のボタン
    /// </summary>
    private void AttackButton()
    {
        // The button is not drawn at all while a run is in progress, which blocks overlapping
        // attacks.
        if (isPlaying)
            return;

        if (GUI.Button(new Rect(480, Screen.height - 120, 120, 26), "Fight!!"))
        {
            StartAttack();
        }
    }

    /// <summary>
    /// エフェクトテスト特定の場所につかう
    /// </summary>
    private bool mEffectTarget;
    /// <summary>
    /// Name of the effect used by TestEffect, set from the test list and first set to the first
    /// effect name in Start.
    /// </summary>
    private string PlayEffect;

    /// <summary>
    /// テストエフェクト名を表示、切り替える
    /// </summary>
    private void DrawEffectTest()
    {
        if (EffectNameList.Count == 0)
            return;

        modAreaHeight = (EffectNameList.Count + 1) * 26;    //26 1スペースを使用します。←改行すると　 +1になる。スペースエリアを計算に追加しなかった場合、箇条書きよけられたAreaが表示されなくなります。
        modAreaHeight = Mathf.Min(modAreaHeight, 200);
        GUILayout.BeginArea(new Rect(600, Screen.height - 200, Screen.height - 50, modAreaHeight + 26));

        GUILayout.Label("測試特效: " + PlayEffect);
        mEffectScPos = GUILayout.BeginScrollView(mEffectScPos, GUILayout.Width(120), GUILayout.Height(modAreaHeight));
        foreach (var name in EffectNameList)
        {
            if (GUILayout.Button(name))
            {
                PlayEffect = name;
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        modAreaHeight = modAreaHeight + 26;
    }

    /// <summary>
    /// エフェクトテストのボタン
    /// </summary>
    private void EffectTestButton()
    {
        if (isPlaying)
            return;

        if (GUI.Button(new Rect(720, Screen.height - 120, 120, 26), "特效測試!!"))
        {
            // Starts the effect test only when isPlaying is false, the same guard used by
            // AttackButton.
            CoroutineManager.StartCoroutineEx(TestEffect());
        }
    }

    /// <summary>
    /// エフェクトの位置選択
    /// </summary>
    private void SelectEffectPoint()
    {
        if (GUI.Button(new Rect(720, Screen.height - 200, 120, 26), effectType.ToString()))
        {
            // Steps Model, FBattlePoint, SceneMiddle and wraps back to Model once the value passes
            // 2.
            effectType++;
            if ((int)effectType > 2)
                effectType = EffectPointType.Model;
        }
    }

    /// <summary>
    /// Redrawn on every GUI event; each draw method recomputes modAreaHeight for itself, so the
    /// order here only sets how the controls are laid out on screen.
    /// </summary>
    private void OnGUI()
    {
        DrawModelName();
        DrawRivalModelName();
        ChooseAttackMode();
        DrawSelectAnimation();
        DrawEffectSelect();
        AttackButton();
        DrawEffectTest();
        EffectTestButton();
        SelectEffectPoint();
    }
}
