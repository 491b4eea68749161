/// <summary>
/// 授权设置界面类型：标题按 (int)type 取，短信验证码类型为 (int)type + 2
/// </summary>
public enum AUTHORIZATION_TYPE
{
    BINDPHONE = 0,
    UNBINDPHONE = 1,
    CHANGEPASSWORD = 2,
    NONE
}
