/*
 * Runs one inventory slot in the UI. It shows an item's sprite, name and description, and on hover
 * it reveals the description, highlight and use button. When the item is used, it plays that
 * item's ink text. ActivateInventoryItem locks player controls and runs RefreshViewProcess, which
 * plays the ink knot named after the item tag through the player's chat box, one line per click.
 * Afterwards it may swap the item for another before unlocking controls. _RunningSequence stops
 * hover from reopening the panels while that sequence runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Ink.Runtime;

namespace PELTAVAN
{
    public class UIInventoryItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Tag of the shown item; its enum name also selects the ink knot to play.
        /// </summary>
        public InkTags CurrentItemID;

        /// <summary>
        /// Slot position handed back to LevelManager when the item is swapped.
        /// </summary>
        private int _SlotIndex;

        [SerializeField] private Image _InventoryImage;
        [SerializeField] private RectTransform _DescriptionBox;
        [SerializeField] private TextMeshProUGUI _ItemNameText;
        [SerializeField] private TextMeshProUGUI _DescriptionText;
        [SerializeField] private RectTransform _Highlight;
        [SerializeField] private RectTransform _UseButton;

        private bool _RunningSequence;
        public bool DescOpen;

        public void InitializeItem(InkTags inkTag, int slotIndex)
        {
            var inventoryData = GameManager.Instance.GetItemData(inkTag);

            // A tag with no item data leaves the slot as it was, including its previous tag and
            // index.
            if (inventoryData == null)
                return;

            CurrentItemID = inkTag;
            _SlotIndex = slotIndex;

            _InventoryImage.sprite = inventoryData.ItemSprite;
            _ItemNameText.SetText(inventoryData.ItemName);
            _DescriptionText.SetText(inventoryData.ItemDescription);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // While a sequence runs, hover opens nothing; exit still hides everything.
            if (_RunningSequence)
                return;

            _DescriptionBox.gameObject.SetActive(true);
            _Highlight.gameObject.SetActive(true);
            _UseButton.gameObject.SetActive(true);

            DescOpen = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _DescriptionBox.gameObject.SetActive(false);
            _Highlight.gameObject.SetActive(false);
            _UseButton.gameObject.SetActive(false);

            DescOpen = false;
        }

        public void ActivateInventoryItem()
        {


            GameManager.Instance.ClickSource.Play();
            _UseButton.gameObject.SetActive(false);

            // Keeps hover panels closed until the completion callback clears it.
            _RunningSequence = true;

            // Controls are off while lines show, so clicks advance the text instead of moving the
            // player.
            LevelManager.Instance.CurrentPlayer.SetControlsActive(false);

            StartCoroutine(RefreshViewProcess(() => 
            {
                // EnergyDrink becomes SoiledShirt and AbandonedPants becomes MysteriousNote, in
                // both the level's slot data and this view; the checks run in order, so a swapped
                // item is not swapped again.
                if (CurrentItemID == InkTags.EnergyDrink)
                {
                    LevelManager.Instance.SetPlayerInventorySlot(_SlotIndex, InkTags.SoiledShirt);
                    CurrentItemID = InkTags.SoiledShirt;
                    InitializeItem(InkTags.SoiledShirt, _SlotIndex);
                }

                if (CurrentItemID == InkTags.AbandonedPants)
                {
                    LevelManager.Instance.SetPlayerInventorySlot(_SlotIndex, InkTags.MysteriousNote);
                    CurrentItemID = InkTags.MysteriousNote;
                    InitializeItem(InkTags.MysteriousNote, _SlotIndex);
                }

                _RunningSequence = false;

                LevelManager.Instance.CurrentPlayer.SetControlsActive(true);
            }));
        }

        private IEnumerator RefreshViewProcess(System.Action onComplete)
        {
            // A new Story on each use makes the item text start from the beginning every time.
            Story itemInk = new Story(GameManager.Instance.ItemsInk.text);
            string innerText = "";

            // The ink DIVERT variable gets a path equal to the enum member name, e.g.
            // "EnergyDrink", so renaming a tag changes which knot is found.
            itemInk.variablesState["DIVERT"] = new Path(CurrentItemID.ToString());

            while (itemInk.canContinue)
            {
                innerText = itemInk.Continue();
                innerText = innerText.Trim();

                bool waitingForTyping = true;
                // The callback clears the wait flag once the chat box finishes typing this line.
                LevelManager.Instance.CurrentPlayer.OpenChatBox(innerText, () => { waitingForTyping = false; });
                LevelManager.Instance.CurrentPlayer.UseName(true);

                while (waitingForTyping)
                {
                    yield return null;
                }

                // GetMouseButtonDown is read per frame, so a click made during this pause does not
                // advance the line.
                yield return new WaitForSeconds(0.15f);

                bool inputDown = false;

                while (!inputDown)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        inputDown = true;
                    }

                    yield return null;
                }

                yield return new WaitForSeconds(0.1f);

                // The box must close before the next line, because OpenChatBox ignores calls while
                // a bubble is open.
                LevelManager.Instance.CurrentPlayer.CloseChatBox();

                yield return new WaitForSeconds(0.3f);

                LevelManager.Instance.CurrentPlayer.UseName(false);
            }
            // If the story has no content, the loop is skipped and completion runs at once.
            onComplete?.Invoke();
        }
    }


}
