namespace TALNETRO
{
    /// <summary>
    /// The winner types the server sends in WinnerData.winnerType; they match the pot types.
    /// </summary>
    public static class WinnerType
    {
        public const int Charity = (int)POT_TYPE.POT_CHARITY;
    }
}
