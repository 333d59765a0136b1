// Scene Lobby, as the host builds it.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Lobby()
    {
        GameObject root = Root("Lobby");
        Effects(root);
        Finish(root);
    }
}
