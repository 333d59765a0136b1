using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Text whose links raise onHrefClick with the link's name.
    /// </summary>
    public class TextPic : Text
    {
        [Serializable]
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();
    }
}
