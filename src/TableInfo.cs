/*
 * Fills the table's limit labels: the maximum blind and boot amount are formatted from numbers,
 * while the maximum chaal and pot strings are shown as given.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableInfo : MonoBehaviour
{
    public Text MaxBlind_Value_Text;
    public Text MaxChaal_Value_Text;
    public Text BootAmount_Value_Text;
    public Text MaxPot_Value_Text;


    public void SetTableInfo(int maxBlind, string maxChaal, double bootAmt, string maxPot)
    {
        MaxBlind_Value_Text.text = FormattedString.FromDouble(maxBlind, false);
        MaxChaal_Value_Text.text = maxChaal;
        BootAmount_Value_Text.text = FormattedString.FromDouble(bootAmt, false);
        MaxPot_Value_Text.text = maxPot;
    }
}
