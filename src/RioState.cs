/// <summary>
/// 猫里奥状态
/// </summary>
public enum RioState
{
    move,
    jump,
    death
}
