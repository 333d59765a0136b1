/*
 * Pages a ScrollRect's content sideways in fixed steps using a pair of buttons. Awake finds the
 * panel and the elements from the ScrollRect content when they are not assigned. Start moves the
 * panel to x 0, wires ScrollUpButton to ScrollRight and ScrollDownButton to ScrollLeft, and can
 * snap to StartingIndex. Each scroll call only sets a target x and raises a flag, and Update moves
 * the panel toward that target each frame until the shared progress t passes 1. isTweening blocks
 * a new scroll until the current one ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("Scripts/Extensions/Horizontal Scroller")]
    [RequireComponent(typeof(ScrollRect))]
    public class UIHorizontalScroll : MonoBehaviour
    {
        [Tooltip("Scrollable area (content of desired ScrollRect)")]
        public RectTransform _scrollingPanel;
        [Tooltip("Elements to populate inside the scroller")]
        public GameObject[] _arrayOfElements;
        [Tooltip("Center display area (position of zoomed content)")]
        public RectTransform _center;
        /// <summary>
        /// Allocated in Start with one slot per element.
        /// </summary>
        private float[] _distReposition;

        [Tooltip("Select the item to be in center on start. (optional)")]
        public int StartingIndex = -1;


        [Tooltip("Button to go to the next page. (optional)")]
        public GameObject ScrollUpButton;
        [Tooltip("Button to go to the previous page. (optional)")]
        public GameObject ScrollDownButton;
        /// <summary>
        /// Set by ScrollLeft and ScrollRight and cleared by Update once the move finishes.
        /// leftFinal and rightFinal hold the target x for each direction.
        /// </summary>
        private bool lerpLeft = false;
        private bool lerpRight = false;
        public bool isTweening = false;
        private float leftFinal;
        private float rightFinal;
        private float[] _distance;
        private int _minElementsNum;
        private int elementLength;
        private float deltaX;
        private string result;
        private float deltaDown;

        [Tooltip("Event fired when a specific item is clicked, exposes index number of item. (optional)")]
        public UnityEvent<int> ButtonClicked;

        public UIHorizontalScroll() {}

        public UIHorizontalScroll(
            RectTransform scrollingPanel,
            GameObject[] arrayOfElements,
            RectTransform center)
        {
            _scrollingPanel = scrollingPanel;
            _arrayOfElements = arrayOfElements;
            _center = center;
        }
        /// <summary>
        /// Each scroller keeps its own lerp progress value.
        /// </summary>
        float t = 0;
        // Use this for initialization
        public void Awake()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            // A panel set in the inspector takes priority over the ScrollRect content.
            if (!_scrollingPanel)
            {
                _scrollingPanel = scrollRect.content;
            }

            if (!_center)
            {
            }

            // Elements are collected only when none were assigned. They are taken in child order
            // from the ScrollRect content, even if _scrollingPanel is a different transform.
            if (_arrayOfElements == null || _arrayOfElements.Length == 0)
            {
                //NOTE: If this returns 0, try doing Canvas.ForceUpdateCanvases(); in the Awake/Start before calling this method 
                int itemsLength = scrollRect.content.childCount;
                if (itemsLength > 0)
                {
                    _arrayOfElements = new GameObject[itemsLength];
                    for (int i = 0; i < itemsLength; i++)
                    {
                        _arrayOfElements[i] = scrollRect.content.GetChild(i).gameObject;
                    }
                }
            }

        }

        public void Start()
        {
            // With no elements, nothing is set up and the buttons stay unwired.
            if (_arrayOfElements.Length < 1)
                return;

            elementLength = _arrayOfElements.Length;
            _distance = new float[elementLength];
            _distReposition = new float[elementLength];
            // Resets x to 0 while keeping y, so scrolling starts from the first element.
            Vector2 temp = new Vector2(0, _scrollingPanel.anchoredPosition.y);
            _scrollingPanel.anchoredPosition = temp;
			for(int i=0; i < _arrayOfElements.Length;i++){
				AddListener(_arrayOfElements[i],i);
			}
			if (ScrollUpButton) {
				ScrollUpButton.GetComponent<Button> ().onClick.AddListener (() => {
					ScrollRight ();
				});
			}

			if (ScrollDownButton) {
				ScrollDownButton.GetComponent<Button> ().onClick.AddListener (() => {
					ScrollLeft ();
				});
			}

            if (StartingIndex > -1)
            {
                //normalise the elements
                StartingIndex = StartingIndex >= _arrayOfElements.Length ? _arrayOfElements.Length - 1 : StartingIndex;

                SnapToElement(StartingIndex);
            }
        }
        void AddListener(GameObject button, int index)
        {
        }

        /// <summary>
        /// Raises ButtonClicked with the index when the event object is set.
        /// </summary>
        private void InvokeButtonClicked(int index)
        {
            //If we have hooked events into the OnButtonSelected event then invoke it

            if (ButtonClicked != null)
                ButtonClicked.Invoke(index);
        }

        public void Update()
        {
            if (lerpLeft)
            {
                // t grows by 0.5 per second, and each frame lerps from the current x. The move
                // eases out and finishes after about two seconds, when t passes 1 and x is set
                // exactly to the target.
                t += 0.5f * Time.deltaTime;
                Vector2 leftToReach = new Vector2(Mathf.Lerp(_scrollingPanel.anchoredPosition.x, leftFinal, t), _scrollingPanel.anchoredPosition.y);

                _scrollingPanel.anchoredPosition = leftToReach;
                if (t > 1)
                {
                    t = 0;
                    _scrollingPanel.anchoredPosition = new Vector2(leftFinal, _scrollingPanel.anchoredPosition.y);
                    lerpLeft = false;
                    isTweening = false;
                }
            }
            if (lerpRight)
            {
                t += 0.5f * Time.deltaTime;
                Vector2 rightToReach = new Vector2(Mathf.Lerp(_scrollingPanel.anchoredPosition.x, rightFinal, t), _scrollingPanel.anchoredPosition.y);

                _scrollingPanel.anchoredPosition = rightToReach;
                if (t > 1)
                {
                    t = 0;
                    _scrollingPanel.anchoredPosition = new Vector2(rightFinal, _scrollingPanel.anchoredPosition.y);
                    lerpRight = false;
                    isTweening = false;
                }
            }
        }

        private void ScrollingElements(float position)
        {
            // Each call moves Time.deltaTime of the remaining distance, so repeated calls approach
            // the position.
            float newX = Mathf.Lerp(_scrollingPanel.anchoredPosition.x, position, Time.deltaTime * 1f);
            Vector2 newPosition = new Vector2(newX, _scrollingPanel.anchoredPosition.y);
            _scrollingPanel.anchoredPosition = newPosition;
        }

        public string GetResults()
        {
            return result;
        }

        public void SnapToElement(int element)
        {
            // The offset is element 0's width times the index, so all elements are expected to
            // share one width. A width of 180 and index 3 give x -540.
            float snapWidth = _arrayOfElements[0].GetComponent<RectTransform>().rect.width * element;
            _scrollingPanel.anchoredPosition = new Vector2(-snapWidth, _scrollingPanel.anchoredPosition.y);
        }
        public void ScrollRight()
        {
            if (isTweening)
            {
                return;
            }
            //make sure we don't go out of bounds
            if (_scrollingPanel.anchoredPosition.x < -1399)
            {
                return;
            }

            // Scrolling stops at about -1400. With a 200 step, a scroll from -1200 disables the
            // button and lands at -1400, after which the x < -1399 check refuses further moves.
            if (_scrollingPanel.anchoredPosition.x <= -1199)
            {
                ScrollUpButton.GetComponent<Button>().interactable = false;
            }
            ScrollDownButton.GetComponent<Button>().interactable = true;

            // The step is element 0's width divided by 0.9, so a width of 180 gives 200.
            deltaDown = _arrayOfElements[0].GetComponent<RectTransform>().rect.width / 0.9f;

            //setting the left and right values so the scroller does not go out of bounds
            rightFinal = _scrollingPanel.anchoredPosition.x - deltaDown;
            lerpRight = true;
            // Update picks up the flag on the next frame and performs the move.
            isTweening = true;
        }
        public void ScrollLeft()
        {
            if (isTweening)
            {
                return;
            }
            //make sure we don't go out of bounds
            if (_scrollingPanel.anchoredPosition.x > -1)
            {
                return;
            }

            // Mirrors ScrollRight. From -200 the down button is disabled and the move lands at 0,
            // after which the x > -1 check refuses further moves.
            if (_scrollingPanel.anchoredPosition.x >= -200)
            {
                ScrollDownButton.GetComponent<Button>().interactable = false;
            }
            ScrollUpButton.GetComponent<Button>().interactable = true;
            deltaDown = _arrayOfElements[0].GetComponent<RectTransform>().rect.width / 0.9f;

            //setting the left and right values so the scroller does not go out of bounds
            leftFinal = _scrollingPanel.anchoredPosition.x + deltaDown;
            lerpLeft = true;
            isTweening = true;
        }
    }
}
