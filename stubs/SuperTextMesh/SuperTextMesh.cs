// Stand-in for SuperTextMesh (a text-drawing asset from the Unity Asset Store): a text that is read out over game
// time and then raises onCompleteEvent; UnRead hides it over a short time and then raises onUndrawnEvent.
using System;
using UnityEngine;

public class SuperTextMesh : MonoBehaviour
{
    [SerializeField] private string _Text = "";
    public float readDelay = 0.01f;
    public float undrawTime = 0.1f;
    public Action onCompleteEvent;
    public Action onUndrawnEvent;

    private bool _Reading;
    private bool _SpeedReading;
    private float _ReadTime;
    private bool _Unreading;
    private float _UnreadTime;

    public string text
    {
        get => _Text;
        set
        {
            _Text = value ?? "";
            Engine.Show(this, "\"" + _Text + "\"");
            Rebuild();
        }
    }

    public void Rebuild(bool readAutomatically = true)
    {
        _Unreading = false;
        _Reading = readAutomatically;
        _ReadTime = 0;
    }

    public void SpeedRead() => _SpeedReading = true;

    public void RegularRead() => _SpeedReading = false;

    public void UnRead()
    {
        _Reading = false;
        _Unreading = true;
        _UnreadTime = 0;
    }

    private void Update()
    {
        if (_Reading)
        {
            _ReadTime += Time.deltaTime;
            if (_SpeedReading || _ReadTime >= _Text.Length * readDelay)
            {
                _Reading = false;
                onCompleteEvent?.Invoke();
            }
        }
        else if (_Unreading)
        {
            _UnreadTime += Time.deltaTime;
            if (_UnreadTime >= undrawTime)
            {
                _Unreading = false;
                onUndrawnEvent?.Invoke();
            }
        }
    }
}
