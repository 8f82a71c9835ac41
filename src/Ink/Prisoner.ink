INCLUDE Globals.ink
{Prisoner: Still here.|Psst! Over here.} # Prisoner
~ Prisoner = true
~ PonV = true
The boss has a secret button. # Prisoner
* [Ask] Where is the button? # Hero
    ~ EndButton = true
    Behind the throne. Press it! # Prisoner
* [Joke] Tell me a joke. # Hero
    I only know one. It is bad. # Prisoner
- -> END
