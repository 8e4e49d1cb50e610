using System;

namespace TALNETRO
{
    /// <summary>
    /// An asset bundle set in the Inspector; AssetBundleManager names the bundle after Id.
    /// </summary>
    [Serializable]
    public class AssetInfo
    {
        public ASSET Id;
    }
}
