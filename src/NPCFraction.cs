/// <summary>
/// The side an NPC belongs to; NPCs ignore damage from their own side.
/// </summary>
public enum NPCFraction
{
    StandartNPC
}
