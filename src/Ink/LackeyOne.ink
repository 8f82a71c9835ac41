INCLUDE Globals.ink
{LackeyOne: Back again?|Halt! Who goes there?} # LackeyOne
~ LackeyOne = true
~ L1onL2 = true
Lenny is lazy, you know. # LackeyOne
* [Agree] He sure is. # Hero
* [Disagree] He works hard. # Hero
- Hmph. # LackeyOne
-> END
