INCLUDE Globals.ink
{WashingMachine: Whirr again.|Whirr. Want a wash?} # WashingMachine
~ WashingMachine = true
~ WMonCH = true
{GameHints:
    Hint: the Prisoner knows a way out. # WashingMachine
}
* [Wash] Yes, wash me. # Hero
    ~ Washed = true
    ~ temp item = HeroInv3
    ~ HeroInv3 = WashingMachineInv
    ~ WashingMachineInv = item
    Done. Someone left these pants. # WashingMachine
* [No] No thanks. # Hero
- -> END
