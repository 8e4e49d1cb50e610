/*
 * Declares plain value-type records for replies from the game server, plus one enum for
 * referral-code outcomes. None of them has behaviour, so every rule about their contents is kept
 * by the code that fills or reads them. Some records nest others: RecentPotList holds two lists of
 * RecentPotDetails, and TextInfo bundles arrays of SocialTextInfo and MessageTextInfo, which is
 * why the List import is needed. Credit totals and amounts are long, while ids and dates arrive as
 * strings and must be parsed before any comparison or arithmetic. Because these are structs, a
 * default instance has zeroed numbers and null strings, lists and arrays.
 */
using System.Collections.Generic;

namespace LanlaTix
{
    public struct AppRegistration
    {
        public string appId;
        public string token;
    }

    public struct BoosterId
    {
        public string boosterName;
    }

    /// <summary>
    /// Credit totals here are long, so large running sums fit, but status is a bool, unlike the int
    /// status used by PotData and MessageTextInfo.
    /// </summary>
    public struct CharityInfoData
    {
        public string blurb;
        public string charityId;
        public string city;
        public string country;
        public string created;
        public long currentCredit;
        public int future;
        public string lastUpdate;
        public long lifetimeCredit;
        public string logo;
        public string name;
        public string province;
        public bool status;
        public int type;
        public string url;
    }

    public struct CodeSection
    {
        public int code;
    }

    public struct CreditResponse
    {
        public string level;
        public string userId;
        public long currentCreditForSpecificPot;
        public string potName;
        public long currentCredit;
        public long lifetimeCredit;
        /// <summary>
        /// wasAdded is an int rather than a bool, so readers compare it with a number instead of
        /// testing it as a flag.
        /// </summary>
        public int wasAdded;
        public string gameName;
        public string eventName;
    }

    public struct FBPictureData
    {
        public bool is_silhouette;
        public string url;
    }

    public struct FacebookFriend
    {
        public string email;
        public string name;
        public string id;
        public string picture; // Can be null or a url
    }

    public struct Mediation
    {
        public string typeId;
        public int overrideAllocation;
        public float ecpm;
        public string lastUpdate;
        public string created;
        public int maxImpression;
        public string name;
        public int platform;
    }

    public struct MessageTextInfo
    {
        public string message;
        public int type;
        public long reward;
        public string thumbnail;
        public string buttonText;
        public string buttonLink;
        public string xtr1;
        public string xtr2;
        public bool popup;
        public int status;
        public string subject;
        public string bonusId;
        public long expiration;
    }

    public struct PotData
    {
        public int type;
        public long totalCredit;
        public long potMinAmount;
        public long potMaxAmount;
        public int background;
        public int nextDrawCyclePerDays;
        public string drawTime;
        public string targetDraw;
        public int repeatable;
        public string lastUpdate;
        public string created;
        public int performFlag;
        public string potId;
        public int status;
        public string name;
    }

    /// <summary>
    /// Members take the values 0 to 5 in declaration order, so a default REF_CODE_ERROR reads as
    /// WRONG, not ERROR; a result that is never set looks like a wrong code.
    /// </summary>
    public enum REF_CODE_ERROR
    {
        WRONG,
        ALREADY_USED,
        CONNECTION_ERROR,
        REFER_HIMSELF,
        BLANK,
        ERROR
    }

    /// <summary>
    /// Carries the same pot fields as PotData except type, and adds archivePotId, so copying
    /// between the two must leave type out and fill archivePotId separately.
    /// </summary>
    public struct RecentPotDetails
    {
        public long totalCredit;
        public long potMinAmount;
        public long potMaxAmount;
        public int background;
        public int nextDrawCyclePerDays;
        public string drawTime;
        public string targetDraw;
        public int repeatable;
        public string lastUpdate;
        public string created;
        public int performFlag;
        public string potId;
        public int status;
        public string name;
        public string archivePotId;
    }

    public struct RecentPotList
    {
        /// <summary>
        /// prev and next are null in a default instance, so both need a null check before
        /// iterating.
        /// </summary>
        public List<RecentPotDetails> prev;
        public List<RecentPotDetails> next;
    }

    public struct SimpleActBooster
    {
        /// <summary>
        /// times is a float, so it can hold a fractional value such as 1.5; SimpleBooster holds the
        /// booster's name in name, while this record uses boosterName.
        /// </summary>
        public float times;
        public string boosterName;
        public int rowsEffected;
        public long expiry;
    }

    public struct SimpleBooster
    {
        public float times;
        public string name;
        public long expiry;
    }

    public struct SocialTextInfo
    {
        public string name;
        public string text;
        public string created;
        public string lastUpdate;
        public string dynamicTextId;
        public string type;
    }

    public struct TextInfo
    {
        /// <summary>
        /// Both arrays are null until assigned, and copying a TextInfo copies only the array
        /// references, so an element changed through one copy shows through the other.
        /// </summary>
        public SocialTextInfo[] dtext;
        public MessageTextInfo[] umessages;
    }

    public struct TransferTicketData
    {
        /// <summary>
        /// tickets and dollars are strings, so they must be parsed into numbers before any sum or
        /// comparison; a malformed value fails at that parse, not here.
        /// </summary>
        public string tickets;
        public string dollars;
    }

    public struct WinnerData
    {
        public int winnerType;
        public int type;
        public string winnerId;
        public string winnerUserId;
        public string productName;
        public long drawActualAmount;
        public long drawAmountMax;
        public long drawAmountMin;
        public string fbId;
        public string maxRangeOfWinner;
        public string minRangeOfWinner;
        public long totalCreditForDraw;
        public long winnerTotalCreditAtDraw;
        public int drawRandomNumber;
        public string potName;
        public string created; // Date format = yyyy-MM-dd HH:mm:ss
        public string lastUpdate; // Date format = yyyy-MM-dd HH:mm:ss
        public string levelName;
        public int likes;
        public string winnerImage;
        public string blurb;
        public string winnerName;
        public string winnerLastName;
        public string country;
    }
}
