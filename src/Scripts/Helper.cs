/*
 * Keeps the game's level state and ink stories in step, in both directions. The push methods copy
 * fields from the LevelManager singleton's Data and EndCardData into a story's global variables.
 * The register methods attach ink variable observers that write the story's later changes back
 * into those same objects. Inventory holdings cross the boundary as InkTags names and come back
 * through GetTag, and flags come back as ints where 1 means true. SetGlobalNPCVaraibles does both
 * its push and its registration, while the end card side splits them into SetEndCardVariables and
 * RegisterEndCardVariables.
 */
using System;
using UnityEngine;
using Ink.Runtime;

namespace PELTAVAN
{
    /// <summary>
    /// Stateless extension and lookup methods; every method reads LevelManager.Instance (and
    /// GetInventoryItem also GameManager.Instance) at call time, so those singletons must exist
    /// before any of these run.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Turns an ink string back into an InkTags value by matching enum member names.
        /// Enum.TryParse is case-sensitive here, so "Villain" gives InkTags.Villain but "villain"
        /// fails. It also accepts numeric text, so "3" parses to the enum value 3 even if no member
        /// has it. On failure, including a null string, it logs an error and returns InkTags.None,
        /// so callers always get a value and never an exception.
        /// </summary>
        public static InkTags GetTag (this string tagString) {
            if(Enum.TryParse(tagString, out InkTags tag)) {
                return tag;
            }
            // Logged rather than thrown so that an inventory observer receiving a bad name still
            // completes and stores None.
            Debug.LogError($"No tag found for: {tagString}");
            return InkTags.None;
        }

        /// <summary>
        /// Finds the item a character currently holds. It reads that character's inventory tag from
        /// the level data, then resolves it to an InventoryItem through GameManager.GetItemData.
        /// The result follows whatever the inventory observers below last wrote, so it reflects the
        /// story's most recent trades.
        /// </summary>
        public static InventoryItem GetInventoryItem (InkTags characterTag) {
            // Only these nine character tags are handled; any other tag, including None and the
            // item tags themselves, falls to the default branch.
            switch (characterTag) {
                case InkTags.LackeyOne:
                    return GameManager.Instance.GetItemData(LevelManager.Instance.Data.LackeyOneInv);
                case InkTags.LackeyTwo:
                    return GameManager.Instance.GetItemData(LevelManager.Instance.Data.LackeyTwoInv);
                case InkTags.LackeyThree:
                    return GameManager.Instance.GetItemData(LevelManager.Instance.Data.LackeyThreeInv);
                case InkTags.SecondPlayer:
                    return GameManager.Instance.GetItemData(LevelManager.Instance.Data.SecondPlayerInv);
                case InkTags.CutHero:
                    return GameManager.Instance.GetItemData(LevelManager.Instance.Data.CutHeroInv);
                case InkTags.Prisoner:
                    return GameManager.Instance.GetItemData(LevelManager.Instance.Data.PrisonerInv);
                case InkTags.Villain:
                    return GameManager.Instance.GetItemData(LevelManager.Instance.Data.VillainInv);
                case InkTags.WashingMachine:
                    return GameManager.Instance.GetItemData(LevelManager.Instance.Data.WashingMachineInv);
                // Jimmy has no inventory field in the level data, so this case always asks for the
                // item with tag InkTags.Mystery, whatever the story has done.
                case InkTags.Jimmy:
                    return GameManager.Instance.GetItemData(InkTags.Mystery);
                // Returns null after logging, so callers must check the result before using it.
                default:
                    Debug.LogError($"No ineventory item for: {characterTag}");
                    return null;
            }
        }

