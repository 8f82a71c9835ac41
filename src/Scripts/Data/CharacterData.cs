/*
 * Data asset holding a character's tag, two names and sprite, created from the asset menu.
 */
using UnityEngine;

namespace PELTAVAN
{
    [CreateAssetMenu(fileName = "Character_", menuName = "New Character")]
    public class CharacterData : ScriptableObject
    {
        [Space(6)]
        public InkTags ID;
        public string Name;
        public string RealName;
        public Sprite CharacterSprite;
    }
}
