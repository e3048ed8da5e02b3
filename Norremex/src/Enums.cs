using System;

namespace Norremex
{
    /// <summary>
    /// Urgency of a log message. Log indexes its colour arrays by the ordinal, so the order is
    /// fixed.
    /// </summary>
    public enum LogMsgType
    {
        Incoming,
        Outgoing,
        Normal,
        Warning,
        Error
    }

    /// <summary>
    /// Layout of a parameter file; the byte is stored in the file.
    /// </summary>
    public enum DataType : byte
    {
        Value
    }

    /// <summary>
    /// Result of Global.RecoverDatas. Every failure but UnSupportedVersion carries the
    /// FileFormatFailed bit, so a test of that bit reports it; RecoverySuccess carries no bit.
    /// </summary>
    [Flags]
    public enum FileRecoveryState
    {
        RecoverySuccess = 0,
        FileFormatFailed = 1,
        UnSupportedDevice = FileFormatFailed | 2,
        DataTypeFailed = FileFormatFailed | 4,
        UnSupportedVersion = 8
    }
}
