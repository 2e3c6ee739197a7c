/*
 * Runs a swipeable tutorial shown at game start until it has been completed once. Drags and taps
 * change _counter and start SnapCoroutine, which slides every panel by _moveBy; once _counter
 * passes the last panel, the final slide raises OnTutorialFinished, marks the tutorial shown and
 * turns off the high-pass filter. Only one slide runs at a time: a new swipe stops the previous
 * coroutine and starts from wherever the panels are.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialScript : MonoBehaviour
{
    public delegate void TutorialScreenHandler(int index);
    public delegate void TutorialHandler();
    public static TutorialScreenHandler OnTutorialScreen = (index) => { };
    public static TutorialHandler OnTutorialFinished = () => { };
    [SerializeField]
    private float _snapTime = 1;
    [SerializeField]
    private float _moveBy = 915;
    [SerializeField]
    private RectTransform[] _tutorialPanels;
    [SerializeField]
    private float _tutorialEndDelay = 0.5f;
    [SerializeField]
    private CanvasGroup _group;
    [SerializeField]
    private Animator _animator;
    private Vector2 _dragPos = Vector2.zero;
    private int _counter;
    private IEnumerator _snapCoroutine;

    private void Awake()
    {
        MagnetoScript.OnGameStart += InvokeTutorial;
        gameObject.SetActive(false);
    }
    private void OnDestroy()
    {
        MagnetoScript.OnGameStart -= InvokeTutorial;
    }
    private void InvokeTutorial(MagnetoScript magneto)
    {
        if (GameStateSingleton.Instance.WasTutorialShowed)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            _animator.SetTrigger("show");
        }
    }
    public void SwipeScreen(bool left)
    {
        // With 3 panels, the third advance makes _counter 3, and this slide ends the tutorial.
        if (_counter >= _tutorialPanels.Length)
        {
            if (_snapCoroutine != null)
            {
                StopCoroutine(_snapCoroutine);
            }
            _snapCoroutine = SnapCoroutine(left, true);
            StartCoroutine(_snapCoroutine);
        }
        else
        {
            if (_snapCoroutine != null)
            {
                StopCoroutine(_snapCoroutine);
            }
            _snapCoroutine = SnapCoroutine(left, false);
            StartCoroutine(_snapCoroutine);
        }
    }
    private IEnumerator SnapCoroutine(bool left, bool isEnd)
    {
        float t = 0;
        // From and to positions are captured once, so a slide cut off halfway leaves the next one
        // offset, e.g. a panel stopped at -400 moves to -1315 with _moveBy 915.
        List<float> positionsFrom = new List<float>();
        List<float> positionsTo = new List<float>();
        for (int i = 0; i < _tutorialPanels.Length; i++)
        {
            positionsFrom.Add(_tutorialPanels[i].anchoredPosition.x);
            positionsTo.Add(left ? _tutorialPanels[i].anchoredPosition.x - _moveBy : _tutorialPanels[i].anchoredPosition.x + _moveBy);
        }
        while (t != _snapTime)
        {
            yield return null;
            // Clamping makes t land exactly on _snapTime, which is what ends the inequality loop.
            t = Mathf.Clamp(t + Time.smoothDeltaTime, 0, _snapTime);
            float percentage = t / _snapTime;
            for (int i = 0; i < _tutorialPanels.Length; i++)
            {
                _tutorialPanels[i].anchoredPosition = new Vector2(Mathf.Lerp(positionsFrom[i], positionsTo[i], percentage), _tutorialPanels[i].anchoredPosition.y);
            }
        }
        if (isEnd)
        {
            _animator.SetTrigger("show");
            // The event fires before the flag is set, so listeners still read the tutorial as
            // unseen.
            OnTutorialFinished.Invoke();
            GameStateSingleton.Instance.WasTutorialShowed = true;
            SFXControllerScript.Instance.DisableHighPass();
            yield return new WaitForSeconds(_tutorialEndDelay);
        }
        else
        {
            // Reports the panel index reached once the slide finishes.
            OnTutorialScreen.Invoke(_counter);
        }
    }
    public void OnDragStart(BaseEventData eventData)
    {
        PointerEventData pointerEventData = eventData as PointerEventData;
        if (pointerEventData != null)
        {
            _dragPos = pointerEventData.position;
        }
    }
    public void OnDragEnd(BaseEventData eventData)
    {
        PointerEventData pointerEventData = eventData as PointerEventData;
        if (pointerEventData != null)
        {
            // A leftward drag advances; a rightward drag goes back but never below panel 0, and at
            // 0 nothing moves.
            if ((pointerEventData.position - _dragPos).x < 0)
            {
                _counter++;
                SwipeScreen(true);
                // Clears _dragPos one frame later, so an OnTap from the same gesture sees it as
                // non-zero and does not advance twice.
                StartCoroutine(SetDragZero());
            }
            else
            {
                _counter--;
                if (_counter < 0)
                {
                    _counter = 0;
                }
                else
                {
                    SwipeScreen(false);
                    StartCoroutine(SetDragZero());
                }
            }
        }
    }
    private IEnumerator SetDragZero()
    {
        yield return null;
        _dragPos = Vector2.zero;
    }
    public void OnTap()
    {
        SFXControllerScript.Instance.Play("play");
        // Taps advance only while no drag position is pending.
        if (_dragPos == Vector2.zero)
        {
            _counter++;
            SwipeScreen(true);
        }
    }
}
