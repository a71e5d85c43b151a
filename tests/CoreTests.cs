using System;
using System.IO;
using FennoVan;
using Xunit;

namespace FennoVan.Tests
{
    /// <summary>
    /// The protocol and value core: J1587 PID records and J1939 DM1 payloads decoded into the
    /// values and faults the pages read through Truck.
    /// </summary>
    public class CoreTests
    {
        readonly string Dir;

        public CoreTests()
        {
            Dir = Path.Combine(Path.GetTempPath(), "fennovan-core-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            AppData.Storage = new StorageXml(Dir);
            Language.Base = new ILanguage();
            J1939.Data.Initialize();
            J1587.Data.Initialize();
            Truck.IsMetric = false;
        }

        [Fact]
        public void J1587PidIsDecodedAndReadThroughTruckInImperialAndMetric()
        {
            // RPM is 0.25 rpm per bit, low byte first: 4000 -> 1000 rpm.
            Assert.True(J1587.ProcessPid((byte)J1587.MIDs.Engine, (int)J1587.PIDs.RPM, 2, new byte[] { 0xA0, 0x0F }));
            Assert.Equal(1000, Truck.RPM);

            // Coolant arrives in Fahrenheit, is kept in Celsius and shown in the user's units.
            Assert.True(J1587.ProcessPid((byte)J1587.MIDs.Engine, (int)J1587.PIDs.CoolantTemp, 1, new byte[] { 212 }));
            Truck.IsMetric = true;
            Assert.Equal(100f, Truck.CoolantTemp, 1);
            Truck.IsMetric = false;
            Assert.Equal(212f, Truck.CoolantTemp, 1);

            // A single-frame VIN starts with its byte count and is taken while none is stored.
            byte[] Vin = System.Text.Encoding.ASCII.GetBytes("\u00111FUJGLDR5CLBP8834");
            Assert.True(J1587.ProcessPid((byte)J1587.MIDs.Engine, (int)J1587.PIDs.VIN, (byte)Vin.Length, Vin));
            Assert.Equal("1FUJGLDR5CLBP8834", Truck.EngineVIN);
        }

        [Fact]
        public void J1587NotAvailableLeavesTheValueUnchanged()
        {
            J1587.ProcessPid((byte)J1587.MIDs.Engine, (int)J1587.PIDs.RPM, 2, new byte[] { 0xA0, 0x0F });
            Assert.False(J1587.ProcessPid((byte)J1587.MIDs.Engine, (int)J1587.PIDs.RPM, 2, new byte[] { 0xFF, 0xFF }));
            Assert.Equal(1000, Truck.RPM);
        }

        [Fact]
        public void J1587FilterHoldsAJumpUntilItRepeatsAndAnOutOfRangeReadingRestartsTheCount()
        {
            J1587Filter.RPM = 1000;
            J1587Filter.RPM = 1500;
            J1587Filter.RPM = 1600;
            Assert.Equal(1000, J1587.Data.RPM);
            J1587Filter.RPM = 1700;
            Assert.Equal(1700, J1587.Data.RPM);

            J1587Filter.RPM = 2500;
            J1587Filter.RPM = 2600;
            J1587Filter.RPM = 9000;
            J1587Filter.RPM = 2700;
            Assert.Equal(1700, J1587.Data.RPM);
        }

        [Fact]
        public void RetarderAndGearPgnsAreDecodedAndANeverReceivedReadingIsNotAvailableThroughVehicle()
        {
            // ERC1 from the engine retarder: actual torque 0x5F - 125 = -30 %, kept as 30 %.
            J1939.ProcessPGN((CANData.Sources)15, CANData.PGNs.ERC1, new byte[] { 0xF0, 0x5F, 0x7D, 0xFF, 0xFF, 0x7D, 0xFF, 0x7D });
            Assert.Equal(30, J1939.Data.RetarderPercent);
            Assert.Equal(-1, J1939.Data.ExhaustBrake);

            // ETC2: selected gear 0x83 - 125 = 6, current 5, no requested range, current range "D".
            J1939.ProcessPGN(CANData.Sources.Transmission, CANData.PGNs.ETC2, new byte[] { 0x83, 0xFF, 0xFF, 0x82, 0xFF, 0xFF, 0x44, 0x20 });
            Assert.Equal(6, J1939.Data.TransSelectedGear);
            Assert.Equal(5, J1939.Data.TransCurrentGear);
            Assert.Equal("", J1939.Data.TransSelectedGearText);
            Assert.Equal("D", J1939.Data.TransCurrentGearText);

            AppSettingsXml Saved = App.Settings;
            try
            {
                App.Settings = new AppSettingsXml(Dir);
                J1708.Initialize();
                OBD2.Initialize();
                Vehicle vehicle = new Vehicle();
                Assert.Equal(30, vehicle.RetarderPercent);
                Assert.Equal("6", vehicle.TransSelectedGear);
                Assert.Equal("D", vehicle.TransCurrentGear);
                // Never received on any bus: J1939's -1 reads as the other version's -999.
                Assert.Equal(-999, vehicle.FanSpeed);
                Assert.Equal(-999, vehicle.FuelPressure);
                Assert.Equal(-999, vehicle.DPFSootPercent);
            }
            finally
            {
                App.Settings = Saved;
            }
        }

        [Fact]
        public void Dm1PayloadAndJ1587DiagnosticsGiveFaultsWithSpnFmiLampAndOccurrence()
        {
            FaultCodes faults = new FaultCodes();
            // Lamps: amber on (bits 3-2). Record 1: SPN 110 FMI 0, 3 occurrences. Record 2: SPN
            // 65646 (0x20 in byte 2) FMI 3. Record 3: padding. Then a 2-byte fragment.
            byte[] dm1 = { 0x04, 0xFF, 0x6E, 0x00, 0x00, 0x03, 0x6E, 0x00, 0x23, 0x01, 0xFF, 0xFF, 0xFF, 0xFF, 0x01, 0x02 };
            faults.Update(0, dm1);

            Assert.Equal(2, faults.Count);
            FaultItems first = (FaultItems)faults.Items[0];
            Assert.Equal(110, first.SPN);
            Assert.Equal(0, first.FMI);
            Assert.Equal(3, first.Occurrence);
            Assert.Equal(LampTypes.AmberWarn, first.LampType);
            Assert.Equal("110-0", first.Code);
            FaultItems second = (FaultItems)faults.Items[1];
            Assert.Equal(65646, second.SPN);
            Assert.Equal(3, second.FMI);

            // A new DM1 from the same source replaces its faults.
            faults.Update(0, new byte[] { 0x00, 0xFF, 0x00, 0x00, 0x00, 0x00 });
            Assert.Equal(0, faults.Count);

            // J1587 diagnostics: PID 100 FMI 3 and SID 100 FMI 3 from the engine are two faults.
            Assert.True(J1587.ProcessPid((byte)J1587.MIDs.Engine, (int)J1587.PIDs.Diagnostics, 4, new byte[] { 100, 0x23, 100, 0x33 }));
            Assert.Equal(2, J1587.Data.ActiveFaults.Count);
        }

        [Fact]
        public void GpsPositionIsPackedForTheTechnicianAsDegreesAndDecimals()
        {
            // Whole degrees, then the digits after the point, each a big-endian UInt32; a phone's
            // full-precision fix keeps its first nine decimals.
            Assert.Equal(new byte[] { 0, 0, 0, 46, 0x34, 0x49, 0x89, 0x87 }, Helper.DoubleToBytes(46.877234567891));
        }
    }
}
