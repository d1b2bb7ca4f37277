/*
 * A menu-creatable asset holding string-keyed textures; TextureDictionary closes the generic
 * dictionary type so it can be serialized.
 */
namespace Legacy
{
    using System;
    using UnityEngine;
    using PELDETEC.Essentials;

    [CreateAssetMenu]
    public class UITexturePack : ScriptableObject
    {
        [SerializeField]
        public TextureDictionary m_Textures = new TextureDictionary();

    }

    [Serializable]
    public class TextureDictionary : SerializableDictionary<string, Texture2D> { }

}
