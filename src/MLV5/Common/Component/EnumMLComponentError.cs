namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Result codes of the components' calls. Success is 0 and the printer-type mismatches are
    /// 151-153; the others are numbered from 1001 so that none meets a code that the same calls
    /// return as a number (1, 2, 7, 11, 12, 51-53, 201, 202, 804, 820, 821, the print-error codes).
    /// </summary>
    public enum EnumMLComponentError
    {
        OpenedCommunicationPort = 1001,
        NoLicense = 1002,
        FailOpenCommunicationPort = 1003,
        Success = 0,
        UnopenedCommunicationPort = 1004,
        FailCloseCommunicationPort = 1005,
        InvalidInputData = 1006,
        InvalidInputData2 = 1007,
        NotSupport = 1008,
        MismatchedLayoutVersion = 1009,
        NotExistLicenseFile = 1010,
        MismatchedLicenseApplication = 1011,
        DetectBadBlackBitmap = 1012,
        FailCreateSymbol = 1013,
        PrinterTypeIncompatibleForPrintLayout = 151,
        PrinterTypeIncompatibleForOutputHeader = 152,
        PrinterTypeIncompatibleForOutputTail = 153,
        NotExistHeaderLayoutFile = 1014,
        NotExistTailLayoutFile = 1015,
        FormoverlayOperationNotSupported = 1016,
        TimeoutInputComunication = 1017,
        TimeoutOutputCommand = 1018,
        FailInputComunication = 1019,
        ThereIsNoEnumPort = 1020,
        NotFoundTargetEnumPort = 1021,
        CannotOpenEnumPort = 1022,
        EnumPortDriverError = 1023,
        DisableAccessLicenseFile = 1024,
        InvalidLicenseFile = 1025,
        ChangedTampering = 1026,
        ExpiredLicenseFile = 1027,
        MismatchedLicenseKey = 1028,
        MissMatchColorLayout = 1029
    }
}
