/*
 * Shows the play count from GameSave, starts the game through StartCallback, and offers credits
 * and a save reset; StartButtonPressed runs the callback before destroying the menu object.
 */
using UnityEngine;
using Ink.Runtime;
using TMPro;

namespace PELTAVAN
{
    public class MainMenu : MonoBehaviour
    {
        public System.Action StartCallback;
        
        [SerializeField]
        private TextMeshProUGUI _TimesPlayedText;
        [SerializeField]
        private RectTransform _CreditsParent;

        private bool _CreditsOpen;

        // Start is called before the first frame update
        void Start()
        {
            _TimesPlayedText.text = "Times Played: " + GameSave.Plays.ToString();
        }

        // Update is called once per frame
        void Update()
        {
            if (_CreditsOpen)
            {
                if (Input.anyKeyDown)
                {
                    _CreditsParent.gameObject.SetActive(false);
                    _CreditsOpen = false;
                }
            }
        }

        public void StartButtonPressed()
        {
            GameManager.Instance.ClickSource.Play();
            StartCallback?.Invoke();
            Destroy(gameObject);
        }

        public void CreditsPressed()
        {
            _CreditsParent.gameObject.SetActive(true);
            // Any-key closing is armed after a second, so the opening click does not close the
            // credits at once.
            Invoke("SetCreditsOpen", 1.0f);
        }

        void SetCreditsOpen()
        {
            _CreditsOpen = true;
        }
        /// <summary>
        /// Clears the count and endings in memory, refreshes the label, and writes both to
        /// PlayerPrefs through GameManager.SaveGame.
        /// </summary>
        public void ResetSave()
        {
            GameSave.Plays = 0;
            GameSave.Endings = "";
            _TimesPlayedText.text = "Times Played: " + GameSave.Plays.ToString();
            GameManager.Instance.SaveGame();
        }


    }
}
