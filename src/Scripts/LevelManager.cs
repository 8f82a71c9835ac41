/*
 * Runs the gameplay scene as a singleton: it resets the shared GlobalVariables, plays the intro
 * cinematic and ink stories before handing control to the player, and on StartOutro plays the
 * outro before asking EndCardManager for the end cards. NPCs register themselves by InkTags ID so
 * other code can look them up, and three lists of PositionSlot place character objects into good,
 * evil or neutral rows. The Slot*Character methods first pull a character out of the other two
 * rows, then place or reorder it within the target row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ink.Runtime;
using Ink.Parsed;
using Cinemachine;

namespace PELTAVAN
{
    public class LevelManager : MonoBehaviour
    {
        //Singleton
        public static LevelManager Instance{get; private set;}

        /// <summary>
        /// Keyed by each NPC's ID; the first NPC added with an ID keeps the entry and later ones
        /// with the same ID are ignored.
        /// </summary>
        public Dictionary<InkTags, NPC> NPCList = new Dictionary<InkTags, NPC>();

        public GlobalVariables Data;
        public EndCardVariables EndCardData;
        public Player CurrentPlayer;
        public NPC Villain;
        public GameUI UI;

        /// <summary>
        /// Objects hidden at the start of a full intro and shown again partway through
        /// OpeningSequence.
        /// </summary>
        [SerializeField]
        private List<NPC> _DisabledNPCs = new List<NPC>();

        [Header("Cinematics")]
        [SerializeField]
        private CinematicProcessor _Intro;
        [SerializeField]
        private GameObject _IntroCinematicParent;
        [SerializeField]
        private CinematicProcessor _Outro;
        [SerializeField]
        private GameObject _OutroCinematicParent;

        [SerializeField]
        private GameObject _BlackoutPanel;

        public List<PositionSlot> _GoodPositions = new List<PositionSlot>();
        public List<PositionSlot> _EvilPositions = new List<PositionSlot>();
        public List<PositionSlot> _NeutralPositions = new List<PositionSlot>();

        /// <summary>
        /// When set, Start skips the intro and gives the player controls, inventory and the
        /// blackout panel straight away.
        /// </summary>
        public bool SkipIntro;
        /// <summary>
        /// An inspector switch: Update clears it and calls StartOutro once when it is ticked.
        /// </summary>
        public bool Debug_StartOutro;

        private void Awake()
        {
            //assign singleton
            Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            // A fresh GlobalVariables on each level load, so state starts from that class's
            // initialisers before the inventory list is refreshed.
            Data = new GlobalVariables();
            GameUI.Instance.UpdateInventoryList();

            if (SkipIntro == false)
            {
                foreach (NPC n in _DisabledNPCs)
                {
                    n.gameObject.SetActive(false);
                }
                StartCoroutine(StartLevel());
            }else{
                CurrentPlayer.SetControlsActive(true);
                UI.SetInventoryActive(true);
                _BlackoutPanel.gameObject.SetActive(true);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (Debug_StartOutro)
            {
                Debug_StartOutro = false;
                StartOutro();
            }
        }

        IEnumerator StartLevel()
        {

            yield return new WaitForSeconds(0.3f);

            StartIntro();
            
        }
        public void AddNPC(NPC newNPC)
        {
            if (newNPC == null )
            {
                return;
            }
            if (NPCList.ContainsKey(newNPC.ID) == false)
                NPCList.Add(newNPC.ID, newNPC);
        }

        public void RemoveNPC(NPC removeNPC)
        {
            if (removeNPC == null ){
                return;
            }
            if (NPCList.ContainsKey(removeNPC.ID))
                NPCList.Remove(removeNPC.ID);
        }

        public NPC GetNPC(InkTags NpcID)
        {
            if (NPCList.ContainsKey(NpcID))
            {
                return NPCList[NpcID];
            }
            return null;
        }

        /// <summary>
        /// Player input stays off during intro story 0, and its completion callback continues with
        /// OpeningSequence.
        /// </summary>
        public void StartIntro()
        {
            CurrentPlayer.SetControlsActive(false);
            _Intro.PlayStory(0, ()=>{
                StartCoroutine(OpeningSequence());
            });
        }

        /// <summary>
        /// Timeline in seconds after story 0 ends: at 0 the inventory hides, the intro cinematic
        /// shows and adventure music is disabled; at 1 the blackout panel turns on; at 5 the hidden
        /// NPCs reappear, darkness music starts, the cinematic hides and story 1 plays, after which
        /// inventory and controls return.
        /// </summary>
        IEnumerator OpeningSequence()
        {
            UI.SetInventoryActive(false);
            _IntroCinematicParent.gameObject.SetActive(true);
            GameManager.Instance.AdventureMusic.enabled = false;
            yield return new WaitForSeconds(1.0f);
            _BlackoutPanel.gameObject.SetActive(true);

            yield return new WaitForSeconds(4);
            foreach (NPC n in _DisabledNPCs)
            {
                n.gameObject.SetActive(true);
            }
            GameManager.Instance.DarknessMusic.enabled = true;
            _IntroCinematicParent.gameObject.SetActive(false);

            _Intro.PlayStory(1, ()=>{
                UI.SetInventoryActive(true);
                CurrentPlayer.SetControlsActive(true);
            });
            
        }

        public void StartOutro()
        {
            CurrentPlayer.SetControlsActive(false);
            UI.SetInventoryActive(false);
            StartCoroutine(OutroSequence());
        }
        /// <summary>
        /// Timeline after StartOutro: at 0 the outro cinematic shows and darkness music is
        /// disabled; at 4.5 seconds the player goes back to StartingPosition, the blackout panel
        /// turns off and adventure music starts; at 6 seconds the cinematic hides and outro story 0
        /// plays, whose end triggers the end cards.
        /// </summary>
        IEnumerator OutroSequence()
        {
            _OutroCinematicParent.gameObject.SetActive(true);
            GameManager.Instance.DarknessMusic.enabled = false;

            yield return new WaitForSeconds(4.5f);
            CurrentPlayer.transform.position = CurrentPlayer.StartingPosition;
            _BlackoutPanel.gameObject.SetActive(false);
            GameManager.Instance.AdventureMusic.enabled = true;
            
            yield return new WaitForSeconds(1.5f);
            _OutroCinematicParent.gameObject.SetActive(false);

            _Outro.PlayStory(0, ()=>{OutroComplete();});

            
        }

        private void OutroComplete()
        {
            EndCardManager.Instance.PlayEndCards();
        }

        public void SetPlayerInventorySlot(int slotIndex, InkTags newItem)
        {
            // Index 0 to 2 maps to HeroInv1 to HeroInv3; any other index logs an error and changes
            // nothing.
            switch (slotIndex)
            {
                case 0:
                    Data.HeroInv1 = newItem;
                break;
                case 1:
                    Data.HeroInv2 = newItem;
                break;
                case 2:
                    Data.HeroInv3 = newItem;
                break;
                
                default:
                    Debug.LogError("Index outside of hero inventory slots");
                    break;
            }
        }

        /// <summary>
        /// Places character in a row of slots. If it is already in the row it only moves up one
        /// place by swapping with the slot before it, and slotOverride is ignored; in the first
        /// slot nothing changes. Otherwise -1 takes the first empty slot, an in-range index inserts
        /// there and pushes later occupants down, and any other value, or a full row with -1,
        /// leaves the character unplaced. Each placed object is moved to its slot's gameSlot
        /// position and that slot's color sprite is shown.
        /// </summary>
        void SlotCharacter(List<PositionSlot> slots, GameObject character, int slotOverride)
        {
            // reorder
            for (int i = 0; i < slots.Count; i++)
            {
                // Example: row [A, B, C] and character B gives [B, A, C].
                if (slots[i].slotOccupant == character){
                    if (i == 0)
                        return;
                    GameObject swappedOrder = slots[i - 1].slotOccupant;
                    slots[i - 1].slotOccupant = slots[i].slotOccupant;
                    slots[i - 1].SlotColorSprite?.gameObject.SetActive(true);
                    slots[i - 1].slotOccupant.transform.position = slots[i - 1].gameSlot.transform.position;
                    slots[i].slotOccupant = swappedOrder;
                    if (slots[i].slotOccupant != null)
                    {
                        slots[i].slotOccupant.transform.position = slots[i].gameSlot.transform.position;
                        slots[i].SlotColorSprite?.gameObject.SetActive(true);
                    }
                    return;
                } 
            }

            if (slotOverride == -1)
            {
                // get first free slot
                for (int i = 0; i < slots.Count; i++)
                {
                    if (slots[i].slotOccupant == null)
                    {
                        Debug.Log("Slotting Character: " + slots[i].gameSlot.name);
                        slots[i].slotOccupant = character;
                        slots[i].SlotColorSprite?.gameObject.SetActive(true);
                        character.transform.position = slots[i].gameSlot.transform.position;
                        return;
                    }
                }
            }
            // A slotOverride of -1 reaches here only when every slot is full, and fails this range
            // check.
            if (slotOverride >= 0 && slotOverride < slots.Count)
            {
                // insert to specific slot and push all others down
                if (slots[slotOverride].slotOccupant == null)
                {
                    slots[slotOverride].slotOccupant = character;
                    slots[slotOverride].SlotColorSprite?.gameObject.SetActive(true);
                    character.transform.position = slots[slotOverride].gameSlot.transform.position;
                    return;
                }
                else
                {
                    // Example: row [A, B, empty] and override 0 with C gives [C, A, B]; occupants
                    // shift until the first empty slot. If no slot after the override is empty,
                    // the last displaced occupant is not put back into the row and keeps its old
                    // position.
                    GameObject insertChar = slots[slotOverride].slotOccupant;
                    slots[slotOverride].slotOccupant = character;
                    slots[slotOverride].SlotColorSprite?.gameObject.SetActive(true);
                    character.transform.position = slots[slotOverride].gameSlot.transform.position;
                    for (int i = slotOverride + 1; i < slots.Count; i++)
                    {
                        if (slots[i].slotOccupant == null)
                        {
                            //last one
                            slots[i].slotOccupant = insertChar;
                            slots[i].SlotColorSprite?.gameObject.SetActive(true);
                            slots[i].slotOccupant.transform.position = slots[i].gameSlot.transform.position;
                            return;
                        }
                        else
                        {
                            GameObject afterChar = slots[i].slotOccupant;
                            slots[i].slotOccupant = insertChar;
                            slots[i].SlotColorSprite?.gameObject.SetActive(true);
                            slots[i].slotOccupant.transform.position = slots[i].gameSlot.transform.position;
                            insertChar = afterChar;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Clearing the other two rows first keeps the character out of them; calling this again
        /// for a character already in the good row moves it up one slot.
        /// </summary>
        public void SlotGoodCharacter(GameObject character, int slotOverride = -1)
        {   
            RemoveFromSlot(_EvilPositions, character);
            RemoveFromSlot(_NeutralPositions, character);

            SlotCharacter(_GoodPositions, character, slotOverride);
        }

        public void SlotNeutralCharacter(GameObject character, int slotOverride = -1)
        {
            RemoveFromSlot(_GoodPositions, character);
            RemoveFromSlot(_EvilPositions, character);

            SlotCharacter(_NeutralPositions, character, slotOverride);
        }

        public void SlotEvilCharacter(GameObject character, int slotOverride = -1)
        {
            RemoveFromSlot(_GoodPositions, character);
            RemoveFromSlot(_NeutralPositions, character);
            
            SlotCharacter(_EvilPositions, character, slotOverride);
        }

        /// <summary>
        /// Only the first slot holding the character is cleared, and its color sprite is hidden.
        /// </summary>
        void RemoveFromSlot(List<PositionSlot> slots, GameObject character)
        {
            foreach (PositionSlot s in slots)
            {
                if (s.slotOccupant != null)
                    if(s.slotOccupant == character)
                    {
                        s.slotOccupant = null;
                        s.SlotColorSprite.gameObject.SetActive(false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Clears the character from all three rows without placing it anywhere.
        /// </summary>
        public void RemoveFromSlots(GameObject characterToRemove)
        {
            RemoveFromSlot(_GoodPositions, characterToRemove);
            RemoveFromSlot(_EvilPositions, characterToRemove);
            RemoveFromSlot(_NeutralPositions, characterToRemove);
        }

        

        /// <summary>
        /// gameSlot supplies the world position occupants are moved to; SlotColorSprite is shown
        /// while the slot is filled and hidden when RemoveFromSlot empties it.
        /// </summary>
        [System.Serializable]
        public class PositionSlot
        {
            public GameObject gameSlot;
            public InkTags slotOccupantTag;
            public GameObject slotOccupant;
            public SpriteRenderer SlotColorSprite;
        }
    }
}
