/// <summary>
/// 蘑菇类型
/// </summary>
public enum MushroomType
{
    棕色,
    绿色,
    紫色,
    红色
}
