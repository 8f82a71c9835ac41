INCLUDE Globals.ink
{LackeyTwo: Hello again.|The boss never pays us.} # LackeyTwo
~ LackeyTwo = true
~ L2onV = true
* [Union] You should form a union. # Hero
    Now there's an idea. # LackeyTwo
* [Shrug] Not my problem. # Hero
- -> END
