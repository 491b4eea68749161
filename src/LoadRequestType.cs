//请求方式
public enum REQUESTTYPE
{
    GET,
    POST
}

//POST参数类型
public enum POSTTYPE
{
    FORM,
    JSON
}

//加载优先级
public enum LoadPriority
{
    /// <summary>
    /// NORMAL is the only member, so it is 0, the default value.
    /// </summary>
    NORMAL
}

//加载状态
public enum LoadStatus
{
    NOTSTART,
    LOADING,
    SUCCESS,
    FAILURE
}
