/*
 * Bit-valued HUD element and unit kinds; the value 1 is unused in both.
 */
namespace HUDSys
{
    public enum eHUDElement
    {
        Undefine = 0,
        HP = 2,
        MP = 4,
        Name = 8,
        Title = 16,
        SpecialTitle = 32,
        Pliz = 64,
        DialogBox = 128,
        CombatStreamer = 256,
        WorldWarBuff = 512,
        Vfx = 1024,
        Family = 2048,
        PassiveSkill = 16384,
    }

    /// <summary>
    /// The names match eHUDElement, but from WorldWarBuff on the numbers differ (WorldWarBuff is
    /// 512 there and 1024 here), so map between them by name, not by cast.
    /// </summary>
    public enum eHUDUnit
    {
        Undfine = 0,
        NormalHP = 2,
        NormalMP = 4,
        Name = 8,
        Title = 16,
        SpecialTitle = 32,
        Pliz = 64,
        DialogBox = 128,
        CombatStreamer = 256,
        Root = 512,
        WorldWarBuff = 1024,
        Vfx = 2048,
        Family = 4096,
        BossName = 8192,
        PassiveSkill = 16384,
    }
}
