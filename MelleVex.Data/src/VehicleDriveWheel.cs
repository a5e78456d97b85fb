namespace MelleVex.Data
{
    /// <summary>
    /// Specifies the driven wheels of a vehicle.
    /// </summary>
    public enum VehicleDriveWheel
    {
        /// <summary>
        /// Indicates all the wheels are driven in the vehicle.
        /// </summary>
        AllWheelDrive,
        /// <summary>
        /// Indicates the front wheels are driven.
        /// </summary>
        FrontWheelDrive,
        /// <summary>
        /// Indicates the rear wheels are driven.
        /// </summary>
        RearWheelDrive
    }
}
