/*
 * A serializable set of public fields with no behaviour of its own: alignment, activity and
 * presence flags for each character, integer clout, clout-reason and says-title values, and a few
 * battle and twist outcomes. Because the class is marked [System.Serializable] and LevelManager
 * exposes it as EndCardData, Unity can show and edit its fields in the inspector, and the
 * initialisers below give a fresh instance its starting state.
 */
using UnityEngine;
using Ink.Runtime;

namespace PELTAVAN
{
    [System.Serializable]
    public class EndCardVariables
    {
        /// <summary>
        /// Holds the text "none" until something assigns a scenario.
        /// </summary>
        public string ScenarioType = "none";
        
        /// <summary>
        /// These alignment flags start false, while the villain and the three lackeys below start
        /// true, so a fresh instance puts those four on the evil side and everyone else off it.
        /// </summary>
        public bool HeroEvil;
        public bool PrisonerEvil;
        public bool SecondPlayerEvil;
        public bool CutHeroEvil;
        public bool WashingMachineEvil;

        public bool VillainEvil = true;
        public bool LackeyOneEvil = true;
        public bool LackeyTwoEvil = true;
        public bool LackeyThreeEvil = true;

        /// <summary>
        /// Most Active flags start true and the Present flags mostly start false; the hero has the
        /// only Present flag that starts true.
        /// </summary>
        public bool HeroActive = true;
        public bool HeroPresent = true;
        public bool VillainActive = true;

        public bool PrisonerActive = true;
        public bool PrisonerPresent = false;
        public bool SecondPlayerActive = false;

        public bool LackeyOneActive = true;
        public bool LackeyOnePresent = false;
        public bool LackeyTwoActive = true;
        public bool LackeyTwoPresent = false;
        public bool LackeyThreeActive = true;
        public bool LackeyThreePresent = false;

        public bool CutHeroActive = false;
        public bool WashingMachineActive = false;

        /// <summary>
        /// Clout, clout-reason and says-title values are plain ints that start at 0, and nothing in
        /// this class limits their range.
        /// </summary>
        public int HeroClout;
        public int VillainClout;
        public int PrisonerClout;
        public int LackeyOneClout;
        public int LackeyTwoClout;
        public int LackeyThreeClout;
        public int SecondPlayerClout;
        public int CutHeroClout;
        public int WashingMachineClout;

        public int HeroCloutReason;
        public int VillainCloutReason;
        public int PrisonerCloutReason;
        public int LackeyOneCloutReason;
        public int LackeyTwoCloutReason;
        public int LackeyThreeCloutReason;
        public int SecondPlayerCloutReason;
        public int CutHeroCloutReason;
        public int WashingMachineCloutReason;

        public int HeroSaysTitle;
        public int VillainSaysTitle;
        public int PrisonerSaysTitle;
        public int LackeyOneSaysTitle;
        public int LackeyTwoSaysTitle;
        public int LackeyThreeSaysTitle;
        public int SecondPlayerSaysTitle;
        public int CutHeroSaysTitle;
        public int WashingMachineSaysTitle;

        public int BattleType;
        public bool PrisonerWithHero;
        public bool LackeyOneWithHero;
        public bool LackeyTwoWithHero;
        public bool LackeyThreeWithHero;
        public bool SecondPlayerWithHero;

        public bool LackeyOnePromoted;
        public bool LackeyTwoPromoted;
        public bool LackeyThreePromoted;

        public bool GoodWin;
        public bool HeroWin;
        public int BattleDifficulty;

        public int Twist;
        public int PrisonerLoveOffer;
        public bool EnergyDrinkBackfires;
        public bool RuseRevealed;
        public bool LoveSubvert;
    }
}
