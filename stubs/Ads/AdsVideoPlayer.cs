// Stand-in for the ads SDK's video player: waits out the video, reports it finished and goes away.
using System;
using System.Collections;
using UnityEngine;

namespace AdsService
{
    public class AdsVideoPlayer : MonoBehaviour
    {
        public void Play(float seconds, Action<bool> onFinished)
        {
            StartCoroutine(PlayVideo(seconds, onFinished));
        }

        private IEnumerator PlayVideo(float seconds, Action<bool> onFinished)
        {
            yield return new WaitForSeconds(seconds);
            Debug.Log("[Ads] rewarded video finished");
            Destroy(gameObject);
            if (onFinished != null)
            {
                onFinished(true);
            }
        }
    }
}