        /// <summary>
        /// Prepares a dialogue story for one NPC conversation. It first writes the current contact
        /// flags, special flags, inventory names, the pairwise flags from VonP through WMonCH and
        /// two replay flags into the story's globals. It then registers an observer for most of
        /// them so that any change the story makes is copied back into LevelManager.Instance.Data.
        /// Every name used must be declared as a global in the compiled ink, because the ink
        /// runtime throws when a script assigns or observes an undeclared variable. inventorySwap
        /// is optional. When given, it hears about NPC inventory changes as (old item, new item);
        /// hero slot changes refresh the UI instead.
        /// </summary>
        public static void SetGlobalNPCVaraibles(this Story story, Action<InkTags, InkTags> inventorySwap = null) {
            // The lambdas below capture this reference, so they keep writing to this LevelManager
            // even if Instance is later replaced. They read manager.Data each time they run,
            // though, so they follow a Data object that is swapped on the same manager.
            var manager = LevelManager.Instance;
            // Contact globals are keyed by the InkTags member name, so renaming an enum member
            // also renames the ink variable the code expects.
            story.variablesState[InkTags.Villain.ToString()] = manager.Data.ContactVillain;
            story.variablesState[InkTags.Prisoner.ToString()] = manager.Data.ContactPrisoner;
            story.variablesState[InkTags.LackeyOne.ToString()] = manager.Data.ContactLackeyOne;
            story.variablesState[InkTags.LackeyTwo.ToString()] = manager.Data.ContactLackeyTwo;
            story.variablesState[InkTags.LackeyThree.ToString()] = manager.Data.ContactLackeyThree;
            story.variablesState[InkTags.SecondPlayer.ToString()] = manager.Data.ContactSecondPlayer;
            story.variablesState[InkTags.CutHero.ToString()] = manager.Data.ContactCutHero;
            story.variablesState[InkTags.WashingMachine.ToString()] = manager.Data.ContactWashingMachine;
            // Plain string keys from here on; each must match the ink global's name exactly,
            // including case.
            story.variablesState["Washed"] = manager.Data.Washed;
            story.variablesState["EndButton"] = manager.Data.EndButton;
            // Jimmy is pushed as a number, not a flag; its observer below stores the int as it
            // stands.
            story.variablesState["Jimmy"] = manager.Data.Jimmy;
            story.variablesState["VillainFishLie"] = manager.Data.VillainFishLie;

            // Inventories are sent as InkTags names, such as "Villain" or "None", so the ink
            // script compares text. The observers parse that text back with GetTag, which only
            // works while ink uses exactly the enum member names.
            story.variablesState["HeroInv1"] = manager.Data.HeroInv1.ToString();
            story.variablesState["HeroInv2"] = manager.Data.HeroInv2.ToString();
            story.variablesState["HeroInv3"] = manager.Data.HeroInv3.ToString();
            story.variablesState["VillainInv"] = manager.Data.VillainInv.ToString();
            story.variablesState["PrisonerInv"] = manager.Data.PrisonerInv.ToString();
            story.variablesState["LackeyOneInv"] = manager.Data.LackeyOneInv.ToString();
            story.variablesState["LackeyTwoInv"] = manager.Data.LackeyTwoInv.ToString();
            story.variablesState["LackeyThreeInv"] = manager.Data.LackeyThreeInv.ToString();
            story.variablesState["SecondPlayerInv"] = manager.Data.SecondPlayerInv.ToString();
            story.variablesState["CutHeroInv"] = manager.Data.CutHeroInv.ToString();
            story.variablesState["WashingMachineInv"] = manager.Data.WashingMachineInv.ToString();

            story.variablesState["HeroInv1"] = manager.Data.HeroInv1.ToString();
            story.variablesState["HeroInv2"] = manager.Data.HeroInv2.ToString();
            story.variablesState["HeroInv3"] = manager.Data.HeroInv3.ToString();

            // Pairwise flags, one per ordered pair of characters. Each is pushed here and observed
            // below under the same key, and the two lists must stay matched by hand.
            story.variablesState["VonP"] = manager.Data.VonP;
            story.variablesState["VonL1"] = manager.Data.VonL1;
            story.variablesState["VonL2"] = manager.Data.VonL2;
            story.variablesState["VonL3"] = manager.Data.VonL3;
            story.variablesState["VonSP"] = manager.Data.VonSP;
            story.variablesState["VonCH"] = manager.Data.VonCH;
            story.variablesState["VonWM"] = manager.Data.VonWM;
            story.variablesState["PonV"] = manager.Data.PonV;
            story.variablesState["PonL1"] = manager.Data.PonL1;
            story.variablesState["PonL2"] = manager.Data.PonL2;
            story.variablesState["PonL3"] = manager.Data.PonL3;
            story.variablesState["PonSP"] = manager.Data.PonSP;
            story.variablesState["PonCH"] = manager.Data.PonCH;
            story.variablesState["PonWM"] = manager.Data.PonWM;
            story.variablesState["L1onV"] = manager.Data.L1onV;
            story.variablesState["L1onP"] = manager.Data.L1onP;
            story.variablesState["L1onL2"] = manager.Data.L1onL2;
            story.variablesState["L1onL3"] = manager.Data.L1onL3;
            story.variablesState["L1onSP"] = manager.Data.L1onSP;
            story.variablesState["L1onCH"] = manager.Data.L1onCH;
            story.variablesState["L1onWM"] = manager.Data.L1onWM;
            story.variablesState["L2onV"] = manager.Data.L2onV;
            story.variablesState["L2onP"] = manager.Data.L2onP;
            story.variablesState["L2onL1"] = manager.Data.L2onL1;
            story.variablesState["L2onL3"] = manager.Data.L2onL3;
            story.variablesState["L2onSP"] = manager.Data.L2onSP;
            story.variablesState["L2onCH"] = manager.Data.L2onCH;
            story.variablesState["L2onWM"] = manager.Data.L2onWM;
            story.variablesState["L3onV"] = manager.Data.L3onV;
            story.variablesState["L3onP"] = manager.Data.L3onP;
            story.variablesState["L3onL1"] = manager.Data.L3onL1;
            story.variablesState["L3onL2"] = manager.Data.L3onL2;
            story.variablesState["L3onSP"] = manager.Data.L3onSP;
            story.variablesState["L3onCH"] = manager.Data.L3onCH;
            story.variablesState["L3onWM"] = manager.Data.L3onWM;
            story.variablesState["SPonV"] = manager.Data.SPonV;
            story.variablesState["SPonP"] = manager.Data.SPonP;
            story.variablesState["SPonL1"] = manager.Data.SPonL1;
            story.variablesState["SPonL2"] = manager.Data.SPonL2;
            story.variablesState["SPonL3"] = manager.Data.SPonL3;
            story.variablesState["SPonCH"] = manager.Data.SPonCH;
            story.variablesState["SPonWM"] = manager.Data.SPonWM;
            story.variablesState["CHonV"] = manager.Data.CHonV;
            story.variablesState["CHonP"] = manager.Data.CHonP;
            story.variablesState["CHonL1"] = manager.Data.CHonL1;
            story.variablesState["CHonL2"] = manager.Data.CHonL2;
            story.variablesState["CHonL3"] = manager.Data.CHonL3;
            story.variablesState["CHonSP"] = manager.Data.CHonSP;
            story.variablesState["CHonWM"] = manager.Data.CHonWM;
            story.variablesState["WMonV"] = manager.Data.WMonV;
            story.variablesState["WMonP"] = manager.Data.WMonP;
            story.variablesState["WMonL1"] = manager.Data.WMonL1;
            story.variablesState["WMonL2"] = manager.Data.WMonL2;
            story.variablesState["WMonL3"] = manager.Data.WMonL3;
            story.variablesState["WMonSP"] = manager.Data.WMonSP;
            story.variablesState["WMonCH"] = manager.Data.WMonCH;


            // Derived from the saved play count rather than stored in level data, and never
            // observed, so any change the story makes to these two is not saved. With Plays = 0
            // both are false; with 1 or 2 only BackAgain is true.
            story.variablesState["BackAgain"] = GameSave.Plays > 0;
            // True from the fourth play onward: with Plays = 3, 3 > 2 holds, so the story may
            // offer hints.
            story.variablesState["GameHints"] = GameSave.Plays > 2;

            // Registered only after every value above has been written, so those initial pushes do
            // not fire the handlers added in this call. Each handler unboxes the ink value as an
            // int and stores true only for exactly 1, so any other integer is read as false.
            // Calling this method twice on the same story adds every handler a second time, and
            // each change then writes twice.
            story.ObserveVariable(InkTags.Villain.ToString(), (arg, value) => manager.Data.ContactVillain = (int)value == 1);
            story.ObserveVariable(InkTags.Prisoner.ToString(), (arg, value) => manager.Data.ContactPrisoner = (int)value == 1);
            story.ObserveVariable(InkTags.LackeyOne.ToString(), (arg, value) => manager.Data.ContactLackeyOne = (int)value == 1);
            story.ObserveVariable(InkTags.LackeyTwo.ToString(), (arg, value) => manager.Data.ContactLackeyTwo = (int)value == 1);
            story.ObserveVariable(InkTags.LackeyThree.ToString(), (arg, value) => manager.Data.ContactLackeyThree = (int)value == 1);
            story.ObserveVariable(InkTags.SecondPlayer.ToString(), (arg, value) => manager.Data.ContactSecondPlayer = (int)value == 1);
            story.ObserveVariable(InkTags.CutHero.ToString(), (arg, value) => manager.Data.ContactCutHero = (int)value == 1);
            story.ObserveVariable(InkTags.WashingMachine.ToString(), (arg, value) => manager.Data.ContactWashingMachine = (int)value == 1);
            // EndGame is observed but not pushed: the story's own starting value stands, and the
            // game only learns about it when the script changes it.
            story.ObserveVariable("EndGame", (arg, value) => manager.Data.EndGame = (int)value == 1);
            story.ObserveVariable("Washed", (arg, value) => manager.Data.Washed = (int)value == 1);
            story.ObserveVariable("EndButton", (arg, value) => manager.Data.EndButton = (int)value == 1);
            // Unlike the other flags this keeps the raw int, so values other than 0 and 1 reach
            // Jimmy intact.
            story.ObserveVariable("Jimmy", (arg, value) => manager.Data.Jimmy = (int)value);
            story.ObserveVariable("VillainFishLie", (arg, value) => manager.Data.VillainFishLie = (int)value == 1);
            // Hero slots parse the new item name and rebuild the inventory list on the UI at once.
            // An unknown name stores InkTags.None after GetTag logs it, and the list still
            // refreshes. These three never call inventorySwap.
            story.ObserveVariable("HeroInv1", (arg, value) => {manager.Data.HeroInv1 = GetTag((string)value); manager.UI.UpdateInventoryList(); });
            story.ObserveVariable("HeroInv2", (arg, value) => { manager.Data.HeroInv2 = GetTag((string)value); manager.UI.UpdateInventoryList(); });
            story.ObserveVariable("HeroInv3", (arg, value) => { manager.Data.HeroInv3 = GetTag((string)value); manager.UI.UpdateInventoryList(); });
            // NPC inventory handlers share one pattern: save the old holding, store the parsed new
            // one, then report the pair. For example, if the villain held "Mystery" and the story
            // sets VillainInv to "None", inventorySwap receives (Mystery, None) after Data already
            // shows None.
            story.ObserveVariable("VillainInv", (arg, value) => {
                // Must be read before the assignment on the next line, or the callback would
                // receive the new item twice.
                var oldItem = manager.Data.VillainInv;
                manager.Data.VillainInv = GetTag((string)value);
                // The null-conditional call makes the callback optional; without one the data
                // still updates, but nothing else is told about the trade.
                inventorySwap?.Invoke(oldItem, manager.Data.VillainInv);
            });
            story.ObserveVariable("PrisonerInv", (arg, value) => {
                var oldItem = manager.Data.PrisonerInv;
                manager.Data.PrisonerInv = GetTag((string)value);
                inventorySwap?.Invoke(oldItem, manager.Data.PrisonerInv);
            });
            story.ObserveVariable("LackeyOneInv", (arg, value) => {
                var oldItem = manager.Data.LackeyOneInv;
                manager.Data.LackeyOneInv = GetTag((string)value);
                inventorySwap?.Invoke(oldItem, manager.Data.LackeyOneInv);
            });
            story.ObserveVariable("LackeyTwoInv", (arg, value) => {
                var oldItem = manager.Data.LackeyTwoInv;
                manager.Data.LackeyTwoInv = GetTag((string)value);
                inventorySwap?.Invoke(oldItem, manager.Data.LackeyTwoInv);
            });
            story.ObserveVariable("LackeyThreeInv", (arg, value) => {
                var oldItem = manager.Data.LackeyThreeInv;
                manager.Data.LackeyThreeInv = GetTag((string)value);
                inventorySwap?.Invoke(oldItem, manager.Data.LackeyThreeInv);
            });
            story.ObserveVariable("SecondPlayerInv", (arg, value) => {
                var oldItem = manager.Data.SecondPlayerInv;
                manager.Data.SecondPlayerInv = GetTag((string)value);
                inventorySwap?.Invoke(oldItem, manager.Data.SecondPlayerInv);
            });
            story.ObserveVariable("CutHeroInv", (arg, value) => {
                var oldItem = manager.Data.CutHeroInv;
                manager.Data.CutHeroInv = GetTag((string)value);
                inventorySwap?.Invoke(oldItem, manager.Data.CutHeroInv);
            });
            story.ObserveVariable("WashingMachineInv", (arg, value) => {
                var oldItem = manager.Data.WashingMachineInv;
                manager.Data.WashingMachineInv = GetTag((string)value);
                inventorySwap?.Invoke(oldItem, manager.Data.WashingMachineInv);
            });

            // Mirror of the pairwise push above. Each handler converts 1 to true and anything else
            // to false, so the story should only ever set these to 0 or 1.
            story.ObserveVariable("VonP", (arg, value) => manager.Data.VonP = (int)value == 1);
            story.ObserveVariable("VonL1", (arg, value) => manager.Data.VonL1 = (int)value == 1);
            story.ObserveVariable("VonL2", (arg, value) => manager.Data.VonL2 = (int)value == 1);
            story.ObserveVariable("VonL3", (arg, value) => manager.Data.VonL3 = (int)value == 1);
            story.ObserveVariable("VonSP", (arg, value) => manager.Data.VonSP = (int)value == 1);
            story.ObserveVariable("VonCH", (arg, value) => manager.Data.VonCH = (int)value == 1);
            story.ObserveVariable("VonWM", (arg, value) => manager.Data.VonWM = (int)value == 1);
            story.ObserveVariable("PonV", (arg, value) => manager.Data.PonV = (int)value == 1);
            story.ObserveVariable("PonL1", (arg, value) => manager.Data.PonL1 = (int)value == 1);
            story.ObserveVariable("PonL2", (arg, value) => manager.Data.PonL2 = (int)value == 1);
            story.ObserveVariable("PonL3", (arg, value) => manager.Data.PonL3 = (int)value == 1);
            story.ObserveVariable("PonSP", (arg, value) => manager.Data.PonSP = (int)value == 1);
            story.ObserveVariable("PonCH", (arg, value) => manager.Data.PonCH = (int)value == 1);
            story.ObserveVariable("PonWM", (arg, value) => manager.Data.PonWM = (int)value == 1);
            story.ObserveVariable("L1onV", (arg, value) => manager.Data.L1onV = (int)value == 1);
            story.ObserveVariable("L1onP", (arg, value) => manager.Data.L1onP = (int)value == 1);
            story.ObserveVariable("L1onL2", (arg, value) => manager.Data.L1onL2 = (int)value == 1);
            story.ObserveVariable("L1onL3", (arg, value) => manager.Data.L1onL3 = (int)value == 1);
            story.ObserveVariable("L1onSP", (arg, value) => manager.Data.L1onSP = (int)value == 1);
            story.ObserveVariable("L1onCH", (arg, value) => manager.Data.L1onCH = (int)value == 1);
            story.ObserveVariable("L1onWM", (arg, value) => manager.Data.L1onWM = (int)value == 1);
            story.ObserveVariable("L2onV", (arg, value) => manager.Data.L2onV = (int)value == 1);
            story.ObserveVariable("L2onP", (arg, value) => manager.Data.L2onP = (int)value == 1);
            story.ObserveVariable("L2onL1", (arg, value) => manager.Data.L2onL1 = (int)value == 1);
            story.ObserveVariable("L2onL3", (arg, value) => manager.Data.L2onL3 = (int)value == 1);
            story.ObserveVariable("L2onSP", (arg, value) => manager.Data.L2onSP = (int)value == 1);
            story.ObserveVariable("L2onCH", (arg, value) => manager.Data.L2onCH = (int)value == 1);
            story.ObserveVariable("L2onWM", (arg, value) => manager.Data.L2onWM = (int)value == 1);
            story.ObserveVariable("L3onV", (arg, value) => manager.Data.L3onV = (int)value == 1);
            story.ObserveVariable("L3onP", (arg, value) => manager.Data.L3onP = (int)value == 1);
            story.ObserveVariable("L3onL1", (arg, value) => manager.Data.L3onL1 = (int)value == 1);
            story.ObserveVariable("L3onL2", (arg, value) => manager.Data.L3onL2 = (int)value == 1);
            story.ObserveVariable("L3onSP", (arg, value) => manager.Data.L3onSP = (int)value == 1);
            story.ObserveVariable("L3onCH", (arg, value) => manager.Data.L3onCH = (int)value == 1);
            story.ObserveVariable("L3onWM", (arg, value) => manager.Data.L3onWM = (int)value == 1);
            story.ObserveVariable("SPonV", (arg, value) => manager.Data.SPonV = (int)value == 1);
            story.ObserveVariable("SPonP", (arg, value) => manager.Data.SPonP = (int)value == 1);
            story.ObserveVariable("SPonL1", (arg, value) => manager.Data.SPonL1 = (int)value == 1);
            story.ObserveVariable("SPonL2", (arg, value) => manager.Data.SPonL2 = (int)value == 1);
            story.ObserveVariable("SPonL3", (arg, value) => manager.Data.SPonL3 = (int)value == 1);
            story.ObserveVariable("SPonCH", (arg, value) => manager.Data.SPonCH = (int)value == 1);
            story.ObserveVariable("SPonWM", (arg, value) => manager.Data.SPonWM = (int)value == 1);
            story.ObserveVariable("CHonV", (arg, value) => manager.Data.CHonV = (int)value == 1);
            story.ObserveVariable("CHonP", (arg, value) => manager.Data.CHonP = (int)value == 1);
            story.ObserveVariable("CHonL1", (arg, value) => manager.Data.CHonL1 = (int)value == 1);
            story.ObserveVariable("CHonL2", (arg, value) => manager.Data.CHonL2 = (int)value == 1);
            story.ObserveVariable("CHonL3", (arg, value) => manager.Data.CHonL3 = (int)value == 1);
            story.ObserveVariable("CHonSP", (arg, value) => manager.Data.CHonSP = (int)value == 1);
            story.ObserveVariable("CHonWM", (arg, value) => manager.Data.CHonWM = (int)value == 1);
            story.ObserveVariable("WMonV", (arg, value) => manager.Data.WMonV = (int)value == 1);
            story.ObserveVariable("WMonP", (arg, value) => manager.Data.WMonP = (int)value == 1);
            story.ObserveVariable("WMonL1", (arg, value) => manager.Data.WMonL1 = (int)value == 1);
            story.ObserveVariable("WMonL2", (arg, value) => manager.Data.WMonL2 = (int)value == 1);
            story.ObserveVariable("WMonL3", (arg, value) => manager.Data.WMonL3 = (int)value == 1);
            story.ObserveVariable("WMonSP", (arg, value) => manager.Data.WMonSP = (int)value == 1);
            story.ObserveVariable("WMonCH", (arg, value) => manager.Data.WMonCH = (int)value == 1);
        }

