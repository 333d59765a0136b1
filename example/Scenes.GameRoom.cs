// Scene GameRoom, as the host builds it.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void GameRoom()
    {
        GameObject root = Root("GameRoom");
        Finish(root);
    }
}
