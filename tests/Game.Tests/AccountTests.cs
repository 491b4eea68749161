/*
 * Drives the account screens end to end through the shared App fixture. Each test boots the game,
 * either directly or through LoginByWechat, and queues commands through app.Run: click, type,
 * toggle, drag, swipe, send, frames and wait. It then checks what the panels show, what the fake
 * servers received and what was saved under app.Data. Accounts are made with app.Register before
 * booting, and in every test an SMS code is read back only after the game has asked for it and
 * frames or waiting have passed. Commands named send deliver the replies the phone's native side
 * would give to the native calls that app.Logged shows the game made.
 */
using System.Net.Http;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// B1-B15 and A9: the account screens, driven with the player's commands as a person and the
// phone's native code would give them. Each test uses its own phone number.
[Collection("app")]
public class AccountTests
{
    /// <summary>
    /// xUnit hands this in for the app collection. A new AccountTests is built for each test, but
    /// every test gets the same App, and tests of one collection run one at a time.
    /// </summary>
    readonly App app;
    public AccountTests(App app) { this.app = app; }

    // ---- what a person does to get somewhere ----

    /// <summary>A new phone logged in with WeChat as the user of that nickname.</summary>
    void LoginByWechat(string nickname)
    {
        // Boot and OpenLogin come first so that the LoginPanel exists for the click and the reply.
        // NewWechatCode gives a code the servers tie to this nickname, as B2 checks through
        // Info.nickname.
        app.Boot();
        app.OpenLogin();
        app.Run("click LoginPanel/chooseLoginFace/wechatBtn", "send LoginPanel WechatAuthSuccess " + app.Servers.NewWechatCode(nickname));
        // Until runs the game until the condition holds and gives false if it never does in time,
        // so the assert fails instead of hanging.
        Assert.True(app.Until(() => Main.isLoginSuccess));
    }

    /// <summary>User centre, settings, the parent gate answered with the numerals it shows.</summary>
    void OpenSettings()
    {
        // Settings sit behind the parent gate, so reaching them takes the user-centre button, the
        // settings button, then one answer per question shown.
        app.Run("click MainPanel/centerBtn", "click UserInfoPanel/settingBtn");
        // A numeral's position in this string is its digit (零 is 0, 叁 is 3, 玖 is 9), so IndexOf
        // turns each question into the answer to click; a text that is not one of these numerals
        // would give -1.
        const string numerals = "零壹贰叁肆伍陆柒捌玖";
        foreach (Text q in app.Panel<ParentsVerificationPanel>().questions.ToArray())
            app.Run("click ParentsVerificationPanel.OnClickAnswer " + numerals.IndexOf(q.text));
        Assert.True(app.Until(() => Shown("SettingPanel"), 2));
    }

    /// <summary>
    /// This is looked up through the main scene's data manager each time it is read, so it throws
    /// until that scene has loaded; A9 waits for _instace before relying on it.
    /// </summary>
    static MainScnenUIManager Main => MainScnenDataManager._instace.mainScnenUIManager;
    bool Shown(string path) => app.Shown(path);
    /// <summary>
    /// Null when no dialog is shown, so Assert.Null(Dialog) checks that nothing is waiting for
    /// confirmation.
    /// </summary>
    string Dialog => Shown("MessageDialogPanel") ? app.Panel<MessageDialogPanel>().content.text : null;
    /// <summary>
    /// Read whether or not the notice panel is shown; B15 relies on the text itself being emptied
    /// after the notice's time.
    /// </summary>
    string Notice => app.Panel<MessageNoticePanel>().notice.text;
    UserInfo Info => AccountManager.Instance.CurAccountInfo.userInfo;
    /// <summary>
    /// Confirms the open dialog so that the next step starts with none in the way.
    /// </summary>
    void Ok() => app.Run("click MessageDialogPanel/ensureBtn");
    /// <summary>
    /// The last code the fake SMS server sent to that number, so it must follow a click that asked
    /// for one.
    /// </summary>
    string Code(string phone) => app.Servers.LastSmsCode(phone);

    // ---- the jobs ----

