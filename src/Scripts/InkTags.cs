/*
 * Tags for characters (1–10), items (50–64) and other ink markers (80 and up), used by data assets
 * and the inventory. Member names also serve as ink knot paths in UIInventoryItem, and Unity
 * stores the numeric values in assets. Renaming a member or changing a number therefore changes
 * what existing content refers to.
 */
using UnityEngine;

namespace PELTAVAN
{
    public enum InkTags
    {
        None = 0,

        Hero = 1,
        Villain = 2,
        LackeyOne = 3,
        LackeyTwo = 4,
        LackeyThree = 5,
        WashingMachine = 6,
        CutHero = 7,
        Prisoner = 8,
        SecondPlayer = 9,
        Jimmy = 10,

        CrownofAgency = 50,
        EnergyDrink = 51,
        EvilslayerUltima = 52,
        JokeBook = 53,
        Locket = 55,
        MenacingCloak = 56,
        ScalesofJustice = 57,
        SenseofPurpose = 58,
        StudyAids = 59,
        UnionPamphlet = 60,
        CleanShirt = 61,
        SoiledShirt = 62,
        AbandonedPants = 63,
        MysteriousNote = 64,

        Mystery = 80,
        Action = 100,
        MVP = 101,
        Message = 102,
        Credits = 103
    }
}
