/*
 * Keeps the game's 2D UI under the UI camera: it loads UI prefabs and atlases in coroutines,
 * records the loaded UI components, buttons, labels, sprites, fonts and atlases by id or name, and
 * runs page navigation. NextPage, LastPage and InsteadOfLast change a static stack of page
 * entries, closing the page they leave and reopening the one on top through OpenUI. OpenUI shows a
 * UI that is already registered, or otherwise only starts LoadUI, which instantiates the prefab
 * and registers it under its own UINum. A second static stack holds UI ids waiting to be opened
 * one at a time by OpenWaitUI. The staged Load coroutines run in sequence, and each ends with
 * RMS.ClearUnUseData.
 */
#define DEBUG_LEVEL_ERROR
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using WelbeTec.DesignPattern;


public partial class UIManager : MonoSingleton<UIManager>
{
  /// <summary>
  /// Camera object found in Init; this manager is parented under it.
  /// </summary>
  GameObject mUICamObj;
  GameObject mThisGameObject;
  /// <summary>
  /// Button objects by button id; the first registration for an id is kept.
  /// </summary>
  public Dictionary<int, GameObject> mBtnAy = new Dictionary<int, GameObject>();
  /// <summary>
  /// Loaded UI components keyed by their BaseUI.UINum; only LoadUI and LoadResources add entries,
  /// and every lookup here casts the values to BaseUI.
  /// </summary>
  Dictionary<int, Component> mComAy = new Dictionary<int, Component>();
  Dictionary<int, UILabel> mLabelAy = new Dictionary<int, UILabel>();
  Dictionary<int, UISprite> mSpriteAy = new Dictionary<int, UISprite>();
  /// <summary>
  /// Atlases collected by LoadAtlas, keyed by atlas name.
  /// </summary>
  Dictionary<string, UIAtlas> mAtlasAy = new Dictionary<string, UIAtlas>();
  /// <summary>
  /// Fonts taken from registered labels, keyed by font name; the first font seen for a name is
  /// kept.
  /// </summary>
  Dictionary<string, UnityEngine.Object> mFontAy = new Dictionary<string, UnityEngine.Object>();

  /// <summary>
  /// Navigation stack whose top is the page currently shown; being static, it belongs to the type
  /// rather than to any one instance.
  /// </summary>
  private static Stack<sStackInfo> mMyStack = new Stack<sStackInfo>();
  /// <summary>
  /// UI ids waiting to be opened by OpenWaitUI, most recently added on top.
  /// </summary>
  private static Stack<int> mWaitStack = new Stack<int>();
  private struct sStackInfo
  {
    public int Index;
    /// <summary>
    /// Arguments handed to BaseUI.Show when the page is reopened.
    /// </summary>
    public int[] Page;
  };
  /// <summary>
  /// Mirrors the stack top after each navigation step and is reset to default when LastPage finds
  /// the stack empty.
  /// </summary>
  private sStackInfo mCurrentPage = new sStackInfo();
  /// <summary>
  /// Last page closed by navigation; its Index is 0 until any page has been closed.
  /// </summary>
  private sStackInfo mLastPage = new sStackInfo();

  /// <summary>
  /// Mask entries; CheckUIMask removes from it and GetMostTopMaskPos reads it.
  /// </summary>
  private List<MaskUI> mMaskUIAy = new List<MaskUI>();

  public struct MaskUI
  {
    public int UINum;
    public float LocalPostionZ;
  };

  void Awake()
  {
    mThisGameObject = gameObject;
  }

  /// <summary>
  /// GameObject.Find returns null when the path is absent, so the camera must already exist at "UI
  /// Root (2D)/Camera" before Init runs.
  /// </summary>
  protected override void Init()
  {
    mUICamObj = GameObject.Find("UI Root (2D)/Camera");
    gameObject.transform.parent = mUICamObj.transform;
    // Places the manager 320 units along the camera's local forward axis.
    gameObject.transform.localPosition = Vector3.forward * 320f;
    gameObject.transform.localScale = Vector3.one;

  }

