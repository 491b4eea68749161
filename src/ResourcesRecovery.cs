/// <summary>
/// 单例资源回收接口：AppManager.GetInstance 创建的单例在退出时释放资源
/// </summary>
public interface ResourcesRecovery
{
    void DestroyResource();
}
