/*
 * Lists the kinds of ad and analytics outcomes, from click and exposure to reward, failure and
 * statistics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System.Security.Cryptography;
using DG.Tweening;

namespace VELMENEX
{
    //=================================================================================================================
    public enum EventType
    {
        Click,      //广告点击
        Close,      //广告关闭

        Expose,     //广告展示
        NoAds,      //没有广告
        Reward,     //获奖励
        NoReward,      //没获奖励
        Success,     //广告成功
        Failure,     //广告失败
        /// <summary>
        /// Values are implicit, counting from zero in declaration order, so inserting an entry
        /// shifts every value after it.
        /// </summary>
        Error,
        Cancel,
        Complete,
        Statistic,
    }
}
