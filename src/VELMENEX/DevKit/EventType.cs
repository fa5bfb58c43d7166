namespace VELMENEX.DevKit
{
    // Same values as VELMENEX.EventType's Close, Expose, NoAds, Reward, NoReward and Complete.
    public enum EventType
    {
        关闭 = 1,
        曝光 = 2,
        没有广告 = 3,
        发放奖励 = 4,
        不发奖励 = 5,
        结束 = 10,
    }
}
