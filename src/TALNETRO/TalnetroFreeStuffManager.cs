using System.Collections.Generic;

namespace TALNETRO
{
    /// <summary>
    /// Keeps the ids of the in-house free-stuff offers the product info names, so that GetFreeStuff can ask
    /// for their details. The list has the form of TalnetroAdsManager's: "id,weight|id,weight".
    /// </summary>
    public class TalnetroFreeStuffManager
    {
        private List<string> _ids = new List<string>();

        public static TalnetroFreeStuffManager Instance
        {
            get { return Nested.instance; }
        }

        public void SetAdListData(string data)
        {
            _ids.Clear();
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            foreach (string entry in data.Split('|'))
            {
                string id = entry.Split(',')[0].Trim();
                if (id != string.Empty)
                {
                    _ids.Add(id);
                }
            }
        }

        /// <summary>
        /// The ids joined with commas, e.g. "12,15".
        /// </summary>
        public string GetIdsStringList()
        {
            return string.Join(",", _ids);
        }

        private class Nested
        {
            internal static readonly TalnetroFreeStuffManager instance = new TalnetroFreeStuffManager();
        }
    }
}
