namespace FennoVan
{
    /// <summary>
    /// Holds the last received J1939 message. The getters are read-only from outside this class.
    /// </summary>
    public class J1939
    {
        public static CANData.PGNs PGN
        {
            get
            {
                return _PGN;
            }
        }
        private static CANData.PGNs _PGN;

        public static CANData.Sources PGNSource
        {
            get
            {
                return _PGNSource;
            }
        }
        /// <summary>
        /// Until a message arrives, the source reads as TestNoECU and the data as an empty array,
        /// never null.
        /// </summary>
        private static CANData.Sources _PGNSource = CANData.Sources.TestNoECU;

        public static byte[] PGNData
        {
            get
            {
                return _PGNData;
            }
        }
        private static byte[] _PGNData = new byte[0];
        public static TruckData Data = new TruckData();

        /// <summary>
        /// Main's "ignore the CAN bus" setting.
        /// </summary>
        public static bool IgnoreBus { get { return CANData.IgnoreCAN; } }

        public static void Initialize()
        {
            Data.Initialize();
        }
    }
}
