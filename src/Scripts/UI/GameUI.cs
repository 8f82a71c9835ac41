/*
 * Singleton UI controller for dialogue, the three-slot inventory, the item-swap panel, system
 * messages, the MVP card, credits and a skip button. For dialogue, OpenBox shows text, stores a
 * callback and marks typing; while typing, Update turns clicks into a speed-read, and ReadComplete
 * clears the flag and fires the callback. Choice buttons come from a pool that grows on demand and
 * is recycled by hiding buttons. Inventory slots are created once in Awake and refilled from
 * LevelManager data. The MVP card and credits hide themselves on coroutine timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Ink.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PELTAVAN {
	public class GameUI : MonoBehaviour {
		/// <summary>
		/// Assigned in Awake, so other scripts can use it only after this object's Awake has run; a
		/// later GameUI's Awake would replace it.
		/// </summary>
		public static GameUI Instance { get; private set; }

		[Header("Dialogue")] 
		[SerializeField] private RectTransform _ChatWindowParent = null;
		[SerializeField] private RectTransform _ChatTextParent = null;
		[SerializeField] private SuperTextMesh _TextMesh = null;
		[SerializeField] private ChoiceButton _ChatChoicePrefab = null;

		[Space(8)] 
		[SerializeField] private RectTransform _HeroImageParent = null;
		[SerializeField] private RectTransform _HeroGradient = null;
		[SerializeField] private TextMeshProUGUI _HeroName = null;
		[SerializeField] private Image _HeroFadeImage = null;

		[Space(8)] 
		[SerializeField] private RectTransform _NPCImageParent = null;
		[SerializeField] private RectTransform _NPCGradient = null;
		[SerializeField] private Image _NPCImage = null;
		[SerializeField] private Image _NPCFadeImage = null;
		[SerializeField] private TextMeshProUGUI _NPCName = null;
		[SerializeField] private Color _DisabledTextColor;
		
		/// <summary>
		/// Holds a single callback, so each OpenBox replaces whatever the previous line registered.
		/// </summary>
		private Action _ReadCompleteCallback = null;
		private Action _UnreadCompleteCallback = null;
		/// <summary>
		/// True from OpenBox until ReadComplete; Update reads it to decide whether a click speeds
		/// up the text.
		/// </summary>
		private bool _Typing = false;
		
		[Header("Inventory")] 
		[SerializeField] private RectTransform _InventoryParent = null;
		[SerializeField] private RectTransform _ItemParent = null;
		[SerializeField] private UIInventoryItem _ItemPrefab = null;
		/// <summary>
		/// Filled with exactly three items in Awake; UpdateInventoryList indexes 0 to 2 directly
		/// and relies on that count.
		/// </summary>
		private List<UIInventoryItem> _ItemPool = new List<UIInventoryItem>();
		
		[Header("Inventory Swap")]
		[SerializeField] private RectTransform _InventorySwapParent = null;
		[SerializeField] private Image _Image1Swap = null;
		[SerializeField] private Image _Image2Swap = null;

		[Header("System Message")] 
		[SerializeField] private RectTransform _SystemMessageParent = null;
		[SerializeField] private SuperTextMesh _SystemMessageText = null;
		
		[Header("MVP")]
		[SerializeField] private RectTransform _MVPParent = null;
		[SerializeField] private Image _MVPImage = null;
		[SerializeField] private SuperTextMesh _MVPText = null;
		[SerializeField] private SuperTextMesh _MVPTextQuote = null;
		
		[Header("Credits")]
		[SerializeField] private RectTransform _CreditsParent = null;
		
		[Header("SkipButton")]
		[SerializeField] private RectTransform _SkipButton = null;
		
		/// <summary>
		/// Buttons are never destroyed; hidden ones are reused by GetChoice.
		/// </summary>
		private List<ChoiceButton> _ChoiceButtonList = new List<ChoiceButton>();

		public Action SkipPressedCallback = null;
		
		private void Awake() {
			Instance = this;
			// Building the pool in Awake means the slots already exist before any caller can reach
			// UpdateInventoryList.
			CreatePool();
		}

		private void Start() {
			// Every dialogue element starts hidden, so nothing shows until OpenBox.
			_ChatWindowParent.gameObject.SetActive(false);
			_NPCImageParent.gameObject.SetActive(false);
			_HeroImageParent.gameObject.SetActive(false);
			_HeroGradient.gameObject.SetActive(false);
			_NPCGradient.gameObject.SetActive(false);
		}

		private void Update() {
			// Allow clicking while typing to advance
			if (_Typing && Input.GetMouseButtonDown(0)) {
				_TextMesh.SpeedRead();
			}
		}

		public void UpdateInventoryList() {
			// Slot index matches the inventory field, so HeroInv1 goes to slot 0 and HeroInv3 to
			// slot 2.
			_ItemPool[0].InitializeItem(LevelManager.Instance.Data.HeroInv1, 0);
			_ItemPool[1].InitializeItem(LevelManager.Instance.Data.HeroInv2, 1);
			_ItemPool[2].InitializeItem(LevelManager.Instance.Data.HeroInv3, 2);
		}

		private void CreatePool() {
			for (int i = 0; i < 3; i++) {
				UIInventoryItem invItem = Instantiate(_ItemPrefab, _ItemParent);
				_ItemPool.Add(invItem);
			}
		}

		public void SetInventoryActive(bool isActive) {
			_InventoryParent.gameObject.SetActive(isActive);
			if (isActive) {
				// Slots are refreshed only when the panel is shown, not when it is hidden.
				UpdateInventoryList();
			}
		}

		/// <summary>
		/// Reports whether any item's description is open, not whether the panel is visible; a
		/// shown panel with all descriptions closed returns false.
		/// </summary>
		public bool InventoryActive() {
			foreach (UIInventoryItem item in _ItemPool) {
				if (item.DescOpen) {
					return true;
				}
			}

			return false;
		}

		public void ShowInventorySwap(Sprite item1, Sprite item2) {
			// The sprites are crossed: item2 goes into the first image and item1 into the second.
			_Image1Swap.sprite = item2;
			_Image2Swap.sprite = item1;
			_InventorySwapParent.gameObject.SetActive(true);
		}

		public void InventorySwapComplete() {
			_InventorySwapParent.gameObject.SetActive(false);
		}
		
		public void OpenBox(string text, List<string> currentTags, Action waitingOnTyping) {
			_ReadCompleteCallback = waitingOnTyping;
			
			_ChatWindowParent.gameObject.SetActive(true);
			_TextMesh.text = text;
			_Typing = true;

			// The hero portrait is shown on every line, even NPC lines; only its fade, gradient
			// and name colour mark who is speaking.
			_HeroImageParent.gameObject.SetActive(true);
			// With no tags, the portraits keep whatever highlighting the previous line left.
			if (currentTags.Count > 0) {
				// Both characters are greyed first, and then only the speaker is un-greyed below.
				ClearCharacter();
				
				// Unrolled here because we only support two characters currently, hero and npc
                if (currentTags.Contains("Hero")) {
                    // Hero is on the screen for this beat
                    _HeroFadeImage.enabled = false; // Disable fade to gray

                    _NPCGradient.gameObject.SetActive(false);
                    _HeroGradient.gameObject.SetActive(true);

                    _HeroName.color = Color.white;
                } else {
                    // Else its an NPC so proceed similarly
                    foreach (string tag in currentTags) {
	                    // The first tag that resolves to character data wins and the loop stops;
	                    // if none resolves, both characters stay greyed.
	                    CharacterData data = GameManager.Instance.GetCharacterData(tag.GetTag());
                        if (data != null) {
                            _NPCImage.sprite = data.CharacterSprite;
                            _NPCImageParent.gameObject.SetActive(true);

                            _NPCGradient.gameObject.SetActive(true);
                            _HeroGradient.gameObject.SetActive(false);
							
                            _NPCFadeImage.enabled = false;
                            _NPCName.color = Color.white;

                            _NPCName.SetText(data.RealName, true);
                            
                            break;
                        }
                    }
                }
            }
		}

		public void ReadComplete() {
			_Typing = false;
			// Returns the text to normal speed after any SpeedRead triggered by a click.
			_TextMesh.RegularRead();
			_ReadCompleteCallback?.Invoke();
		}

		public void UnReadText(Action unreadComplete ) {
			// The callback fires later, when UnDrawComplete is called.
			_UnreadCompleteCallback = unreadComplete;
			_TextMesh.UnRead();
		}

		public void UnDrawComplete() {
			_UnreadCompleteCallback?.Invoke();
		}

		private void ClearCharacter() {
			_HeroFadeImage.enabled = true;
			_NPCFadeImage.enabled = true;
			
			_HeroName.color = _DisabledTextColor;
			_NPCName.color = _DisabledTextColor;
		}

		public void AddChoice(List<Choice> newChoices, Action<Choice> choiceSelectedCallback) {
			foreach (Choice newChoice in newChoices) {
				ChoiceButton button = GetChoice();
				// Activating the button before the next loop pass stops GetChoice from returning
				// the same hidden button again; for three choices, three distinct buttons are
				// used.
				button.gameObject.SetActive(true);
				button.InititalizeChoice(newChoice);
				// Every button from one call shares the same selection callback.
				button.ChoiceSelectedCallback = choiceSelectedCallback;
			}
		}

		public void CloseBox() {
			_ChatWindowParent.gameObject.SetActive(false);
			// Hiding the choice buttons returns them to the pool for the next AddChoice.
			ResetChat();
			
			// Clear Character
			ClearCharacter();
			
			_HeroImageParent.gameObject.SetActive(false);
			_NPCImageParent.gameObject.SetActive(false);

			_HeroGradient.gameObject.SetActive(false);
			_NPCGradient.gameObject.SetActive(false);
		}
		
		public void ResetChat() {
			foreach (ChoiceButton button in _ChoiceButtonList) {
				button.gameObject.SetActive(false);
			}
		}
		
		private ChoiceButton GetChoice() {
			if (_ChoiceButtonList.Count > 0) {
				for (int i = 0; i < _ChoiceButtonList.Count; i++) {
					// The first hidden button is reused; a new one is created only when every
					// pooled button is active.
					if (!_ChoiceButtonList[i].gameObject.activeInHierarchy) {
						return _ChoiceButtonList[i];
					}
				}
			}
			
			ChoiceButton newButton = Instantiate(_ChatChoicePrefab, _ChatTextParent);
			_ChoiceButtonList.Add(newButton);
			return newButton;
		}

		public void DisplaySystemMessage(string systemText) {
			_SystemMessageText.text = systemText;
			_SystemMessageParent.gameObject.SetActive(true);
		}

		public void DisableSystemMessage() {
			_SystemMessageParent.gameObject.SetActive(false);
		}

		public void ShowMPV(InkTags mvpCharacter, string textQuote) {
			// If the character has no data, nothing is shown and no timer starts.
			CharacterData data = GameManager.Instance.GetCharacterData(mvpCharacter);
			if (data != null) {
				_MVPParent.gameObject.SetActive(true);
				_MVPImage.sprite = data.CharacterSprite;
				_MVPText.text = data.Name;
				_MVPTextQuote.text = textQuote;
				// Each call starts its own timer, so two calls within four seconds start two
				// timers and the first to finish hides the card.
				StartCoroutine(MVPCycle());
			}
		}

		private IEnumerator MVPCycle() {
			yield return new WaitForSeconds(4f);
			_MVPParent.gameObject.SetActive(false);
		}

		public void LaunchCredits(Action completeCallback) {
			_CreditsParent.gameObject.SetActive(true);
			StartCoroutine(CreditsSequence(completeCallback));
		}

		private IEnumerator CreditsSequence(Action completCallback) {
			// The credits stay up for 11.5 seconds before they are hidden and the caller is
			// notified.
			yield return new WaitForSeconds(11.5f);
			_CreditsParent.gameObject.SetActive(false);
			completCallback?.Invoke();
		}

		public void ShowSkipButton(bool isActive) {
			_SkipButton.gameObject.SetActive(isActive);
		}

		public void SkipPressed() {
			// The button is hidden before the callback runs, so a callback that shows it again
			// leaves it visible.
			_SkipButton.gameObject.SetActive(false);
			
			SkipPressedCallback?.Invoke();
		}
	}
}
