INCLUDE Globals.ink
~ Jimmy = Jimmy + 1
Hi! I'm Jimmy. # Jimmy
You have talked to me {Jimmy} times. # Jimmy
* [Bye] Bye, Jimmy. # Hero
- -> END
