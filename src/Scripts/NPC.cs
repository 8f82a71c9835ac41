/*
 * A talkable character that registers itself with LevelManager on Start, takes its display name
 * from GameManager's CharacterData, and runs an ink story through GameUI when Interact is called.
 * Each Interact builds a new Story from the JSON asset, so the story restarts from its beginning
 * and its ink variables are set again by Helper.SetGlobalNPCVaraibles. RefreshViewProcess and
 * ChoiceSelected alternate: the first shows lines until the story needs a choice or ends, the
 * second applies the chosen index and restarts the first. It also owns a chat bubble, a highlight
 * and a Cinemachine camera that other code can toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Ink.Runtime;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;

namespace PELTAVAN
{
    public class NPC : MonoBehaviour, IChatable
    {
        private Story _Story;
        private CharacterData _CharacterData;

        public InkTags ID;
        private List<string> _Tags = new List<string>();

        [SerializeField]
        private TextAsset inkJSONAsset = null;

        [Space(6)]
        [Header("Components")]
        [SerializeField]
        private SpriteRenderer _SprRend;

        [Space(6)]
        [SerializeField]
        private GameObject _ChatBubbleParent;
        [SerializeField]
        private RectTransform _ChatBoxRT;
        [SerializeField]
        private Animator _ChatAnim;
        [SerializeField]
        private SuperTextMesh _ChatTextMesh;
        /// <summary>
        /// Stored by OpenChatBox and run by TypingComplete, so only the latest caller's callback is
        /// kept.
        /// </summary>
        private System.Action _ChatboxComplete;

        [Space(6)]
        [SerializeField]
        private GameObject _Highlight;

        [SerializeField]
        private CinemachineVirtualCamera _ActionCamera;

        [Space(6)]
        [Header("DEBUG")]
        [SerializeField]
        private bool DEBUG_ShowTags;
        //---------------- UI ---------------------
        [SerializeField]
        private TextMeshProUGUI _NameField;
        
        /// <summary>
        /// Set on each Interact and run once the story ends with no choices left.
        /// </summary>
        private System.Action _StoryComplete;

        public bool ShowDebugs = false;

        

        // Start is called before the first frame update
        void Start()
        {
            LevelManager.Instance.AddNPC(this);
            _CharacterData = GameManager.Instance.GetCharacterData(ID);
            _NameField.text = _CharacterData.Name;
            
            _Highlight.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SetSelected( bool isSelected)
        {
            _Highlight.gameObject.SetActive(isSelected);
        }

        public void LoadNewStory(TextAsset newInkJSONAsset)
        {
            inkJSONAsset = newInkJSONAsset;
        }

        /// <summary>
        /// Always returns false, whether or not the story loaded; a null asset logs an error and no
        /// dialogue starts.
        /// </summary>
        public bool Interact(System.Action completeCallback = null)
        {
            _StoryComplete = completeCallback;
            if (LoadStory(inkJSONAsset))
                StartCoroutine(RefreshViewProcess());
            
            return false;
        }

        public bool LoadStory(TextAsset asset)
        {
            if (asset == null) //No asset
            {    
                Debug.LogError("Invalid ink story asset");
                return false;
            }
            
            // Built fresh each time, so earlier progress and choices in this NPC's story are
            // discarded.
            _Story = new Story(asset.text);

            //set ink global variables to match local variables
            Helper.SetGlobalNPCVaraibles(_Story, (item1ID, item2ID) => 
            {
                // Called with two item tags; looks up both items' sprites and shows them as an
                // inventory swap.
                InventoryItem d = GameManager.Instance.GetItemData(item1ID);
                InventoryItem n = GameManager.Instance.GetItemData(item2ID);
                GameUI.Instance.ShowInventorySwap(d.ItemSprite, n.ItemSprite);
            });

            return true;
        }
        

        IEnumerator RefreshViewProcess()
        {
            // Each pass waits for typing to finish, then 0.15 seconds, then a left click, then 0.1
            // seconds, and runs the unread animation only when another line follows.
            while (_Story.canContinue)
            {
                GameUI.Instance.ResetChat(); //remove choices
                string text = _Story.Continue();
                // This removes any white space from the text.
                text = text.Trim();
                
                // Lines that are empty after trimming are skipped along with their tags.
                if (text.Length > 0)
                {
                    List<string> currentTags = _Story.currentTags;
                    if (DEBUG_ShowTags)
                    {
                        string s = "Current Tags: ";
                        foreach (string t in currentTags)
                        {
                            s += ", " + t;
                        }
                        Debug.Log(s);
                    }

                    bool waitingForTyping = true;
                    // Display the text on screen
                    GameUI.Instance.OpenBox(text, currentTags, ()=> {waitingForTyping = false;}); 

                    while (waitingForTyping)
                    {
                        yield return null;
                    }
                    yield return new WaitForSeconds(0.15f);

                    // The click is polled only after the delay, so a click made during typing does
                    // not advance the line.
                    bool inputDown = false;
                    while(!inputDown)
                    {
                        if ( Input.GetMouseButtonDown(0))
                        {
                            inputDown = true;
                        }
                        yield return null;
                    }
                    yield return new WaitForSeconds(0.1f);

                    if (_Story.canContinue)
                    {
                        //Do a little animation thing on this line
                        bool waitForUnread = true;
                        GameUI.Instance.UnReadText(()=>{waitForUnread = false;});

                        while (waitForUnread)
                        {
                            yield return null;
                        }
                    }
                }
            }

            // When the content runs out, pending choices go to GameUI with ChoiceSelected as the
            // handler; with no choices the box closes and _StoryComplete fires.
            if (_Story.currentChoices.Count > 0)
            {
                GameUI.Instance.AddChoice(_Story.currentChoices, ChoiceSelected);
                yield return new WaitForSeconds(0.25f);
            }
            else
            {
                Debug.Log("Exit");
                GameUI.Instance.CloseBox();
                _StoryComplete?.Invoke();
                Debug.Log("**************** Story Complete *****************");

            }
        }

        public void ChoiceSelected(Choice choice)
        {
			if (choice == null)
			{
				Debug.LogError("Null choice selected.");
				return;
			}

            if (_Story == null)
            {
                Debug.LogError("null story");
                return;
            }
            // After the index is chosen, the unread animation plays before RefreshViewProcess
            // shows the text that follows the choice.
            _Story.ChooseChoiceIndex(choice.index);

            StartCoroutine(SeletChoiceUnread());

		}

        IEnumerator SeletChoiceUnread()
        {
            bool waitForUnread = true;
            GameUI.Instance.UnReadText(()=>{waitForUnread = false;});

            while (waitForUnread)
            {
                yield return null;
            }
            StartCoroutine(RefreshViewProcess());
        }

        public void OpenChatBox(string text, System.Action typingCompleteCallback)
        {
            _ChatboxComplete = typingCompleteCallback;
            _ChatTextMesh.text = text;
            _ChatTextMesh.Rebuild(false);
            
            // The opposite trigger is reset first so a pending Close cannot fire after Open.
            _ChatAnim.ResetTrigger("Close");
            _ChatAnim.SetTrigger("Open");
            // Typing starts 0.3 seconds later, giving the open animation time to begin.
            Invoke("StartTyping", 0.3f);

        }

        IEnumerator UpdateChatBoxSize()
        {
            yield return null;

            LayoutRebuilder.ForceRebuildLayoutImmediate(_ChatBoxRT);
            _ChatAnim.gameObject.SetActive(true);
            _ChatAnim.ResetTrigger("Close");
            _ChatAnim.SetTrigger("Open");
            Invoke("StartTyping", 0.25f);
        }
        public void StartTyping()
        {
            _ChatTextMesh.Rebuild();
        }

        public void TypingComplete()
        {
            _ChatboxComplete?.Invoke();
        }

        public void SetFocus(bool focusSet)
        {
            // Cinemachine makes the highest-priority live virtual camera active, so 10 brings this
            // NPC's camera forward and 0 drops it back.
            _ActionCamera.Priority = focusSet ? 10 : 0;
        }

        /// <summary>
        /// Reset then set, mirroring OpenChatBox, so a queued Open trigger does not reopen the box.
        /// </summary>
        public void CloseChatBox()
        {
            _ChatAnim.ResetTrigger("Open");
            _ChatAnim.SetTrigger("Close");
        }

    }

}	// PELTAVAN
