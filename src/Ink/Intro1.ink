INCLUDE Globals.ink
// The intro, part two (CinematicProcessor story 1), once the hidden NPCs have appeared.
{BackAgain: Back again, are we?|Who are all of you?} # Hero
Player two has joined! # SecondPlayer
SecondPlayer-Good # Action
I was cut from the game. # CutHero
CutHero-Neutral # Action
Talk to them. Find a way out. # Message
-> END
