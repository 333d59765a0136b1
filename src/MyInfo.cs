using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Static session state shared across scenes. The login code fills it, and it lasts only as long as
/// the app runs.
/// </summary>
public class MyInfo : MonoBehaviour
{
    public static string userFbFirstName, userFblastName, userEmail, My_Name, My_UserName;
    public static int My_UserID;
    public static string My_ID;
    public static double My_Amount;
    public static int My_Bullets;
    public static string LoginUsing;
    public static Sprite MyProfileImage;
    public static int BonusRemaingTime, BonusBullets;
    public static double BonusChips;
    public static SFSObject AdminMessage;
    /// <summary>
    /// Holds the Firebase registration token written by FirebasePushNotification.
    /// </summary>
    public static string certificateKey;
    #region General_Public_Info 
    public static string ImgUrl = string.Empty; //Image url for player to download at runtime
    public static float BootCollectionTime = 0.8f; //Time taken to collect boot after king has been announced //default time = 0.8f
    public static int TurnTime = 17; // default time = 17
    public static bool IsVibrationOn = true;
    #endregion

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
