INCLUDE Globals.ink
INCLUDE EndCardGlobals.ink
// The outro (IsOutro): the end-card variables follow from what the globals say.
~ PrisonerWithHero = Prisoner
~ PrisonerPresent = Prisoner
~ LackeyOneWithHero = LackeyOne
~ LackeyTwoWithHero = LackeyTwo
~ LackeyThreeWithHero = LackeyThree
~ SecondPlayerWithHero = SecondPlayer
~ HeroEvil = HeroInv1 == "MenacingCloak" || HeroInv2 == "MenacingCloak" || HeroInv3 == "MenacingCloak"
~ VillainEvil = not VillainFishLie
~ GoodWin = EndButton || Washed
~ HeroWin = GoodWin && not HeroEvil
~ HeroClout = Jimmy
{GoodWin:
    ~ ScenarioType = "Victory"
- else:
    ~ ScenarioType = "Defeat"
}
It ends here! # Hero
{GoodWin: No! My dungeon!|Ha! You cannot win!} # Villain
Hero-MVP-Saved the day # MVP
Thanks for playing # Credits
-> END