    [Fact]
    public void B1_PhoneLoginWithSmsCode()
    {
        // The account exists on the servers before boot, so the code request and the code login
        // below find it.
        app.Register("13811110001");
        app.Boot();
        app.OpenLogin();
        app.Run("key Escape", "click MainScnenUIManager/loginFace/loginBtn");
        Assert.True(Shown("LoginPanel"));                            // the back key closed it, the face opens it again
        // 1381111 has only seven digits, so the get-code click is refused with a dialog at once;
        // no frames are needed before reading it.
        app.Run("click LoginPanel.ViewVerficaitonLoginFace", "type LoginPanel/verficationLoginFace/mobileInputField 1381111", "click LoginPanel.OnClickGetVerifyCodeBtn");
        Assert.Equal("亲，请输入正确的手机号码", Dialog);
        Ok();
        // A valid number with an empty code field is refused, again before any frames run.
        app.Run("type LoginPanel/verficationLoginFace/mobileInputField 13811110001", "click LoginPanel/verficationLoginFace/loginBtn");
        Assert.Equal("亲,验证码不能为空", Dialog);
        Ok();
        // The two frames let the server's answer to this unregistered number come back before the
        // dialog is read.
        app.Run("type LoginPanel/verficationLoginFace/mobileInputField 13811110091", "type LoginPanel/verficationLoginFace/passwordInputField 1234", "click LoginPanel/verficationLoginFace/loginBtn", "frames 2");
        Assert.Equal("亲，用户名或密码错误", Dialog);                   // no such account
        Ok();
        Assert.False(Shown("LoadWaitPanel_new"));
        // Two seconds after the code is asked for, the button reads 118s, which puts the
        // countdown's start at 120 seconds; the button stays disabled meanwhile.
        app.Run("type LoginPanel/verficationLoginFace/mobileInputField 13811110001", "click LoginPanel.OnClickGetVerifyCodeBtn", "wait 2");
        Assert.Equal("118s", app.Panel<LoginPanel>().getVerificationText.text);
        Assert.False(app.Panel<LoginPanel>().getVerificationButton.enabled);
        // A wrong code, like the unknown number above, is only answered after frames have run.
        app.Run("type LoginPanel/verficationLoginFace/passwordInputField 000000", "click LoginPanel/verficationLoginFace/loginBtn", "frames 2");
        Assert.Equal("登录失败，验证码错误", Dialog);
        Ok();
        app.Run("type LoginPanel/verficationLoginFace/passwordInputField " + Code("13811110001"), "click LoginPanel/verficationLoginFace/loginBtn");
        // Login counts as finished only when the flag is set and the login panel, the wait panel
        // and the main scene's login face are all gone.
        Assert.True(app.Until(() => Main.isLoginSuccess && !Shown("LoginPanel") && !Shown("LoadWaitPanel_new") && !Main.loginFace.activeSelf));
        Assert.Equal("13811110001", Info.phone);
        // After a phone login the head picture and the saved login info are written under the
        // app's data folder.
        Assert.True(File.Exists(Path.Combine(app.Data, "headPic.jpg")));
        string appInfo = File.ReadAllText(Path.Combine(app.Data, "AppInfo"));
        Assert.Contains("\"loginType\":\"phone\"", appInfo);
        Assert.DoesNotContain(Code("13811110001"), appInfo);        // kept only as a hash
        Assert.True(app.Servers.OverHttps("customer/loginNew"));     // the code went over https
    }

    [Fact]
    public void B2_WechatLoginAndItsFailures()
    {
        app.Boot();
        app.OpenLogin();
        // The WeChat button makes a native call, which shows in the log with the object and the
        // success and failure method names the game expects replies on.
        app.Run("click LoginPanel/chooseLoginFace/wechatBtn");
        Assert.True(app.Logged("currentActivity.SendWXAuthRequest(\"wx0a1b2c3d4e5f6a7b\", \"LoginPanel\", \"WechatAuthSuccess\", \"WechatAuthFailure\")"));
        // NoWX is the native reply when WeChat is missing; sent to MainScnenUIManager while the
        // login panel is open, it raises the dialog.
        app.Run("send MainScnenUIManager AndroidBackInfo NoWX");
        Assert.Equal("亲，检查是否安装微信", Dialog);
        Ok();
        app.Run("click LoginPanel.ViewVerficaitonLoginFace", "click LoginPanel/verficationLoginFace/registerBtn", "send MainScnenUIManager AndroidBackInfo NoWX");
        Assert.Null(Dialog);                                        // the login panel is closed
        app.Run("click RegisterAccountPanel/backBtn");
        // The failure reason given by the native side is shown unchanged as a notice.
        app.Run("send LoginPanel WechatAuthFailure 用户拒绝授权");
        Assert.Equal("用户拒绝授权", Notice);
        Ok();
        // A success code tied to 熊果爸爸 ends in a logged-in user with that nickname, a user id and
        // wx saved as the login type.
        app.Run("send LoginPanel WechatAuthSuccess " + app.Servers.NewWechatCode("熊果爸爸"));
        Assert.True(app.Until(() => Main.isLoginSuccess && !Shown("LoginPanel")));
        Assert.Equal("熊果爸爸", Info.nickname);
        Assert.False(string.IsNullOrEmpty(Info.userid));
        Assert.Contains("\"loginType\":\"wx\"", File.ReadAllText(Path.Combine(app.Data, "AppInfo")));
    }

