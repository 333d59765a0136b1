using UnityEngine;
using Firebase.Messaging;
using Firebase;

/// <summary>
/// Holds no state and does nothing at start. FirebasePushNotification does the messaging setup.
/// </summary>
public class PushNotificationInitialize : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }
}
