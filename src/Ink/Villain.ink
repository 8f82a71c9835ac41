INCLUDE Globals.ink
{Villain: You again.|So, the hero comes to me.} # Villain
~ Villain = true
~ VonP = true
That Prisoner is a liar. # Villain
* [Fight] Your reign ends now! # Hero
    ~ EndGame = true
    Then let us finish this. # Villain
* {not VillainFishLie} [Lie] I only came for the fish. # Hero
    ~ VillainFishLie = true
    Fish? Take some and go. # Villain
* [Leave] Never mind. # Hero
- -> END
