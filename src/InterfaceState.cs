/// <summary>
/// 主场景当前所在的界面，XiongGuo_Interface 为开始时的熊果界面
/// </summary>
public enum InterfaceState
{
    /// <summary>
    /// Values run from 0 to 10 in declaration order, so inserting or reordering a member renumbers
    /// every later one wherever a state is kept as an int.
    /// </summary>
    XiongGuo_Interface,
    TV_Interface,
    Story_Interface,
    Music_Interface,
    Speech_XiongGuo_Interface,
    Clothes_Interface,
    UserCenter_interface,
    Help_Interface,
    QR_Interface,
    TVRecentlyLook_Interface,
    Collection_Interface
}

//下载的资源类型
public enum LoadType
{
    Music,
    Story
}

//下载状态
public enum LoadState
{
    beginLoad,
    Load_Success
}

//滑动方向
public enum ScrollDirect
{
    HORIZONTAL,
    VERTICAL
}
