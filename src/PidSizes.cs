namespace FennoVan
{
	/// <summary>
	/// Byte sizes of the fields of the records sent to and received from the adapter. Numbers go
	/// high byte first (Helper.UInt16ToBytes); J1939NA is the J1939 "not available" byte.
	/// </summary>
	public static class PidSizes
	{
		public const byte Pid = 1;
		public const byte Boolean = 1;
		public const byte Byte = 1;
		public const byte Short = 2;
		public const byte Int = 4;

		// GetVersion
		public const byte Firmware = 2;
		public const byte Hardware = 2;
		public const byte SerialNo = 5;

		// Get/SetVariables
		public const byte HeartbeatTimeout = 1;
		public const byte MaxReplyBuffer = 2;
		public const byte PerformanceInterval = 2;
		public const byte SleepTimer = 2;
		public const byte MaxJ1708Buffer = 2;
		public const byte J1708IdleTime = 2;

		// J1939 PGN records
		public const byte CANSource = 1;
		public const byte CANPGN = 2;
		public const byte CANPriority = 1;
		public const byte CANDataPage = 1;
		public const byte CANOnRequest = 1;
		public const byte CANRequestType = 1;
		public const byte CANInterval = 2;
		public const byte CANPerformanceMode = 1;
		public const byte CANLength = 1;
		public const byte CANBAM = 1;

		// J1587 PID records
		public const byte J1587MID = 1;
		public const byte J1587PID = 2;
		public const byte J1587OnRequest = 1;
		public const byte J1587RequestType = 1;
		public const byte J1587Interval = 2;
		public const byte J1587Length = 1;
		public const byte J1587PerformanceMode = 1;

		public const byte J1939NA = 0xFF;
	}
}
