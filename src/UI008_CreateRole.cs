/*
 * Runs the character-creation screen: a name input, male and female toggles, a random-name button,
 * and back and confirm buttons. OnLoadComplete binds these buttons by method name. Each show
 * clears the name and selects male. Because sex starts at 0, the first show always switches the
 * toggle pictures. Confirm removes spaces and checks the name for emptiness, illegal content and
 * length, then sends name and sex to LoginManager. Back sends a logout, clears the name, also logs
 * Facebook players out of Facebook, and returns to the previous page.
 */
using UnityEngine;

public class UI008_CreateRole : BaseUI
{
    private const byte MALE = 1;
    private const byte FEMALE = 2;
    /// <summary>
    /// Chance, from 0 to 1, that a random name gets a second middle name.
    /// </summary>
    private const float GET_MIDDLE_NAME_PRO = 0.7f;  //append middle name probability

    private const string RES_PATH = "UI008";
    private const string MALE_BTN_PATH = "/B008001";
    private const string FEMALE_BTN_PATH = "/B008002";
    private const string BACK_BTN_PATH = "/B008003";
    private const string OK_BTN_PATH = "/B008004";
    private const string RANDOM_BTN_PATH = "/B008005";
    private const string INPUT_NAME_PATH = "/I01";
    private const string MALE_SELECT_PIC_PATH = "/B008002/S02";
    private const string FEMALE_SELECT_PIC_PATH = "/B008001/S02";

    private const uint PLEASE_ENTER_ROLE_NAME = 24008;
    private const uint ROLE_NAME_TOO_LONG = 24058;

    private const int FB_PLAYER_IN = 1;
    private const int MAX_NAME_LENGTH = 7;

    GameObject mMaleSelect = null;
    GameObject mFemaleSelect = null;

    UIBtnMsg mDoRandomName = null;

    /// <summary>
    /// Stays 0 until a sex is chosen. For 0, the random-name switch adds no middle name.
    /// </summary>
    byte mSex = 0;
    UIInput mInputName;

    UIInputChecker UIChk;

    /// <summary>
    /// Binds the button at path to call the named method on this object.
    /// </summary>
    private UIButtonMessage AddButtonMsg(string path, string eventname)
    {
        UIBtnMsg subject = ComponentUtil.AddComponent<UIBtnMsg>(path);
        subject.target = this.gameObject;
        subject.functionName = eventname;
        return subject;
    }

    private void DoOK()
    {
        // Spaces are removed in the field itself, so the player sees the cleaned name.
        mInputName.value = mInputName.value.Replace(" ", string.Empty);      //取出空格

        string tmpName = mInputName.value;

        if (string.IsNullOrEmpty(tmpName))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[PLEASE_ENTER_ROLE_NAME]);
            return;
        }
        // A true result means the name is refused. This method shows no message for it.
        if (GFunction.Inst.CheckIllegalString(tmpName, GConst.C_1_INT))
        {
            return;
        }

        // 檢查字串長度 (中文1 英文半形 0.5)
        if (!UIChk.CheckStrLen(tmpName))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[ROLE_NAME_TOO_LONG]);
            return;
        }

        LoginManager.Inst.DoCreateRole(tmpName, mSex);
    }

    private int GetRandomInt(int maxRange)
    {
        // Integer Random.Range excludes the max, so the result is 0 to maxRange - 1, a valid index
        // into an array of that length.
        return Random.Range(GConst.C_0_INT, maxRange);
    }

    private void DoBack()
    {
        LoginManager.Inst.SendLogoutMsg();

        mInputName.value = string.Empty;    //切換帳號前清掉文字

        if (LoginManager.Inst.LoginKind == FB_PLAYER_IN)
        {
            FB.Logout();
        }

        UIManager.Inst.LastPage();
    }

    private void DoRandomName()
    {
        if (GData.Inst.RandomNameAy == null)
            return;

        mInputName.value = string.Empty;

        int nameCount = GData.Inst.RandomNameAy.Length;

        sRandomName[] name = GData.Inst.RandomNameAy;
        // Each name part draws its own index, so first and middle names can come from different
        // entries.
        mInputName.value = name[GetRandomInt(nameCount)].FirstName;

        switch (mSex)
        {
            case MALE:                    //if male
                {
                    mInputName.value += name[GetRandomInt(nameCount)].MaleMiddleName;

                    // Random.value lies in 0 to 1. A roll of 0.5 adds a second middle name and 0.8
                    // does not, so about 70% of names get one.
                    if (Random.value < GET_MIDDLE_NAME_PRO)
                    {
                        mInputName.value += name[GetRandomInt(nameCount)].MaleMiddleName;
                    }
                }
                break;

            case FEMALE:                    //if female
                {
                    mInputName.value += name[GetRandomInt(nameCount)].FemaleMiddleName;

                    if (Random.value < GET_MIDDLE_NAME_PRO)
                    {
                        mInputName.value += name[GetRandomInt(nameCount)].FemaleMiddleName;
                    }
                }
                break;

            default:break;
        }
    }

    private void ShowFemale()
    {
        // Picking the current sex again does nothing, so the toggle pictures change only on a real
        // switch.
        if (mSex == FEMALE)
        {
            return;
        }
        mMaleSelect.SetActive(false);
        mFemaleSelect.SetActive(true);

        mSex = FEMALE;
    }

    private void ShowMale()
    {
        if (mSex == MALE)
        {
            return;
        }
        mMaleSelect.SetActive(true);
        mFemaleSelect.SetActive(false);

        mSex = MALE;
    }

    private void ShowView()
    {
        mInputName.value = string.Empty;
        ShowMale();
    }

    protected override void OnLoadComplete()
    {
        AddButtonMsg(ResName + BACK_BTN_PATH, "DoBack");
        AddButtonMsg(ResName + OK_BTN_PATH, "DoOK");
        AddButtonMsg(ResName + RANDOM_BTN_PATH, "DoRandomName");
        AddButtonMsg(ResName + MALE_BTN_PATH, "ShowMale");
        AddButtonMsg(ResName + FEMALE_BTN_PATH, "ShowFemale");

        mInputName = ComponentUtil.GetComponent<UIInput>(ResName + INPUT_NAME_PATH);

        // The checker on the name input gets the ENG_NUM_CHINESE pattern and the MAX_NAME_LENGTH
        // length. DoOK later calls it for the length check.
        UIChk = ComponentUtil.AddComponent<UIInputChecker>(ResName + INPUT_NAME_PATH);
        UIChk.SetCheckRegex(UIChk.ENG_NUM_CHINESE);
        UIChk.SetInputLength(MAX_NAME_LENGTH);

        mMaleSelect = GameObject.Find(ResName + MALE_SELECT_PIC_PATH);
        // The pictures shown by ShowMale and ShowFemale. Exactly one of them is active once a sex
        // is chosen.
        mFemaleSelect = GameObject.Find(ResName + FEMALE_SELECT_PIC_PATH);
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            ShowView();
        }
    }

    public override string ResName
    {
        get { return RES_PATH; }
    }
}
