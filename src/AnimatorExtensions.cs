using System.Collections;
using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// Yields each frame while the given state is the current one and has not ended.
        /// </summary>
        public static IEnumerator WhilePlaying(this Animator animator, string stateName)
        {
            while (animator != null
                && animator.GetCurrentAnimatorStateInfo(0).IsName(stateName)
                && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
        }
    }
}
