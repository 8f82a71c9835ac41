/*
 * Data asset that ties an item tag to the item's display name, description and sprite.
 */
using UnityEngine;

namespace PELTAVAN
{
    [CreateAssetMenu(fileName = "Item_", menuName = "New Item")]
    public class InventoryItem : ScriptableObject
    {
        [Space(6)]
        public InkTags InkTag;
        [Space(3)]
        public string ItemName;
        public string ItemDescription;
        [Space(3)]
        public Sprite ItemSprite;
    }
}
