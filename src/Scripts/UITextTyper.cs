/*
 * Reveals a TextMeshPro label's text one character at a time by raising maxVisibleCharacters from
 * a coroutine, at TypingBaseSpeed characters per second. SetText loads text fully hidden, then
 * StartTyping (or StartOnAwake) runs TypeText, which can be cut short through SkipText and invokes
 * an optional callback once done.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class UITextTyper : MonoBehaviour
{
    /// <summary>
    /// Polled every frame by TypeText; true reveals all remaining text at once. TypeText resets it
    /// to false when it starts.
    /// </summary>
    public bool SkipText = false;

    public float TypingBaseSpeed = 60f;

    /// <summary>
    /// Fractional count of characters revealed so far, grown by speed times frame time.
    /// </summary>
    float _CurrentLocation = 0;
    int _CurrentTextIndex = 0;

    TextMeshProUGUI _TMP;

    public bool StartOnAwake;

    [SerializeField]
    private AudioSource _TyperAudio;
    float _LastTyperTime;

    private void Awake()
    {
        _TMP = GetComponent<TextMeshProUGUI>();
    }

    void Start()
    {
        if (_TMP == null)
        {
            _TMP = GetComponent<TextMeshProUGUI>();
        }

        // Hide everything until typing begins.
        _TMP.maxVisibleCharacters = 0;

        if (StartOnAwake)
        {
            StartCoroutine(TypeText());
        }
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void SetText(string text)
    {
        if (_TMP == null)
        {
            _TMP = GetComponent<TextMeshProUGUI>();
        }

        _TMP.SetText(text, true);
        _TMP.maxVisibleCharacters = 0;
    }

    public void Clear()
    {
        if (_TMP == null)
        {
            _TMP = GetComponent<TextMeshProUGUI>();
        }

        _TMP.SetText("", true);
    }

    public void StartTyping(System.Action completeCallback = null, float delay = 0)
    {
        StartCoroutine(TypeText(completeCallback, delay));
    }

    public IEnumerator TypeText(System.Action completeCallback = null, float delay = 0)
    {
        if (_TMP == null)
        {
            _TMP = GetComponent<TextMeshProUGUI>();
        }

        SkipText = false;
        _CurrentTextIndex = 0;
        _CurrentLocation = 0;
        _TMP.maxVisibleCharacters = 0;

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        while (_CurrentTextIndex < _TMP.text.Length)
        {
            if (SkipText)
            {
                _CurrentTextIndex = _TMP.text.Length;
                _TMP.maxVisibleCharacters = _CurrentTextIndex;
                yield return new WaitForSeconds(0.1f);
                completeCallback?.Invoke();
                yield break;
            }

            _CurrentLocation += TypingBaseSpeed * Time.deltaTime;
            // Rounding up shows a character on the first frame with any progress: speed 60 and
            // deltaTime 0.016 give 0.96, ceiling 1. The clamp stops the count at the text length.
            int newCharCount = (int)Mathf.Clamp(Mathf.CeilToInt(_CurrentLocation), 0, _TMP.text.Length);
            if (newCharCount != _CurrentTextIndex)
            {
                _CurrentTextIndex = newCharCount;

                _TMP.maxVisibleCharacters = _CurrentTextIndex;

                // Throttles the typing sound to no more than once per 0.05 seconds.
                if (_TyperAudio != null && Time.timeSinceLevelLoad > _LastTyperTime + 0.05f)
                {
                    _LastTyperTime = Time.timeSinceLevelLoad;
                    _TyperAudio.Play();
                }
            }
            yield return null;
        }

        // Same short pause as the skip path before the callback.
        yield return new WaitForSeconds(0.1f);
        completeCallback?.Invoke();
    }
}