    [Fact]
    public void B2_FirstWechatLoginGoesOnWithoutThePicture()
    {
        app.Boot();
        app.OpenLogin();
        app.Run("click LoginPanel/chooseLoginFace/wechatBtn", "send LoginPanel WechatAuthSuccess " + app.Servers.NewWechatCode("断网的人"));
        Assert.True(app.Until(() => !AccountManager.Instance.IsNullAccount));   // getPersonCenter asked
        app.Run("network off", "wait 1");                                         // the picture download fails
        // Even with the picture download failing, the login and wait panels close, and login
        // completes within 10 seconds once the network is back.
        Assert.False(Shown("LoginPanel") || Shown("LoadWaitPanel_new"));
        app.Run("network on");
        Assert.True(app.Until(() => Main.isLoginSuccess, 10));
    }

    [Fact]
    public void B3_RegisterThenLoggedOut()
    {
        app.Boot();
        app.OpenLogin();
        // Asking for a code disables the button for its countdown, checked after the request's two
        // frames.
        app.Run("click LoginPanel.ViewVerficaitonLoginFace", "click LoginPanel/verficationLoginFace/registerBtn", "type RegisterAccountPanel/mobileInputField 13811110003", "click RegisterAccountPanel/getVerificationCodeBtn", "frames 2");
        Assert.False(app.Panel<RegisterAccountPanel>().getVerificationCodeBtn.interactable);
        // With the agreement toggle off, registration is refused before the password is looked at.
        app.Run("toggle RegisterAccountPanel/agreementToggle off", "click RegisterAccountPanel/registerBtn");
        Assert.Equal("亲，未同意用户协议，无法注册", Dialog);
        Ok();
        // Of the three passwords tried, abc is too short and abcd#1234 holds a refused character,
        // while abcd1234, eight letters and digits, passes.
        app.Run("toggle RegisterAccountPanel/agreementToggle on", "type RegisterAccountPanel/passwordInputField abc", "click RegisterAccountPanel/registerBtn");
        Assert.Equal("亲，密码设置错误，请重新输入", Dialog);
        Ok();
        app.Run("type RegisterAccountPanel/passwordInputField abcd#1234", "click RegisterAccountPanel/registerBtn");
        Assert.Equal("亲，密码设置错误，请重新输入", Dialog);
        Ok();
        app.Run("type RegisterAccountPanel/passwordInputField abcd1234", "type RegisterAccountPanel/verifyCodeInputField " + Code("13811110003"), "click RegisterAccountPanel/registerBtn", "frames 2");
        Assert.Equal("注册成功", Notice);
        Assert.True(app.Servers.OverHttps("customer/register"));
        // A successful registration shows a notice, then the game logs out and returns to the
        // login face, so the new account is not left logged in.
        Assert.True(app.Until(() => app.Logged("退出成功") && Main.loginFace.activeSelf && !Shown("RegisterAccountPanel"), 10));
        Assert.False(Main.isLoginSuccess);
    }

    [Fact]
    public void B4_BindAndUnbindPhone()
    {
        // A WeChat user starts without a phone, so the phone button on the account panel opens the
        // screen titled 绑定手机.
        LoginByWechat("绑定手机的人");
        OpenSettings();
        app.Run("click SettingPanel/accountBtn", "click AccountPanel/mobileSettingBtn");
        Assert.Equal("绑定手机", app.Panel<AuthorizationSettingPanel>().title.text);
        // The code 1 is refused by the server after the frames, and the wait panel is checked to
        // be gone once the dialog is confirmed.
        app.Run("type AuthorizationSettingPanel/mobileInputField 13811110004", "click AuthorizationSettingPanel/getVerifyCodeBtn", "frames 2",
            "type AuthorizationSettingPanel/verifyCodeInputField 1", "click AuthorizationSettingPanel/ensureBtn", "frames 2");
        Assert.Equal("亲，验证码错误", Dialog);
        Ok();
        Assert.False(Shown("LoadWaitPanel"));
        app.Run("type AuthorizationSettingPanel/verifyCodeInputField " + Code("13811110004"), "click AuthorizationSettingPanel/ensureBtn", "frames 2");
        Assert.Equal("13811110004", app.Panel<AccountPanel>().mobileMsg.text);
        Assert.Equal("绑定成功", Notice);
        // Going through the same screen again with the bound number unbinds it: the tip returns to
        // 绑定手机 and the phone is cleared from the user's info.
        app.Run("click AccountPanel/mobileSettingBtn", "type AuthorizationSettingPanel/mobileInputField 13811110004", "click AuthorizationSettingPanel/getVerifyCodeBtn", "frames 2");
        app.Run("type AuthorizationSettingPanel/verifyCodeInputField " + Code("13811110004"), "click AuthorizationSettingPanel/ensureBtn", "frames 2");
        Assert.Equal("绑定手机", app.Panel<AccountPanel>().mobileTip.text);
        Assert.Null(Info.phone);
        Assert.Equal("解绑成功", Notice);
        Assert.True(app.Servers.OverHttps("customer/bindPhone") && app.Servers.OverHttps("customer/unbindPhone"));   // the codes went over https
    }

