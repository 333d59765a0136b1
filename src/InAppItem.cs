using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of the store list: how many chips or bullets, for what price, under which store key.
/// </summary>
public class InAppItem : MonoBehaviour {
	public Text Quantity_Text;
	public Text Amount_Text;
	public string ItemKey;

	public void InItializeItem(int quantity, double amount, string key) {
		Quantity_Text.text = FormattedString.FromInt(quantity);
		Amount_Text.text = FormattedString.FromDouble(amount);
		ItemKey = key;
	}
}
