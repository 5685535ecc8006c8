namespace G70xLib
{
    /// <summary>
    /// The unit's tanks, valued in the order of SoulStruct.Tanks: tank id is Tanks[(int)id].
    /// </summary>
    public enum TankID
    {
        Fresh_1,
        Grey_1,
        Black_1,
        Fresh_2,
        Grey_2,
        Black_2,
        Grey_3,
        LPG
    }
}