    [Fact]
    public void B5_ChangePasswordAndResetItFromLogin()
    {
        app.Register("13811110005");
        app.Boot();
        app.LoginByPhone("13811110005");
        OpenSettings();
        // 13811110099 is not the account's phone, so the code request is refused at once, with no
        // frames run.
        app.Run("click SettingPanel/accountBtn", "click AccountPanel/passwordSettingBtn", "type AuthorizationSettingPanel/mobileInputField 13811110099", "click AuthorizationSettingPanel/getVerifyCodeBtn");
        Assert.Equal("非绑定该账号的手机号", Dialog);
        Ok();
        app.Run("type AuthorizationSettingPanel/mobileInputField 13811110005", "click AuthorizationSettingPanel/getVerifyCodeBtn", "frames 2",
            "type AuthorizationSettingPanel/verifyCodeInputField 1", "click AuthorizationSettingPanel/ensureBtn", "frames 2");
        Assert.Equal("亲，验证码错误", Dialog);
        Ok();
        Assert.False(Shown("LoadWaitPanel"));
        // Once the code checks out the set-password panel follows. newpass#1 is refused like
        // abcd#1234 in B3, then two different entries are refused.
        app.Run("type AuthorizationSettingPanel/verifyCodeInputField " + Code("13811110005"), "click AuthorizationSettingPanel/ensureBtn", "frames 2",
            "type SetPasswordPanel/newPasswordInputField newpass#1", "type SetPasswordPanel/ensurePasswordInputField newpass#1", "click SetPasswordPanel/ensureBtn");
        Assert.Equal("亲，新密码错误少于8位或者有非法字符，请重新输入", Dialog);
        Ok();
        app.Run("type SetPasswordPanel/newPasswordInputField newpass01", "type SetPasswordPanel/ensurePasswordInputField newpass02", "click SetPasswordPanel/ensureBtn");
        Assert.Equal("亲，密码不一致，请重新输入", Dialog);
        Ok();
        app.Run("type SetPasswordPanel/newPasswordInputField newpass01", "type SetPasswordPanel/ensurePasswordInputField newpass01", "click SetPasswordPanel/ensureBtn", "frames 2");
        Assert.Equal("修改成功", Notice);
        Assert.True(Shown("AccountPanel") && !Shown("SetPasswordPanel"));
        Assert.True(app.Servers.OverHttps("customer/checkVerifyCode") && app.Servers.OverHttps("customer/changePassword"));
        Assert.DoesNotContain("newpass01", File.ReadAllText(Path.Combine(app.Data, "AppInfo")));

        // Forgotten password, from the login panel of a phone that is logged out.
        app.Run("click AccountPanel/backBtn", "click SettingPanel/logoutBtn");
        Assert.True(app.Until(() => !Main.isLoginSuccess && Main.loginFace.activeSelf));
        // The forgotten-password path starts from the logged-out login panel and takes the same
        // code steps as the change above.
        app.Run("click MainScnenUIManager/loginFace/loginBtn", "click LoginPanel.ViewVerficaitonLoginFace", "click LoginPanel/verficationLoginFace/forgetPasswordBtn", "type AuthorizationSettingPanel/mobileInputField 13811110005",
            "click AuthorizationSettingPanel/getVerifyCodeBtn", "frames 2");
        app.Run("type AuthorizationSettingPanel/verifyCodeInputField " + Code("13811110005"),
            "click AuthorizationSettingPanel/ensureBtn", "frames 2", "type SetPasswordPanel/newPasswordInputField newpass03",
            "type SetPasswordPanel/ensurePasswordInputField newpass03", "click SetPasswordPanel/ensureBtn", "frames 2");
        Assert.Equal("修改成功", Notice);
        Assert.True(Shown("LoginPanel"));
        // Logs in straight at the server with another mac value, which proves the reset stored
        // newpass03.
        Assert.Contains("登录成功", app.Post("customer/loginNew", "{\"phone\":\"13811110005\",\"password\":\"newpass03\",\"mac\":\"another-phone\"}"));
        // A second reset to the same newpass03 must be refused.
        app.Run("click LoginPanel/verficationLoginFace/forgetPasswordBtn", "type AuthorizationSettingPanel/mobileInputField 13811110005", "click AuthorizationSettingPanel/getVerifyCodeBtn", "frames 2");
        app.Run("type AuthorizationSettingPanel/verifyCodeInputField " + Code("13811110005"), "click AuthorizationSettingPanel/ensureBtn", "frames 2",
            "type SetPasswordPanel/newPasswordInputField newpass03", "type SetPasswordPanel/ensurePasswordInputField newpass03", "click SetPasswordPanel/ensureBtn");
        Assert.Equal("亲，新密码与原密码一致，请重新输入", Dialog);   // the stored hash still tells it
    }

