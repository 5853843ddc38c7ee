using UnityEngine;
using Spine;



/// <summary>
/// Layer 图层
/// </summary>
public static class DefineLayerName
{
    /// <summary>
    /// 玩家所在图层
    /// </summary>
    public static string PlayerLayerName = "PlayerLayer";
    /// <summary>
    /// These names must match layers defined in the project; NameToLayer returns -1 for a missing
    /// name.
    /// </summary>
    public static string PlayerBulletName = "PlayerBullet";
    public static string PlayerHeadName = "PlayerHead";
    public static string PlayerWheelName = "PlayerWheel";
    public static string PlayerOutside = "PlayerOutside";


    /// <summary>
    /// 参与者所在图层
    /// </summary>
    public static string ParticipantLayerName = "ParticipantLayer";
    public static string ParticipantBulletName = "ParticipantBullet";
    public static string ParticipantHeadName = "ParticipantHead";
    public static string ParticipantWheelName = "ParticipantWheel";
    public static string ParticipantOutside = "ParticipantOutside";




    /// <summary>
    /// 地形图层
    /// </summary>
    public static string TerrainLayerName = "TerrainLayer";

    /// <summary>
    ///  碰撞 图层
    /// </summary>
    public static string TouchLayerName = "TouchLayer";

    /// <summary>
    /// 特效图层
    /// </summary>
    public static string EffectLayerName = "BattleEffectLayer";

    /// <summary>
    /// 障碍物图层 道具 等等
    /// </summary>
    public static string ObstacleLayerName = "ObstacleLayer";

    /// <summary>
    ///  UI图层
    /// </summary>
    public static string UILayerName = "UI";

    /// <summary>
    /// UI的特效图层
    /// </summary>
    public static string UIEffectLayerName = "UIEffect";

    public static int GetEffectLayer()
    {
        // Gives -1 if the layer is missing from the project settings.
        return LayerMask.NameToLayer(EffectLayerName);
    }

}
