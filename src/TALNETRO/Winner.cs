using System;
using UnityEngine;

namespace TALNETRO
{
    /// <summary>
    /// One draw winner as the winners list shows it, built by NetworkCommunication from LanlaTix.WinnerData.
    /// Picture and Flag hold the images once TalnetroObject has downloaded them.
    /// </summary>
    public class Winner
    {
        public string WinnerId;
        public string WinnerUserId;
        public int WinnerType;
        public int NumLikes;
        public string Level;
        public long Tickets;
        public long Prize;
        public string Blurb;
        public DateTime DrawTime;
        public string FirstName;
        public string LastName;
        public string ImageLocation;
        public string FBImageLocation;
        public string FlagLocation;
        public Sprite Picture;
        public Sprite Flag;
    }
}