    [Fact]
    public void B6_BindAndUnbindWechat()
    {
        app.Register("13811110006");
        app.Boot();
        app.LoginByPhone("13811110006");
        OpenSettings();
        // A phone account has no WeChat bound, so the button opens a dialog titled 绑定微信.
        app.Run("click SettingPanel/accountBtn", "click AccountPanel/wechatSettingBtn");
        Assert.Equal("绑定微信", app.Panel<SettingDialogPanel>().title.text);
        // Confirming starts the WeChat request; with no native reply within 4.5 seconds the game
        // reports WeChat as missing.
        app.Run("click SettingDialogPanel/ensureBtn", "wait 4.5");
        Assert.Equal("亲，检查是否安装微信", Dialog);
        Ok();
        app.Run("click SettingDialogPanel/ensureBtn", "send AccountPanel WechatAuthSuccess " + app.Servers.NewWechatCode("熊果妈妈"), "frames 3");
        Assert.Equal("已绑定", app.Panel<AccountPanel>().wechatMsg.text);
        Assert.Equal("绑定成功", Notice);
        Assert.False(Shown("SettingDialogPanel"));
        // Confirming the same dialog once WeChat is bound unbinds it, and the user stays logged
        // in.
        app.Run("click AccountPanel/wechatSettingBtn", "click SettingDialogPanel/ensureBtn", "frames 3");
        Assert.Equal("未绑定", app.Panel<AccountPanel>().wechatMsg.text);
        Assert.True(Shown("AccountPanel") && !Shown("SettingDialogPanel"));
        Assert.True(Main.isLoginSuccess);
    }

    [Fact]
    public void B7_ChildProfileWithBirthdayWheels()
    {
        app.Register("13811110007");
        app.Boot();
        app.LoginByPhone("13811110007");
        OpenSettings();
        // An empty nickname is refused.
        app.Run("click SettingPanel/userInfoBtn", "click BabyInfoPanel/nickSettingBtn", "click SetNickPanel/ensureBtn");
        Assert.Equal("亲，昵称不能为空", Dialog);
        Ok();
        // Turning the girl toggle on turns the boy toggle off because both sit in one ToggleGroup;
        // the girl choice is saved as 小公主, as checked below.
        app.Run("type SetNickPanel/nickInputField 小熊宝宝", "click SetNickPanel/ensureBtn", "toggle BabyInfoPanel/girlToggle on");
        Assert.False(app.Panel<BabyInfoPanel>().boyToggle.isOn);                 // one group
        // Fifteen frames let the birthday dialog open and its wheels be measured, which the drags
        // need in order to pick anything.
        app.Run("click BabyInfoPanel/birthdaySettingBtn", "frames 15");
        // Three months later, one year earlier, eight days later (the day wheel starts on its second day).
        app.Run("drag SetBirthdayPanel/monthScroll 0 360", "drag SetBirthdayPanel/yearScroll 0 -120", "drag SetBirthdayPanel/dayScroll 0 960", "click SetBirthdayPanel/ensureBtn", "frames 2");
        Assert.Equal("2014-04-10", app.Panel<BabyInfoPanel>().birthdayLabel.text);
        // Ensure uploads the profile: the panel closes, the upload is logged, and the user's info
        // and the settings nickname hold the new values.
        app.Run("click BabyInfoPanel/ensureBtn");
        Assert.True(app.Until(() => !Shown("BabyInfoPanel"), 5));
        Assert.True(app.Logged("上传成功"));
        Assert.Equal(("小熊宝宝", "小公主", "2014-04-10"), (Info.nickname, Info.sex, Info.birthday));
        Assert.Equal("小熊宝宝", app.Panel<SettingPanel>().nickName.text);
    }