  /// <summary>
  /// Counts down in 0.1 s steps and then calls endEvent; e.g. time 0.25 goes 0.15, 0.05, -0.05 over
  /// three waits (about 0.3 s), while time ≤ 0 calls endEvent on the first step with no wait.
  /// </summary>
  public static IEnumerator EasyCountFun(float time, System.Action endEvent)
  {
    while (time > 0)
    {
      time -= 0.1f;
      yield return new WaitForSeconds(0.1f);
    }
    endEvent();
  }

  public override string ResName { get { return "UIManager"; } }

  public GameObject UICameraObj { get { return mUICamObj; } }
  public GameObject ThisGameObject { get { return mThisGameObject; } }
  /// <summary>
  /// Returns null for a UI that has not finished loading yet.
  /// </summary>
  public Component GetUIComponent(int key)
  {
    if (!mComAy.ContainsKey(key))
    {
      return null;
    }
    return mComAy[key];
  }

  /// <summary>
  /// False for unloaded UIs; activeSelf reflects only this object's own flag, not whether its
  /// parents are active.
  /// </summary>
  public bool IsUIVisible(int key)
  {
    if (!mComAy.ContainsKey(key))
    {
      return false;
    }
    return mComAy[key].gameObject.activeSelf;
  }

  /// <summary>
  /// Removes the first mask entry whose UINum matches, and hides the loading mask only when that
  /// removal leaves the list empty; an empty list or no match changes nothing.
  /// </summary>
  public void CheckUIMask(int UINum)
  {
    if (mMaskUIAy.Count <= 0)
    {
      return;
    }
    #region 判斷是否有在Mask遮罩陣列中，有的話需移除，如果蔓數全部，則隱藏Mask
    if (mMaskUIAy.Count > 0)
    {

      // 根據UINum找到對應的遮罩
      for (int i = 0; i < mMaskUIAy.Count; i++)
      {
        if (mMaskUIAy[i].UINum == UINum)
        {
          mMaskUIAy.RemoveAt(i);
          //檢查是否依然有遮罩，若無則關閉
          if (mMaskUIAy.Count > 0)
          {

          }
          else
          {
            MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
          }
          // Stopping after RemoveAt means one call removes at most one entry, so duplicate UINum
          // entries need one CloseUI each.
          break;
        }
      }
    }
    else
    {
      MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
    }
    #endregion

  }

  /// <summary>
  /// Returns the smallest Z among the entries, but with two or more it starts from 0: Z values 5
  /// and 3 give 0, and -2 and -7 give -7; a single entry returns its own value, e.g. 5, and an
  /// empty list gives 0.
  /// </summary>
  public float GetMostTopMaskPos()
  {
    float mostTopValue = 0;
    if (mMaskUIAy.Count > 1)
    {
      for (int i = 0; i < mMaskUIAy.Count; i++)
      {
        if (mMaskUIAy[i].LocalPostionZ < mostTopValue)
        {
          mostTopValue = mMaskUIAy[i].LocalPostionZ;
        }
      }
    }
    else if (mMaskUIAy.Count == 1)
    {
      mostTopValue = mMaskUIAy[0].LocalPostionZ;
    }
    return mostTopValue;
  }

  /// <summary>
  /// Closes the current top page but leaves it on the stack, then pushes and opens the new one:
  /// stack [A], NextPage(B, 1) gives [A, B(1)] with A hidden and B shown with page 1.
  /// </summary>
  void NextPageHandle(int index, params int[] page)
  {
    // Only FormatException and OverflowException are caught and written to the console; any other
    // exception propagates, and the stack keeps whatever change was already made.
    try
    {
      if (mMyStack.Count > 0)
      {
        mLastPage = mMyStack.Peek();
        CloseUI(mLastPage.Index);
      }

      sStackInfo info = new sStackInfo();
      info.Index = index;
      info.Page = page;
      mMyStack.Push(info);

      mCurrentPage = mMyStack.Peek();
      OpenUI(index, page);
    }
    catch (System.FormatException e)
    {
      Console.WriteLine("FormatException :" + e.Message);
    }
    catch (OverflowException o)
    {
      Console.WriteLine("overflowException :" + o.Message);
    }
  }

