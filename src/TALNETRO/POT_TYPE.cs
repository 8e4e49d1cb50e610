namespace TALNETRO
{
    /// <summary>
    /// The pot types the server sends in PotData.type (Pots.AllPots uses the same numbers).
    /// </summary>
    public enum POT_TYPE
    {
        POT_CURRENT = 0,
        POT_CHARITY = 1
    }
}
