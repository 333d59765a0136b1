/*
 * Shows the boot amounts for a private table and locks the ones the player cannot afford. On
 * selection, it asks LobbyServer to create a private table at that boot, provided MyInfo.My_Amount
 * still covers it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoLimit : MonoBehaviour
{
    public List<Text> BootAmounts;
    List<int> BootAmt = new List<int>();
    public GameObject[] Loks;

    public void UpdatePossibleBoot(int[] boots)
    {
        // Loks needs at least as many entries as boots. A lock is hidden when My_Amount equals or
        // exceeds the boot, e.g. 500 chips unlocks a boot of 500 but not one of 1000.
        for (int i = 0; i < boots.Length; i++)
        {
            if (MyInfo.My_Amount >= boots[i])
            {
                Loks[i].SetActive(false);
            }
            else
            {
                Loks[i].SetActive(true);
            }
        }
        BootAmt.Clear();
        // Keeps the boots so that OnSelectBootAmount can look up an amount by button index later.
        BootAmt.AddRange(boots);
        // Iterates over the labels, so boots needs at least as many entries as BootAmounts.
        for (int i = 0; i < BootAmounts.Count; i++)
        {
            BootAmounts[i].text = FormattedString.FromInt(boots[i], false, false);
        }
    }

    public void OnSelectBootAmount(int iD)
    {
        // Checks affordability again at click time, because My_Amount may have changed since the
        // locks were set.
        if (MyInfo.My_Amount >= BootAmt[iD])
        {
            Lobby.instance.LoaderHandler(true, "Arranging table");
            LobbyServer.instance.CreatePrivateTable(BootAmt[iD]);
        }
        else
        {
            MessageManager.instance.ShowToastMessage("Insufficient amount to this boot");
        }
    }
}
