/*
 * Simulates the continue flow: after a paid or ad continue it waits five seconds, animates the HUD
 * and shows one of two continue screens with a random number; after a declined continue it shows a
 * gift every 180 seconds and otherwise alternates prize and coin popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITestScript : MonoBehaviour
{
    [SerializeField]
    private HudScript _hud;
    [SerializeField]
    private ContinueUIScript _continue;
    [SerializeField]
    private SmallContinueScript _smallContinue;
    [SerializeField]
    private PopupScript _prize;
    [SerializeField]
    private PopupScript _gift;
    [SerializeField]
    private PopupScript _coins;
    private bool _givePrize = false;
    private DateTime _lastCheck;
    private int _giftTimer = 180;

    private void Awake()
    {
        SmallContinueScript.OnPayCoinsToContinue += StartGame;
        SmallContinueScript.OnGameNoContinue += CheckGift;
        AdScript.OnWatchAdToContinue += StartGame;
    }
    private void OnDestroy()
    {
        SmallContinueScript.OnPayCoinsToContinue -= StartGame;
        SmallContinueScript.OnGameNoContinue -= CheckGift;
        AdScript.OnWatchAdToContinue -= StartGame;
    }
    public void StartGame()
    {
        StartCoroutine(StartGameCoroutine());
    }
    public void CheckGift()
    {
        // _lastCheck starts at DateTime.MinValue, so the first call always shows the gift.
        if ((DateTime.Now - _lastCheck).TotalSeconds >= _giftTimer)
        {
            _lastCheck = DateTime.Now;
            _gift.Show();
        }
        else
        {
            // Alternates, starting with coins since _givePrize starts false.
            if (_givePrize)
            {
                _prize.Show();
            }
            else
            {
                _coins.Show();
            }
            _givePrize = !_givePrize;
        }
    }
    private IEnumerator StartGameCoroutine()
    {
        yield return new WaitForSeconds(5);
        _hud.TriggerAnimation();
        // Range(0,10) yields 0..9, half of them even, so each screen has even odds; the shown
        // number is 0..19.
        if (UnityEngine.Random.Range(0,10)%2 == 0)
        {
            _continue.Show(UnityEngine.Random.Range(0,20));
        }
        else
        {
            _smallContinue.Show(UnityEngine.Random.Range(0, 20));
        }
    }
}