        /// <summary>
        /// Copies the end card fields from LevelManager.Instance.EndCardData into the story's
        /// globals. It only writes values and registers nothing; RegisterEndCardVariables is the
        /// matching step that reads changes back. To avoid echoing these writes into handlers, push
        /// with this method before registering.
        /// </summary>
        public static void SetEndCardVariables(this Story story) {
            var manager = LevelManager.Instance;

            // Per-character flags marking each one evil.
            story.variablesState["HeroEvil"] = manager.EndCardData.HeroEvil;
            story.variablesState["VillainEvil"] = manager.EndCardData.VillainEvil;
            story.variablesState["PrisonerEvil"] = manager.EndCardData.PrisonerEvil;
            story.variablesState["LackeyOneEvil"] = manager.EndCardData.LackeyOneEvil;
            story.variablesState["LackeyTwoEvil"] = manager.EndCardData.LackeyTwoEvil;
            story.variablesState["LackeyThreeEvil"] = manager.EndCardData.LackeyThreeEvil;
            story.variablesState["SecondPlayerEvil"] = manager.EndCardData.SecondPlayerEvil;
            story.variablesState["CutHeroEvil"] = manager.EndCardData.CutHeroEvil;
            story.variablesState["WashingMachineEvil"] = manager.EndCardData.WashingMachineEvil;
            // Per-character flags marking each one active.
            story.variablesState["HeroActive"] = manager.EndCardData.HeroActive;
            story.variablesState["VillainActive"] = manager.EndCardData.VillainActive;
            story.variablesState["PrisonerActive"] = manager.EndCardData.PrisonerActive;
            story.variablesState["LackeyOneActive"] = manager.EndCardData.LackeyOneActive;
            story.variablesState["LackeyTwoActive"] = manager.EndCardData.LackeyTwoActive;
            story.variablesState["LackeyThreeActive"] = manager.EndCardData.LackeyThreeActive;
            story.variablesState["SecondPlayerActive"] = manager.EndCardData.SecondPlayerActive;
            story.variablesState["CutHeroActive"] = manager.EndCardData.CutHeroActive;
            story.variablesState["WashingMachineActive"] = manager.EndCardData.WashingMachineActive;
            // Clout values are passed as numbers and come back as ints. This code applies no
            // range; whatever the story computes is stored.
            story.variablesState["HeroClout"] = manager.EndCardData.HeroClout;
            story.variablesState["VillainClout"] = manager.EndCardData.VillainClout;
            story.variablesState["PrisonerClout"] = manager.EndCardData.PrisonerClout;
            story.variablesState["LackeyOneClout"] = manager.EndCardData.LackeyOneClout;
            story.variablesState["LackeyTwoClout"] = manager.EndCardData.LackeyTwoClout;
            story.variablesState["LackeyThreeClout"] = manager.EndCardData.LackeyThreeClout;
            story.variablesState["SecondPlayerClout"] = manager.EndCardData.SecondPlayerClout;
            story.variablesState["CutHeroClout"] = manager.EndCardData.CutHeroClout;
            story.variablesState["WashingMachineClout"] = manager.EndCardData.WashingMachineClout;
            // Reason codes and, below, title codes are ints whose meaning lives only in the ink
            // script and the code that reads EndCardData.
            story.variablesState["HeroCloutReason"] = manager.EndCardData.HeroCloutReason;
            story.variablesState["VillainCloutReason"] = manager.EndCardData.VillainCloutReason;
            story.variablesState["PrisonerCloutReason"] = manager.EndCardData.PrisonerCloutReason;
            story.variablesState["LackeyOneCloutReason"] = manager.EndCardData.LackeyOneCloutReason;
            story.variablesState["LackeyTwoCloutReason"] = manager.EndCardData.LackeyTwoCloutReason;
            story.variablesState["LackeyThreeCloutReason"] = manager.EndCardData.LackeyThreeCloutReason;
            story.variablesState["SecondPlayerCloutReason"] = manager.EndCardData.SecondPlayerCloutReason;
            story.variablesState["CutHeroCloutReason"] = manager.EndCardData.CutHeroCloutReason;
            story.variablesState["WashingMachineCloutReason"] = manager.EndCardData.WashingMachineCloutReason;
            story.variablesState["HeroSaysTitle"] = manager.EndCardData.HeroSaysTitle;
            story.variablesState["VillainSaysTitle"] = manager.EndCardData.VillainSaysTitle;
            story.variablesState["PrisonerSaysTitle"] = manager.EndCardData.PrisonerSaysTitle;
            story.variablesState["LackeyOneSaysTitle"] = manager.EndCardData.LackeyOneSaysTitle;
            story.variablesState["LackeyTwoSaysTitle"] = manager.EndCardData.LackeyTwoSaysTitle;
            story.variablesState["LackeyThreeSaysTitle"] = manager.EndCardData.LackeyThreeSaysTitle;
            story.variablesState["SecondPlayerSaysTitle"] = manager.EndCardData.SecondPlayerSaysTitle;
            story.variablesState["CutHeroSaysTitle"] = manager.EndCardData.CutHeroSaysTitle;
            story.variablesState["WashingMachineSaysTitle"] = manager.EndCardData.WashingMachineSaysTitle;

            // Outcome fields for the whole scene. BattleType, BattleDifficulty, Twist and
            // PrisonerLoveOffer are ints, ScenarioType is text, and the rest are flags.
            story.variablesState["BattleType"] = manager.EndCardData.BattleType;
            // The only string among the end card values; its observer casts back to string instead
            // of int.
            story.variablesState["ScenarioType"] = manager.EndCardData.ScenarioType;
            story.variablesState["PrisonerWithHero"] = manager.EndCardData.PrisonerWithHero;
            story.variablesState["LackeyOneWithHero"] = manager.EndCardData.LackeyOneWithHero;
            story.variablesState["LackeyTwoWithHero"] = manager.EndCardData.LackeyTwoWithHero;
            story.variablesState["LackeyThreeWithHero"] = manager.EndCardData.LackeyThreeWithHero;
            story.variablesState["SecondPlayerWithHero"] = manager.EndCardData.SecondPlayerWithHero;
            story.variablesState["LackeyOnePromoted"] = manager.EndCardData.LackeyOnePromoted;
            story.variablesState["LackeyTwoPromoted"] = manager.EndCardData.LackeyTwoPromoted;
            story.variablesState["LackeyThreePromoted"] = manager.EndCardData.LackeyThreePromoted;
            story.variablesState["GoodWin"] = manager.EndCardData.GoodWin;
            story.variablesState["HeroWin"] = manager.EndCardData.HeroWin;
            story.variablesState["BattleDifficulty"] = manager.EndCardData.BattleDifficulty;
            story.variablesState["Twist"] = manager.EndCardData.Twist;
            story.variablesState["PrisonerLoveOffer"] = manager.EndCardData.PrisonerLoveOffer;
            story.variablesState["EnergyDrinkBackfires"] = manager.EndCardData.EnergyDrinkBackfires;
            story.variablesState["RuseRevealed"] = manager.EndCardData.RuseRevealed;
            story.variablesState["LoveSubvert"] = manager.EndCardData.LoveSubvert;

            // Presence flags for the hero, the prisoner and the three lackeys only; these are the
            // last values pushed.
            story.variablesState["HeroPresent"] = manager.EndCardData.HeroPresent;
            story.variablesState["PrisonerPresent"] = manager.EndCardData.PrisonerPresent;
            story.variablesState["LackeyOnePresent"] = manager.EndCardData.LackeyOnePresent;
            story.variablesState["LackeyTwoPresent"] = manager.EndCardData.LackeyTwoPresent;
            story.variablesState["LackeyThreePresent"] = manager.EndCardData.LackeyThreePresent;
        }

