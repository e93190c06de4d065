using Microsoft.Band;

namespace PimpMyBand
{
    /// <summary>
    /// The band connection shared by the app's screens.
    /// </summary>
    public class BandModel
    {
        public static BandModel Instance { get; } = new BandModel();

        public IBandClient Client { get; set; }

        /// <summary>
        /// True when there is a client and it is connected.
        /// </summary>
        public bool Connected
        {
            get { return Client != null && Client.IsConnected; }
        }
    }
}