    [Fact]
    public void B7_BirthdayWheelsOpenedInHasteAndALeapDay()
    {
        app.Register("13811110107");
        app.Boot();
        app.LoginByPhone("13811110107");
        OpenSettings();
        // A drag before the wheels are measured picks nothing; a cancel while the dialog slides in closes it.
        app.Run("click SettingPanel/userInfoBtn", "click BabyInfoPanel/birthdaySettingBtn", "drag SetBirthdayPanel/monthScroll 0 120", "frames 15", "click SetBirthdayPanel/cancelBtn", "frames 10");
        app.Run("click BabyInfoPanel/birthdaySettingBtn", "click SetBirthdayPanel/cancelBtn", "frames 10");
        Assert.False(Shown("SetBirthdayPanel"));
        // 2016-02-29 (day 29 picked in January), then the year 2015: the day wheel and the date keep to February's 28 days.
        app.Run("click BabyInfoPanel/birthdaySettingBtn", "frames 15", "drag SetBirthdayPanel/yearScroll 0 120", "drag SetBirthdayPanel/dayScroll 0 3240", "drag SetBirthdayPanel/monthScroll 0 120");
        // One row back to 2015 leaves February with 28 days, so the day wheel holds 28 children
        // and the picked 29 becomes 28.
        app.Run("drag SetBirthdayPanel/yearScroll 0 -120", "frames 2");
        Assert.Equal(28, app.Panel<SetBirthdayPanel>().dayScroll.content.childCount);
        app.Run("click SetBirthdayPanel/ensureBtn", "frames 10");
        Assert.Equal("2015-02-28", app.Panel<BabyInfoPanel>().birthdayLabel.text);
    }

    [Fact]
    public void B8_HeadPictureFromTheCamera()
    {
        app.Register("13811110008");
        app.Boot();
        app.LoginByPhone("13811110008");
        OpenSettings();
        string icon = Info.iconSrc;
        // Activating the camera view starts the camera texture, and three frames let it deliver a
        // first frame.
        app.Run("click SettingPanel/userInfoBtn", "click BabyInfoPanel/headSettingBtn", "click SetHeadPanel/cameraView.SetActive true", "frames 3");
        var camera = Assert.IsType<UnityEngine.WebCamTexture>(app.Find("SetHeadPanel/cameraView").GetComponent<RawImage>().texture);
        UnityEngine.Vector2 view = app.Find("SetHeadPanel/cameraView").GetComponent<UnityEngine.RectTransform>().sizeDelta;
        Assert.Equal((float)camera.height / camera.width, view.y / view.x, 2);  // the frame's aspect, not its 16x16 size before the first frame
        // A left swipe and then confirm take the photo: the camera view closes and the photo is
        // 500 pixels wide.
        app.Run("swipe left", "click SetHeadPanel/cameraView.ConfrimButtton", "frames 3");
        Assert.False(Shown("SetHeadPanel/cameraView"));
        Assert.Equal(500, app.Panel<SetHeadPanel>().photo.texture.width);
        var cut = app.Find("SetHeadPanel/cameraView").GetComponent<CutPhoto>();
        Assert.Same(cut.cutSizeBG[1], cut.mengPlane.sprite);                 // the frame of an ordinary 9:16 phone
        // The picture is uploaded, which changes iconSrc, and saved as a 500 by 500 headPic.jpg.
        Assert.True(app.Until(() => Info.iconSrc != icon, 5));
        var saved = ImageUitl.LoadImageByIO(Path.Combine(app.Data, "headPic.jpg"), 1, 1);
        Assert.Equal((500, 500), (saved.width, saved.height));
        app.Run("click SetHeadPanel/backBtn", "frames 3");
        Assert.True(Shown("SettingPanel") && !Shown("SetHeadPanel"));
    }

