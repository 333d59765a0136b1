/*
 * Shows the pending bonus chips and bullets when the panel opens. On OK, it accepts any nonzero
 * bonus on the lobby server.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusHandler : MonoBehaviour {

    public Text Chips_Text;
    public Text Bullet_Text;
    void OnEnable()
    {
        Chips_Text.text = FormattedString.FromDouble(MyInfo.BonusChips);
        Bullet_Text.text = FormattedString.FromInt(MyInfo.BonusBullets);
    }

    public void OnClickBounusOk()
    {
        // Setting both values to zero after the request means a second tap sends nothing.
        if (MyInfo.BonusChips != 0 || MyInfo.BonusBullets != 0)
        {
            LobbyServer.instance.AcceptBonus();
			MyInfo.BonusChips = 0;
			MyInfo.BonusBullets = 0;
        }

    }
}
