// The hero's thoughts on each item: UIInventoryItem sets DIVERT to the item's knot.
VAR DIVERT = -> CrownofAgency
-> DIVERT

== CrownofAgency ==
My crown. It lets me choose.
-> END

== EnergyDrink ==
I drink it all. Uh oh.
-> END

== EvilslayerUltima ==
The sword hums. It wants a fight.
-> END

== JokeBook ==
Why did the slime cross the road?
-> END

== Locket ==
A locket. Someone misses someone.
-> END

== MenacingCloak ==
I feel very menacing now.
-> END

== ScalesofJustice ==
They tip toward the truth.
-> END

== SenseofPurpose ==
I know what I must do.
-> END

== StudyAids ==
Flash cards. Evil 101.
-> END

== UnionPamphlet ==
Workers of the dungeon, unite!
-> END

== CleanShirt ==
Fresh and clean.
-> END

== SoiledShirt ==
I will not say what this is.
-> END

== AbandonedPants ==
Something is in the pocket.
-> END

== MysteriousNote ==
It says: press the button.
-> END

== Mystery ==
What is this?
-> END
