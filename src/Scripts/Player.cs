/*
 * Moves the hero toward clicked ground or to a stop point beside a clicked NPC, then starts that
 * NPC's conversation on arrival, and drives the player's chat bubble. Update runs MouseMovement
 * every frame; controls start off in Awake and are switched by SetControlsActive, which gates both
 * walking and click handling. Arriving with a selected NPC calls Interact, which freezes controls,
 * raises the chat camera and hides the inventory. InteractComplete later undoes this, or starts
 * the outro instead. OpenChatBox, StartTyping, TypingComplete and CloseChatBox form a sequence
 * guarded by two flags, so only one bubble is open at a time and each typing callback fires once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cinemachine;

namespace PELTAVAN
{
    public class Player : MonoBehaviour, IChatable
    {
        [Space(6)]
        [Header("Components")]
        [SerializeField] private SpriteRenderer _SprRend;
        [SerializeField] private GameObject _ChatBubbleParent;
        [SerializeField] private LayoutGroup _BottomLayoutGroup;
        [SerializeField] private RectTransform _ChatBoxRT;
        [SerializeField] private Animator _ChatAnim;
        [SerializeField] private TextMeshProUGUI _NameText;
        [SerializeField] private SuperTextMesh _ChatTextMesh;
        [SerializeField] private Animator _HeroAnimator;
        /// <summary>
        /// NPC the player is walking toward; while it is set, arriving at the target starts its
        /// interaction.
        /// </summary>
        private NPC _CloseNPC;
        [SerializeField] private CinemachineVirtualCamera _ChatCamera;
        /// <summary>
        /// Callback stored by OpenChatBox and fired by TypingComplete.
        /// </summary>
        private Action _ChatboxComplete;

        /// <summary>
        /// Gates walking and click targeting; it stays false from Awake until
        /// SetControlsActive(true) is called.
        /// </summary>
        public bool ControlsActive { get; private set; }

        public LayerMask _EnviroLayerMask;
        public float PlayerSpeed = 1f; // Speed of the player

        /// <summary>
        /// Arrival tolerance: movement stops once the player is within 0.2 units of the target.
        /// </summary>
        private float _DistanceBuff = .2f;
        /// <summary>
        /// How far short of a clicked NPC the player stops, measured along the line from the NPC
        /// back toward the player.
        /// </summary>
        private float _NPCDistance = 1.5f;

        public Vector3 StartingPosition;
        private Vector3 _TargetPostion;
        /// <summary>
        /// Set by OpenChatBox and cleared by CloseChatBox; an OpenChatBox call while it is set is
        /// ignored, callback included.
        /// </summary>
        private bool _ChatWindowOpen;
        /// <summary>
        /// True between StartTyping and TypingComplete, so the completion callback runs once per
        /// bubble.
        /// </summary>
        private bool _IsTyping;

        private void Awake()
        {
            SetControlsActive(false);
        }

        // Start is called before the first frame update
        void Start()
        {
            StartingPosition = transform.position;
            // The target starts equal to the current position, so the player does not move on the
            // first frames.
            _TargetPostion = transform.position;
        }

        // Update is called once per frame
        void Update()
        {
           MouseMovement();

            // Number keys 1 to 4 log the key and force a rebuild of the chat text or one of the
            // chat layouts.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                Debug.Log(1);
                _ChatTextMesh.Rebuild();
            }

            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                Debug.Log("2");
                LayoutRebuilder.ForceRebuildLayoutImmediate(_BottomLayoutGroup.GetComponent<RectTransform>());
            }

            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                Debug.Log("3");
                LayoutRebuilder.ForceRebuildLayoutImmediate(_ChatBoxRT);
            }

            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                Debug.Log("4");
                LayoutRebuilder.ForceRebuildLayoutImmediate(_ChatTextMesh.GetComponent<RectTransform>());
            }
        }

        public void SetControlsActive(bool isActive)
        {
            ControlsActive = isActive;
        }

        private void MouseMovement()
        {
            // With controls off, the walk animation stops and clicks are ignored, so no new target
            // can be chosen during conversations.
            if (!ControlsActive)
            {
                _HeroAnimator.SetBool("IsWalking", false);
                return;
            }

            // Steps at PlayerSpeed units per second straight toward the target; the 0.2 tolerance
            // ends the walk without needing an exact landing.
            if (Vector3.Distance(transform.position, _TargetPostion) > _DistanceBuff)
            {
                var dir = (_TargetPostion - transform.position).normalized;
                transform.position += dir * PlayerSpeed * Time.deltaTime;
                _HeroAnimator.SetBool("IsWalking", true);
            }
            else
            {
                _HeroAnimator.SetBool("IsWalking", false);

                // Reaching the stop point beside a selected NPC starts the interaction; Interact
                // turns controls off and clears the NPC, so it fires once.
                if (_CloseNPC != null)
                    Interact();
            }

            if (Input.GetMouseButtonDown(0))
            {
                // Clicks made while the inventory is active do not move the player.
                if (GameUI.Instance.InventoryActive())
                    return;

                Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The z value is zeroed so the overlap test and the target lie on the 2D plane,
                // not at the camera's depth.
                touchPos.z = 0;

                Collider2D[] cols = Physics2D.OverlapPointAll(touchPos);

                if (cols.Length == 0)
                {
                    Debug.Log("No hit: " + touchPos);
                }
                else
                {
                    // NPC hits are checked first, so an NPC standing on ground wins over the
                    // ground beneath it.
                    foreach (Collider2D col in cols)
                    {
                        if (col.CompareTag("NPC"))
                        {
                            NPC npc = col.GetComponent<NPC>();

                            if (npc != null)
                            {
                                _CloseNPC?.SetSelected(false);
                                _CloseNPC = npc;
                                
                                _CloseNPC?.SetSelected(true);
                                // The stop point lies _NPCDistance short of the NPC on the
                                // player's side: player at (0,0) and NPC at (5,0) give (5,0) −
                                // (1,0)×1.5 = (3.5,0).
                                _TargetPostion = npc.transform.position - (npc.transform.position - transform.position).normalized * _NPCDistance;
                                return;
                            }
                        }
                    }

                    // A ground click drops any NPC selection and walks to the exact point; clicks
                    // hitting neither tag change nothing.
                    foreach (Collider2D col in cols)
                    {
                        if (col.CompareTag("Ground"))
                        {
                            _CloseNPC?.SetSelected(false);
                            _CloseNPC = null;
                            _TargetPostion = touchPos;
                            return;
                        }
                    }
                }
            }
        }

        private void Interact()
        {
            if (_CloseNPC != null)
            {
                // Priority 50 hands the view to the chat camera; InteractComplete sets it back to
                // 0.
                _ChatCamera.Priority = 50;
                SetControlsActive(false);
                LevelManager.Instance.UI.SetInventoryActive(false);
                // Control comes back through InteractComplete when the NPC finishes.
                _CloseNPC.Interact(() => InteractComplete());

                _CloseNPC?.SetSelected(false);
            }
            // Cleared in every case, so MouseMovement's arrival check cannot restart the same
            // interaction.
            _CloseNPC = null;
        }

        private void InteractComplete()
        {
            _ChatCamera.Priority = 0;

            // At game end the outro starts instead, and controls and inventory stay off.
            if (LevelManager.Instance.Data.EndGame)
            {
                LevelManager.Instance.StartOutro();
                return;
            }

            LevelManager.Instance.UI.SetInventoryActive(true);
            SetControlsActive(true);
        }

        /// <summary>
        /// Sets the name label to one of two fixed names; the item sequence passes true while its
        /// lines show and false after each bubble closes.
        /// </summary>
        public void UseName(bool useRealName)
        {
            if (useRealName)
                _NameText.text = "Tommy";
            else
                _NameText.text = "Manley DuGood";
        }

        /// <summary>
        /// Sets and rebuilds the text without typing, plays the open animation, then calls
        /// StartTyping after 0.3 seconds.
        /// </summary>
        public void OpenChatBox(string text, Action typingCompleteCallback)
        {
            if (_ChatWindowOpen)
                return;

            _ChatboxComplete = typingCompleteCallback;
           
            _ChatTextMesh.text = text;
            _ChatTextMesh.Rebuild(false);

            _ChatWindowOpen = true;

            _ChatAnim.ResetTrigger("Close");
            _ChatAnim.SetTrigger("Open");

            Invoke("StartTyping", .3f);
        }

        private IEnumerator UpdateChatBoxSize()
        {
            yield return null;

            _ChatAnim.ResetTrigger("Close");
            _ChatAnim.SetTrigger("Open");

            Invoke("StartTyping", .3f);
        }

        /// <summary>
        /// Rebuilds the text mesh and arms TypingComplete.
        /// </summary>
        public void StartTyping()
        {
            _ChatTextMesh.Rebuild();
            _IsTyping = true;
        }

        /// <summary>
        /// Ignored unless typing is in progress, so repeated calls fire the stored callback only
        /// once per StartTyping.
        /// </summary>
        public void TypingComplete()
        {
            if (!_IsTyping)
                return;

            _IsTyping = false;
            _ChatboxComplete?.Invoke();
        }

        public void SetFocus(bool focusSet)
        {

        }

        /// <summary>
        /// Clearing the flag lets the next OpenChatBox through at once, even while the close
        /// animation is still playing.
        /// </summary>
        public void CloseChatBox()
        {
                        _ChatAnim.ResetTrigger("Open");
            _ChatAnim.SetTrigger("Close");
            _ChatWindowOpen = false;
        }
    }

    
}
