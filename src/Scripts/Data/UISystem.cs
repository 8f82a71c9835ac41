/*
 * Runs the game's menus and the mute setting through one static instance. The start menu is loaded
 * from Resources and given a start callback, which is also stored so StartPressed can run it
 * later. The end menu is loaded the same way, while the pause menu is an existing object that is
 * only shown or hidden. Quitting reloads the active scene, and muting switches between two mixer
 * snapshots.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

namespace PELTAVAN
{
    public class UISystem : MonoBehaviour
    {
        public static UISystem Instance { get; private set; }

        private System.Action _StartAction;
        [SerializeField] private RectTransform _PauseMenu;
        [SerializeField] private AudioMixer _AudioMixer;
        [SerializeField] private AudioMixerSnapshot _DefaultSnapshot;
        [SerializeField] private AudioMixerSnapshot _MutedSnapshot;

        private void Awake()
        {
            // Each instance that wakes replaces the static reference, so the last one to run Awake
            // is the one used.
            Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OpenStartMenu(System.Action startCallback)
        {
            var startMenu = Instantiate(Resources.Load<MainMenu>("Menu/Main Menu"), transform);
            startMenu.StartCallback = startCallback;
            _StartAction = startCallback;
        }

        public void StartPressed()
        {
            // Does nothing if OpenStartMenu has not yet stored a callback.
            _StartAction?.Invoke();
        }

        public void OpenEndMenu()
        {
            Instantiate(Resources.Load<EndMenu>("Menu/End Menu"), transform);
        }

        public void OpenPauseMenu()
        {
            _PauseMenu.gameObject.SetActive(true);
        }

        public void QuitYesPressed()
        {
            GameManager.Instance.ClickSource.Play();
            // Reloading the current scene by name restarts the game instead of closing the
            // application.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void ExitPressed()
        {
            Application.Quit();
        }

        public void QuitNoPressed()
        {
            GameManager.Instance.ClickSource.Play();
            _PauseMenu.gameObject.SetActive(false);
        }

        public void ToggleMute(bool isMuted)
        {
            if (isMuted)
            {
                // Both directions blend to the target snapshot over 0.1 seconds.
                _MutedSnapshot.TransitionTo(0.1f);
            }
            else
            {
                _DefaultSnapshot.TransitionTo(0.1f);
            }
        }
    }
}