        /// <summary>
        /// Subscribes to every end card global that SetEndCardVariables pushes, writing each change
        /// back into LevelManager.Instance.EndCardData. It captures the manager once, like
        /// SetGlobalNPCVaraibles, and the story must declare all these globals or registration
        /// throws. Calling it twice on one story doubles every handler.
        /// </summary>
        public static void RegisterEndCardVariables(this Story story) {
            // The captured manager means a later LevelManager instance will not receive these
            // updates from this story.
            var manager = LevelManager.Instance;

            // Flags use the same rule as the NPC handlers: an int of exactly 1 becomes true, and
            // every other value becomes false.
            story.ObserveVariable("HeroEvil", (arg, value) => manager.EndCardData.HeroEvil = (int)value == 1);
            story.ObserveVariable("VillainEvil", (arg, value) => manager.EndCardData.VillainEvil = (int)value == 1);
            story.ObserveVariable("PrisonerEvil", (arg, value) => manager.EndCardData.PrisonerEvil = (int)value == 1);
            story.ObserveVariable("LackeyOneEvil", (arg, value) => manager.EndCardData.LackeyOneEvil = (int)value == 1);
            story.ObserveVariable("LackeyTwoEvil", (arg, value) => manager.EndCardData.LackeyTwoEvil = (int)value == 1);
            story.ObserveVariable("LackeyThreeEvil", (arg, value) => manager.EndCardData.LackeyThreeEvil = (int)value == 1);
            story.ObserveVariable("SecondPlayerEvil", (arg, value) => manager.EndCardData.SecondPlayerEvil = (int)value == 1);
            story.ObserveVariable("CutHeroEvil", (arg, value) => manager.EndCardData.CutHeroEvil = (int)value == 1);
            story.ObserveVariable("WashingMachineEvil", (arg, value) => manager.EndCardData.WashingMachineEvil = (int)value == 1);
            story.ObserveVariable("HeroActive", (arg, value) => manager.EndCardData.HeroActive = (int)value == 1);
            story.ObserveVariable("VillainActive", (arg, value) => manager.EndCardData.VillainActive = (int)value == 1);
            story.ObserveVariable("PrisonerActive", (arg, value) => manager.EndCardData.PrisonerActive = (int)value == 1);
            story.ObserveVariable("LackeyOneActive", (arg, value) => manager.EndCardData.LackeyOneActive = (int)value == 1);
            story.ObserveVariable("LackeyTwoActive", (arg, value) => manager.EndCardData.LackeyTwoActive = (int)value == 1);
            story.ObserveVariable("LackeyThreeActive", (arg, value) => manager.EndCardData.LackeyThreeActive = (int)value == 1);
            story.ObserveVariable("SecondPlayerActive", (arg, value) => manager.EndCardData.SecondPlayerActive = (int)value == 1);
            story.ObserveVariable("CutHeroActive", (arg, value) => manager.EndCardData.CutHeroActive = (int)value == 1);
            story.ObserveVariable("WashingMachineActive", (arg, value) => manager.EndCardData.WashingMachineActive = (int)value == 1);
            // Clout, reason and title handlers keep the raw int, so a story value of 7 is stored
            // as 7 with no clamping.
            story.ObserveVariable("HeroClout", (arg, value) => manager.EndCardData.HeroClout = (int)value);
            story.ObserveVariable("VillainClout", (arg, value) => manager.EndCardData.VillainClout = (int)value);
            story.ObserveVariable("PrisonerClout", (arg, value) => manager.EndCardData.PrisonerClout = (int)value);
            story.ObserveVariable("LackeyOneClout", (arg, value) => manager.EndCardData.LackeyOneClout = (int)value);
            story.ObserveVariable("LackeyTwoClout", (arg, value) => manager.EndCardData.LackeyTwoClout = (int)value);
            story.ObserveVariable("LackeyThreeClout", (arg, value) => manager.EndCardData.LackeyThreeClout = (int)value);
            story.ObserveVariable("SecondPlayerClout", (arg, value) => manager.EndCardData.SecondPlayerClout = (int)value);
            story.ObserveVariable("CutHeroClout", (arg, value) => manager.EndCardData.CutHeroClout = (int)value);
            story.ObserveVariable("WashingMachineClout", (arg, value) => manager.EndCardData.WashingMachineClout = (int)value);
            story.ObserveVariable("HeroCloutReason", (arg, value) => manager.EndCardData.HeroCloutReason = (int)value);
            story.ObserveVariable("VillainCloutReason", (arg, value) => manager.EndCardData.VillainCloutReason = (int)value);
            story.ObserveVariable("PrisonerCloutReason", (arg, value) => manager.EndCardData.PrisonerCloutReason = (int)value);
            story.ObserveVariable("LackeyOneCloutReason", (arg, value) => manager.EndCardData.LackeyOneCloutReason = (int)value);
            story.ObserveVariable("LackeyTwoCloutReason", (arg, value) => manager.EndCardData.LackeyTwoCloutReason = (int)value);
            story.ObserveVariable("LackeyThreeCloutReason", (arg, value) => manager.EndCardData.LackeyThreeCloutReason = (int)value);
            story.ObserveVariable("SecondPlayerCloutReason", (arg, value) => manager.EndCardData.SecondPlayerCloutReason = (int)value);
            story.ObserveVariable("CutHeroCloutReason", (arg, value) => manager.EndCardData.CutHeroCloutReason = (int)value);
            story.ObserveVariable("WashingMachineCloutReason", (arg, value) => manager.EndCardData.WashingMachineCloutReason = (int)value);
            story.ObserveVariable("HeroSaysTitle", (arg, value) => manager.EndCardData.HeroSaysTitle = (int)value);
            story.ObserveVariable("VillainSaysTitle", (arg, value) => manager.EndCardData.VillainSaysTitle = (int)value);
            story.ObserveVariable("PrisonerSaysTitle", (arg, value) => manager.EndCardData.PrisonerSaysTitle = (int)value);
            story.ObserveVariable("LackeyOneSaysTitle", (arg, value) => manager.EndCardData.LackeyOneSaysTitle = (int)value);
            story.ObserveVariable("LackeyTwoSaysTitle", (arg, value) => manager.EndCardData.LackeyTwoSaysTitle = (int)value);
            story.ObserveVariable("LackeyThreeSaysTitle", (arg, value) => manager.EndCardData.LackeyThreeSaysTitle = (int)value);
            story.ObserveVariable("SecondPlayerSaysTitle", (arg, value) => manager.EndCardData.SecondPlayerSaysTitle = (int)value);
            story.ObserveVariable("CutHeroSaysTitle", (arg, value) => manager.EndCardData.CutHeroSaysTitle = (int)value);
            story.ObserveVariable("WashingMachineSaysTitle", (arg, value) => manager.EndCardData.WashingMachineSaysTitle = (int)value);

            // Fields beyond the per-character groups: mostly flags, with BattleType,
            // BattleDifficulty, Twist and PrisonerLoveOffer kept as ints.
            story.ObserveVariable("BattleType", (arg, value) => manager.EndCardData.BattleType = (int)value);
            // Cast to string to match the text value pushed in SetEndCardVariables; an int here
            // would fail the cast.
            story.ObserveVariable("ScenarioType", (arg, value) => manager.EndCardData.ScenarioType = (string)value);
            story.ObserveVariable("PrisonerWithHero", (arg, value) => manager.EndCardData.PrisonerWithHero = (int)value == 1);
            story.ObserveVariable("LackeyOneWithHero", (arg, value) => manager.EndCardData.LackeyOneWithHero = (int)value == 1);
            story.ObserveVariable("LackeyTwoWithHero", (arg, value) => manager.EndCardData.LackeyTwoWithHero = (int)value == 1);
            story.ObserveVariable("LackeyThreeWithHero", (arg, value) => manager.EndCardData.LackeyThreeWithHero = (int)value == 1);
            story.ObserveVariable("SecondPlayerWithHero", (arg, value) => manager.EndCardData.SecondPlayerWithHero = (int)value == 1);
            story.ObserveVariable("LackeyOnePromoted", (arg, value) => manager.EndCardData.LackeyOnePromoted = (int)value == 1);
            story.ObserveVariable("LackeyTwoPromoted", (arg, value) => manager.EndCardData.LackeyTwoPromoted = (int)value == 1);
            story.ObserveVariable("LackeyThreePromoted", (arg, value) => manager.EndCardData.LackeyThreePromoted = (int)value == 1);
            story.ObserveVariable("GoodWin", (arg, value) => manager.EndCardData.GoodWin = (int)value == 1);
            story.ObserveVariable("HeroWin", (arg, value) => manager.EndCardData.HeroWin = (int)value == 1);
            // Kept as an int like BattleType, so the difficulty level passes through unchanged
            // rather than collapsing to a flag.
            story.ObserveVariable("BattleDifficulty", (arg, value) => manager.EndCardData.BattleDifficulty = (int)value);
            story.ObserveVariable("Twist", (arg, value) => manager.EndCardData.Twist = (int)value);
            // Kept as an int, not a flag, although its name reads like a yes or no; values above 1
            // survive.
            story.ObserveVariable("PrisonerLoveOffer", (arg, value) => manager.EndCardData.PrisonerLoveOffer = (int)value);
            story.ObserveVariable("EnergyDrinkBackfires", (arg, value) => manager.EndCardData.EnergyDrinkBackfires = (int)value == 1);
            story.ObserveVariable("RuseRevealed", (arg, value) => manager.EndCardData.RuseRevealed = (int)value == 1);
            story.ObserveVariable("LoveSubvert", (arg, value) => manager.EndCardData.LoveSubvert = (int)value == 1);

            // Presence handlers close the registration; each one matches one of the presence
            // values pushed at the end of SetEndCardVariables.
            story.ObserveVariable("HeroPresent", (arg, value) => manager.EndCardData.HeroPresent = (int)value == 1);
            story.ObserveVariable("PrisonerPresent", (arg, value) => manager.EndCardData.PrisonerPresent = (int)value == 1);
            story.ObserveVariable("LackeyOnePresent", (arg, value) => manager.EndCardData.LackeyOnePresent = (int)value == 1);
            story.ObserveVariable("LackeyTwoPresent", (arg, value) => manager.EndCardData.LackeyTwoPresent = (int)value == 1);
            story.ObserveVariable("LackeyThreePresent", (arg, value) => manager.EndCardData.LackeyThreePresent = (int)value == 1);
        }
    }
}
