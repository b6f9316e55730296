/// <summary>
/// Kinds of NPC that NpcAsset lists prefabs for.
/// </summary>
public static class NpcTypes
{
    public enum NpcType
    {
        footPassangers = 0,
    }
}