  /// <summary>
  /// With two or more entries the top is popped and closed, then the new top is reopened with its
  /// stored Page; e.g. [Main, Bag] closes Bag and shows Main again. A single entry is never popped
  /// and is simply shown again.
  /// </summary>
  void LastPageHandle()
  {
    try
    {
      if (mMyStack.Count > 0)
      {
        if (mMyStack.Count > 1)
        {
          mLastPage = mMyStack.Pop();
          CloseUI(mLastPage.Index);
        }

        sStackInfo info = mMyStack.Peek();
        mCurrentPage = info;
        OpenUI(info.Index, info.Page);
      }
      else
      {
        // Empty stack: logs the last current index and resets the current page to default.
        D.log("首頁:" + mCurrentPage.Index);
        mCurrentPage = new sStackInfo();
      }
    }
    catch (System.FormatException e)
    {
      Console.WriteLine("FormatException :" + e.Message);
    }
    catch (OverflowException o)
    {
      Console.WriteLine("overflowException :" + o.Message);
    }
  }

  /// <summary>
  /// Replaces the top page: [A, B] with InsteadOfLast(C) closes B and leaves [A, C] with C opened;
  /// on an empty stack it just pushes and opens.
  /// </summary>
  void InsteadOfLastHandle(int index, params int[] page)
  {
    try
    {
      if (mMyStack.Count > 0)
      {
        mLastPage = mMyStack.Pop();
        CloseUI(mLastPage.Index);
      }

      sStackInfo info = new sStackInfo();
      info.Index = index;
      info.Page = page;
      mMyStack.Push(info);

      mCurrentPage = mMyStack.Peek();
      OpenUI(index, page);
    }
    catch (System.FormatException e)
    {
      Console.WriteLine("FormatException :" + e.Message);
    }
    catch (OverflowException o)
    {
      Console.WriteLine("overflowException :" + o.Message);
    }
  }

  void PrintStack()
  {
  }

  public int GetlastPage()
  {
    return mLastPage.Index;
  }

  /// <summary>
  /// Only the sprite registry is cleared; buttons, labels, fonts, atlases and loaded UIs stay.
  /// </summary>
  void DeleteData()
  {
    mSpriteAy.Clear();
  }

  /// <summary>
  /// True for text int.TryParse accepts, such as "42" or "-7"; false for null, "", "4.2" or values
  /// outside the int range.
  /// </summary>
  bool CheckIsNumber(string checkString)
  {
    int r = 0;
    return int.TryParse(checkString, out r);
  }

  public void NextPage(int index, params int[] page)
  {

    // When SwitchSys blocks the UI, text 160451 is shown and the stack is left unchanged.
    if (!SwitchSys.Inst.CheckUI(index))
    {
      GMessage.Inst.ShowCentralMsg(GTextConst.Inst[160451]);
      return;
    }
    NextPageHandle(index, page);
    PrintStack();
  }

  public void LastPage()
  {

    LastPageHandle();
    PrintStack();
  }

  /// <summary>
  /// No SwitchSys check is made here before the stack changes; the only check is the one inside
  /// OpenUI.
  /// </summary>
  public void InsteadOfLast(int index, params int[] page)
  {
    InsteadOfLastHandle(index, page);
    PrintStack();
  }

