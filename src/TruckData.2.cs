namespace FennoVan
{
    // The other version's tire and demo data, whose types come in with its files.
    public partial class TruckData
    {
        public VehicleData.TireClass[] Tires = new VehicleData.TireClass[0];

        public void AddDemoFaults()
        {
            VehicleData.AddDemoFaults(ActiveFaults, FreezeFrames);
        }
    }
}
