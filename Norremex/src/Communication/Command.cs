namespace Norremex.Communication
{
    /// <summary>
    /// Command byte of a packet.
    /// </summary>
    public enum Command : byte
    {
        AskBootState,
        AskVersion,
        Reset,
        AskBluetoothMAC,
        AskSerialNumber,
        SetBinarySize,
        ReadBinarySize,
        Flash,
        AskParameterError,
        FactoryReset,
        SetPassword,
        CheckPassword,
        AskRadios,
        AskAllParameters,
        UpdateParameters,
        UpdateParameter,
        sendBinding,
        sendCustomFailSafe,
        RadioCalibrate,
        AskRadioCalibrationParam,
        MotorTest,
        VoltageCalibrate,
        GyroCalibrate
    }

    /// <summary>
    /// The program the board runs; NULL when it gave no valid answer.
    /// </summary>
    public enum BootState : byte
    {
        NULL,
        Bootloader,
        Application
    }

    /// <summary>
    /// Step of a radio or gyro calibration.
    /// </summary>
    public enum Calibrate : byte
    {
        Start,
        Finish,
        Cancel
    }

    /// <summary>
    /// Step of a motor test.
    /// </summary>
    public enum MotorTest : byte
    {
        Start
    }
}
