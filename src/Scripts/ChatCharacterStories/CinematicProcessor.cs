/*
 * Plays a chosen Ink story as an in-game cutscene, one line at a time, and invokes a completion
 * callback when it ends or is skipped. PlayStory loads the asset through LoadStory and then runs
 * RefreshViewProcess as a coroutine. That coroutine reads the first tag of each line to decide
 * what happens: a world action, credits, an MVP card, a system message, or a character speaking in
 * a chat box that waits for a click. The current speaker, the running coroutine handle and the
 * callback are kept in fields, so SkipScene can stop the playback and close it down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ink.Runtime;

namespace PELTAVAN
{
    public class CinematicProcessor : MonoBehaviour
    {
        /// <summary>
        /// Ink runtime story built fresh by LoadStory for each PlayStory call; RefreshViewProcess
        /// reads it until it can no longer continue.
        /// </summary>
        Story _Story;

        [SerializeField]
        private List<TextAsset> inkJSONAsset = new List<TextAsset>();

        [Space(6)]
        [Header("DEBUG")]
        [SerializeField]
        private bool DEBUG_ShowTags;

        /// <summary>
        /// Character whose chat box is open or last had focus; it persists across lines so focus is
        /// switched only when the speaker changes.
        /// </summary>
        IChatable _TalkingCharacter;
        /// <summary>
        /// Invoked once by the coroutine's normal end or by SkipScene, and immediately when the
        /// index or asset is rejected.
        /// </summary>
        System.Action _CompleteCallback;

        public bool SetGlobalVariables;
        public bool CanSkip;

        public bool IsOutro;

        /// <summary>
        /// Handle of the running RefreshViewProcess; it is null before the first start and after a
        /// normal finish, and SkipShowDelay and SkipScene check it to see whether playback is still
        /// live.
        /// </summary>
        Coroutine _Process;

        /// <summary>
        /// The callback is stored before validation so that even a rejected call reports
        /// completion, for example index 3 with a list of 3 assets logs an error and calls back at
        /// once.
        /// </summary>
        public void PlayStory(int index, System.Action completeCallback = null)
        {
            _CompleteCallback = completeCallback;
            if (index >= inkJSONAsset.Count)
            {
                Debug.LogError("Out of range: " + index);
                _CompleteCallback?.Invoke();
                return;
            }

            if (LoadStory(inkJSONAsset[index]))
            {
                _Process = StartCoroutine(RefreshViewProcess());
            }
            else
            {
                _CompleteCallback?.Invoke();
            }
        }

        /// <summary>
        /// Only a null asset fails; otherwise the story is created and configured, and skipping is
        /// offered only when CanSkip is set and GameSave.Plays is above 1.
        /// </summary>
        public bool LoadStory(TextAsset asset)
        {
            if (asset == null)
            {
                Debug.LogError("Invalid ink story asset");
                return false;
            }

            _Story = new Story(asset.text);

            if(SetGlobalVariables)
            {
                Helper.SetGlobalNPCVaraibles(_Story);
            }

            if (IsOutro)
            {
                Helper.RegisterEndCardVariables(_Story);
            }

            _Story.onError += InkError;

            if (CanSkip && GameSave.Plays > 1)
            {
                // This runs before PlayStory stores _Process, which is why SkipShowDelay waits
                // before checking it.
                StartCoroutine(SkipShowDelay());
            }

            return true;
        }

        private void InkError(string message, ErrorType errorType)
        {
            Debug.LogError("InkError: " + message + "Type: " + errorType);
        }

        /// <summary>
        /// After one second PlayStory has stored the handle; if the story has already finished,
        /// _Process has been set back to null and the skip button is never shown.
        /// </summary>
        IEnumerator SkipShowDelay()
        {
            yield return new WaitForSeconds(1f);
            if (_Process == null)
                yield break;
            GameUI.Instance.ShowSkipButton(true);
            GameUI.Instance.SkipPressedCallback = SkipScene;
        }

        /// <summary>
        /// Stopping the coroutine skips its end-of-story block, so the speaker is unfocused and the
        /// callback invoked here.
        /// </summary>
        void SkipScene()
        {
            if(_Process != null)
            {
                StopCoroutine(_Process);
                if (_TalkingCharacter != null)
                {
                    _TalkingCharacter.CloseChatBox();
                    _TalkingCharacter.SetFocus(false);
                }

                _CompleteCallback?.Invoke();
            }

        }

        /// <summary>
        /// Each pass handles one Ink line and then waits 0.3 s, except empty lines, which jump
        /// straight to the next line without that pause.
        /// </summary>
        IEnumerator RefreshViewProcess()
        {
            while (_Story.canContinue)
            {
                string text = _Story.Continue();
                text = text.Trim();

                if (text.Length == 0)
                {
                    Debug.Log("Skipping Line");
                    continue;
                }

                // Only tags[0] selects the behaviour; any further tags are only shown in the debug
                // log.
                List<string> tags = _Story.currentTags;
                if (DEBUG_ShowTags)
                {
                    string tagDebug = "Current Tags: ";
                    foreach (string tag in tags)
                    {
                        tagDebug += ", " + tag;
                    }
                    Debug.Log(tagDebug);
                }

                // Stays false for untagged lines and for every case except Hero and a found NPC,
                // so those lines never open a chat box.
                bool showText = false;
                if (tags.Count > 0)
                {
                    InkTags tag = Helper.GetTag(tags[0]);
                    switch (tag)
                    {
                        case InkTags.Action:
                            ProcessAction(text);
                            break;
                        case InkTags.Credits:
                            // The coroutine polls a flag each frame until the credits report they
                            // have finished.
                            bool waitingOnCredits = true;
                            ShowCredits(() => { waitingOnCredits = false; });
                            while (waitingOnCredits)
                            {
                                yield return null;
                            }

                            break;
                        case InkTags.MVP:
                            ShowMVP(text);
                            yield return new WaitForSeconds(4.25f);
                            break;
                        case InkTags.Message:
                            ShowMessage(text);
                            // The message stays up for 1.5 s and is then hidden before the next
                            // line.
                            yield return new WaitForSeconds(1.5f);
                            GameUI.Instance.DisableSystemMessage();
                            break;
                        case InkTags.None:
                            Debug.Log("Tag as None");
                            break;
                        case InkTags.Hero:
                            // If the previous speaker was an NPC it loses focus and gets a 0.6 s
                            // pause; the player is made the speaker without SetFocus(true) being
                            // called.
                            if (_TalkingCharacter != null && _TalkingCharacter != LevelManager.Instance.CurrentPlayer)
                            {
                                _TalkingCharacter.SetFocus(false);
                                yield return new WaitForSeconds(0.6f);
                            }
                            _TalkingCharacter = LevelManager.Instance.CurrentPlayer;
                            showText = true;
                            break;
                        default:
                            // Any other tag is treated as an NPC name; the 0.6 s focus pause
                            // happens only when the speaker actually changes.
                            NPC character = LevelManager.Instance.GetNPC(tag);
                            if (character != null)
                            {
                                if (_TalkingCharacter != character)
                                {
                                    if (_TalkingCharacter != null)
                                    {
                                        _TalkingCharacter.SetFocus(false);
                                    }
                                    _TalkingCharacter = character;
                                    _TalkingCharacter.SetFocus(true);
                                    yield return new WaitForSeconds(0.6f);
                                }
                                showText = true;
                            }
                            else
                            {
                                Debug.LogError("Null character for tag: " + tag);
                            }
                            break;
                    }



                }

                if (showText && _TalkingCharacter != null)
                {
                    bool waitingForTyping = true;
                    // OpenChatBox receives the line and a callback that clears the flag, so the
                    // loop below waits until the typing is reported finished.
                    _TalkingCharacter.OpenChatBox(text, () => { waitingForTyping = false; });
                    while (waitingForTyping)
                    {
                        yield return null;
                    }

                    // Clicks are only polled after this short delay, and each check happens once
                    // per frame.
                    yield return new WaitForSeconds(0.15f);

                    bool waitForInput = false;
                    while (!waitForInput)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            waitForInput = true;
                        }
                        yield return null;
                    }

                    yield return new WaitForSeconds(0.1f);

                    _TalkingCharacter.CloseChatBox();

                }

                yield return new WaitForSeconds(0.3f);
            }

            // The last speaker loses focus, the skip button is hidden, and _Process is cleared
            // before the callback so a new PlayStory starts from a clean state.
            if (_TalkingCharacter != null)
            {
                _TalkingCharacter.SetFocus(false);
            }

            GameUI.Instance.ShowSkipButton(false);
            _Process = null;
            _CompleteCallback?.Invoke();
        }

        /// <summary>
        /// Parses a dash-separated "Character-Action" or "Character-Action-Slot" string, for
        /// example "X-Evil-3" splits into ["X","Evil","3"] and slots the character at 3, while
        /// "X-Evil" passes slot -1. It returns false for fewer than two parts or a missing NPC;
        /// otherwise it returns true, including for a None tag or an unrecognised action.
        /// </summary>
        bool ProcessAction(string actionString)
        {
            string[] actionParts = actionString.Split('-');
            if (actionParts.Length < 2)
            {
                Debug.LogError("Invalid Action String: " + actionString);
                return false;
            }

            InkTags characterTag = Helper.GetTag(actionParts[0]);
            if (characterTag != InkTags.None)
            {
                // Defaults to the player, so a Hero tag needs no NPC lookup.
                GameObject characterObject = LevelManager.Instance.CurrentPlayer.gameObject;
                if (characterTag != InkTags.Hero)
                {
                    NPC npc = LevelManager.Instance.GetNPC(characterTag);
                    if (npc != null)
                    {
                        characterObject = npc.gameObject;
                    }
                    else
                    {
                        Debug.LogError("Null character for tag: " + characterTag);
                        return false;
                    }
                }

                string actionName = actionParts[1];
                switch (actionName)
                {
                    case "Disable":
                        characterObject.gameObject.SetActive(false);
                        // A disabled character is also taken out of the level's slots.
                        LevelManager.Instance.RemoveFromSlots(characterObject);
                        break;
                    case "Enable":
                        characterObject.gameObject.SetActive(true);
                        break;
                    case "Good":
                        int goodSlot = -1;
                        int goodSlotInt;
                        // The slot is read only when there are exactly three parts and the third
                        // parses as an integer; otherwise -1 is passed.
                        if (actionParts.Length == 3 && int.TryParse(actionParts[2], out goodSlotInt))
                        {
                            goodSlot = goodSlotInt;
                        }
                        LevelManager.Instance.SlotGoodCharacter(characterObject, goodSlot);
                        break;
                    case "Evil":
                        int evilSlot = -1;
                        int evilSlotInt;
                        if (actionParts.Length == 3 && int.TryParse(actionParts[2], out evilSlotInt))
                        {
                            evilSlot = evilSlotInt;
                        }
                        LevelManager.Instance.SlotEvilCharacter(characterObject, evilSlot);
                        break;
                    case "Neutral":
                        int neutralSlot = -1;
                        int neutralSlotInt;
                        if (actionParts.Length == 3 && int.TryParse(actionParts[2], out neutralSlotInt))
                        {
                            neutralSlot = neutralSlotInt;
                        }
                        LevelManager.Instance.SlotNeutralCharacter(characterObject, neutralSlot);
                        break;
                    case "Locket":
                        // if player or anyone has the locket it moves towards them
                        if(LevelManager.Instance.Data.HeroInv1 == InkTags.Locket || LevelManager.Instance.Data.HeroInv2 == InkTags.Locket || LevelManager.Instance.Data.HeroInv3 == InkTags.Locket)
                        {
                            // The checks are independent, so if several inventories hold the
                            // locket the last matching owner below becomes its parent; it sits 1.5
                            // units to the owner's local left.
                            characterObject.transform.SetParent(LevelManager.Instance.CurrentPlayer.transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
                        }

                        if(LevelManager.Instance.Data.VillainInv == InkTags.Locket)
                        {
                            characterObject.transform.SetParent(LevelManager.Instance.GetNPC(InkTags.Villain).transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);

                        }

                        if(LevelManager.Instance.Data.PrisonerInv == InkTags.Locket)
                        {
                            characterObject.transform.SetParent(LevelManager.Instance.GetNPC(InkTags.Prisoner).transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
                        }


                        if (LevelManager.Instance.Data.LackeyOneInv == InkTags.Locket)
                        {
                            characterObject.transform.SetParent(LevelManager.Instance.GetNPC(InkTags.LackeyOne).transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
                        }

                        if(LevelManager.Instance.Data.LackeyTwoInv == InkTags.Locket)
                        {
                            characterObject.transform.SetParent(LevelManager.Instance.GetNPC(InkTags.LackeyTwo).transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
                        }

                        if (LevelManager.Instance.Data.LackeyThreeInv == InkTags.Locket)
                        {
                            characterObject.transform.SetParent(LevelManager.Instance.GetNPC(InkTags.LackeyThree).transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
                        }

                        if(LevelManager.Instance.Data.SecondPlayerInv == InkTags.Locket)
                        {
                            characterObject.transform.SetParent(LevelManager.Instance.GetNPC(InkTags.SecondPlayer).transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
                        }

                        if (LevelManager.Instance.Data.CutHeroInv == InkTags.Locket)
                        {
                            characterObject.transform.SetParent(LevelManager.Instance.GetNPC(InkTags.CutHero).transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
                        }

                        if (LevelManager.Instance.Data.WashingMachineInv == InkTags.Locket)
                        {
                            characterObject.transform.SetParent(LevelManager.Instance.GetNPC(InkTags.WashingMachine).transform);
                            characterObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
                        }
                        break;
                    default:
                        break;
                }
            }


            return true;
        }

        /// <summary>
        /// Needs at least three dash-separated parts: part 0 names the character and part 2 the MVP
        /// type, while part 1 is not read, so "A-B-C" shows character A with type C.
        /// </summary>
        void ShowMVP(string mvpString)
        {
            string[] mvpParts = mvpString.Split('-');
            if (mvpParts.Length < 3)
            {
                Debug.LogError("Invalid Action String: " + mvpString);
                return;
            }

            InkTags characterTag = Helper.GetTag(mvpParts[0]);
            if (characterTag != InkTags.None)
            {
                string mvpType = mvpParts[2];

                GameUI.Instance.ShowMPV(characterTag, mvpType);
            }
        }

        void ShowCredits(System.Action completCallback)
        {
            // The callback is passed through; RefreshViewProcess relies on it to stop waiting for
            // the credits.
            GameUI.Instance.LaunchCredits(completCallback);
        }

        void ShowMessage(string messageString)
        {
            GameUI.Instance.DisplaySystemMessage(messageString);
        }
    }
}