    [Fact]
    public void B9_DailyUseTime()
    {
        app.Register("13811110009");
        app.Boot();
        app.LoginByPhone("13811110009");
        OpenSettings();
        app.Run("click SettingPanel/useTimeBtn");
        // Toggle 1 is the 30-minute choice, as the ensure step below shows; the panel opens with
        // toggle 2 on.
        Assert.True(app.Panel<SetUseTimePanel>().useTimeToggle2.isOn);
        app.Run("toggle SetUseTimePanel/useTimeToggle1 on");
        Assert.False(app.Panel<SetUseTimePanel>().useTimeToggle2.isOn);            // one group
        // A pick that is cancelled is kept nowhere.
        app.Run("click SetUseTimePanel/cancelBtn", "frames 2", "click SettingPanel/useTimeBtn");
        Assert.True(app.Panel<SetUseTimePanel>().useTimeToggle2.isOn);
        // With 60 as the default this passes only if nothing other than 60 was saved. After ensure
        // the default is 0, so reading 30 proves a value was written.
        Assert.Equal(60, UnityEngine.PlayerPrefs.GetInt("setTime", 60));
        app.Run("toggle SetUseTimePanel/useTimeToggle1 on", "click SetUseTimePanel/ensureBtn", "frames 2");
        Assert.Equal(30, UnityEngine.PlayerPrefs.GetInt("setTime", 0));
        Assert.Equal(30f, AppManager.Instance.SetAppRunTime);
        Assert.False(Shown("SetUseTimePanel"));
        // Ensure carries it to the server.
        Assert.Contains("\"useTime\":30", app.Post("personCenter/getPersonCenter", $"{{\"id\":\"{AccountManager.Instance.CurAccountInfo.id}\"}}"));
    }

    [Fact]
    public void B10_FeedbackWithAPicture()
    {
        app.Register("13811110010");
        app.Boot();
        app.LoginByPhone("13811110010");
        OpenSettings();
        // An empty description is refused before anything is sent.
        app.Run("click SettingPanel/opintionBtn", "click SuggestionsPanel/ensureBtn");
        Assert.Equal("亲，请输入问题描述", Dialog);
        Ok();
        // A 40 by 30 PNG in the data folder is the picture the gallery reply will name; the
        // picture button only logs the native OpenGallery call.
        string picture = Path.Combine(app.Data, "album.png");
        var tex = new UnityEngine.Texture2D(40, 30);
        File.WriteAllBytes(picture, tex.EncodeToPNG());
        app.Run("click SuggestionsPanel.OnClickPicBtn");
        Assert.True(app.Logged("currentActivity.OpenGallery(\"SuggestionsPanel\", \"GetImagePath\")"));
        // The path reply replaces the picture button with the image; its width of 40, checked at
        // the end, shows the file itself was loaded.
        app.Run("send SuggestionsPanel GetImagePath " + picture);
        Assert.True(Shown("SuggestionsPanel/rawImageButton") && !Shown("SuggestionsPanel/picBtn"));
        app.Run("type SuggestionsPanel/suggestionsInputField 故事听到一半停了", "click SuggestionsPanel/ensureBtn", "frames 2");
        Assert.Equal("提交成功", Notice);
        Assert.Equal(40, app.Find("SuggestionsPanel/rawImageButton").GetComponent<RawImage>().texture.width);
    }

    [Fact]
    public void B11_LogOut()
    {
        app.Register("13811110011");
        app.Boot();
        app.LoginByPhone("13811110011");
        OpenSettings();
        // Logging out clears the account, returns to the login face and saves an empty loginType.
        app.Run("click SettingPanel/logoutBtn");
        Assert.True(app.Until(() => !Main.isLoginSuccess && Main.loginFace.activeSelf && !Shown("SettingPanel"), 5));
        Assert.True(AccountManager.Instance.IsNullAccount);
        Assert.Contains("\"loginType\":\"\"", File.ReadAllText(Path.Combine(app.Data, "AppInfo")));
        // Six more seconds pass without the rest panel appearing.
        app.Run("wait 6");
        Assert.False(Shown("RestPanelone"));
    }

    [Fact]
    public void B12_ParentGate()
    {
        app.Register("13811110012");
        app.Boot();
        app.LoginByPhone("13811110012");
        app.Run("click MainPanel/centerBtn", "click UserInfoPanel/settingBtn");
        var gate = app.Panel<ParentsVerificationPanel>();
        string first = gate.questions[0].text;
        const string numerals = "零壹贰叁肆伍陆柒捌玖";
        // (index + 1) % 10 is always a different digit, with 玖 wrapping to 0, so this first answer
        // is wrong and the gate stays without opening settings.
        app.Run("click ParentsVerificationPanel.OnClickAnswer " + (numerals.IndexOf(first) + 1) % 10);
        Assert.True(Shown("ParentsVerificationPanel") && !Shown("SettingPanel"));
        // A full round of right answers afterwards still opens settings and closes the gate.
        foreach (Text q in gate.questions.ToArray())
            app.Run("click ParentsVerificationPanel.OnClickAnswer " + numerals.IndexOf(q.text));
        Assert.True(app.Until(() => Shown("SettingPanel") && !Shown("ParentsVerificationPanel"), 2));
    }

