using UnityEngine;

/// <summary>
/// 乌龟：像 EnemyA 一样行走、转向；被踩变成静止的龟壳（子物体 BA 检测），龟壳被踢则滑行
/// </summary>
public class EnemyB : EnemyA
{
    //被踩：变成静止的龟壳，只留下 BA 的碰撞器
    private void SwitchBB()
    {
        XSpeed = 0;
        SwitchCollider(false);
        rigid.velocity = new Vector2(0, rigid.velocity.y);
    }

    //龟壳被踢：按速度滑行（正负为方向）
    private void SwitchBA(int speed)
    {
        XSpeed = speed;
        SwitchDirection();
    }
}
