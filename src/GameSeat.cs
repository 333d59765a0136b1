using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// One player's seat at the poker table: the local player's (GameTable.mySeat) or a pooled one.
// Cards are pooled from "playerCards" into cardHolders[0]: card<value+1>, card0 the back (-1).
public class GameSeat : MonoBehaviour
{
	[Header("Player")]
	public string username;

	public int id;

	public double amount;

	// What Bet and Call send, raiseAmount what Raise sends.
	public double betAmount;

	public double raiseAmount;

	public Text[] usernameTexts;

	public Text[] amountTexts;

	public CanvasGroup canvasGroup;

	public GameObject dealerIndicator;

	public GameObject winnerIndicator;

	[Header("Bets")]
	public Text betStatusText;

	public Transform chipsStack;

	public Text chipsStackText;

	[Header("Turn")]
	public GameObject turnIndicator;

	public Image turnTimer;

	public GameObject turnButtons;

	public GameObject checkButton;

	public GameObject callButton;

	public GameObject betButton;

	public GameObject raiseButtons;

	public Text betAmountText;

	public Text raiseAmountText;

	public GameObject autoControls;

	public Toggle autoCallOrRaise;

	public Toggle autoCheckOrFold;

	public GameObject discardControls;

	[Header("Cards")]
	public Transform[] cardHolders;

	// 1 marks our card at that index to discard.
	public int[] selectedCardsToDiscard = new int[4];

	private int[] cards = new int[0];

	private Vector3 chipsHome;

	private Coroutine crTimer;

	private void Awake()
	{
		this.chipsHome = this.chipsStack.localPosition;
	}

	// The name shows displayName. The table always passes false last; nothing says what true means.
	public void UpdateInfo(string username, string displayName, int id, double amount, bool unused)
	{
		this.username = username;
		this.id = id;
		for (int i = 0; i < this.usernameTexts.Length; i++)
		{
			this.usernameTexts[i].text = displayName;
		}
		this.UpdateAmount(amount);
	}

	public void UpdateAmount(double amount)
	{
		this.amount = amount;
		for (int i = 0; i < this.amountTexts.Length; i++)
		{
			this.amountTexts[i].text = FormattedString.FromDouble(amount, true, true);
		}
	}

	// The chips in front of the seat; 0 hides them.
	public void UpdateChipsStack(double value)
	{
		this.chipsStack.localPosition = this.chipsHome;
		this.chipsStack.gameObject.SetActive(value > 0.0);
		this.chipsStackText.text = FormattedString.FromDouble(value, true, true);
	}

	public void UpdateBetAmount(double value)
	{
		this.betAmount = value;
		this.betAmountText.text = FormattedString.FromDouble(value, true, true);
	}

	public void SetAsWinner(bool winner)
	{
		this.winnerIndicator.SetActive(winner);
	}

	public void SetOpacity(float alpha)
	{
		this.canvasGroup.alpha = alpha;
	}

	// show puts the cards anew: values, or the last ones when null; deal grows them all in, replaced
	// only the last ones (new after a discard). Without show, update only keeps the new values for
	// the next showing (a winner's reveal), winner leaves the cards as they are, else they go.
	public void UpdateCards(bool show, int[] values, bool deal, bool update, bool winner, int replaced)
	{
		if (values != null)
		{
			this.cards = values;
		}
		if (!show && (update || winner))
		{
			return;
		}
		while (this.cardHolders[0].childCount > 0)
		{
			OPool.Despawn("playerCards", this.cardHolders[0].GetChild(0));
		}
		if (!show)
		{
			return;
		}
		int firstNew = deal ? 0 : (this.cards.Length - replaced);
		for (int i = 0; i < this.cards.Length; i++)
		{
			Transform card = OPool.Spawn("playerCards", "card" + (this.cards[i] + 1).ToString(), Vector3.zero, this.cardHolders[0], true, default(Vector3));
			if (i >= firstNew)
			{
				// Longer growths one after another look like a deal.
				new Interpolate.Scale(card, Vector3.zero, card.localScale, 0.2f * (i - firstNew + 1));
			}
		}
	}

