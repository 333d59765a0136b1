// Scene GamePlay, as the host builds it.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void GamePlay()
    {
        GameObject root = Root("GamePlay");
        Finish(root);
    }
}
