namespace SteelLife.Gameplay
{
    /// <summary>
    /// Kind of a weapon.
    /// </summary>
    public enum EWeaponType
    {
        RangedWeapon,
    }
}
