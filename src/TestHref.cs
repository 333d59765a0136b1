/*
 * Finds the TextPic on the same object in Awake and listens to its link-click event only while
 * enabled. The listener is removed again on disable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI.Extensions;

public class testHref : MonoBehaviour 
{
    public TextPic textPic;

    void Awake()
    {
        textPic = GetComponent<TextPic>();
     }

     void OnEnable()
     {
        textPic.onHrefClick.AddListener(OnHrefClick);
     }

     void OnDisable()
     {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
     }

     void OnHrefClick(string hrefName)
     {
     }
}