	// selection replaces the marks when given; index >= 0 toggles that card. Marked cards stand up.
	public void UpdateCardsSelection(int[] selection, int index)
	{
		if (selection != null)
		{
			this.selectedCardsToDiscard = selection;
		}
		if (index >= 0)
		{
			this.selectedCardsToDiscard[index] = 1 - this.selectedCardsToDiscard[index];
		}
		for (int i = 0; i < this.cardHolders[0].childCount; i++)
		{
			Transform card = this.cardHolders[0].GetChild(i);
			card.localPosition = new Vector3(card.localPosition.x, this.selectedCardsToDiscard[i] * 30f, 0f);
		}
	}

	// counter: seconds left of bettingTimer. Hiding the turn also hides our turn buttons. The
	// current bet is not shown on the seat (ShowTurnButtons shows ours).
	public void ShowTurn(bool show, int counter, int bettingTimer, double currentBet)
	{
		if (!show)
		{
			this.turnButtons.SetActive(false);
		}
		this.ShowTimer(show, counter, bettingTimer);
	}

	// Check or Call, Bet (nothing bet yet) or the raises; Call/Bet send the current bet or the
	// minimum, capped by our amount.
	public void ShowTurnButtons(bool checkAllowed, bool raiseAllowed, bool isBet, double minRaiseValue, double myAmount, double currentBet)
	{
		this.ShowAutoControls(false);
		this.turnButtons.SetActive(true);
		this.checkButton.SetActive(checkAllowed);
		this.callButton.SetActive(!checkAllowed);
		this.betButton.SetActive(raiseAllowed && isBet);
		this.raiseButtons.SetActive(raiseAllowed && !isBet);
		this.UpdateBetAmount(Math.Min(isBet ? minRaiseValue : currentBet, myAmount));
		this.raiseAmount = Math.Min(minRaiseValue, myAmount);
		this.raiseAmountText.text = FormattedString.FromDouble(this.raiseAmount, true, true);
	}

	public void ShowAutoControls(bool show)
	{
		this.autoControls.SetActive(show);
	}

	// The action's label (CALL, FOLD, ...); a bet also puts its chips in front of the seat.
	public void ShowBet(bool show, string text, double amount)
	{
		this.betStatusText.gameObject.SetActive(show);
		this.betStatusText.text = text;
		if (amount > 0.0)
		{
			this.UpdateChipsStack(amount);
		}
	}

	public void ShowDiscardTurnStatus(bool show, int discardingTimer, int counter)
	{
		this.discardControls.SetActive(show);
		this.ShowTimer(show, counter, discardingTimer);
	}

	public void ChipsStacksToCentre()
	{
		base.StartCoroutine(this.ChipsStacksToCentre_c());
	}

	// The chips fly to the root's position, the centre of the table's canvas, in 0.3 s and go.
	private IEnumerator ChipsStacksToCentre_c()
	{
		Vector3 from = this.chipsStack.position;
		for (float t = 0f; t < 0.3f; t += Time.deltaTime)
		{
			this.chipsStack.position = Vector3.Lerp(from, base.transform.root.position, t / 0.3f);
			yield return null;
		}
		this.UpdateChipsStack(0.0);
	}

	private void ShowTimer(bool show, int counter, int timer)
	{
		this.turnIndicator.SetActive(show);
		if (this.crTimer != null)
		{
			base.StopCoroutine(this.crTimer);
		}
		if (show)
		{
			this.crTimer = base.StartCoroutine(this.Timer_c(counter, timer));
		}
	}

	private IEnumerator Timer_c(float left, float total)
	{
		for (; left > 0f; left -= Time.deltaTime)
		{
			this.turnTimer.fillAmount = left / total;
			yield return null;
		}
		this.turnTimer.fillAmount = 0f;
	}
}
