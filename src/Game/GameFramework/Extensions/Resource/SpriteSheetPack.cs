/*
 * Holds a serialized sprite array and finds a sprite by a linear search on name. When names
 * repeat, the first match wins; null entries are skipped.
 */
using UnityEngine;

namespace Game.GameFramework.Extensions.Resource
{
    /// <summary>
    /// 图集：按名字取精灵，没有时为 null。
    /// </summary>
    public class SpriteSheetPack : Object
    {
        [SerializeField]
        private Sprite[] m_Sprites = new Sprite[0];

        public Sprite GetSpriteByName(string spriteName)
        {
            for (int i = 0; i < m_Sprites.Length; i++)
            {
                if (m_Sprites[i] != null && m_Sprites[i].name == spriteName)
                {
                    return m_Sprites[i];
                }
            }

            return null;
        }
    }
}
