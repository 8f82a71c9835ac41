/*
 * Plays the ending story as a sequence of character end cards and game-review screens, driven by
 * the tags on each Ink line, and opens the end menu when the story ends. PlayEndCards, triggered
 * directly or through the LaunchEnding flag, shows the UI, loads the story with NPC and end-card
 * variables, and runs RefreshViewProcess. A first tag naming a character fills a card with that
 * character's name, sprite, text and inventory, then waits for a click. A GameReview tag sets the
 * review title, and the untagged lines that follow fill the review text. If the story stops at a
 * choice, the first choice is taken and the coroutine restarts itself.
 */
using Ink.Runtime;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndCardManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to the most recently awoken instance.
    /// </summary>
    public static EndCardManager Instance { get; private set; }
    Story _Story;

    [SerializeField]
    private TextAsset inkJSONAsset;

    [Space(6)]
    [Header("DEBUG")]
    [SerializeField]
    private bool DEBUG_ShowTags;

    [SerializeField]
    private RectTransform _EndCardParent;
    [SerializeField]
    private RectTransform _CardParent;
    [SerializeField]
    private TextMeshProUGUI _CharacterName;
    [SerializeField]
    private Image _CharacterImage;
    [SerializeField]
    private TextMeshProUGUI _EndcardText;

    [SerializeField]
    private Image _CharInventory1;
    [SerializeField]
    private TextMeshProUGUI _InventoryItemTitle1;
    [SerializeField]
    private Image _CharInventory2;
    [SerializeField]
    private TextMeshProUGUI _InventoryItemTitle2;
    [SerializeField]
    private Image _CharInventory3;
    [SerializeField]
    private TextMeshProUGUI _InventoryItemTitle3;

    [Header("Game Review")]
    [SerializeField]
    private RectTransform _ReviewScreenParent;
    [SerializeField]
    private TextMeshProUGUI _ReviewTitle;
    [SerializeField]
    private TextMeshProUGUI _ReviewText;
    /// <summary>
    /// Set by a GameReview Title line and cleared by any character line; while true, untagged lines
    /// replace the review text instead of being added to the card.
    /// </summary>
    private bool _ReviewActive;

    public bool LaunchEnding;

    void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared before use, so setting it starts the ending exactly once.
        if (LaunchEnding)
        {
            LaunchEnding = false;
            PlayEndCards();
        }
    }

    public void PlayEndCards()
    {
        _EndCardParent.gameObject.SetActive(true);

        LoadStory(inkJSONAsset);
        StartCoroutine(RefreshViewProcess());
    }

    /// <summary>
    /// Unlike the cutscene loader, global NPC variables and end-card variables are always applied
    /// here.
    /// </summary>
    public bool LoadStory(TextAsset asset)
    {
        if (asset == null)
        {
            Debug.LogError("Invalid ink story asset");
            return false;
        }

        _Story = new Story(asset.text);

        PELTAVAN.Helper.SetGlobalNPCVaraibles(_Story);
        PELTAVAN.Helper.SetEndCardVariables(_Story);

        _Story.onError += InkError;

        return true;
    }

    private void InkError(string message, ErrorType errorType)
    {
        Debug.LogError("InkError: " + message + "Type: " + errorType);
    }

    IEnumerator RefreshViewProcess()
    {
        while (_Story.canContinue)
        {
            string text = _Story.Continue();
            text = text.Trim();

            List<string> tags = _Story.currentTags;
            if (tags.Count > 0)
            {
                // The loop walks backwards so RemoveAt does not shift tags that have not been
                // visited yet.
                for (int i = tags.Count - 1; i >= 0; --i)
                {
                    if (string.IsNullOrEmpty(tags[i]))
                    {
                        tags.RemoveAt(i);
                    }
                    else
                    {
                        tags[i] = tags[i].Trim();
                    }
                }
            }

            if (DEBUG_ShowTags)
            {
                string tagDebug = "Current Tags: ";
                foreach (string tag in tags)
                {
                    tagDebug += ", " + tag;
                }
                Debug.Log(tagDebug);
            }

            if (tags.Count > 0)
            {
                // A GameReview line does not wait for a click; the title is set and the loop moves
                // on after 0.1 s.
                if (tags[0] == "GameReview")
                {
                    _ReviewScreenParent.gameObject.SetActive(true);
                    if (tags.Count > 1)
                    {
                        if (tags[1] == "Title")
                        {
                            _ReviewTitle.text = text;
                            _ReviewActive = true;
                        }
                    }
                    else
                    {
                        Debug.Log("Need Title");
                    }
                }
                else
                {
                    _ReviewActive = false;
                    if (_ReviewScreenParent.gameObject.activeInHierarchy)
                    {
                        _ReviewScreenParent.gameObject.SetActive(false);
                    }
                    if (!_CardParent.gameObject.activeInHierarchy)
                    {
                        _CardParent.gameObject.SetActive(true);
                    }
                    // If the tag does not resolve, or no character data is found, the line is
                    // dropped with no click wait.
                    PELTAVAN.InkTags tag = PELTAVAN.Helper.GetTag(tags[0]);
                    if (tag != PELTAVAN.InkTags.None)
                    {
                        PELTAVAN.CharacterData character = PELTAVAN.GameManager.Instance.GetCharacterData(tag);
                        if (character != null)
                        {
                            _CharacterName.text = character.Name;
                            _CharacterImage.sprite = character.CharacterSprite;

                            _EndcardText.text = text;

                            // Inventory icons are shown only when the hero's first slot holds the
                            // Crown of Agency; in that case the hero card shows all three hero
                            // items, and other cards show the single item tied to that character,
                            // in the middle slot.
                            if(PELTAVAN.LevelManager.Instance.Data.HeroInv1 != PELTAVAN.InkTags.CrownofAgency)
                            {
                                _CharInventory1.gameObject.SetActive(false);
                                _CharInventory2.gameObject.SetActive(false);
                                _CharInventory3.gameObject.SetActive(false);
                            }
                            else if(character.ID == PELTAVAN.InkTags.Hero)
                            {
                                PELTAVAN.InventoryItem crown = PELTAVAN.GameManager.Instance.GetItemData(PELTAVAN.LevelManager.Instance.Data.HeroInv1);
                                if(crown != null)
                                {
                                    _CharInventory1.sprite = crown.ItemSprite;
                                    _InventoryItemTitle1.text = crown.ItemName;

                                    _CharInventory1.gameObject.SetActive(true);
                                }

                                PELTAVAN.InventoryItem inv2 = PELTAVAN.GameManager.Instance.GetItemData(PELTAVAN.LevelManager.Instance.Data.HeroInv2);
                                if(inv2 != null)
                                {
                                    _CharInventory2.sprite = inv2.ItemSprite;
                                    _InventoryItemTitle2.text = inv2.ItemName;
                                    _CharInventory2.gameObject.SetActive(true);
                                }

                                PELTAVAN.InventoryItem inv3 = PELTAVAN.GameManager.Instance.GetItemData(PELTAVAN.LevelManager.Instance.Data.HeroInv3);
                                if(inv3 != null)
                                {
                                    _CharInventory3.sprite = inv3.ItemSprite;
                                    _InventoryItemTitle3.text = inv3.ItemName;
                                    _CharInventory3.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                _CharInventory1.gameObject.SetActive(false);
                                _CharInventory2.gameObject.SetActive(false);
                                _CharInventory3.gameObject.SetActive(false);

                                PELTAVAN.InventoryItem inv = PELTAVAN.Helper.GetInventoryItem(tag);
                                if(inv != null)
                                {
                                    _CharInventory2.sprite = inv.ItemSprite;
                                    _InventoryItemTitle2.text = inv.ItemName;
                                    _CharInventory2.gameObject.SetActive(true);
                                }
                            }

                            // Each character card stays up until the next left mouse press is
                            // detected.
                            bool inputDown = false;
                            while (!inputDown)
                            {
                                if (Input.GetMouseButtonDown(0))
                                {
                                    inputDown = true;
                                }
                                yield return null;
                            }
                        }

                    }
                }
            }
            else if (_ReviewActive)
            {
                _ReviewText.text = text;

                bool inputDown = false;
                while (!inputDown)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        inputDown = true;
                    }
                    yield return null;
                }
            }
            else
            {
                // Untagged lines outside a review are appended straight onto the current card
                // text, with no separator added.
                _EndcardText.text += text;
            }

            yield return new WaitForSeconds(0.1f);
        }

        // Reaching a choice picks index 0 and starts a new coroutine on the same story, so an
        // ending with choices runs on until a pass ends with none.
        if (_Story.currentChoices.Count > 0)
        {
            _Story.ChooseChoiceIndex(0);
            StartCoroutine(RefreshViewProcess());
        }
        else
        {
            StoryComplete();
        }
    }

    /// <summary>
    /// Opens the end menu before hiding the end-card UI.
    /// </summary>
    void StoryComplete()
    {
        PELTAVAN.UISystem.Instance.OpenEndMenu();
        _EndCardParent.gameObject.SetActive(false);
    }
}
