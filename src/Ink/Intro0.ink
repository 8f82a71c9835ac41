INCLUDE Globals.ink
// The intro, part one (CinematicProcessor story 0).
Long ago, in a dark dungeon... # Message
Where am I? # Hero
In my dungeon, hero! # Villain
Villain-Evil # Action
LackeyOne-Evil # Action
LackeyTwo-Evil-0 # Action
Yes, boss! # LackeyTwo
Prisoner-Neutral # Action
Help me, please. # Prisoner
LackeyThree-Disable # Action
LackeyThree-Enable # Action
Jimmy-Locket # Action
Villain-MVP-Most menacing # MVP
-> END
