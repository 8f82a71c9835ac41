INCLUDE Globals.ink
{LackeyThree: Still studying.|I am studying to be evil.} # LackeyThree
~ LackeyThree = true
~ L3onSP = true
That Second Player cheats. # LackeyThree
* [Trade] My crown for your notes? # Hero
    ~ temp item = HeroInv1
    ~ HeroInv1 = LackeyThreeInv
    ~ LackeyThreeInv = item
    Deal! # LackeyThree
* [Leave] Good luck. # Hero
- -> END
