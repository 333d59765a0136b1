/*
 * Gives other code a single static access point for showing a short toast: the text is set first,
 * then the toast animation plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageManager : MonoBehaviour
{
    public static MessageManager instance;

    public ToastAnimator toast;
    public Text toastText;

    private void Awake()
    {
        // Each Awake replaces the static instance, so the most recently loaded MessageManager
        // receives toasts.
        instance = this;
    }

    public void ShowPopupMessage(string message)
    {
    }

    public void ShowToastMessage(string message)
    {
        toastText.text = message;
        toast.ShowToastAnimation();
    }
}
