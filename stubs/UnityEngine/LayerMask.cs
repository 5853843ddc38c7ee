// Stand-in for UnityEngine.LayerMask (Unity is not here; see README).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's layers from 8 on (the names of DefineLayerName).
        static readonly string[] names = {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "PlayerLayer", "PlayerBullet", "PlayerHead", "PlayerWheel", "PlayerOutside",
            "ParticipantLayer", "ParticipantBullet", "ParticipantHead", "ParticipantWheel", "ParticipantOutside",
            "TerrainLayer", "TouchLayer", "BattleEffectLayer", "ObstacleLayer", "UIEffect",
        };

        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        /// <summary>
        /// Layer names here come from the fixed table above; Unity reads them from the project's
        /// layer settings.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }
}
