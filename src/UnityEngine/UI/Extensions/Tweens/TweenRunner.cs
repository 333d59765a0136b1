/*
 * Runs one tween at a time on a host MonoBehaviour. Init stores the host, and StartTween must come
 * after it or it returns without effect. StartTween stops the tween this runner started before. It
 * then starts a coroutine that sets the value each frame, or, when the host is inactive, jumps
 * straight to the end value.
 */
using System.Collections;
using UnityEngine;

namespace UnityEngine.UI.Extensions.Tweens
{
    /// <summary>
    /// Manage tween coroutines.
    /// LayoutElementTweenRunner, RectSizeTweenForwardRunner, RectSizeTweenBackwardRunner are used within the Accordion prefab (AccordionElement.cs).
    /// </summary>
    internal class TweenRunner<T> where T : struct, ITweenValue
    {
        protected MonoBehaviour m_CoroutineContainer;
        protected IEnumerator m_Tween;

        // utility function for starting the tween
        private static IEnumerator Start(T tweenInfo)
        {
            if (tweenInfo.ValidTarget() == false)
                yield break;

            var elapsedTime = 0.0f;
            while (elapsedTime < tweenInfo.duration)
            {
                // With ignoreTimeScale set, the tween keeps running while Time.timeScale is zero.
                elapsedTime += tweenInfo.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

                // Example: duration 0.3 and elapsed 0.32 on the last frame clamps to 1 rather than
                // 1.07.
                var percentage = Mathf.Clamp01(elapsedTime / tweenInfo.duration);
                tweenInfo.TweenValue(percentage);
                yield return null;
            }
            // Setting 1 after the loop ensures the end state even if the loop never ran. Finished
            // is called only here, not on the inactive-host path.
            tweenInfo.TweenValue(1.0f);
            tweenInfo.Finished();
        }


        public void Init(MonoBehaviour coroutineContainer)
        {
            m_CoroutineContainer = coroutineContainer;
        }


        public void StartTween(T info)
        {
            if (m_CoroutineContainer == null)
                return;

            if (m_Tween != null)
            {
                m_CoroutineContainer.StopCoroutine(m_Tween);
                m_Tween = null;
            }

            // Coroutines cannot start on an inactive object, so the value is set to its end state
            // immediately.
            if (!m_CoroutineContainer.gameObject.activeInHierarchy)
            {
                info.TweenValue(1.0f);
                return;
            }

            m_Tween = Start(info);
            m_CoroutineContainer.StartCoroutine(m_Tween);
        }
    }
}
