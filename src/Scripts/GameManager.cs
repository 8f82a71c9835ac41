/*
 * A singleton that loads and saves the play count and the endings string through PlayerPrefs,
 * opens the start menu, and moves between the current scene and an additively loaded "Gameplay"
 * scene. Start loads the save and hands StartGame to the start menu; StartGame loads the gameplay
 * scene and makes it active, and RetryGame unloads whatever scene is active before reopening the
 * start menu. It also serves lookups into inspector-filled lists of character and inventory data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Ink.Runtime;

namespace PELTAVAN
{
    
    public class GameManager : MonoBehaviour
    {
        [Space(8)]
        public List<CharacterData> CharacterData = new List<CharacterData>();
        
        [Space(8)]
        public List<InventoryItem> InventoryData = new List<InventoryItem>();

        [Header("Inventory")]
        [SerializeField]
        public TextAsset ItemsInk;

        [Header("Audio Source")]
        public AudioSource AdventureMusic;
        public AudioSource DarknessMusic;
        public AudioSource ClickSource;

        //Singleton
        public static GameManager Instance{get; private set;}

        /// <summary>
        /// Set in Awake so other scripts can reach Instance from their own Start; a second
        /// GameManager would overwrite it.
        /// </summary>
        private void Awake()
        {
            //assign singleton
            Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            LoadSaveGame();

            UISystem.Instance.OpenStartMenu(StartGame);
            
        }

        // Update is called once per frame
        void Update()
        {
            
            
        }

        /// <summary>
        /// Missing keys are written back with their defaults, so the next launch finds both keys
        /// present.
        /// </summary>
        private void LoadSaveGame()
        {
            if (PlayerPrefs.HasKey("Plays"))
            {
                GameSave.Plays = PlayerPrefs.GetInt("Plays");
            }else{ //no save, start new game
                GameSave.Plays = 0;
                PlayerPrefs.SetInt("Plays", 0);
            }
            
            if (PlayerPrefs.HasKey("Endings"))
            {
                GameSave.Endings = PlayerPrefs.GetString("Endings");
            }else{ //no save, start new game
                GameSave.Endings = string.Empty;
                PlayerPrefs.SetString("Endings", GameSave.Endings);
            }
            
        }

        public void SaveGame()
        {
            PlayerPrefs.SetInt("Plays", GameSave.Plays);
            PlayerPrefs.SetString("Endings", GameSave.Endings);
        }

        public void StartGame()
        {
            StartCoroutine(LoadSceneSeqence("Gameplay", null));
        }

        public void RetryGame()
        {
            StartCoroutine(UnloadSceneSeqence(()=>{UISystem.Instance.OpenStartMenu(StartGame);}));
        }
        /// <summary>
        /// With allowSceneActivation false, Unity holds the load at 0.9 progress, so the first loop
        /// waits for loading to finish before activation is allowed.
        /// </summary>
        IEnumerator LoadSceneSeqence(string sceneName, System.Action OnComplete = null)
        {
            AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive );
            ao.allowSceneActivation = false;
            while (ao.progress < 0.9f)
            {
                yield return null;
            }
            Debug.Log("Scene is loaded: " + sceneName);
            ao.allowSceneActivation = true;
            //just make sure the scene is loaded
            Scene nextScene = SceneManager.GetSceneByName( sceneName );
            while (!nextScene.isLoaded)
            {
                yield return null;
            }
            // Making the loaded scene active is what lets UnloadSceneSeqence later find it through
            // GetActiveScene.
            SceneManager.SetActiveScene( nextScene );
            yield return null;
            //Now we know the scene is loaded so now tell anything using it.
            OnComplete?.Invoke();
            
        }

        /// <summary>
        /// If the active scene is "Main", nothing is unloaded and OnComplete runs at once;
        /// otherwise the active scene is unloaded asynchronously and unused assets are freed before
        /// OnComplete runs.
        /// </summary>
        IEnumerator UnloadSceneSeqence(System.Action OnComplete = null)
        {
            //unload old scene
            Scene old = SceneManager.GetActiveScene( );
            if (old.name == "Main")
            {
                OnComplete?.Invoke();
                yield break;
            }
            Debug.Log("Old scene " + old.name);
            AsyncOperation ao1 = SceneManager.UnloadSceneAsync(old.name);

            while (!ao1.isDone)
            {
                yield return null;
            }
            Resources.UnloadUnusedAssets();

            OnComplete?.Invoke();
        }

        public CharacterData GetCharacterData(InkTags ID)
        {
            foreach (CharacterData cD in CharacterData)
            {
                if(cD.ID == ID)
                    return cD;
            }
            return null;
        }

        /// <summary>
        /// The string is turned into an InkTags value through Helper.GetTag, and InkTags.None gives
        /// null without searching; both overloads return the first matching entry or null.
        /// </summary>
        public CharacterData GetCharacterData(string IDstring)
        {
            InkTags targetID = Helper.GetTag(IDstring);
            if (targetID == InkTags.None)
            {
                return null;
            }

            foreach (CharacterData cD in CharacterData)
            {
                if(cD.ID == targetID)
                    return cD;
            }
            return null;
        }

        /// <summary>
        /// Returns the first item whose InkTag matches; an unknown tag logs an error and gives
        /// null.
        /// </summary>
        public InventoryItem GetItemData(InkTags inkTag)
        {
            foreach (InventoryItem i in InventoryData)
            {
                if (i.InkTag == inkTag)
                {
                   return i; 
                }
            }
            Debug.LogError("No inventory data for this item: " + inkTag.ToString());
            return null;
        }
    }
}
