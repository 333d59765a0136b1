/*
 * Declares the accordion group component. Unity adds a VerticalLayoutGroup, ContentSizeFitter and
 * ToggleGroup with it. It holds only two serialized settings: whether transitions are instant or
 * tweened, and their duration, 0.3 by default.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace UnityEngine.UI.Extensions
{
    /// <summary> 
    /// Extends Toggle Group to become an accordion group.
    /// </summary> 
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group"), RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
    public class Accordion : MonoBehaviour
    {
        public enum Transition
        {
            Instant,
            Tween
        }

        /// <summary>
        /// Serialized so the inspector choice persists; the transition property reads and writes it
        /// directly.
        /// </summary>
        [SerializeField]
        private Transition m_Transition;
        public Transition transition
        {
            get
            {
                return m_Transition;
            } 
            set
            {
                m_Transition = value;
            }
        }

        [SerializeField]
        private float m_TransitionDuration = 0.3f;
        public float transitionDuration
        {
            get
            {
                return m_TransitionDuration;
            } 
            set
            {
                m_TransitionDuration = value;
            }
        }
    }
}
