/*
 * Plays a battle dialogue. SetData loads the speech lines plus per-speaker portrait and name ids,
 * and showing the UI displays the first line. A full-screen collider calls DoNext to advance; it
 * is disabled while a line's portrait loads and re-enabled by TalkGroup once the line is ready.
 * Even-numbered speakers appear in the player's two bubble groups and odd ones in the rival's,
 * with at most two bubbles stacked before all are cleared. After the last line the UI resets,
 * returns to the previous page and runs the end callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI067_BattleTalk : BaseUI
{
    private readonly TalkGroup[] mMyTalkGroup = new TalkGroup[2];
    private readonly TalkGroup[] mRivalTalkGroup = new TalkGroup[2];
    private const int MAX_EACH_GROUP = 2;
    /// <summary>
    /// Static so that nested TalkGroup instances, which hold no reference to this UI, can re-enable
    /// tapping when a line is ready.
    /// </summary>
    private static BoxCollider mTrigger;
    private TalkGroup mNowTalk;
    private TSpeak[] mSpeak;
    private int mStep;
    private System.Action mEndEvent;
    /// <summary>
    /// Portrait and name ids for speaker slots 0 to 3, indexed by TSpeak.Speaker.
    /// </summary>
    private int[] mPicNo = new int[4];
    private uint[] mNameNo = new uint[4];

    public UI067_BattleTalk()
    {
    }

    public void SetData(uint talkId, System.Action endEvent)
    {
        // mStep is left alone here; it is 0 from construction or the last ResetUI, so OnShow
        // displays the first line.
        this.mSpeak = Singleton<GTalkData>.Inst[talkId];
        for (int i = 0; i < 4; i++)
        {
            this.mPicNo[i] = Singleton<GTalkData>.Inst.GetPicId(talkId, (byte)i);
            this.mNameNo[i] = Singleton<GTalkData>.Inst.GetNameId(talkId, (byte)i);
        }
        this.mEndEvent = endEvent;
    }

    private void DoNext()
    {
        this.mStep++;
        // While steps remain, the next line is shown only once the current group has loaded its
        // portrait. mTrigger is disabled first, so taps are ignored until SetTalk or SetHead
        // enables it again.
        if (this.mStep < this.mSpeak.Length)
        {
            if (this.mNowTalk == null || this.mNowTalk.isLoadOk)
            {
                mTrigger.enabled = false;
                this.UpdateTalk();
            }
        }
        else
        {
            // Past the last line, bubbles are cleared and the page is closed before the end
            // callback is invoked.
            this.mNowTalk = null;
            this.ResetUI();
            MonoSingleton<UIManager>.Inst.LastPage();
            this.mEndEvent();
        }
    }

    private void UpdateTalk()
    {
        if (this.mSpeak == null)
        {
            return;
        }
        if (this.mStep < 0 || this.mStep >= this.mSpeak.Length)
        {
            return;
        }
        TSpeak tspeak = this.mSpeak[this.mStep];
        // Speaker selects both the slot ids and, through GetGroup, the side the bubble appears on.
        this.SetSpeak(this.mPicNo[(int)tspeak.Speaker], this.mNameNo[(int)tspeak.Speaker], tspeak);
    }

    private void InitGroup()
    {
        // Groups G01 and G02 are the player's and G03 and G04 the rival's; for i = 0 the paths are
        // UI067/G01 and UI067/G03.
        string format = this.ResName + "/G0{0}";
        for (int i = 0; i < 2; i++)
        {
            string str = string.Format(format, i + 1);
            this.mMyTalkGroup[i] = new TalkGroup();
            this.mMyTalkGroup[i].Head = ComponentUtil.GetComponent<UITexture>(str + "/S01");
            this.mMyTalkGroup[i].RootObj = GameObject.Find(str);
            this.mMyTalkGroup[i].TalkLabel = ComponentUtil.GetComponent<UILabel>(str + "/L01");
            this.mMyTalkGroup[i].SpeakerName = ComponentUtil.GetComponent<UILabel>(str + "/L02");
            this.mMyTalkGroup[i].SetVisible(false);
            this.mMyTalkGroup[i].Index = 0;
            str = string.Format(format, i + 3);
            this.mRivalTalkGroup[i] = new TalkGroup();
            this.mRivalTalkGroup[i].Head = ComponentUtil.GetComponent<UITexture>(str + "/S01");
            this.mRivalTalkGroup[i].RootObj = GameObject.Find(str);
            this.mRivalTalkGroup[i].TalkLabel = ComponentUtil.GetComponent<UILabel>(str + "/L01");
            this.mRivalTalkGroup[i].SpeakerName = ComponentUtil.GetComponent<UILabel>(str + "/L02");
            this.mRivalTalkGroup[i].SetVisible(false);
            // Rival groups use Index 1 so they pick the rival expression copies.
            this.mRivalTalkGroup[i].Index = 1;
        }
        // A tap anywhere on the UI calls DoNext, and that handler's collider is kept as mTrigger.
        UIBtnMsg uibtnMsg = ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName, "DoNext", 0);
        mTrigger = uibtnMsg.collider as BoxCollider;
        for (int j = 0; j < 4; j++)
        {
            this.mPicNo[j] = 0;
            this.mNameNo[j] = 0U;
        }
    }

    private void InitExpression()
    {
        for (int i = 0; i < TalkGroup.MAX_EXPRESSION; i++)
        {
            GameObject[] array = new GameObject[2];
            // Slot 0 holds the expression object under G05 itself, and slot 1 holds a copy sharing
            // its parent; for i = 0 the path is UI067/G05/G01.
            array[0] = GameObject.Find(this.ResName + "/G05/G0" + (i + 1));
            // The copy is made before the original's S02 child is turned 180 degrees about Y, so
            // only the original, used by Index 0 groups, is mirrored.
            array[1] = UnityEngine.Object.Instantiate(array[0]) as GameObject;
            array[1].transform.parent = array[0].transform.parent;
            GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(array[0], "S02");
            array[1].transform.localPosition = Vector3.one;
            TransformUtil.SetLocalRotationY(gameObject.transform, 180f);
            array[1].transform.localScale = Vector3.one;
            array[0].SetActive(false);
            array[1].SetActive(false);
            TalkGroup.ExpressionAy.Add(array);
        }
    }

    private void ResetUI()
    {
        this.mStep = 0;
        this.mSpeak = null;
        // mSpeak is null afterwards, so UpdateTalk does nothing until SetData is called again.
        this.mPicNo = new int[4];
        this.mNameNo = new uint[4];
        for (int i = 0; i < 2; i++)
        {
            this.mMyTalkGroup[i].SetVisible(false);
            this.mRivalTalkGroup[i].SetVisible(false);
        }
        TalkGroup.ClearAddList();
    }

    private void SetSpeak(int picId, uint nameID, TSpeak speak)
    {
        TalkGroup group = this.GetGroup(speak.Speaker);
        this.mNowTalk = group;
        group.SetTalk(picId, nameID, speak, this.ToString());
    }

    private TalkGroup GetGroup(int kind)
    {
        // Even speakers (0, 2) go to the player's groups and odd ones (1, 3) to the rival's. The
        // first group whose root is inactive is used; when both are active, every shown bubble is
        // cleared and the first group is reused.
        kind %= 2;
        if (kind == 0)
        {
            for (int i = 0; i < 2; i++)
            {
                if (!this.mMyTalkGroup[i].Using)
                {
                    return this.mMyTalkGroup[i];
                }
            }
            TalkGroup.ClearAddList();
            return this.mMyTalkGroup[0];
        }
        if (kind == 1)
        {
            for (int j = 0; j < 2; j++)
            {
                if (!this.mRivalTalkGroup[j].Using)
                {
                    return this.mRivalTalkGroup[j];
                }
            }
            TalkGroup.ClearAddList();
            return this.mRivalTalkGroup[0];
        }
        return null;
    }

    protected override void OnLoadComplete()
    {
        base.UIType = Type.FullScreen;
        this.UILayerType = LayerType.NormalUI;
        this.InitGroup();
        this.InitExpression();
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            // On show the tutorial check runs and the current step is displayed; hiding resets all
            // talk state.
            Singleton<NewHandToturialSys>.Inst.CheckBattleTalkNewHand();
            this.UpdateTalk();
        }
        else
        {
            this.ResetUI();
        }
    }

    public override string ResName
    {
        get
        {
            return "UI067";
        }
    }

    private class TalkGroup
    {
        /// <summary>
        /// Portrait ids substituted for picture id 1, chosen by the player's sex.
        /// </summary>
        private const int MALE_PLAYER_ICON_ID = 1003;
        private const int GIRL_PLAYER_ICON_ID = 1004;
        private int mExpressionID;
        public string From = string.Empty;
        public UILabel SpeakerName;
        public UILabel TalkLabel;
        public UITexture Head;
        public GameObject RootObj;
        public bool isLoadOk;
        public int Index;
        private readonly Vector3 EXPRESSTION_POS_GROUP1 = new Vector3(364f, 182f, 0f);
        private readonly Vector3 EXPRESSTION_POS_GROUP2 = new Vector3(-364f, -80f, 0f);
        /// <summary>
        /// Y positions of the two bubble slots; TalkStack picks the slot, so it must be 0 or 1 when
        /// OpenGroup runs.
        /// </summary>
        private static readonly float[] POS_Y_AY = new float[]{124f, -139f};
        /// <summary>
        /// Static state shared by all groups: the open bubbles, the expression object each slot
        /// shows, and TalkStack, the number of bubbles open.
        /// </summary>
        private static List<TalkGroup> VisibleList = new List<TalkGroup>();
        public static readonly int MAX_EXPRESSION = 6;
        public static List<GameObject[]> ExpressionAy = new List<GameObject[]>();
        private static GameObject[] InUseExpression = new GameObject[2];
        public static int TalkStack = 0;

        /// <summary>
        /// Callback from TxtCacheMgr.Pick: it shows the portrait, marks the line as loaded, opens
        /// the bubble and re-enables tapping.
        /// </summary>
        private void SetHead(Texture2D obj)
        {
            this.Head.gameObject.SetActive(true);
            this.Head.mainTexture = obj;
            this.isLoadOk = true;
            this.Show();
            UI067_BattleTalk.mTrigger.enabled = true;
        }

        private void Show()
        {
            // With zero or one bubble open, the next one stacks below. A third clears all bubbles
            // and starts again in the top slot, so the third line of a talk appears alone at y
            // 124.
            if (TalkStack == 0 || TalkStack == 1)
            {
                this.OpenGroup();
            }
            else
            {
                ClearAddList();
                this.OpenGroup();
            }
        }

        private IEnumerator WaitAndShow()
        {
            yield return CoroutineUtil.WaitBool(() => this.isLoadOk);
            if (TalkStack == 0 || TalkStack == 1)
            {
                this.OpenGroup();
            }
            else
            {
                ClearAddList();
                this.OpenGroup();
            }
        }

        public void SetVisible(bool isVisible)
        {
            this.RootObj.SetActive(isVisible);
            // Hiding hands the cached portrait back to TxtCacheMgr under the owner name From that
            // was used to pick it, then clears From so it is dropped once.
            if (!isVisible && !this.From.Equals(string.Empty))
            {
                Singleton<TxtCacheMgr>.Inst.Drop(this.Head.mainTexture.name, this.From, this.Head.material);
                this.From = string.Empty;
            }
        }

        public bool Using
        {
            get
            {
                return this.RootObj.activeInHierarchy;
            }
        }

        public void SetTalk(int picId, uint nameID, TSpeak speak, string who)
        {
            this.isLoadOk = false;
            int num = picId;
            // Picture id 1 becomes the player's own portrait by sex; num keeps the original id so
            // the name lookup below still sees 1.
            if (picId == 1)
            {
                if (Singleton<GPlayerData>.Inst.GetSex() == 1)
                {
                    picId = MALE_PLAYER_ICON_ID;
                }
                else if (Singleton<GPlayerData>.Inst.GetSex() == 2)
                {
                    picId = GIRL_PLAYER_ICON_ID;
                }
            }
            this.mExpressionID = speak.Mode;
            string bigHeadText = StringUtil.GetBigHeadText((ushort)picId);
            // With no portrait (id 0 or a missing resource), the head is hidden and the bubble
            // opens at once, so tapping is re-enabled here instead of in SetHead.
            if (picId == 0 || !Singleton<RMS>.Inst.CheckResourceExsist(bigHeadText))
            {
                this.Head.gameObject.SetActive(false);
                this.isLoadOk = true;
                this.From = string.Empty;
                this.Show();
                UI067_BattleTalk.mTrigger.enabled = true;
            }
            else
            {
                Singleton<TxtCacheMgr>.Inst.Pick(bigHeadText, who, SetHead);
                this.From = who;
            }
            string text = string.Empty;
            // A player line with name id 0 shows the player's own name.
            if (nameID == 0U && num == 1)
            {
                text = Singleton<GPlayerData>.Inst.GetName();
            }
            else
            {
                text = Singleton<GTextConst>.Inst[nameID];
            }
            this.SpeakerName.text = text;
            this.TalkLabel.text = UITextParserUtil.ParseString(speak.Text);
        }

        public void OpenGroup()
        {
            // ShowExpreesion must run before TalkStack is incremented, because it stores the
            // expression in this bubble's InUseExpression slot.
            TransformUtil.SetLocalPositionY(this.RootObj.transform, POS_Y_AY[TalkStack]);
            this.ShowExpreesion();
            VisibleList.Add(this);
            TalkStack++;
            this.RootObj.SetActive(true);
        }

        public void ShowExpreesion()
        {
            // Modes 1 to 6 select an expression; any other mode shows none.
            if (this.mExpressionID <= 0 || this.mExpressionID > MAX_EXPRESSION)
            {
                return;
            }
            int num = this.mExpressionID - 1;
            ExpressionAy[num][this.Index].SetActive(true);
            InUseExpression[TalkStack] = ExpressionAy[num][this.Index];
            // Top-slot bubbles place the expression at y 182 and bottom ones at -80; Index 0
            // groups use x -364 and Index 1 groups x 364. For example, a rival line in the bottom
            // slot with mode 3 shows ExpressionAy[2][1] at (364, -80).
            TransformUtil.SetLocalPositionY(ExpressionAy[num][this.Index].transform,
                this.RootObj.transform.localPosition.y == POS_Y_AY[0] ? this.EXPRESSTION_POS_GROUP1.y : this.EXPRESSTION_POS_GROUP2.y);
            TransformUtil.SetLocalPositionX(ExpressionAy[num][this.Index].transform,
                this.Index == 0 ? this.EXPRESSTION_POS_GROUP2.x : this.EXPRESSTION_POS_GROUP1.x);
        }

        /// <summary>
        /// Hides every open bubble, which also drops their portraits, hides the expressions in use
        /// and resets the stack so the next bubble opens in the top slot.
        /// </summary>
        public static void ClearAddList()
        {
            for (int i = 0; i < VisibleList.Count; i++)
            {
                VisibleList[i].SetVisible(false);
            }
            VisibleList.Clear();
            for (int j = 0; j < InUseExpression.Length; j++)
            {
                if (InUseExpression[j])
                {
                    InUseExpression[j].SetActive(false);
                    InUseExpression[j] = null;
                }
            }
            TalkStack = 0;
        }
    }
}
