/*
 * Runs the new-account form: account, password and repeated-password inputs, an error marker, and
 * back and confirm buttons. Update shows the marker while the two password fields differ. Confirm
 * validates the passwords through CheckNewPwd and then the account, and stops at the first failed
 * rule with a central message. Only then does it pass account and password to LoginManager inside
 * its login-check coroutine. Going back, and the login callback, both clear all three fields.
 */
using System.Text;
using UnityEngine;

public class UI007_CreateAccount : BaseUI
{
    private const byte MIN_PASSWORD_LENGTH = 12;

    private const string RES_PATH = "UI007";
    private const string ERROR_STRING_PATH = "/G02/S01";
    private const string BACK_BTN_PATH = "/G02/B007004";
    private const string OK_BTN_PATH = "/G02/B007005";
    private const string NEW_ACCOUNT_PATH = "/G02/I01";
    private const string NEW_PASSWORD_PATH = "/G02/I02";
    private const string NEW_PASSWORD_AGAIN_PATH = "/G02/I03";

    private const uint PLEASE_ENTER_ACC = 24001;
    private const uint PLEASE_ENTER_PWD = 24002;
    private const uint PLEASE_ENTER_PWD_AGAIN = 24003;
    private const uint NULL_TXT = 24050;
    private const uint PWD_AGAIN_ERROR_MSG = 24051;
    private const uint CHECK_PWD_ERROR_MSG = 24084;

    private const int ACC_MIN_LENGTH = 6;
    private const int ACC_MAX_LENGTH = 50;

    UIInput mNewAcc = null;
    UIInput mNewPwd = null;
    UIInput mNewPwdAgain = null;

    GameObject mError = null;



    private void ShowInitView()
    {
        if (mError)
        {
            mError.SetActive(false);
        }
    }

    /// <summary>
    /// The last assignment each frame wins, so the marker ends up visible exactly when the repeated
    /// password differs from the password.
    /// </summary>
    private void Update()
    {
        if (mNewPwdAgain.value.Equals(GTextConst.Inst[PWD_AGAIN_ERROR_MSG]) ||
            string.IsNullOrEmpty(mNewPwdAgain.value))
        {
            mError.SetActive(false);
        }

        if (!mNewPwdAgain.value.Equals(mNewPwd.value))
        {
            mError.SetActive(true);
        }
        else
        {
            mError.SetActive(false);
        }
    }

    /// <summary>
    /// 帳密創角
    /// </summary>
    private void DoLoginByNewAcc()
    {
        if (!CheckNewPwd()) return;

        // The NULL_TXT text counts the same as an empty field.
        if (string.IsNullOrEmpty(mNewAcc.value) || mNewAcc.value.Equals(GTextConst.Inst[NULL_TXT]))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[PLEASE_ENTER_ACC]);
            return;
        }

        // Accepted accounts are 6 to 50 characters long, both ends included.
        if (mNewAcc.value.Length < ACC_MIN_LENGTH ||
            mNewAcc.value.Length > ACC_MAX_LENGTH)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[PLEASE_ENTER_ACC]);
            return;
        }

        // Encoding.Unicode is UTF-16, two bytes per ordinary char, so 12 bytes means at least 6
        // chars. A 5-char password gives 10 bytes and is refused.
        if (Encoding.Unicode.GetBytes(mNewPwd.value).Length < MIN_PASSWORD_LENGTH)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[PLEASE_ENTER_PWD]);
            return;
        }

        CoroutineManager.StartCoroutineEx(LoginManager.Inst.IECheckDoLogin(() =>
        {
            UIManager.Inst.OpenUI(UIID.CONNECTING_UI);

            // The field values are read as arguments here, before ClearAllField empties the
            // inputs.
            LoginManager.Inst.DoLogin(mNewAcc.value, mNewPwd.value);

            ClearAllField();
        }));
    }

    private bool CheckNewPwd()
    {
        if (string.IsNullOrEmpty(mNewPwd.value) || 
            mNewPwd.value.Equals(GTextConst.Inst[NULL_TXT]))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[PLEASE_ENTER_PWD]);
            return false;
        }
        // Passwords must be in the same 6 to 50 character range as accounts.
        if (mNewPwd.value.Length < ACC_MIN_LENGTH ||
            mNewPwd.value.Length > ACC_MAX_LENGTH)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[CHECK_PWD_ERROR_MSG]);
            return false;
        }

        // The PWD_AGAIN_ERROR_MSG text in the repeat field counts as not filled in.
        if (string.IsNullOrEmpty(mNewPwdAgain.value) || 
            mNewPwdAgain.value.Equals(GTextConst.Inst[PWD_AGAIN_ERROR_MSG]))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[PLEASE_ENTER_PWD_AGAIN]);
            return false;
        }

        if (!mNewPwdAgain.value.Equals(mNewPwd.value))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[CHECK_PWD_ERROR_MSG]);
            return false;
        }

        return true;
    }

    private void DoBack()
    {
        ClearAllField();
        UIManager.Inst.LastPage();
    }

    private void ClearAllField()
    {
        mNewAcc.value = string.Empty;
        mNewPwd.value = string.Empty;
        mNewPwdAgain.value = string.Empty;
    }

    protected override void OnLoadComplete()
    {
        mError = GameObject.Find(ResName + ERROR_STRING_PATH);

        ComponentUtil.SetUIBtnMsg(gameObject, ResName + BACK_BTN_PATH, "DoBack");
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + OK_BTN_PATH, "DoLoginByNewAcc");

        mNewAcc = ComponentUtil.GetComponent<UIInput>(ResName + NEW_ACCOUNT_PATH);
        mNewPwd = ComponentUtil.GetComponent<UIInput>(ResName + NEW_PASSWORD_PATH);
        mNewPwdAgain = ComponentUtil.GetComponent<UIInput>(ResName + NEW_PASSWORD_AGAIN_PATH);

        // Masks both password inputs.
        mNewPwd.inputType = UIInput.InputType.Password;
        mNewPwdAgain.inputType = UIInput.InputType.Password;
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            ShowInitView();
        }
    }

    public override string ResName
    {
        get { return RES_PATH; }
    }
}
