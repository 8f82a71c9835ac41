INCLUDE Globals.ink
{SecondPlayer: Player two, still here.|Player two has joined!} # SecondPlayer
~ SecondPlayer = true
~ SPonL3 = true
* [Trade] Swap items? # Hero
    ~ temp item = HeroInv2
    ~ HeroInv2 = SecondPlayerInv
    ~ SecondPlayerInv = item
    Enjoy the drink! # SecondPlayer
* [Leave] Later. # Hero
- -> END