    [Fact]
    public void B13_UserInfo()
    {
        LoginByWechat("看信息的人");
        app.Run("click MainPanel/centerBtn");
        var info = app.Panel<UserInfoPanel>();
        Assert.Equal("看信息的人", info.nickLabel.text);
        // The age ends in 岁 and the gender label is one of the two sex names.
        Assert.EndsWith("岁", info.ageLabel.text);
        Assert.Contains(info.gender.text, new[] { "小王子", "小公主" });
        app.Run("click UserInfoPanel/closeBtn", "click MainPanel/centerBtn");
        // The nickname is changed in memory and the update event is fired by hand, with no server
        // call.
        Info.nickname = "改过的名字";
        // The panel has been opened twice, so counting 更新头像 log lines before and after the event
        // shows its handler ran once.
        int refreshed = app.Log.Count(l => l.Contains("更新头像"));
        Main.CallActionEventFun("updateUserinfo#");
        Assert.Equal("改过的名字", info.nickLabel.text);
        Assert.Equal(refreshed + 1, app.Log.Count(l => l.Contains("更新头像")));   // one handler
        app.Run("click UserInfoPanel/closeBtn");
        Assert.False(Shown("UserInfoPanel"));
    }

    [Fact]
    public void B14_AboutAndHelp()
    {
        app.Register("13811110014");
        app.Boot();
        app.LoginByPhone("13811110014");
        OpenSettings();
        app.Run("click SettingPanel/aboutBtn");
        // The version label is V followed by the application version, and the phone layouts show
        // rather than the pad ones.
        Assert.Equal("V" + UnityEngine.Application.version, app.Panel<AboutUsPanel>().version.text);
        Assert.True(Shown("AboutUsPanel/phone_view") && !Shown("AboutUsPanel/pad_view"));
        app.Run("click AboutUsPanel/backBtn", "click SettingPanel/helpBtn");
        Assert.True(Shown("HelpPanel/phone_view"));
        app.Run("click HelpPanel/backBtn");
        Assert.True(Shown("SettingPanel") && !Shown("HelpPanel"));
    }

    [Fact]
    public void B15_DialogNoticeAndWaitPanels()
    {
        app.Boot();
        app.OpenLogin();
        app.Run("click LoginPanel.ViewVerficaitonLoginFace", "type LoginPanel/verficationLoginFace/mobileInputField 13811110015", "click LoginPanel.OnClickGetVerifyCodeBtn");
        Assert.True(app.Logged("UI/LoadWaitPanel::2"));  // opened while sendSms is answered, then closed
        Assert.False(Shown("LoadWaitPanel"));
        Assert.Equal("亲，该号码未注册", Dialog);        // the dialog stays until it is confirmed
        // Three seconds later the dialog still holds its text.
        app.Run("wait 3");
        Assert.Equal("亲，该号码未注册", Dialog);
        Ok();
        Assert.False(Shown("MessageDialogPanel"));
        Assert.True(Shown("LoginPanel"));
        app.Run("send LoginPanel WechatAuthFailure 授权失败");
        Assert.Equal("授权失败", Notice);               // the notice empties itself after its time
        // 2.1 seconds after it appeared, the notice text is empty.
        app.Run("wait 2.1");
        Assert.Equal("", Notice);
    }

    [Fact]
    public void A9_LoginBackLoadsTheMainSceneAsync()
    {
        app.Boot();
        app.OpenLogin();
        // Back from login goes through AsyncLoadScene, whose panel shows the loading progress.
        app.Run("click LoginPanel/backBtn", "frames 1");
        Assert.Equal("AsyncLoadScene", SceneManager.GetActiveScene().name);
        Assert.True(Shown("AsyncLoadPanel"));
        app.Run("frames 50");
        // After 50 frames the bar is between 0.3 and 0.7, so it fills over many frames rather than
        // at once.
        Assert.InRange(app.Panel<AsyncLoadPanel>().progress.fillAmount, 0.3f, 0.7f);
        // Up to 10 seconds are given for MainScene and its data manager; two frames later the main
        // panel shows and both the loading and login panels are gone.
        Assert.True(app.Until(() => SceneManager.GetActiveScene().name == "MainScene" && MainScnenDataManager._instace != null, 10));
        app.Run("frames 2");
        Assert.True(Shown("MainPanel") && !Shown("AsyncLoadPanel") && !Shown("LoginPanel"));
    }
}
