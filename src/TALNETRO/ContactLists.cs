namespace TALNETRO
{
    /// <summary>
    /// The phone or email contacts (JSON from the native layer) InviteButtons hands to the CONTACT_LIST panel.
    /// </summary>
    public static class ContactLists
    {
        public static CONTACT_TYPE TYPE;
        public static string DATA;
    }
}
