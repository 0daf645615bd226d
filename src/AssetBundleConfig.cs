/// <summary>
/// 资源包配置
/// </summary>
public class AssetBundleConfig
{
    // 资源包后缀
    public const string SUFFIX = ".u3d";
}
