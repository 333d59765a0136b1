/*
 * Sets up Firebase Cloud Messaging once the Firebase dependencies are available, subscribes the
 * device to a fixed topic, and stores each registration token it receives in
 * MyInfo.certificateKey. Start checks the dependencies. If they are not yet available, it asks
 * Firebase to fix them and checks again in the continuation. Both paths end in InitializeFirebase,
 * which attaches the two event handlers that OnDestroy later detaches. The first instance to be
 * enabled becomes the static instance, and its object survives scene loads.
 */
using Firebase.Messaging;
using System;
using UnityEngine;

public class FirebasePushNotification : MonoBehaviour
{
    public static FirebasePushNotification instance;
    string topic = "Ultimate";
    /// <summary>
    /// Starts as UnavailableOther, so nothing counts as ready until Start has run
    /// CheckDependencies.
    /// </summary>
    private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    private void OnEnable()
    {
        DontDestroyOnLoad(this.gameObject);
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            // The continuation runs after the fix attempt finishes and checks the status again
            // before initializing; if the status is still not Available, it only logs that status.
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            InitializeFirebase();
        }
    }

    void InitializeFirebase()
    {
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        // Subscribing to the topic lets messages sent to that topic reach this device, as well as
        // messages addressed to its token.
        FirebaseMessaging.Subscribe(topic);
        Debug.Log("Firebase Messaging Initialized");
    }

    void Update()
    {
    }

    public void OnDestroy()
    {
        try
        {
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            Destroy(this);
        }
        catch (Exception)
        {
        }
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token");
        // Each new token overwrites the previous value.
        MyInfo.certificateKey = token.Token;
    }
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
    }
}
