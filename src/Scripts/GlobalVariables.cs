/*
 * A serializable set of state fields with no methods: the starting item in each character's
 * inventory slot, contact flags, a grid of gossip flags, and a few extra flags and an int.
 * LevelManager creates a new instance in its Start, so each load of the level begins from these
 * initial values, and LevelManager.SetPlayerInventorySlot rewrites the three hero slots.
 */
using UnityEngine;
using Ink.Runtime;

namespace PELTAVAN
{
    [System.Serializable]
    public class GlobalVariables
    {
        [Header("Inventory")]
        public InkTags HeroInv1 = InkTags.CrownofAgency;
        public InkTags HeroInv2 = InkTags.EvilslayerUltima;
        public InkTags HeroInv3 = InkTags.ScalesofJustice;
        /// <summary>
        /// Header and Space only group fields in the Unity inspector; they do not change what is
        /// serialized.
        /// </summary>
        [Space(6)]
        public InkTags VillainInv = InkTags.MenacingCloak;
        public InkTags PrisonerInv = InkTags.JokeBook;
        public InkTags LackeyOneInv = InkTags.SenseofPurpose;
        public InkTags LackeyTwoInv = InkTags.UnionPamphlet;
        public InkTags LackeyThreeInv = InkTags.StudyAids;
        public InkTags SecondPlayerInv = InkTags.EnergyDrink;
        public InkTags CutHeroInv = InkTags.Locket;
        public InkTags WashingMachineInv = InkTags.AbandonedPants;

        /// <summary>
        /// Contact flags have no initialisers and start false, as do all the gossip flags below.
        /// </summary>
        [Header("Contact")]
        public bool ContactVillain;
        public bool ContactPrisoner;
        public bool ContactLackeyOne;
        public bool ContactLackeyTwo;
        public bool ContactLackeyThree;
        public bool ContactSecondPlayer;
        public bool ContactCutHero;
        public bool ContactWashingMachine;

        /// <summary>
        /// Each of the eight gossip blocks below has seven bools, and no name pairs a prefix with
        /// itself, e.g. there is no VonV.
        /// </summary>
        [Header("Gossip")]

        //Villain Gossip
        public bool VonP;
        public bool VonL1;
        public bool VonL2;
        public bool VonL3;
        public bool VonSP;
        public bool VonCH;
        public bool VonWM;
        [Space(8)]

        //Prisoner Gossip
        public bool PonV;
        public bool PonL1;
        public bool PonL2;
        public bool PonL3;
        public bool PonSP;
        public bool PonCH;
        public bool PonWM;
        [Space(8)]

        //Lackey 1 Gossip
        public bool L1onV;
        public bool L1onP;
        public bool L1onL2;
        public bool L1onL3;
        public bool L1onSP;
        public bool L1onCH;
        public bool L1onWM;
        [Space(8)]

        //Lackey 2 Gossip
        public bool L2onV;
        public bool L2onP;
        public bool L2onL1;
        public bool L2onL3;
        public bool L2onSP;
        public bool L2onCH;
        public bool L2onWM;
        [Space(8)]

        //Lackey 3 Gossip
        public bool L3onV;
        public bool L3onP;
        public bool L3onL1;
        public bool L3onL2;
        public bool L3onSP;
        public bool L3onCH;
        public bool L3onWM;
        [Space(8)]

        // 2nd Player Gossip
        public bool SPonV;
        public bool SPonP;
        public bool SPonL1;
        public bool SPonL2;
        public bool SPonL3;
        public bool SPonCH;
        public bool SPonWM;
        [Space(8)]

        //Cut Hero Gossip
        public bool CHonV;
        public bool CHonP;
        public bool CHonL1;
        public bool CHonL2;
        public bool CHonL3;
        public bool CHonSP;
        public bool CHonWM;
        [Space(8)]

        // Washing Machine Gossip
        public bool WMonV;
        public bool WMonP;
        public bool WMonL1;
        public bool WMonL2;
        public bool WMonL3;
        public bool WMonSP;
        public bool WMonCH;
        
        /// <summary>
        /// These fields also start at false or 0, and nothing in this class sets them.
        /// </summary>
        [Header("Extra")]        
        public bool Washed;
        public bool EndButton;
        public int Jimmy;
        public bool VillainFishLie;

        [Space(8)]
        public bool EndGame;
        public bool BackAgain;
        public bool GameHints;
    }
 }
