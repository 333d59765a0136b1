/*
 * Drives a countdown on the Image of the same object. Start begins a 60-second run. Update
 * subtracts frame time and sets fillAmount to the remaining fraction until time drops below zero.
 * StopTimer resets the fill to full and hides the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTimer : MonoBehaviour
{
    public bool TimerStarted { get { return timerStarted; } }

    bool timerStarted;
    float timer;
    float totalTime = 60f;
    Image timerImage;

    // Use this for initialization
    void Start()
    {
        timerImage = GetComponent<Image>();
        StartTimer(60);
    }

    public void StartTimer(int seconds)
    {
        // Restarting a running timer stops it first, which resets the fill before the new count
        // begins.
        if (timerStarted)
        {
            StopTimer();
        }

        timer = seconds;
        totalTime = seconds;
        timerStarted = true;
        timerImage.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (timerStarted)
        {
            timer -= Time.deltaTime;

            // Example: with totalTime 60 and 15 seconds gone, timer is 45 and the fill is 0.75.
            Counting(timer/totalTime);
            if (timer < 0f)
            {
                timerStarted = false;
            }
        }
    }

    public void StopTimer()
    {
        if (!timerStarted)
        {
            return;
        }

        timerImage.fillAmount = 1f;
        timerImage.enabled = false;
        timerStarted = false;
    }

    public void Counting(float sec)
    {
        timerImage.fillAmount = 0f + sec;
    }
}