  public void OpenMainUI()
  {
    NextPage((int)UINum.UI002_Main);
    
    // When the COURSE flag check fails, the main UI's CloseArrange is called: with false once the
    // tutorial flag status is above 40, otherwise with its default argument.
    if (!GPlayerData.Inst.CheckFlagAy(UIFuncType.COURSE))
    {
      UI002_Main mainUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI002_Main) as UI002_Main;
      if (GPlayerData.Inst.GetDynamicFlag(DynamicFlagType.TUTORIAL_FLAG).Status > 40)
      {
        mainUI.CloseArrange(false);
      }
      else
      {
        mainUI.CloseArrange();
      }
    }
  }

  /// <summary>
  /// Opens the announcement UI with page arguments {2, uiNum, uiPage}; e.g. OpenLightBook(30)
  /// passes [2, 30, 0].
  /// </summary>
  public void OpenLightBook(int uiNum, int uiPage = 0)
  {
    NextPage((int)UINum.UI073_Announcement, 2, uiNum, uiPage);
  }

  /// <summary>
  /// For a registered UI this shows it, with true or with the page array, and updates the back
  /// type. For an unregistered one it only starts LoadUI and returns: the first call loads and
  /// registers the UI without showing it or calling AutoBack.
  /// </summary>
  public void OpenUI(int index, params int[] page)
  {
    if (!SwitchSys.Inst.CheckUI(index))
    {
      GMessage.Inst.ShowCentralMsg(GTextConst.Inst[160451]);
      return;
    }

    // The enum name picks both the prefab (first five characters) and the component type in
    // LoadUI; an index outside UINum names as its digits.
    string uiName = ((UINum)index).ToString();
    if (mComAy.ContainsKey(index))
    {
      if (page.Length == 0)
      {
        (mComAy[index] as BaseUI).Show(true);
      }
      else
      {
        (mComAy[index] as BaseUI).Show(page);
      }
      AutoBack(index, true);
      return;
    }
    CoroutineManager.StartCoroutineEx(LoadUI(uiName));
  }

  /// <summary>
  /// Does nothing for a UI that was never loaded; otherwise hides it, resets its back type and
  /// drops its mask entry.
  /// </summary>
  public void CloseUI(int index)
  {
    if (mComAy.ContainsKey(index))
    {
      (mComAy[index] as BaseUI).Show(false);
      AutoBack(index, false);
      CheckUIMask(index);
    }
  }

  /// <summary>
  /// Only raw ids 4, 5, 6, 7, 8 and 69 touch the LoadingMgr back type: showing one sets its type,
  /// and hiding any of them sets Normal. Other ids leave the back type as it is.
  /// </summary>
  void AutoBack(int index, bool isShow)
  {
    if (isShow)
    {
      switch (index)
      {
        case 4: MonoSingleton<LoadingMgr>.Inst.SetBackType(BackType.Loading); break;
        case 5: MonoSingleton<LoadingMgr>.Inst.SetBackType(BackType.LogIn); break;
        case 6: MonoSingleton<LoadingMgr>.Inst.SetBackType(BackType.Back); break;
        case 7: MonoSingleton<LoadingMgr>.Inst.SetBackType(BackType.Back); break;
        case 8: MonoSingleton<LoadingMgr>.Inst.SetBackType(BackType.Back); break;
        case 69: MonoSingleton<LoadingMgr>.Inst.SetBackType(BackType.Back); break;
      }
    }
    else
    {
      switch (index)
      {
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 69:
          MonoSingleton<LoadingMgr>.Inst.SetBackType(BackType.Normal); break;
      }
    }
  }

  /// <summary>
  /// Drops the first character of the object name and parses the rest: "B123" runs
  /// UIFuncMgr.Do(123), "Btn5" parses "tn5" and does nothing, and an empty name makes Substring
  /// throw.
  /// </summary>
  public void DoFunction(GameObject obj)
  {
    string number = obj.name.Substring(1);
    int value = 0;
    if (int.TryParse(number, out value))
    {
      MonoSingleton<UIFuncMgr>.Inst.Do(value);
    }
  }


  /// <summary>
  /// A duplicate id is ignored; it is logged unless the already-registered object's
  /// BtnAutoSubscribe is dynamic, so that object must carry a BtnAutoSubscribe.
  /// </summary>
  public void AddBtnGameObject(int index, GameObject obj)
  {
    if (mBtnAy.ContainsKey(index))
    {
      if (mBtnAy[index].GetComponent<BtnAutoSubscribe>().IsDynamic)
      {
        return;
      }
      D.log("The GameObject is already Exist BtnId:" + index);
      return;
    }
    mBtnAy.Add(index, obj);
  }

  public GameObject GetBtnGameObject(int index)
  {
    if (mBtnAy.ContainsKey(index))
    {
      return mBtnAy[index];
    }
    return null;
  }

  /// <summary>
  /// The first label for an id is kept; a label without ambigiousFont is still registered, just
  /// with no font recorded.
  /// </summary>
  public void AddLabelInData(int index, UILabel lab)
  {
    if (mLabelAy.ContainsKey(index))
    {
      D.log(string.Format("The Label is arlready Exist LabelId : {0}", index));
    }
    else
    {
      mLabelAy.Add(index, lab);

      if (lab.ambigiousFont == null)
      {
        return;
      }
      string name = lab.ambigiousFont.name;
      if (!mFontAy.ContainsKey(name))
      {
        mFontAy.Add(name, lab.ambigiousFont);
      }
    }
  }

  /// <summary>
  /// The first sprite for an id is kept; later ones for the same id are only logged.
  /// </summary>
  public void AddSpriteInData(int index, UISprite sp)
  {
    if (mSpriteAy.ContainsKey(index))
    {
      D.log("The Sprite is arlready Exist SpriteId:" + index);
      return;
    }
    mSpriteAy.Add(index, sp);
  }

  public void SetLabelText(int index, string textStr)
  {
    if (mLabelAy.ContainsKey(index))
    {
      mLabelAy[index].text = textStr;
    }
    else
    {
      D.log("LabelData is not find " + index + ".information");
    }
  }

  public UILabel GetLabel(int index)
  {
    if (mLabelAy.ContainsKey(index))
    {
      return mLabelAy[index];
    }
    return null;
  }

  /// <summary>
  /// Looks up a font collected from registered labels by its asset name; null if no label used it.
  /// </summary>
  public UnityEngine.Object GetAmbigiousFont(string name)
  {
    if (mFontAy.ContainsKey(name))
    {
      return mFontAy[name];
    }
    return null;
  }

  public GameObject GetLabelObj(int index)
  {
    if (mLabelAy.ContainsKey(index))
    {
      return mLabelAy[index].gameObject;
    }
    return null;
  }

  /// <summary>
  /// Null until LoadAtlas has found a sprite that uses that atlas name.
  /// </summary>
  public UIAtlas GetAtlas(string atlasName)
  {

    if (mAtlasAy == null)
    {
      return null;
    }
    if (!mAtlasAy.ContainsKey(atlasName))
    {
      return null;
    }
    return mAtlasAy[atlasName];
  }

  /// <summary>
  /// Sets the sprite's NGUI fill fraction; unknown ids are only logged.
  /// </summary>
  public void SetSpriteAmount(int index, float mountValue)
  {
    if (mSpriteAy.ContainsKey(index))
    {
      mSpriteAy[index].fillAmount = mountValue;
    }
    else
    {
      D.log("Sprite is not find");
    }
  }

  public void SetSpriteVisible(int index, bool isShow)
  {
    if (mSpriteAy.ContainsKey(index))
    {
      mSpriteAy[index].gameObject.SetActive(isShow);
    }
  }

  /// <summary>
  /// Changes the sprite name, which is looked up within the sprite's current atlas.
  /// </summary>
  public void SetSpriteTex(int index, string texName)
  {
    if (mSpriteAy.ContainsKey(index))
    {
      mSpriteAy[index].spriteName = texName;
    }
    else
    {
      D.log("Sprite is not find");
    }
  }

  public void SetBtnVisible(int index, bool isShow)
  {
    if (mBtnAy.ContainsKey(index))
    {
      mBtnAy[index].SetActive(isShow);
    }
  }

  public UISprite GetSprite(int index)
  {
    if (mSpriteAy.ContainsKey(index))
    {
      return mSpriteAy[index];
    }
    return null;
  }

  /// <summary>
  /// Calls LastPage once per stack entry; since LastPage never pops the last entry, [Main, Bag,
  /// Stage] ends as [Main] with Main reopened by the final call.
  /// </summary>
  public void ReturnToLogoin()
  {
    int count = mMyStack.Count;
    for (int i = 0; i < count; i++)
    {
      LastPage();
    }
    ReturnToLoginCloseUI();
  }

  /// <summary>
  /// Closes sweep and popup UIs before returning to login; CloseUI skips any of them that were
  /// never loaded. It also clears the wait queue, resets tutorial progress and the camera mask
  /// layer, hides loading and sets the LogIn back type.
  /// </summary>
  private void ReturnToLoginCloseUI()
  {
    SweepSys sweepSys = Singleton<SweepSys>.Inst;
    if (sweepSys.IsFocus(Singleton<StageSweep>.Inst.SweepIntf))
    {
      Singleton<StageSweepView>.Inst.CloseSweepUI();
    }

    CloseUI((int)UINum.UI039_MonsterCollect);
    CloseUI((int)UINum.UI040_WarriorDetail);
    CloseUI((int)UINum.UI044_ChooseItem);
    CloseUI((int)UINum.UI063_Reward);
    CloseUI((int)UINum.UI064_BigMap);
    CloseUI((int)UINum.UI070_NewHandToturial);
    CloseUI((int)UINum.UI071_FollowToturial);
    CloseUI((int)UINum.UI077_TowerReWard);
    CloseUI((int)UINum.UI081_TowerRankPrize);
    CloseUI((int)UINum.UI082_SelectAttr);

    CloseUI((int)UINum.UI114_SelectEgg);

    MonoSingleton<UIManager>.Inst.ClearWaitUI();

    NewHandToturialSys ntsys = Singleton<NewHandToturialSys>.Inst;
    ntsys.LocalNewHandStep = 0;
    ntsys.ClearFollowToturialAy();

    ntsys.SetUICameraMaskLayer(ntsys.DefaultLayer);

    MonoSingleton<LoadingMgr>.Inst.ShowLoading(false);
    MonoSingleton<LoadingMgr>.Inst.SetBackType(BackType.LogIn);
  }

  /// <summary>
  /// Replaces the stored Page of the top entry only if its Index matches, so the next reopen passes
  /// the new arguments: top (61, [1]) with (61, 3) becomes (61, [3]). Peek throws on an empty
  /// stack.
  /// </summary>
  public void ChangeCurrentUIPage(int index, params int[] pageNumber)
  {

    sStackInfo info = new sStackInfo();
    info = mMyStack.Peek();
    if (info.Index != index)
    {
      return;
    }
    info = mMyStack.Pop();
    info.Page = pageNumber;
    mMyStack.Push(info);
    PrintStack();
  }

  /// <summary>
  /// Stack.ToArray lists entries from the top down, so LastPage runs once per entry above the
  /// target: [Main, Bag, Stage, Reward] with ReturnToUI(Bag) pops Reward and Stage, then reopens
  /// Bag. An index not on the stack unwinds down to the bottom entry.
  /// </summary>
  public void ReturnToUI(int index)
  {
    ClearWaitUI();
    PrintWaitStack();

    sStackInfo[] array = mMyStack.ToArray();
    for (int i = 0; i < array.Length; i++)
    {
      if (array[i].Index == index)
      {
        break;
      }
      LastPage();
    }
    PrintStack();
  }

  /// <summary>
  /// Same unwinding as ReturnToUI, with the main UI as the target.
  /// </summary>
  public void ReturnToMainUI()
  {
    ClearWaitUI();
    PrintWaitStack();

    sStackInfo[] array = mMyStack.ToArray();
    for (int i = 0; i < array.Length; i++)
    {
      if (array[i].Index == (int)UINum.UI002_Main)
      {
        break;
      }
      LastPage();
    }
    PrintStack();
  }

  public void ClearWaitUI()
  {
    mWaitStack.Clear();
  }

  /// <summary>
  /// Last added opens first, unless ReSortWaitStack lifts a follow-tutorial entry above it.
  /// </summary>
  public void AddWaitUI(int index)
  {
    mWaitStack.Push(index);
    PrintWaitStack();
  }

  /// <summary>
  /// Discards the most recently added id; an empty stack is left alone.
  /// </summary>
  public void DelTopWaitUI()
  {
    if (mWaitStack.Count == 0)
    {
      return;
    }
    mWaitStack.Pop();
  }

  void PrintWaitStack()
  {
  }

  /// <summary>
  /// Returns false when nothing waits; otherwise reorders, pops one id and opens it through OpenUI
  /// without pushing it onto the navigation stack.
  /// </summary>
  public bool OpenWaitUI()
  {
    if (mWaitStack.Count == 0)
    {
      return false;
    }
    ReSortWaitStack();
    PrintWaitStack();
    int pop = mWaitStack.Pop();
    OpenUI(pop);
    return true;
  }

  /// <summary>
  /// Example: adding A, T, B with T the follow tutorial gives ToArray [B, T, A]; T matches at j=1,
  /// so the list becomes [B, A] and i drops to 2. Reversed plus temp gives [A, B, T], so T opens
  /// first, then B, then A.
  /// </summary>
  private void ReSortWaitStack()
  {
    int[] array = mWaitStack.ToArray();
    List<int> list = new List<int>(mWaitStack.ToArray());
    List<int> temp = new List<int>();
    // The bound i shrinks on each match while j still walks the original array, so the loop does
    // not see the last entries after a removal. Each match removes the first remaining tutorial
    // entry from the list.
    for (int i = array.Length, j = 0; j < i; j++)
    {
      if (array[j] == (int)UINum.UI071_FollowToturial)
      {
        list.Remove((int)UINum.UI071_FollowToturial);
        temp.Add((int)UINum.UI071_FollowToturial);
        i--;
        continue;
      }
    }
    list.Reverse();
    list.AddRange(temp);
    ClearWaitUI();
    // Building a Stack from a list pushes it in list order, so the last list item ends up on top.
    // ToArray returned the entries top first, so the list is reversed first to keep the remaining
    // entries in order, and any moved tutorial entries are popped first.
    mWaitStack = new Stack<int>(list);
  }

  #region 加入的新方法

  /// <summary>
  /// 讀取UI並加入管理
  /// </summary>
  IEnumerator LoadUI(string uiName)
  {
    ResObj obj = new ResObj();
    // The prefab resource name is the first five characters of the UI name, e.g. "UI002_Main"
    // loads "UI002"; a name shorter than five characters makes Substring throw.
    var resName = uiName.Substring(0, 5);
    yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadEx(resName, obj)).coroutine;

    // Advances loading progress after every load attempt, whether or not a prefab came back.
    MonoSingleton<LoadingMgr>.Inst.ScenesLoadingMoveNext();

    if (obj.Obj)
    {
      GameObject mData = GameObject.Instantiate(obj.Obj) as GameObject;
      mData.name = resName;
      mData.transform.parent = gameObject.transform;
      // The component is added by type name and registered under its own BaseUI.UINum;
      // Dictionary.Add throws if that UINum is already registered, so each UI can be loaded only
      // once.
      Component com = mData.AddComponent(uiName);
      (com as BaseUI).ReSetTransform();
      mComAy.Add((com as BaseUI).UINum, com);
    }
    // The ResObj is released whether or not the instantiation happened.
    obj.DelObj();
  }

  /// <summary>
  /// Loads synchronously from the Resources folder at path plus the five-character name, then
  /// yields one frame; it registers the UI the same way LoadUI does.
  /// </summary>
  IEnumerator LoadResources(string path, string uiName)
  {
    var resName = uiName.Substring(0, 5);
    UnityEngine.Object obj = Resources.Load(string.Format("{0}/{1}", path, resName));
    if (obj)
    {
      GameObject mData = GameObject.Instantiate(obj) as GameObject;
      mData.name = resName;
      mData.transform.parent = gameObject.transform;
      Component com = mData.AddComponent(uiName);
      (com as BaseUI).ReSetTransform();
      mComAy.Add((com as BaseUI).UINum, com);
    }
    yield return null;
  }

  /// <summary>
  /// Instantiates the prefab only to collect the atlases its child sprites use, keyed by atlas name
  /// with the first kept, then destroys the instance.
  /// </summary>
  IEnumerator LoadAtlas(string name)
  {
    ResObj obj = new ResObj();
    yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadEx(name, obj)).coroutine;

    if (obj.Obj)
    {
      GameObject mData = GameObject.Instantiate(obj.Obj) as GameObject;

      UISprite[] atlases = mData.GetComponentsInChildren<UISprite>();
      for (int i = 0; i < atlases.Length; i++)
      {
        if (!mAtlasAy.ContainsKey(atlases[i].atlas.name))
        {
          mAtlasAy.Add(atlases[i].atlas.name, atlases[i].atlas);
        }
      }
      GameObject.Destroy(mData);
    }

    obj.DelObj();
  }

  #endregion

  #region 分段遊戲資源讀取流程
  /// <summary>
  /// Loads five basic UIs from Resources/FirstUI one after another, each awaited before the next,
  /// and then clears unused resources.
  /// </summary>
  public IEnumerator LoadFirstUI()
  {
    yield return CoroutineManager.StartCoroutineEx(LoadResources("FirstUI", (UINum.UI004_Loading).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadResources("FirstUI", (UINum.UI009_BusyLoading).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadResources("FirstUI", (UINum.UI010_Mask).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadResources("FirstUI", (UINum.UI011_BackGround).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadResources("FirstUI", (UINum.UI001_MessageBox).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
  }

  /// <summary>
  /// Collects the icon atlas, advances loading progress, then clears unused resources.
  /// </summary>
  public IEnumerator LoadGameIcon()
  {
    yield return CoroutineManager.StartCoroutineEx(LoadAtlas((GameIconAtlasName.IconAtlas).ToString())).coroutine;
    MonoSingleton<LoadingMgr>.Inst.ScenesLoadingMoveNext();

    yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;

  }

  public IEnumerator LoadGameIconDragon()
  {
    yield return CoroutineManager.StartCoroutineEx(LoadAtlas((GameIconAtlasName.IconDragonAtlas).ToString())).coroutine;
    MonoSingleton<LoadingMgr>.Inst.ScenesLoadingMoveNext();

    yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
  }

  /// <summary>
  /// Holds the "GameUI" RMS lock while the base atlas and every game UI load in turn; each LoadUI
  /// also advances loading progress once.
  /// </summary>
  public IEnumerator LoadGameUI()
  {
    RMS.Inst.AddRMSLock("GameUI");

    yield return CoroutineManager.StartCoroutineEx(LoadAtlas((GameIconAtlasName.UIBaseAtlas).ToString())).coroutine;
    MonoSingleton<LoadingMgr>.Inst.ScenesLoadingMoveNext();

    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI002_Main).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI003_CentralMsg).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI005_Login).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI006_ServerList).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI007_CreateAccount).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI008_CreateRole).ToString())).coroutine;

    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI021_Battle).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI024_StarPosition).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI027_Role).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI030_PlayerInfo).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI034_WashEquip).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI035_BloodUp).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI036_EatSoul).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI037_Disassemble).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI038_Encyclopedia).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI039_MonsterCollect).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI040_WarriorDetail).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI041_RankUp).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI042_FightBoss).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI043_BossPrize).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI044_ChooseItem).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI045_3DModel).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI046_EatSoulCheck).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI047_EvoPreview).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI048_EvoTraining).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI061_Stage).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI062_BattleResult).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI063_Reward).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI067_BattleTalk).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI068_SysSetting).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI069_ChoseLeader).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI070_NewHandToturial).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI071_FollowToturial).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI072_Experence).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI073_Announcement).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI076_Tower).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI077_TowerReWard).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI079_TowerRank).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI081_TowerRankPrize).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI082_SelectAttr).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI083_PointBattle).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI085_RankingList).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI086_DungeonExpedition).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI101_Bag).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI102_VIP).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI103_PreviewBox).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI105_Arena).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI107_Celebration).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI108_HintUI).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI109_Marauder).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI110_MarFight).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI112_WarPaper).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI113_ContinuousLogin).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI114_SelectEgg).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI115_Talk).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI116_ArenaPrize).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI117_Blessing).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI118_FBInvite).ToString())).coroutine;
    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI120_Bingo).ToString())).coroutine;


    // The lock is released before ClearUnUseData runs.
    RMS.Inst.DelRMSLock("GameUI");

    yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
  }

  /// <summary>
  /// Same pattern as LoadGameUI under the "MapUI" lock, with two progress steps: one for the map
  /// atlas and one after the big map UI.
  /// </summary>
  public IEnumerator LoadMapUI()
  {
    RMS.Inst.AddRMSLock("MapUI");

    yield return CoroutineManager.StartCoroutineEx(LoadAtlas((GameIconAtlasName.UIMapAtlas).ToString())).coroutine;
    MonoSingleton<LoadingMgr>.Inst.ScenesLoadingMoveNext();

    yield return CoroutineManager.StartCoroutineEx(LoadUI((UINum.UI064_BigMap).ToString())).coroutine;
    MonoSingleton<LoadingMgr>.Inst.ScenesLoadingMoveNext();

    RMS.Inst.DelRMSLock("MapUI");

    yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
  }
  #endregion
}
