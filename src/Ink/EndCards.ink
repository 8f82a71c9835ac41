INCLUDE Globals.ink
INCLUDE EndCardGlobals.ink
// The end cards: one card a character, then the game review.
{HeroWin: Won the day.|Fell in the dungeon.} # Hero
{VillainEvil: Still plotting.|Now sells fish.} # Villain
{PrisonerWithHero: Free at last.|Still locked up.} # Prisoner
{LackeyOneWithHero: Quit the job.|Still a lackey.} # LackeyOne
{LackeyTwoWithHero: Started a union.|Still a lackey.} # LackeyTwo
{LackeyThreeWithHero: Went back to school.|Still a lackey.} # LackeyThree
{SecondPlayerWithHero: Logged off happy.|Never pressed start.} # SecondPlayer
{CutHero: Made the sequel.|Stayed cut.} # CutHero
{Washed: Washed the hero.|Spun alone.} # WashingMachine
Talked to {Jimmy} times. # Jimmy
Game Review # GameReview # Title
{ScenarioType} ending.
{GoodWin: Five stars.|Two stars.}
-> END
