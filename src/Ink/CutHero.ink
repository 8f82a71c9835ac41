INCLUDE Globals.ink
{CutHero: Hi again.|I was the hero once.} # CutHero
~ CutHero = true
~ CHonWM = true
The machine keeps my socks. # CutHero
* [Comfort] You will be back. # Hero
* [Tease] Ha! Cut! # Hero
- Sigh. # CutHero
-> END
