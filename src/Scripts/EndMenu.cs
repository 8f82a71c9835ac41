/*
 * Drives the menu shown when a run ends: on Start it picks an unlock message from the play count,
 * then raises and saves that count, and it lets the player open the credits and dismiss them with
 * any key, or retry through GameManager.
 */
using UnityEngine;

namespace PELTAVAN
{
        public class EndMenu : MonoBehaviour
        {
            [SerializeField]
            private RectTransform _CreditsParent;
            [SerializeField]
            private SuperTextMesh _UnlockText;
            
            private bool _CreditsOpen;
            
            public System.Action RetryCallback;

            // Start is called before the first frame update
            void Start()
            {
                // Plays is read before the increment below, so the first finished run sees 0, the
                // second 1 and the third 2; from the fourth run on the message is hidden.
                if (GameSave.Plays == 0)
                {
                    _UnlockText.text = "<w>QUICK SWAP UNLOCKED!!!";
                    _UnlockText.gameObject.SetActive(true);
                }else if (GameSave.Plays == 1)
                {
                    _UnlockText.text = "<w>INTRO SKIP UNLOCKED!!!";
                    _UnlockText.gameObject.SetActive(true);
                }else if (GameSave.Plays == 2)
                {
                    _UnlockText.text = "<w>WASHIE'S GAME HINTS UNLOCKED!!!";
                    _UnlockText.gameObject.SetActive(true);
                }else{
                    _UnlockText.gameObject.SetActive(false);
                }
                //update save
                GameSave.Plays ++;
                // Persists the new count through GameManager.SaveGame, which writes it to
                // PlayerPrefs.
                GameManager.Instance.SaveGame();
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

            public void CreditsPressed()
            {
                _CreditsParent.gameObject.SetActive(true);
                // Any-key closing is armed one second later, so the click that pressed this
                // button, which Input.anyKeyDown also counts, cannot close the panel it just
                // opened.
                Invoke("SetCreditsOpen", 1.0f);
            }

            void SetCreditsOpen()
            {
                _CreditsOpen = true;
            }

            public void RetryPressed()
            {
                GameManager.Instance.ClickSource.Play();
                GameManager.Instance.RetryGame();
                // The menu removes itself; the unload and the reopening of the start menu run on
                // GameManager's coroutine, which outlives this object.
                Destroy(gameObject);
            }
        }
}
