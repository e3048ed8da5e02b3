namespace Norremex.Jupiter.JM1.Struct
{
    /// <summary>
    /// The board's parameters, in their order on the wire. Controls bound to a parameter carry
    /// its name as x:Name.
    /// </summary>
    public enum Param
    {
        ReceiverType,
        FailSafeMode,
        AileronDir,
        ElevatorDir,
        ThrottleDir,
        RudderDir,
        FlightModeChannel,
        FlightModeDir,
        SmartModeChannel,
        SmartModeDir,
        ReturnHomeChannel,
        ReturnHomeDir,
        LandingGearChannel,
        LandingGearDir,
        GimbalCH1Channel,
        GimbalCH2Channel,
        GimbalCH3Channel,
        GimbalCH4Channel,
        GimbalCH5Channel,
        GimbalCH6Channel,
        GimbalCH7Channel,
        GimbalCH8Channel,
        FlightMode1,
        SmartMode1,
        SmartMode2,
        GoHomeHeading,
        GoHomeHeight,
        BasicAilePGain,
        BasicElevPGain,
        BasicRuddPGain,
        BasicAileIGain,
        BasicElevIGain,
        BasicRuddIGain,
        BasicAileDGain,
        BasicElevDGain,
        BasicRuddDGain,
        AttitudeAilePGain,
        AttitudeElevPGain,
        AttitudeRuddPGain,
        AltitudePGain,
        MultiCopterFrame,
        ESC_LED_Color,
        MotorIdlePWM,
        AntX,
        AntY,
        AntZ,
        MagneticDeclination,
        BatteryCell,
        LPLevel1_Enable,
        LPLevel1_Voltage,
        LPLevel2_Enable,
        LPLevel2_Voltage,
        AutoGyroCalibration,
        HeightLimitEnable,
        HeightLimit,
        UARTBaudrate
    }

    /// <summary>
    /// Radio readings, in their order on the wire: the receiver's twelve channels (1 to 4 are the
    /// sticks), then the board's state. None, the unassigned channel, follows them and is never
    /// sent.
    /// </summary>
    public enum Radio
    {
        Aileron,
        Elevator,
        Throttle,
        Rudder,
        Channel5,
        Channel6,
        Channel7,
        Channel8,
        Channel9,
        Channel10,
        Channel11,
        Channel12,
        ModeInfo,
        BatteryVoltage,
        InGyroCalibration,
        InRadioCalibration,
        None
    }

    /// <summary>
    /// Stick end points found by radio calibration, in their order on the wire.
    /// </summary>
    public enum RadioCalibrate
    {
        AileronMinimum,
        AileronMaximum,
        ElevatorMinimum,
        ElevatorMaximum,
        ThrottleMinimum,
        ThrottleMaximum,
        RudderMinimum,
        RudderMaximum
    }

    /// <summary>
    /// Flight data; no command reads any yet.
    /// </summary>
    public enum FlightInfo
    {
    }
}
