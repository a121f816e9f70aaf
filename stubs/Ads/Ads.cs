// Stand-in for the rewarded-video ads service: every video plays to its end after a short simulated duration and reports it finished.
using System;
using UnityEngine;

namespace AdsService
{
    public static class Ads
    {
        public const float REWARDED_VIDEO_SECONDS = 0.5f;

        public static void ShowRewardedVideo(Action<bool> onFinished)
        {
            Debug.Log("[Ads] rewarded video started");
            AdsVideoPlayer player = new GameObject("AdsVideoPlayer").AddComponent<AdsVideoPlayer>();
            player.Play(REWARDED_VIDEO_SECONDS, onFinished);
        }
    }
}
