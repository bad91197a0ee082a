/*
 * Drives one printer connection and prints layout files through it. Print and port settings are
 * kept as validated properties, and a setting string is parsed into a port type for a single
 * Communication object. Layouts and print data are turned into printer commands and sent through
 * that object. Most public members take m_oLock, switch the calling thread to the ML culture, and
 * restore it in finally. In sync mode (a nonzero SyncMode at OpenPort) a call runs its matching
 * ...Prc method at once and returns the code. In async mode the call enqueues a snapshot in
 * m_oOutQueue or m_oCanQueue, and a BackgroundWorker runs it and raises the result event through
 * ReportProgress. OpenPort must come before the output calls, and ClosePort drops queued work and
 * stops the worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using TELRIVIA.MLWebComponent;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Authenticate;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer;
using EventLog = TELRIVIA.MLWebComponent.EventLog;

namespace TELRIVIA.MLV5.Common.Component {
    /// <summary>
    /// Inherits the layout path, print data, header/tail flag and caption state from
    /// ComponentControllerBase, and adds port handling, validation and the async queue. Locked
    /// members share one pattern: take m_oLock, call ChangeCurrentThreadCultureToMLCulture, and in
    /// finally restore the culture only when that call returned true.
    /// </summary>
    internal class ComponentController : ComponentControllerBase {

        #region "定数"

        /// <summary>
        /// Constant tables private to this class. Event holds the ids that DoWork passes as the
        /// progress percentage of ReportProgress; ProgressChanged maps them back to the six events.
        /// InputFields holds the codes written into each line built by GetInputFieldInfo.
        /// </summary>
        private class Const : ConstBase {
            public struct Event {
                /// <summary>
                /// The ids only need to be distinct, because ProgressChanged compares
                /// ProgressPercentage against each of them in turn; they are not real percentages.
                /// </summary>
                public const Int32 OutputStatus = 1;
                public const Int32 ExOutputStatus = 2;
                public const Int32 SendDataStatus = 3;
                public const Int32 RecvStatus = 4;
                public const Int32 CutStatus = 5;
                public const Int32 CancelStatus = 6;
            }

            public struct InputFields {
                /// <summary>
                /// Separator settings handed to LibString.MakeSeparatorText by GetInputFieldInfo:
                /// fields are joined with a comma and quoted with a double quote.
                /// AddQuateMarkAllField false means not every field is forced into quotes.
                /// </summary>
                public struct Format {
                    public const Char DelimitedChar = ',';
                    public const Char QuotedChar = '"';
                    public const Boolean HasFieldsEnclosedInQuotes = false;
                    public const Boolean AddQuateMarkAllField = false;
                }

                /// <summary>
                /// Second field of an input line: '1' for inputs with IsRow set and '0' for all
                /// others.
                /// </summary>
                public struct HeaderOrRow {
                    public const String Header = "0";
                    public const String Row = "1";
                }

                /// <summary>
                /// Fifth field of an input line: '2' when the input cannot be displayed, which wins
                /// over CanInput; otherwise '0' when input is allowed and '1' when it is not.
                /// </summary>
                public struct EnableState {
                    public const String Enable = "0";
                    public const String Disable = "1";
                    public const String Hidden = "2";
                }

                /// <summary>
                /// Clear, SortCut and IME each become a '1' or '0' field, taken from
                /// IsClearAfterPrint, IsSortingCutHeaderTailKey and IsIMEStart.
                /// </summary>
                public struct Clear {
                    public const String Off = "0";
                    public const String On = "1";
                }

                public struct SortCut {
                    public const String Off = "0";
                    public const String On = "1";
                }

                public struct IME {
                    public const String Off = "0";
                    public const String On = "1";
                }

                /// <summary>
                /// The codes are not contiguous, because Date is '10' and the barcode checks follow
                /// it. A reader of the input line cannot use them as an index from 0 to 8.
                /// </summary>
                public struct CheckType {
                    public const String None = "0";
                    public const String Numeric = "1";
                    public const String Alpha = "2";
                    public const String AlphaNumeric = "3";
                    public const String SingleByte = "4";
                    public const String MultiByte = "5";
                    public const String Date = "10";
                    public const String Hex = "11";
                    public const String CODE39 = "12";
                    public const String CODEBER_NW7 = "13";
                }

                /// <summary>
                /// Eleventh field of an input line. When input checking is off,
                /// GetInputFieldOtherCheckTypeInfo returns CheckType.None, whose text '0' equals
                /// OtherCheckType.None.
                /// </summary>
                public struct OtherCheckType {
                    public const String None = "0";
                    public const String CheckDigit = "1";
                    public const String CheckTable = "2";
                    public const String PriceRound = "3";
                    public const String DateRange = "4";
                    public const String Special = "5";
                    public const String Condition = "6";
                }
            }
        }

        #endregion

        #region "イベント"

        /// <summary>
        /// These events are raised only from ProgressChanged, so only for requests that the worker
        /// runs in async mode. Sync calls return their result directly and raise none of them.
        /// </summary>
        public event OutputStatusDelegate OutputStatus;
        public event ExOutputStatusDelegate ExOutputStatus;
        public event SendDataStatusDelegate SendDataStatus;
        public event RecvStatusDelegate RecvStatus;
        public event CutStatusDelegate CutStatus;
        public event CancelStatusDelegate CancelStatus;

        #endregion

        #region "プロパティ"

        public String Setting {
            get {
                // The getter takes the same lock as the setter, so a read never overlaps a write
                // from another thread.
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.ConvertNullString( this.m_sSetting );
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        // While a port is open, assigning a different value throws
                        // InvalidOperationException. Assigning the same value is accepted, so
                        // re-applying unchanged settings while open does not fail. Protocol and
                        // Timeout follow the same rule.
                        if ( this.m_oCommunication != null )
                            if ( this.m_sSetting != value )
                                throw new InvalidOperationException(
                                    "The communication parameter cannot be changed when the port is opened." );

                        this.m_sSetting = this.ConvertNullString( value );
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        public Protocols Protocol {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_eProtocol;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        // The open-port test runs before the value test. A different value while
                        // the port is open therefore throws InvalidOperationException, even if
                        // that value would also be out of range.
                        if ( this.m_oCommunication != null )
                            if ( this.m_eProtocol != value )
                                throw new InvalidOperationException(
                                    "The value of Protocol property cannot be changed when the port is opened." );

                        // Only Status3 and Status4 pass. ConvertProtocols maps them to
                        // Communication.Protocols when the port opens. OpenPort refuses USB unless
                        // Status4, and refuses LAN with a second port under Status3.
                        if ( value != Protocols.Status3 && value != Protocols.Status4 )
                            throw new ArgumentOutOfRangeException( "Protocol",
                                "The value of Protocol property is invalid." );

                        this.m_eProtocol = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Timeout is in seconds. OpenPort gives it to the communication object multiplied by 1000,
        /// so the default 3 becomes 3000. SendDataPrc uses the same product as its reply deadline.
        /// </summary>
        public Int32 Timeout {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_nTimeout;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( this.m_oCommunication != null )
                            if ( this.m_nTimeout != value )
                                throw new InvalidOperationException(
                                    "The value of Timeout property cannot be changed when the port is opened." );

                        // The range is 1 to 60 seconds, so the millisecond value passed on open
                        // lies between 1000 and 60000.
                        if ( value < 1 || value > 60 )
                            throw new ArgumentOutOfRangeException( "Timeout",
                                "The value of Timeout property is invalid. This property must be within the range from 1 to 60." );

                        this.m_nTimeout = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ExOutputPrc copies this value into the communication object's OutputAckCheck, but USB
        /// and TCP/IP under Status4 always get false. CutPrc also writes this value back to the
        /// communication object after each cut.
        /// </summary>
        public Boolean ExOutputAckCheck {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_bExOutputAckCheck;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        this.m_bExOutputAckCheck = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// StatusID, from 0 to 99, is copied into each OutputParam and handed back unchanged in the
        /// OutputStatus event. An async caller can thereby match a result to the request that
        /// produced it.
        /// </summary>
        public Int32 StatusID {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_nStatusID;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( value < 0 || value > 99 )
                            throw new ArgumentOutOfRangeException( "StatusID",
                                "The value of StatusID property is invalid. This property must be within the range from 0 to 99." );

                        this.m_nStatusID = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The 16-byte limit is counted with m_oMLEncoding's encoding, not in characters, so
        /// multibyte text reaches it with fewer characters. Null and empty values skip the test.
        /// </summary>
        public String JobName {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.ConvertNullString( this.m_sJobName );
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( !String.IsNullOrEmpty( value ) )
                            if ( this.m_oMLEncoding.Encoding.GetByteCount( value ) > 16 )
                                throw new ArgumentException(
                                    "The value of JobName property is invalid. The length of this property must be within 16 bytes.",
                                    "JobName" );

                        this.m_sJobName = this.ConvertNullString( value );
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changing the layout discards both forms of print data, string and array. Data prepared
        /// for the previous layout is therefore never printed with the new one.
        /// </summary>
        public override String LayoutFile {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return base.LayoutFile;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        base.LayoutFile = value;
                        this.m_sPrnData = String.Empty;
                        this.m_oPrnDataArray = null;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting the string form drops the array form, because m_sPrnData and m_oPrnDataArray are
        /// kept mutually exclusive. DoworkPrintThread uses the array only when it is non-null and
        /// non-empty; otherwise it prints the string.
        /// </summary>
        public override String PrnData {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return base.PrnData;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        base.PrnData = value;
                        this.m_oPrnDataArray = null;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects how StringToArray splits string data: Tsv on tabs, Prn on spaces, and Csv
        /// through AnalyzeDelimitedText. The value is also cast to PrnDataTypesBase for
        /// CreatePrintFile and ArrayToString.
        /// </summary>
        public PrnDataTypes PrnDataType {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_ePrnDataType;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( value != PrnDataTypes.Tsv && value != PrnDataTypes.Csv && value != PrnDataTypes.Prn )
                            throw new ArgumentOutOfRangeException( "PrnDataType",
                                "The value of PrnDataType property is invalid." );

                        this.m_ePrnDataType = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Darkness accepts empty, 'S', or one or two comma-separated parts that each pass
        /// IsNumericAlpha. '5' and '5,A' pass. '5,' fails because the second part is empty. '1,2,3'
        /// throws ArgumentOutOfRangeException because it has three parts.
        /// </summary>
        public String Darkness {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.ConvertNullString( this.m_sDarkness );
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( !String.IsNullOrEmpty( value ) && value != "S" ) {
                            var values = value.Split( new[] { ',' } );
                            if ( values.Length > 2 )
                                throw new ArgumentOutOfRangeException( "Darkness",
                                    "The value of Darkness property is invalid." );

                            if ( values.Length >= 1 )
                                if ( String.IsNullOrEmpty( values[0] ) || !this.m_oMLEncoding.IsNumericAlpha( values[0] ) )
                                    throw new ArgumentException(
                                        "The value of Darkness property is invalid. This property must be alphanumeric.",
                                        "Darkness" );


                            if ( values.Length >= 2 )
                                if ( String.IsNullOrEmpty( values[1] ) || !this.m_oMLEncoding.IsNumericAlpha( values[1] ) )
                                    throw new ArgumentException(
                                        "The value of Darkness property is invalid. This property must be alphanumeric.",
                                        "Darkness" );

                        }

                        this.m_sDarkness = this.ConvertNullString( value );
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Speed stores empty and 'S' without checks. Any other value must be at most 2 bytes in
        /// m_oMLEncoding's encoding and must pass IsNumericAlpha. '12' passes, and '123' fails on
        /// length before the alphanumeric test is reached.
        /// </summary>
        public String Speed {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.ConvertNullString( this.m_sSpeed );
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( !String.IsNullOrEmpty( value ) && value != "S" ) {
                            if ( this.m_oMLEncoding.Encoding.GetByteCount( value ) > 2 )
                                throw new ArgumentOutOfRangeException( "Speed",
                                    "The value of Speed property is invalid. The length of this property must be within 2 bytes." );

                            if ( !this.m_oMLEncoding.IsNumericAlpha( value ) )
                                throw new ArgumentException(
                                    "The value of Speed property is invalid. This property must be alphanumeric.",
                                    "Speed" );
                        }

                        this.m_sSpeed = this.ConvertNullString( value );
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The getter rebuilds the text from the two stored doubles. Any value above 5000 prints as
        /// 'S', which matches the 9999 the setter stores for 'S'. Other values use '0.####' under
        /// the ML culture set just above. So X 1.5 and Y 9999 read back as '1.5,S', and 0 reads as
        /// '0'.
        /// </summary>
        public String Offset {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        var x = "";
                        if ( this.m_nOffsetX > 5000 ) x = "S";
                        else x = this.m_nOffsetX.ToString( "0.####" );
                        var y = "";
                        if ( this.m_nOffsetY > 5000 ) y = "S";
                        else y = this.m_nOffsetY.ToString( "0.####" );
                        return x + "," + y;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            // The value must contain a comma and split into exactly two parts. Each trimmed part
            // is either 'S' or a number from -99.9 to 99.9, so ' 1.5 , S ' stores X 1.5 and Y
            // 9999. Double.TryParse runs under the ML culture, so that culture's decimal separator
            // applies. Every failure throws before either field is written, so both offsets stay
            // unchanged.
            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( String.IsNullOrEmpty( value ) || value.IndexOf( ',' ) == -1 )
                            throw new ArgumentOutOfRangeException( "Offset",
                                "The value of Offset property is invalid. This property must be within the range from -99.9 to 99.9." );

                        var values = value.Split( new[] { ',' } );
                        if ( values.Length != 2 )
                            throw new ArgumentOutOfRangeException( "Offset",
                                "The value of Offset property is invalid. This property must be within the range from -99.9 to 99.9." );

                        var fValues = new Double[2];
                        for ( var nIndex = 0 ; nIndex < 2 ; nIndex++ ) {
                            var sValue = values[nIndex].Trim();
                            if ( sValue == "S" )
                                fValues[nIndex] = 9999;
                            else {
                                if ( !Double.TryParse( sValue, out fValues[nIndex] ) )
                                    throw new ArgumentOutOfRangeException( "Offset",
                                        "The value of Offset property is invalid. This property must be within the range from -99.9 to 99.9." );

                                if ( fValues[nIndex] < -99.9 || fValues[nIndex] > 99.9 )
                                    throw new ArgumentOutOfRangeException( "Offset",
                                        "The value of Offset property is invalid. This property must be within the range from -99.9 to 99.9." );
                            }
                        }

                        this.m_nOffsetX = fValues[0];
                        this.m_nOffsetY = fValues[1];
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// MultiCut accepts -2 to 9999. It is copied into OutputParam and passed unchanged to
        /// MLComponentPrintInfo at print time.
        /// </summary>
        public Int32 MultiCut {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_nMultiCut;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( value < -2 || value > 9999 )
                            throw new ArgumentOutOfRangeException( "MultiCut",
                                "The value of MultiCut property is invalid. This property must be within the range from -2 to 9999." );

                        this.m_nMultiCut = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Siwake reads and writes this same field. Its value is copied into each OutputParam and
        /// written to the log as True or False.
        /// </summary>
        public Boolean SortMark {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_bSortMark;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        this.m_bSortMark = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        public Boolean EjectCut {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_bEjectCut;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        this.m_bEjectCut = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stored in the base class. At print time DoworkPrintThread passes it on only for driver
        /// and document ports, and passes false for every other port type.
        /// </summary>
        public override Boolean HeaderTailSetting {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return base.HeaderTailSetting;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        base.HeaderTailSetting = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read-only and derived from the layout: asks GetHeaderLayoutFile for the header path and
        /// turns any nonzero result into an empty string. A missing layout, a layout without header
        /// output and a version mismatch all give that empty string.
        /// </summary>
        public String HeaderFile {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        var buff = "";
                        if ( this.GetHeaderLayoutFile( ref buff ) == 0 ) {
                            return buff;
                        } else {
                            return String.Empty;
                        }
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tail counterpart of HeaderFile, built on GetTailLayoutFile with the same empty-string
        /// fallback.
        /// </summary>
        public String TailFile {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        var buff = "";
                        if ( this.GetTailLayoutFile( ref buff ) == 0 ) {
                            return buff;
                        } else {
                            return String.Empty;
                        }
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts the four named values only. DoworkPrintThread refuses Save and Load for
        /// both-side or multiple layouts, and maps None, Save, Load and Auto to 0, 1, 2 and 3 for
        /// the print info.
        /// </summary>
        public FormoverlayTypes Formoverlay {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_eFormoverlay;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( value != FormoverlayTypes.None && value != FormoverlayTypes.Save &&
                             value != FormoverlayTypes.Load && value != FormoverlayTypes.Auto )
                            throw new ArgumentOutOfRangeException( "Formoverlay",
                                "The value of Formoverlay property is invalid." );

                        this.m_eFormoverlay = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        public override String LayoutNameCaption {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return base.LayoutNameCaption;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        base.LayoutNameCaption = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A value of 0 means the print uses the label count reported by CreatePrintFile; any other
        /// value is passed through as given.
        /// </summary>
        public override Int32 TotalQtyCaption {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return base.TotalQtyCaption;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        base.TotalQtyCaption = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The raw value stored here is not what prints. Output sends
        /// GetPrintTaxRate(m_oMLComponentSettings) both in OutputParam and in the log line.
        /// </summary>
        public override String TaxRate {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return base.TaxRate;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        base.TaxRate = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Virtual, and empty in this class.
        /// </summary>
        internal virtual String Version {
            get { return String.Empty; }
        }

        /// <summary>
        /// Counts pending and running requests: the queue length, plus one while the worker holds a
        /// dequeued item (m_bAsyncRun). With two queued and one printing it returns 3. Both values
        /// are read under m_oOutQueue's lock, and the worker sets the flag in the same lock as its
        /// dequeue, so a request is never counted in neither place.
        /// </summary>
        public Int32 OutBufferCount {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        var nCount = 0;
                        lock ( this.m_oOutQueue ) {
                            nCount = this.m_oOutQueue.Count;
                            if ( this.m_bAsyncRun )
                                nCount++;
                        }
                        return nCount;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Off, On and None become 0, 1 and 2 in MLComponentPrintInfo. Any other value would fail
        /// the check below before it could be stored.
        /// </summary>
        public OutCutTypes OutCut {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.m_eOutCut;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                        if ( value != OutCutTypes.Off && value != OutCutTypes.On && value != OutCutTypes.None )
                            throw new ArgumentOutOfRangeException( "OutCut",
                                "The value of OutCut property is invalid." );

                        this.m_eOutCut = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Another name for SortMark. The inner SortMark accessor locks m_oLock again on the same
        /// thread, and Monitor allows this re-entry, so the call does not block.
        /// </summary>
        public Boolean Siwake {
            get {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        return this.SortMark;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }

            set {
                lock ( this.m_oLock ) {
                    var bChanged = false;
                    try {
                        bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                        this.SortMark = value;
                    } finally {
                        if ( bChanged ) {
                            this.m_oCultureController.RestoreCurrentThreadCulture();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read without m_oLock. A port counts as open exactly while m_oCommunication is non-null,
        /// which is the test every output method makes.
        /// </summary>
        public Boolean IsPortOpened {
            get { return this.m_oCommunication != null; }
        }

        /// <summary>
        /// Holds the last driver name parsed from a DRV or DRVX setting. It keeps that value after
        /// a later setting of another port type.
        /// </summary>
        public String CurrentSettingDrivername {
            get { return this.m_sDrivername; }
        }

        public Boolean HasPrintHistoryHandler {
            get { return this.PrintHistoryHandler != null; }
        }

        /// <summary>
        /// Handed to every CreatePrinterCommandProc run in DoworkPrintThread.
        /// HasPrintHistoryHandler reports whether it is set.
        /// </summary>
        public PrintHistoryHandler PrintHistoryHandler { get; set; }
        #endregion

        #region "フィールド"

        private String m_sSetting = String.Empty;
        private Protocols m_eProtocol;
        private Int32 m_nTimeout;
        private Boolean m_bExOutputAckCheck;
        private Int32 m_nStatusID;
        private String m_sJobName = String.Empty;
        private String m_sDarkness = String.Empty;
        private String m_sSpeed = String.Empty;
        /// <summary>
        /// Offsets are stored as numbers, with 9999 as the stored form of 'S'. The Offset getter
        /// prints any value above 5000 as 'S'.
        /// </summary>
        private Double m_nOffsetX;
        private Double m_nOffsetY;
        private Int32 m_nMultiCut;
        private Boolean m_bSortMark;
        private Boolean m_bEjectCut;
        private FormoverlayTypes m_eFormoverlay;
        private String m_sVersion = String.Empty;
        protected CultureController m_oCultureController;
        private OutCutTypes m_eOutCut;
        /// <summary>
        /// Array form of the print data, one string per row. It is null while the string form
        /// m_sPrnData is in use.
        /// </summary>
        private List<String> m_oPrnDataArray;
        private PrnDataTypes m_ePrnDataType;
        /// <summary>
        /// True for synchronous calls. OpenPort sets it from SyncMode, and the constructor starts
        /// it at true.
        /// </summary>
        private Boolean m_bSync;
        private String m_sPrintTraceLogFolderPath = String.Empty;
        /// <summary>
        /// Non-null only from a successful OpenPort until ClosePort. OpenPort assigns it only after
        /// Open has succeeded.
        /// </summary>
        private Communication m_oCommunication;
        /// <summary>
        /// Holds one of COM, LAN, DRV, DRVX, FILE, USB or BT. AnalyzeSetting writes it together
        /// with the fields of that type; the fields of other types keep their old values.
        /// </summary>
        private String m_sPortType;
        private String m_sComPort;
        private Int32 m_nBaudRate;
        private Parity m_eParity;
        private Int32 m_nDataBits;
        private StopBits m_eStopBits;
        private String m_sIpAddress;
        /// <summary>
        /// LAN ports, stored as -1 when the setting omitted them. OpenPort picks the
        /// CommunicationTcpIp constructor according to which of them are -1.
        /// </summary>
        private Int32 m_nLanPort1;
        private Int32 m_nLanPort2;
        private String m_sDrivername;
        private String m_sFilename;
        /// <summary>
        /// A value of 0 makes FILE output overwrite the file, and 1 makes it append.
        /// </summary>
        private Int32 m_nFilemode;
        private String m_sPID;
        private String m_sSerialNumber;
        private String m_sBluetoothDeviceAddress;
        private MLEncoding m_oMLEncoding;
        private String m_sComponentFolder;
        private MLComponentSettings m_oMLComponentSettings;
        private Boolean m_bIsLog;
        private String m_sLogFile;
        /// <summary>
        /// Opened and closed inside each WriteLogfile call, so it is null between calls.
        /// </summary>
        private StreamWriter m_oLogWriter;
        private Boolean m_bIsWindowsFontLog;
        private String m_sWindowsFontLogFolder;
        private Int32 m_nWinFontLogDrawingNumOfTimes;
        private WinFontLogHandler m_oWinFontLogHandler;
        private Boolean m_bIsEnablePrintTraceLog;
        private TraceLogHandler m_oTraceLogHandler;
        /// <summary>
        /// The STA thread that CreatePrintThread makes for document mode. DoworkPrintThread
        /// compares the current thread with it to decide whether to release background STA
        /// resources.
        /// </summary>
        private Thread m_oPrintThread;
        protected PrinterManager m_oPrinterManager;
        /// <summary>
        /// Set only by a successful Authenticate, and cleared when Authenticate starts. OpenPort
        /// requires it for the web component and for DRVX ports.
        /// </summary>
        private LicenseInformation m_oLicenseInformation;
        private IComponentException m_oComponentException;
        #endregion



        #region "コンストラクタ"

        internal ComponentController(EnumComponentType ComponentType, MLComponentSettings oComponentSettings, IComponentException oComponentException)
            : base( ComponentType ) {

            // The lock object and culture controller are created before the lock is taken. The
            // lock statement needs m_oLock, and the finally block needs the controller.
            this.m_oLock = new Object();
            this.m_oCultureController = new CultureController();
            lock ( this.m_oLock ) {

                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                    // Preload serializer assembly on asynchronous.
                    lock ( m_oXmlSerializerSync ) {
                        // The flag is set right after the task starts, not when it ends. A later
                        // construction that sees the flag set therefore starts no second task,
                        // even while the first is still building. The task sets the ML culture
                        // itself, because the switch above applies only to the calling thread.
                        if ( !m_bXmlSerializerCreated )
                            Task.Factory.StartNew( () => {
                                Thread.CurrentThread.CurrentCulture = LibCulture.GetMLDefaultCulture( );
                                new XmlSerializer( typeof( MLFile ) );
                            } );
                        m_bXmlSerializerCreated = true;
                    }

                    this.m_sSetting = "LAN:127.0.0.1";
                    this.m_eProtocol = Protocols.Status3;
                    this.m_nTimeout = 3;
                    this.m_bExOutputAckCheck = true;
                    this.m_nStatusID = 0;
                    this.m_sJobName = String.Empty;
                    this.m_sLayoutFile = "Default.mllayx";
                    this.m_sPrnData = String.Empty;
                    this.m_oPrnDataArray = null;
                    this.m_ePrnDataType = PrnDataTypes.Tsv;
                    this.m_sDarkness = "S";
                    this.m_sSpeed = "S";
                    this.m_nOffsetX = 0;
                    this.m_nOffsetY = 0;
                    this.m_nMultiCut = 0;
                    this.m_bSortMark = false;
                    this.m_bEjectCut = false;
                    this.m_bHeaderTailSetting = false;
                    this.m_eFormoverlay = FormoverlayTypes.None;
                    this.m_sLayoutNameCaption = String.Empty;
                    this.m_nTotalQtyCaption = 0;
                    this.m_sTaxRate = String.Empty;
                    this.m_eOutCut = OutCutTypes.Off;
                    this.m_bSync = true;
                    this.m_oCommunication = null;
                    this.m_sOpenLayout = "";
                    this.m_oLayoutFile = null;
                    this.m_oGlobalHeadTailFileInfos = new ArrayOfMLFileInfo();
                    this.m_oGlobalTableFileInfos = new ArrayOfMLFileInfo();
                    this.m_oGlobalCheckTableFileInfos = new ArrayOfMLFileInfo();

                    // Every string-to-byte conversion in this class uses this encoding, as do the
                    // byte limits of JobName and Speed and the decoding of replies.
                    this.m_oMLEncoding = new MLEncoding( "Shift_JIS" );

                    this.m_oComponentException = oComponentException;

                    this.m_oMLComponentSettings = oComponentSettings;
                    // Fills the static CommonSettings if no instance has filled it yet. While it
                    // is still null, an MLWatch or unknown component type throws here and aborts
                    // construction.
                    this.LoadCommonSettings();

                    // With logging on, each instance writes its own file in LogFolder, named after
                    // the component type and a new GUID, for example MLComponent_<guid>.log.
                    this.m_bIsLog = this.m_oMLComponentSettings.IsLog;
                    if ( !this.m_bIsLog )
                        this.m_sLogFile = String.Empty;
                    else
                        this.m_sLogFile = Path.Combine( this.m_oMLComponentSettings.LogFolder, String.Format( "{0}_{1}.log", ComponentType.ToString(), Guid.NewGuid().ToString() ) );
                    this.m_oLogWriter = null;

                    // Windows font tracing needs all three: a nonzero drawing count, the trace
                    // flag, and a non-empty folder. An empty folder clears the flag again.
                    this.m_nWinFontLogDrawingNumOfTimes = this.m_oMLComponentSettings.WindowsFontDrawingNumberOfTimes;
                    if ( this.m_nWinFontLogDrawingNumOfTimes == 0 )
                        this.m_bIsWindowsFontLog = false;
                    else
                        this.m_bIsWindowsFontLog = this.m_oMLComponentSettings.IsWindowsFontTraceLog;

                    if ( !this.m_bIsWindowsFontLog )
                        this.m_sWindowsFontLogFolder = String.Empty;
                    else if ( String.IsNullOrEmpty( this.m_oMLComponentSettings.WindowsFontTraceLogFolder ) ) {
                        this.m_bIsWindowsFontLog = false;
                        this.m_sWindowsFontLogFolder = String.Empty;
                    } else
                        this.m_sWindowsFontLogFolder = this.m_oMLComponentSettings.WindowsFontTraceLogFolder;

                    // The worker and both queues exist from construction on, but the worker is
                    // started only by an async OpenPort.
                    this.m_bStop = false;
                    this.m_bAsyncRun = false;
                    this.CreateWorker();
                    this.m_oCanQueue = new Queue<CanParam>();
                    this.m_oOutQueue = new Queue<OutParam>();

                    // The printer manager is loaded last. AnalyzeSetting uses it for the USB model
                    // lookup, and the print and cut paths use it to find the printer.
                    this.m_oPrinterManager = this.LoadPrinterManager();
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        #endregion

        #region "パブリック メソッド"


        /// <summary>
        /// Opens the port described by Setting and chooses sync or async mode. Returns 0 on success
        /// and OpenedCommunicationPort when already open. Returns 1 for a setting that does not
        /// parse, a license code, 12 for a port/protocol mismatch, and 2 for an unknown port type.
        /// FailOpenCommunicationPort means Open threw CommunicationException. Other exceptions
        /// reach the caller, and every return passes through the logging finally.
        /// </summary>
        public Int32 OpenPort(Int32 SyncMode) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    Communication oCommnication = null;

                    // 既にポートが開いているかチェック
                    if ( this.m_oCommunication != null ) {
                        nRes = (Int32)EnumMLComponentError.OpenedCommunicationPort;
                        return nRes;
                    }

                    // 通信文字列の分析
                    if ( !this.AnalyzeSetting( this.m_sSetting ) ) {
                        nRes = 1;
                        return nRes;
                    }

                    // ライセンスの検証
                    if ( this.ComponentType == EnumComponentType.MLWebComponent ||
                        (this.ComponentType == EnumComponentType.MLComponent && m_sPortType == "DRVX")) {
                            // The web component always needs a stored license, and the plain
                            // component needs one only for DRVX. DoValidate is told whether DRVX
                            // document mode is in use. Any result other than Success is converted
                            // by ConvertAuthenticateResult and returned.
                            if ( this.m_oLicenseInformation == null ) {
                                return nRes = (Int32)EnumMLComponentError.NoLicense;
                            } else {
                            var bIsDocumentMode = m_sPortType == "DRVX" ? true : false;
                            var oAuthenticateResult = this.m_oLicenseInformation.DoValidate( bIsDocumentMode );
                            if ( EnumAuthenticateResult.Success != oAuthenticateResult ) {
                                return nRes = this.ConvertAuthenticateResult( oAuthenticateResult );
                            }
                        }
                    }

                    // ステイタス3でUSBは通信不可
                    if ( this.m_sPortType == "USB" && this.m_eProtocol != Protocols.Status4 ) {
                        nRes = 12;
                        return nRes;
                    }

                    // Port2はStatusMode3では使用不可
                    if ( this.m_sPortType == "LAN" && this.m_eProtocol == Protocols.Status3 && this.m_nLanPort2 != -1 ) {
                        nRes = 12;
                        return nRes;
                    }

                    // Each port type maps to one Communication subclass. For LAN the constructor
                    // depends on which ports were given: none, only the first, or both. For USB it
                    // depends on which of PID and serial number are non-empty, with null passed
                    // for the empty one.
                    if ( this.m_sPortType == "COM" ) {
                        var oCommunicationSerial = new CommunicationSerial( this.m_sComPort, this.m_nBaudRate, this.m_eParity, this.m_nDataBits, this.m_eStopBits );
                        oCommnication = oCommunicationSerial;
                    } else if ( this.m_sPortType == "LAN" ) {
                        CommunicationTcpIp oCommunicationTcpIp = null;
                        if ( this.m_nLanPort1 == -1 ) {
                            oCommunicationTcpIp = new CommunicationTcpIp( this.m_sIpAddress );
                        } else if ( this.m_nLanPort2 == -1 ) {
                            oCommunicationTcpIp = new CommunicationTcpIp( this.m_sIpAddress, this.m_nLanPort1 );
                        } else {
                            oCommunicationTcpIp = new CommunicationTcpIp( this.m_sIpAddress, this.m_nLanPort1, this.m_nLanPort2 );
                        }
                        oCommnication = oCommunicationTcpIp;
                    } else if ( this.m_sPortType == "DRV" ) {
                        var oCommunivationDriver = new CommunicationDriver( this.m_sDrivername );
                        oCommnication = oCommunivationDriver;
                    } else if ( this.m_sPortType == "DRVX" ) {
                        var oCommunicationDoc = new CommunicationDocument( this.m_oPrinterManager, this.m_sDrivername );
                        oCommnication = oCommunicationDoc;
                    } else if ( this.m_sPortType == "FILE" ) {
                        CommunicationFile oCommunicationFile = null;
                        if ( this.m_nFilemode == 0 ) {
                            oCommunicationFile = new CommunicationFile( this.m_sFilename, CommunicationFile.WritingModes.Overwrite );
                        } else {
                            oCommunicationFile = new CommunicationFile( this.m_sFilename, CommunicationFile.WritingModes.Append );
                        }
                        oCommnication = oCommunicationFile;
                    } else if ( this.m_sPortType == "USB" ) {
                        CommunicationUsb oCommunicationUsb = null;
                        if ( String.IsNullOrEmpty( this.m_sPID ) && String.IsNullOrEmpty( this.m_sSerialNumber ) ) {
                            oCommunicationUsb = new CommunicationUsb();
                        } else if ( !String.IsNullOrEmpty( this.m_sPID ) && String.IsNullOrEmpty( this.m_sSerialNumber ) ) {
                            oCommunicationUsb = new CommunicationUsb( this.m_sPID, null );
                        } else if ( String.IsNullOrEmpty( this.m_sPID ) && !String.IsNullOrEmpty( this.m_sSerialNumber ) ) {
                            oCommunicationUsb = new CommunicationUsb( null, this.m_sSerialNumber );
                        } else {
                            oCommunicationUsb = new CommunicationUsb( this.m_sPID, this.m_sSerialNumber );
                        }
                        oCommnication = oCommunicationUsb;
                    } else if ( this.m_sPortType == "BT" ) {
                        var oCommunicationBluetooth = new CommunicationBluetooth( this.m_sBluetoothDeviceAddress );
                        oCommnication = oCommunicationBluetooth;
                    } else {
                        nRes = 2;
                        return nRes;
                    }

                    // EnablePrinterDriver is true here only for DRVX document mode.
                    // DoworkPrintThread and CutPrc set it again before their own printer lookups.
                    this.m_oPrinterManager.EnablePrinterDriver = (oCommnication is CommunicationDocument);

                    // The communication object takes milliseconds, so the timeout of 3 seconds
                    // becomes 3000.
                    oCommnication.Protocol = this.ConvertProtocols( this.m_eProtocol );
                    oCommnication.TimeOut = this.m_nTimeout * 1000;

                    try {
                        oCommnication.Open();
                    } catch ( CommunicationException ex ) { // ポートを開けない
                        nRes = (Int32)EnumMLComponentError.FailOpenCommunicationPort;
                        return nRes;
                    }

                    // Assigned only after Open succeeded. A failed open therefore leaves the
                    // controller closed, and OpenPort can be called again.
                    this.m_oCommunication = oCommnication;

                    // Any nonzero SyncMode selects sync mode.
                    this.m_bSync = (SyncMode != 0);
                    // The worker starts only in async mode; sync calls never touch the queue.
                    // The last worker counts as busy until its end has reached the thread that
                    // started it, which may be this very call's thread: a new one takes over.
                    if ( !this.m_bSync ) {
                        if ( this.m_oWorker.IsBusy )
                            this.CreateWorker();
                        this.m_oWorker.RunWorkerAsync();
                    }

                    return nRes;

                } finally {
                    // The log line holds the time, result code, setting string, protocol name and
                    // timeout in seconds. It is written for failed opens too.
                    if ( this.m_bIsLog ) {
                        var sProtocol = String.Empty;
                        if ( this.m_eProtocol == Protocols.Status3 )
                            sProtocol = "Status3";
                        else if ( this.m_eProtocol == Protocols.Status4 )
                            sProtocol = "Status4";
                        var sLogItems = new[] { this.GetNowtimeString(), "OpenPort", nRes.ToString(), this.m_sSetting, sProtocol, this.m_nTimeout.ToString() };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    // Trace and font log handlers are rebuilt only on success, using the current
                    // SetPrintTraceLogSettings values. Each rebuild first drops the old handler.
                    if ( nRes == (Int32)EnumMLComponentError.Success ) {
                        CreateTraceLogHandler();
                    }
                    if ( nRes == (Int32)EnumMLComponentError.Success ) {
                        CreateWindowsFontLogHandler();
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Closes the port and stops the worker. Returns UnopenedCommunicationPort if no port is
        /// open. Returns FailCloseCommunicationPort when Close returns false, and the port is still
        /// marked closed in that case. Also returns it when CommunicationException is thrown, but
        /// then m_oCommunication stays set.
        /// </summary>
        public Int32 ClosePort() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                        return nRes;
                    }

                    // Queued requests not yet taken by the worker are not run: they are dropped
                    // here, and the worker exits when it finds nothing to do and cancellation is
                    // pending.
                    lock ( this.m_oCanQueue ) {
                        this.m_oCanQueue.Clear();
                    }
                    lock ( this.m_oOutQueue ) {
                        this.m_oOutQueue.Clear();
                    }

                    // ポートを閉じる　閉じられない場合もある
                    if ( !this.m_oCommunication.Close() )
                        nRes = (Int32)EnumMLComponentError.FailCloseCommunicationPort;

                    // m_bStop is cleared here, and DoWork sets it as its last step. Polling every
                    // 100 ms ends when IsBusy drops or m_bStop is seen. The wait therefore also
                    // ends while IsBusy stays true because the completion has not yet reached the
                    // thread that started the worker.
                    if ( !this.m_bSync && this.m_oWorker != null && this.m_oWorker.IsBusy ) {
                        this.m_bStop = false;
                        this.m_oWorker.CancelAsync();
                        while ( this.m_oWorker.IsBusy && !this.m_bStop )
                            Thread.Sleep( 100 );
                    }
                    // TCP/IP ports wait another 200 ms after closing before the port is marked
                    // closed.
                    if ( this.m_oCommunication is CommunicationTcpIp ) { // TIPの場合は待つ（SATOWINDRIVERの仕様）
                        Thread.Sleep( 200 );
                    }
                    this.m_oCommunication = null;
                    return nRes;

                } catch ( CommunicationException ex ) {
                    nRes = (Int32)EnumMLComponentError.FailCloseCommunicationPort;
                    return nRes;
                } finally {
                    if ( this.m_bIsLog ) {
                        var sLogItems = new[] { this.GetNowtimeString(), "ClosePort", nRes.ToString() };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    // Only a clean close drops the trace log handler. The Windows font handler is
                    // left as it is and replaced at the next successful OpenPort.
                    if ( nRes == (Int32)EnumMLComponentError.Success ) {
                        DisposeTraceLogHandler();
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Prints the current layout with the current data. In sync mode it returns OutputPrc's
        /// code. In async mode 0 only means the request was queued; the result arrives through
        /// OutputStatus with the StatusID and JobName captured now.
        /// </summary>
        public Int32 Output() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                    }
                    // パラメータの作成
                    else {
                        // CreateOutputParam copies the settings at this moment, including a copy
                        // of the data array. Property changes made after a request is queued do
                        // not affect it.
                        var oOutputParam = this.CreateOutputParam();
                        if ( this.m_bSync ) {
                            nRes = this.OutputPrc( OutputTypes.Layout, oOutputParam );
                        } else {
                            var oOutParam = new OutParam {
                                MethodType = MethodTypes.Output,
                                OutputParam = oOutputParam
                            };
                            lock ( this.m_oOutQueue ) {
                                this.m_oOutQueue.Enqueue( oOutParam );
                            }
                        }
                    }
                } finally {
                    // Only sync calls are logged here, and queued requests are logged by DoWork
                    // when they run. Array data is logged as rows each preceded by '|', so rows
                    // 'a' and 'b' give '|a|b'.
                    if ( this.m_bIsLog && this.m_bSync ) {
                        String sPrnData = "";
                        if ( !String.IsNullOrEmpty( this.m_sPrnData ) )
                            sPrnData = this.m_sPrnData;
                        else if ( this.m_oPrnDataArray != null ) {
                            foreach ( var sBuff in this.m_oPrnDataArray )
                                sPrnData = sPrnData + "|" + sBuff;
                        }
                        var sLogItems = new[] { this.GetNowtimeString(), "Output", nRes.ToString(), GetLayoutFullPath( this.m_sLayoutFile ), this.m_sDarkness, this.m_sSpeed, this.Offset, this.m_nMultiCut.ToString(), this.m_bSortMark.ToString(), this.m_bHeaderTailSetting.ToString(), this.GetFormoverlayString( this.m_eFormoverlay ), this.GetPrintTaxRate(this.m_oMLComponentSettings), this.GetPrnDataTypeString( this.m_ePrnDataType ), sPrnData };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

                return nRes;
            }
        }

        /// <summary>
        /// Same flow as Output, but prints the layout's header file. The log line records the
        /// header path from HeaderFile in place of HeaderTailSetting and Formoverlay.
        /// </summary>
        public Int32 OutputHeader() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                    }
                    // パラメータの作成
                    else {
                        var oOutputParam = this.CreateOutputParam();
                        if ( nRes == 0 ) {
                            if ( this.m_bSync ) {
                                nRes = this.OutputPrc( OutputTypes.Header, oOutputParam );
                            } else {
                                var oOutParam = new OutParam {
                                    MethodType = MethodTypes.OutputHeader,
                                    OutputParam = oOutputParam
                                };
                                lock ( this.m_oOutQueue ) {
                                    this.m_oOutQueue.Enqueue( oOutParam );
                                }
                            }
                        }
                    }
                } finally {
                    if ( this.m_bIsLog && this.m_bSync ) {
                        String sPrnData = "";
                        if ( !String.IsNullOrEmpty( this.m_sPrnData ) )
                            sPrnData = this.m_sPrnData;
                        else if ( this.m_oPrnDataArray != null ) {
                            foreach ( var sBuff in this.m_oPrnDataArray )
                                sPrnData = sPrnData + "|" + sBuff;
                        }
                        var sLogItems = new[] { this.GetNowtimeString(), "OutputHeader", nRes.ToString(), GetLayoutFullPath( this.m_sLayoutFile ), this.m_sDarkness, this.m_sSpeed, this.Offset, this.m_nMultiCut.ToString(), this.m_bSortMark.ToString(), this.GetPrintTaxRate(this.m_oMLComponentSettings), this.HeaderFile, this.GetPrnDataTypeString( this.m_ePrnDataType ), sPrnData };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

                return nRes;
            }
        }

        /// <summary>
        /// Tail counterpart of OutputHeader. Its log line records TailFile.
        /// </summary>
        public Int32 OutputTail() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                    }
                    // パラメータの作成
                    else {
                        var oOutputParam = this.CreateOutputParam();
                        if ( nRes == 0 ) {
                            if ( this.m_bSync ) {
                                nRes = this.OutputPrc( OutputTypes.Tail, oOutputParam );
                            } else {
                                var oOutParam = new OutParam {
                                    MethodType = MethodTypes.OutputTail,
                                    OutputParam = oOutputParam
                                };
                                lock ( this.m_oOutQueue ) {
                                    this.m_oOutQueue.Enqueue( oOutParam );
                                }
                            }
                        }
                    }
                } finally {
                    if ( this.m_bIsLog && this.m_bSync ) {
                        String sPrnData = "";
                        if ( !String.IsNullOrEmpty( this.m_sPrnData ) )
                            sPrnData = this.m_sPrnData;
                        else if ( this.m_oPrnDataArray != null ) {
                            foreach ( var sBuff in this.m_oPrnDataArray )
                                sPrnData = sPrnData + "|" + sBuff;
                        }
                        var sLogItems = new[] { this.GetNowtimeString(), "OutputTail", nRes.ToString(), GetLayoutFullPath( this.m_sLayoutFile ), this.m_sDarkness, this.m_sSpeed, this.Offset, this.m_nMultiCut.ToString(), this.m_bSortMark.ToString(), this.GetPrintTaxRate(this.m_oMLComponentSettings), this.TailFile, this.GetPrnDataTypeString( this.m_ePrnDataType ), sPrnData };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

                return nRes;
            }
        }

        /// <summary>
        /// Sends a raw command string, encoded with m_oMLEncoding, without any layout. An empty
        /// string gives InvalidInputData, and a document port gives NotSupport. In async mode the
        /// code arrives through ExOutputStatus.
        /// </summary>
        public Int32 ExOutput(String Command) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                    } else {
                        if ( this.m_bSync ) {
                            nRes = this.ExOutputPrc( Command );
                        } else {
                            var oOutParam = new OutParam {
                                MethodType = MethodTypes.ExOutput,
                                StringCommand = Command
                            };
                            lock ( this.m_oOutQueue ) {
                                this.m_oOutQueue.Enqueue( oOutParam );
                            }
                        }
                    }
                } finally {
                    if ( this.m_bIsLog && this.m_bSync ) {
                        var sLogItems = new[] { this.GetNowtimeString(), "ExOutput", nRes.ToString() };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

                return nRes;
            }
        }

        /// <summary>
        /// Byte version of ExOutput. An empty or null array is reported as InvalidInputData2 rather
        /// than InvalidInputData, both in sync mode here and in async mode in DoWork.
        /// </summary>
        public Int32 ExOutputB(ref Byte[] Command) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                    } else {
                        if ( this.m_bSync ) {
                            nRes = this.ExOutputPrc( Command );
                            if ( nRes == (Int32)EnumMLComponentError.InvalidInputData )
                                nRes = (Int32)EnumMLComponentError.InvalidInputData2;
                        } else {
                            // The queued request holds a clone of the array. The caller may change
                            // its own array after the call without affecting what is sent.
                            var oOutParam = new OutParam {
                                MethodType = MethodTypes.ExOutputB,
                                ByteCommand = Command.Clone() as Byte[]
                            };
                            lock ( this.m_oOutQueue ) {
                                this.m_oOutQueue.Enqueue( oOutParam );
                            }
                        }
                    }
                } finally {
                    if ( this.m_bIsLog && this.m_bSync ) {
                        var sLogItems = new[] { this.GetNowtimeString(), "ExOutputB", nRes.ToString() };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

                return nRes;
            }
        }

        /// <summary>
        /// Reads whatever input is already waiting, without waiting for more. With the port closed
        /// it returns an empty string for Ascii and Hex and an empty byte array for other types.
        /// Length &gt; 0 reads once with that length. Otherwise chunks are read and appended until
        /// one comes back null or empty.
        /// </summary>
        public Object ExInput(Int32 Type, Int32 Length) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if ( this.m_oCommunication == null ) {
                        if ( Type == (Int32)EnumInputDataType.Ascii || Type == (Int32)EnumInputDataType.Hex )
                            return String.Empty;
                        else
                            return new Byte[0];
                    } else {
                        var nLength = Length;
                        if ( this.m_oCommunication is CommunicationUsb ) // USBの場合は0で固定
                            nLength = 0;

                        var oInputData = new Byte[0];
                        var nTimeout = this.m_oCommunication.TimeOut;
                        try {
                            // The timeout is 0 during the reads and is restored in finally, even
                            // when a read throws.
                            this.m_oCommunication.TimeOut = 0;

                            if ( nLength > 0 ) {
                                oInputData = this.m_oCommunication.GetInputData( nLength );
                            } else {
                                while ( true ) {
                                    var oInputDataBuff = this.m_oCommunication.GetInputData( 0 );
                                    if ( oInputDataBuff == null || oInputDataBuff.Length <= 0 )
                                        break;

                                    var nLen = oInputData.Length;
                                    Array.Resize<Byte>( ref oInputData, oInputData.Length + oInputDataBuff.Length );
                                    oInputDataBuff.CopyTo( oInputData, nLen );
                                }
                            }
                        } finally {
                            this.m_oCommunication.TimeOut = nTimeout;
                        }

                        // Ascii decodes with m_oMLEncoding, Hex converts with
                        // LibString.ToHexStringFromBytes, and any other type returns the raw
                        // bytes.
                        if ( Type == (Int32)EnumInputDataType.Ascii ) return this.m_oMLEncoding.Encoding.GetString( oInputData );
                        else if ( Type == (Int32)EnumInputDataType.Hex ) return LibString.ToHexStringFromBytes( oInputData );
                        else return oInputData;
                    }
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }

        }

        /// <summary>
        /// Returns 0 with the port closed; otherwise returns the communication object's count of
        /// waiting input.
        /// </summary>
        public Int32 ExInputCount() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if ( this.m_oCommunication == null ) {
                        return 0;
                    } else {
                        return this.m_oCommunication.GetInputCount();
                    }
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Sends a command and collects the reply. In sync mode the reply bytes come back converted
        /// by Type. In async mode the call returns empty data at once and the reply arrives through
        /// SendDataStatus. A nonzero code, such as a closed port, goes to
        /// m_oComponentException.ExceptionExecute before the return value is built.
        /// </summary>
        public Object SendStringData(Int32 Type, String Command, Int32 Length, String EndChar) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                var oInputData = new Byte[0];
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    try {
                        // ポートが開いているかチェック
                        if ( this.m_oCommunication == null ) {
                            nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                        } else {
                            if ( this.m_bSync ) {
                                nRes = this.SendDataPrc( Command, Length, EndChar, out oInputData );
                            } else {
                                var oOutParam = new OutParam {
                                    MethodType = MethodTypes.SendStringData,
                                    InputDataType = Type,
                                    StringCommand = Command,
                                    Length = Length,
                                    EndChar = EndChar
                                };
                                lock ( this.m_oOutQueue ) {
                                    this.m_oOutQueue.Enqueue( oOutParam );
                                }
                            }
                        }
                    } finally {
                        // The inner finally writes the log line before the exception object below
                        // is called.
                        if ( this.m_bIsLog && this.m_bSync ) {
                            var sLogItems = new[] { this.GetNowtimeString(), "SendStringData", nRes.ToString() };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                    }

                    if ( nRes != 0 ) {
                        this.m_oComponentException.ExceptionExecute( nRes, ConvertMLComponentExceptionMessage( nRes ) );
                    }

                    if ( Type == (Int32)EnumInputDataType.Ascii ) return this.m_oMLEncoding.Encoding.GetString( oInputData );
                    else if ( Type == (Int32)EnumInputDataType.Hex ) return LibString.ToHexStringFromBytes( oInputData );
                    else return oInputData;
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Byte version of SendStringData. An empty or null command is reported as
        /// InvalidInputData2.
        /// </summary>
        public Object SendRawData(Int32 Type, ref Byte[] Command, Int32 Length, String EndChar) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                var oInputData = new Byte[0];
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    try {
                        // ポートが開いているかチェック
                        if ( this.m_oCommunication == null ) {
                            nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                        } else {
                            if ( this.m_bSync ) {
                                nRes = this.SendDataPrc( Command, Length, EndChar, out oInputData );
                                if ( nRes == (Int32)EnumMLComponentError.InvalidInputData )
                                    nRes = (Int32)EnumMLComponentError.InvalidInputData2;
                            } else {
                                // As in ExOutputB, the raw command is queued as a copy, so the
                                // caller can reuse its array.
                                var oOutParam = new OutParam {
                                    MethodType = MethodTypes.SendRawData,
                                    InputDataType = Type,
                                    ByteCommand = Command != null ? Command.Clone() as Byte[] : null,
                                    Length = Length,
                                    EndChar = EndChar
                                };
                                lock ( this.m_oOutQueue ) {
                                    this.m_oOutQueue.Enqueue( oOutParam );
                                }
                            }
                        }
                    } finally {
                        if ( this.m_bIsLog && this.m_bSync ) {
                            var sLogItems = new[] { this.GetNowtimeString(), "SendRawData", nRes.ToString() };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                    }

                    if ( nRes != 0 ) {
                        this.m_oComponentException.ExceptionExecute( nRes, ConvertMLComponentExceptionMessage( nRes ) );
                    }

                    if ( Type == (Int32)EnumInputDataType.Ascii ) return this.m_oMLEncoding.Encoding.GetString( oInputData );
                    else if ( Type == (Int32)EnumInputDataType.Hex ) return LibString.ToHexStringFromBytes( oInputData );
                    else return oInputData;
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Queries the printer status. Status is cleared first, so it stays empty on every failure
        /// and in async mode, where the result arrives through RecvStatus. Driver, document and
        /// file ports return NotSupport before anything is queued.
        /// </summary>
        public Int32 GetStatus(ref String Status) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    Status = "";
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                    } else if ( this.m_oCommunication is CommunicationDriver || this.m_oCommunication is CommunicationDocument || this.m_oCommunication is CommunicationFile ) {
                        nRes = (Int32)EnumMLComponentError.NotSupport;
                    } else {
                        if ( this.m_bSync ) {
                            var sStatus = "";
                            nRes = this.GetStatusPrc( out sStatus );
                            Status = sStatus;
                        } else {
                            var oOutParam = new OutParam {
                                MethodType = MethodTypes.GetStatus
                            };
                            lock ( this.m_oOutQueue ) {
                                this.m_oOutQueue.Enqueue( oOutParam );
                            }
                        }
                    }
                } finally {
                    if ( this.m_bIsLog && this.m_bSync ) {
                        var sLogItems = new[] { this.GetNowtimeString(), "GetStatus", nRes.ToString(), Status };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

                return nRes;
            }
        }

        /// <summary>
        /// Returns the status text and hands any nonzero code to
        /// m_oComponentException.ExceptionExecute. It takes no lock itself; the ref overload it
        /// calls does.
        /// </summary>
        public String GetStatus() {
            var sStatue = String.Empty;

            var nRes = this.GetStatus(ref sStatue);
            if ( nRes != 0 ) {
                this.m_oComponentException.ExceptionExecute( nRes, ConvertMLComponentExceptionMessage( nRes ) );
            }

            return sStatue;
        }

        /// <summary>
        /// Sends the cut command of the layout's printer model. The full OutputParam is built
        /// because CutPrc needs the layout's printer model and file version. In async mode the code
        /// arrives through CutStatus.
        /// </summary>
        public Int32 Cut() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                    }
                    // パラメータの作成
                    else {
                        var oOutputParam = this.CreateOutputParam();
                        if ( this.m_bSync ) {
                            nRes = this.CutPrc( oOutputParam );
                        } else {
                            var oOutParam = new OutParam {
                                MethodType = MethodTypes.Cut,
                                OutputParam = oOutputParam
                            };
                            lock ( this.m_oOutQueue ) {
                                this.m_oOutQueue.Enqueue( oOutParam );
                            }
                        }
                    }
                } finally {
                    if ( this.m_bIsLog && this.m_bSync ) {
                        var sLogItems = new[] { this.GetNowtimeString(), "Cut", nRes.ToString() };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

                return nRes;
            }
        }

        /// <summary>
        /// In async mode the cancel goes to its own queue, which DoWork checks before the output
        /// queue. There it clears every pending output request and sends the cancel ahead of them.
        /// Its code arrives through CancelStatus.
        /// </summary>
        public Int32 SendCancel() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                var nRes = 0;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // ポートが開いているかチェック
                    if ( this.m_oCommunication == null ) {
                        nRes = (Int32)EnumMLComponentError.UnopenedCommunicationPort;
                    } else {
                        if ( this.m_bSync ) {
                            nRes = this.SendCancelPrc();
                        } else {
                            var oCanParam = new CanParam();
                            lock ( this.m_oCanQueue ) {
                                this.m_oCanQueue.Enqueue( oCanParam );
                            }
                        }
                    }
                } finally {
                    if ( this.m_bIsLog && this.m_bSync ) {
                        var sLogItems = new[] { this.GetNowtimeString(), "SendCancel", nRes.ToString() };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

                return nRes;
            }
        }

        /// <summary>
        /// Names the printer in the current layout: the color printer's driver name, or the printer
        /// model for other device types. An empty string means no layout or no design settings. It
        /// also means a layout newer than the application when forward-compatible files are
        /// configured as errors.
        /// </summary>
        public String GetPrinter() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    var oMLFile = this.GetLayoutFile();
                    if ( oMLFile == null || oMLFile.DesignSettings == null ) {
                        return String.Empty;
                    }

                    if (MLFile.ApplicationFileVersion < oMLFile.FileVersion
                        && this.m_oMLComponentSettings.IsFileForwardCompatibleError) {
                        return String.Empty;
                    }
                    if ( oMLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter ) {
                        return oMLFile.DesignSettings.ColorPrinterSettings.DriverName;
                    } else {
                        return oMLFile.DesignSettings.PrinterModel;
                    }
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base check under this class's lock and culture switch.
        /// </summary>
        public override Boolean IsColorPrinter() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    return base.IsColorPrinter();
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 with the header layout path. Returns 1 with an empty path when there is no
        /// layout, no header output, or an exception while reading the name. Returns
        /// MismatchedLayoutVersion for a too-new layout when that is configured as an error. A
        /// relative name is rooted with LibString.GetRootedPathFromBasePath against the layout's
        /// full path; an empty name is returned as it is, with 0.
        /// </summary>
        public Int32 GetHeaderLayoutFile(ref String HeadLayout) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    var oMLFile = this.GetLayoutFile();
                    if ( oMLFile == null ) {
                        HeadLayout = String.Empty;
                        return 1;
                    }

                    if ( !oMLFile.InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput ) {
                        HeadLayout = String.Empty;
                        return 1;
                    }

                    if (MLFile.ApplicationFileVersion < oMLFile.FileVersion
                        && this.m_oMLComponentSettings.IsFileForwardCompatibleError) {
                        HeadLayout = String.Empty;
                        return (Int32)EnumMLComponentError.MismatchedLayoutVersion;
                    }

                    // 先頭レイアウトファイル2014-01-15
                    String sHeadLayout;
                    try {
                        sHeadLayout = oMLFile.InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName;

                        if (!String.IsNullOrEmpty( sHeadLayout ) ) {
                            if (!System.IO.Path.IsPathRooted( sHeadLayout ) ) {
                                sHeadLayout = LibString.GetRootedPathFromBasePath(
                                    GetLayoutFullPath( this.m_sLayoutFile ),
                                    sHeadLayout );
                            }
                        }

                        HeadLayout = sHeadLayout;
                        return (Int32)EnumMLComponentError.Success;
                    } catch ( Exception ex ) {
                        HeadLayout = String.Empty;
                        return 1;
                    }
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Tail counterpart of GetHeaderLayoutFile, with the same codes and the same path
        /// resolution.
        /// </summary>
        public Int32 GetTailLayoutFile(ref String TailLayout) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    var oMLFile = this.GetLayoutFile();
                    if ( oMLFile == null ) {
                        TailLayout = String.Empty;
                        return 1;
                    }

                    if ( !oMLFile.InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput ) {
                        TailLayout = String.Empty;
                        return 1;
                    }

                    if (MLFile.ApplicationFileVersion < oMLFile.FileVersion
                        && this.m_oMLComponentSettings.IsFileForwardCompatibleError) {
                        TailLayout = String.Empty;
                        return (Int32)EnumMLComponentError.MismatchedLayoutVersion;
                    }

                    // 後尾レイアウトファイル 2014-01-15
                    String sTailLayout;
                    try {
                        sTailLayout = oMLFile.InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName;

                        if (!String.IsNullOrEmpty( sTailLayout ) ) {
                            if (!System.IO.Path.IsPathRooted( sTailLayout ) ) {
                                sTailLayout = LibString.GetRootedPathFromBasePath(
                                    GetLayoutFullPath( this.m_sLayoutFile ),
                                    sTailLayout );
                            }
                        }

                        TailLayout = sTailLayout;
                        return (Int32)EnumMLComponentError.Success;
                    } catch ( Exception ex ) {
                        TailLayout = String.Empty;
                        return 1;
                    }
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }

        }

        /// <summary>
        /// Fills InputStatus with one comma-separated line per Input object, ordered by InputOrder,
        /// and InputCount with their number. Both are reset first, so on failure the caller sees 0
        /// and null. Returns 0, 1 for no layout, or MismatchedLayoutVersion.
        /// </summary>
        public Int32 GetInputFields(ref Int32 InputCount, ref Object InputStatus) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    InputCount = 0;
                    InputStatus = null;
                    var oList = new List<String>();
                    var oMLFile = this.GetLayoutFile();
                    if ( oMLFile == null ) {
                        return 1;
                    }

                    if (MLFile.ApplicationFileVersion < oMLFile.FileVersion
                        && this.m_oMLComponentSettings.IsFileForwardCompatibleError) {
                        return (Int32)EnumMLComponentError.MismatchedLayoutVersion;
                    }

                    // Other input object types are skipped, and the cast yields the Input subtype
                    // for those that remain.
                    var oInputs =
                        from oObject in oMLFile.InputSettings.InputObjects
                        where ( oObject.InputObjectType == EnumInputObjectType.Input )
                        orderby ( oObject.InputOrder )
                        select ( oObject as TELRIVIA.MLV5.Common.Input.Data.Input );

                    foreach ( var oInput in oInputs )
                        oList.Add( this.GetInputFieldInfo( oInput ) );

                    InputCount = oList.Count;
                    InputStatus = oList.ToArray();
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
                return (Int32)EnumMLComponentError.Success;
            }
        }

        /// <summary>
        /// Writes one field of the string print data by input name. The field's position comes from
        /// PrintFieldInfos.Create, keyed by the input's ObjectID. The current m_sPrnData is split
        /// by data type, padded with empty strings up to that position, updated and joined again.
        /// Returns 1 for no layout, an unknown name, or an input with no position.
        /// </summary>
        public Int32 SetPrnDataField(String Name, String Data) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                    var oMLFile = this.GetLayoutFile();
                    if ( oMLFile == null ) {
                        return 1;
                    }

                    if (MLFile.ApplicationFileVersion < oMLFile.FileVersion
                        && this.m_oMLComponentSettings.IsFileForwardCompatibleError) {
                        return (Int32)EnumMLComponentError.MismatchedLayoutVersion;
                    }

                    var oInputCounter = PrintFieldInfos.Create( oMLFile.InputSettings.InputObjects );

                    var oInput = (
                        from oObject in oMLFile.InputSettings.InputObjects
                        where ( oObject.InputObjectType == EnumInputObjectType.Input ) &&
                              ( oObject.Name == Name )
                        orderby ( oObject.InputOrder )
                        select ( oObject as TELRIVIA.MLV5.Common.Input.Data.Input )
                    ).FirstOrDefault();

                    // When several inputs share the name, the one with the lowest InputOrder wins.
                    if ( oInput == null ) return 1;

                    var nIndex = 0;
                    if ( !oInputCounter.Fields.ContainsKey( oInput.ObjectID ) )
                        return 1;
                    nIndex = oInputCounter.Fields[oInput.ObjectID];

                    var oValues = this.StringToArray( this.m_sPrnData, this.m_ePrnDataType );
                    var nLen = 0;
                    // Example with Tsv data 'a\tb' and position 3: the split gives two values and
                    // the array grows to four. The loop below fills slots 2 and 3 with empty
                    // strings, then slot 3 receives Data, giving a, b, empty, Data before joining.
                    if ( oValues == null ) { // Null or ""
                        oValues = new String[nIndex + 1];
                        for ( var nLoop = 0 ; nLoop < oValues.Length ; nLoop++ )
                            oValues[nLoop] = String.Empty;
                    } else {
                        nLen = oValues.Length;
                        if ( nLen < ( nIndex + 1 ) )
                            Array.Resize<String>( ref oValues, nIndex + 1 );
                    }

                    for ( var nLoop = nLen ; nLoop <= nIndex ; nLoop++ )
                        oValues[nLoop] = String.Empty;

                    oValues[nIndex] = Data;

                    // The string form becomes current and the array form is dropped, so rows set
                    // earlier with SetPrnDataArray or SetPrnDataRow are discarded.
                    this.m_sPrnData = this.ArrayToString( oValues, (PrnDataTypesBase)this.m_ePrnDataType );
                    this.m_oPrnDataArray = null;

                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
                return (Int32)EnumMLComponentError.Success;
            }
        }

        /// <summary>
        /// Returns a copy of the rows, so changes to it do not reach the stored list. Returns null
        /// while the array form is not in use.
        /// </summary>
        public String[] GetPrnDataArray() {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if ( this.m_oPrnDataArray == null )
                        return null;
                    return this.m_oPrnDataArray.ToArray();
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the caller's rows into a new list and clears the string form. A null argument
        /// leaves any existing array in place but still clears the string form.
        /// </summary>
        public Int32 SetPrnDataArray(ref String[] PrnDataArray) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if ( PrnDataArray != null ) {
                        this.m_oPrnDataArray = new List<String>();
                        foreach ( var sValue in PrnDataArray )
                            this.m_oPrnDataArray.Add( sValue );
                    }
                    this.m_sPrnData = String.Empty;
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
                return (Int32)EnumMLComponentError.Success;
            }
        }

        /// <summary>
        /// Loads and checks a license file for this component. The stored license is cleared first,
        /// so any failure leaves none, and OpenPort then reports NoLicense where it needs one.
        /// Success returns 0, because ConvertAuthenticateResult maps Success to 0.
        /// </summary>
        public Int32 Authenticate(String Key, String LocalPath) {
            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    this.m_oLicenseInformation = null;

                    String licenseFilePath;
                    // Without LocalPath the file is the component's .lic file beside the executing
                    // assembly. For component types without a license name,
                    // GetAuthenticateFilePath throws NotSupportedException, which ends here as
                    // NotExistLicenseFile.
                    try {
                        // ライセンスファイルのパスを取得する
                        licenseFilePath = this.GetAuthenticateFilePath( LocalPath );
                    } catch ( Exception exc ) {
                        // ライセンスファイルのパスが取得できない場合は、ファイルが存在しないとみなす
                        return ( (Int32)EnumMLComponentError.NotExistLicenseFile);
                    }

                    LicenseInformation licenseInfo;
                    var result = TELRIVIA.MLV5.Common.Authenticate.Reader.Read( licenseFilePath, out licenseInfo );
                    var resultCode = ConvertAuthenticateResult( result );
                    if (result != EnumAuthenticateResult.Success) {
                        // ライセンスファイルが読み込めなかったので終了
                        return (resultCode);
                    }

                    String applicationName;
                    try {
                        // アプリケーション名を取得する
                        applicationName = this.GetAuthenticateAppName();
                    } catch ( Exception exc ) {
                        // アプリケーション名が取得できない場合は、誤った認証情報であると見なす
                        return ( (Int32)EnumMLComponentError.MismatchedLicenseApplication);
                    }

                    // The key and the application name are checked against the loaded file. Only a
                    // Success result stores the license; other results are converted and returned.
                    result = licenseInfo.DoValidate( Key, applicationName );

                    if ( result == EnumAuthenticateResult.Success ) {
                        this.m_oLicenseInformation = licenseInfo;
                    }  else {
                        resultCode = ConvertAuthenticateResult( result );
                    }

                    return ( resultCode );
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }
        }

        #endregion

        #region "スタティック メソッド"

        /// <summary>
        /// Lists Bluetooth devices through CommunicationBluetooth within the given timeout. The
        /// lock and culture switch surround the call, and it works whether or not a port is open.
        /// </summary>
        public Object EnumerateBluetoothDevices(Int32 Timeout) {
            Object oResult = null;

            lock ( this.m_oLock ) {
                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    oResult = CommunicationBluetooth.EnumerateBluetoothDevices( Timeout );
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Pairs with a Bluetooth device by address and PIN. It is refused with
        /// OpenedCommunicationPort while a port is open. A nonzero result goes through
        /// ConvertCommunicationError, and 0 stays 0.
        /// </summary>
        public Int32 AuthenticateBluetoothDevice(String Address, String PIN, Int32 Timeout) {


            lock ( this.m_oLock ) {
                Int32 nRes;

                var bChanged = false;
                try {
                    bChanged = this.m_oCultureController.ChangeCurrentThreadCultureToMLCulture();

                    // ポートを開いたままの認証は試みない
                    if ( this.m_oCommunication != null ) {
                        nRes = (Int32)EnumMLComponentError.OpenedCommunicationPort;
                        return nRes;
                    }
                nRes = CommunicationBluetooth.Authenticate( Address, PIN, Timeout );
                if( nRes != 0 )
                    nRes = ConvertCommunicationError( nRes );
                } finally {
                    if ( bChanged ) {
                        this.m_oCultureController.RestoreCurrentThreadCulture();
                    }
                }

    	        return nRes;
            }
        }

        #endregion

        #region "共有プロパティ"

        /// <summary>
        /// Static, so every instance in the process shares one CommonSettings. LoadCommonSettings
        /// loads it once under this lock.
        /// </summary>
        private static Object m_oSyncCommonSettings = new Object();
        private static CommonSettings m_oCommonSettings = null;

        /// <summary>
        /// The setter replaces the shared instance for every controller in the process.
        /// </summary>
        internal static CommonSettings CommonSettings {
            get { return m_oCommonSettings; }
            set { m_oCommonSettings = value; }
        }
        #endregion

        /// <summary>
        /// Appends one row to the array form, creating the list when needed, and clears the string
        /// form. Returns the new row's index, so the first row on an empty array gets 0. It takes
        /// no lock.
        /// </summary>
        internal virtual Int32 SetPrnDataRow(String RowData) {
            if ( this.m_oPrnDataArray == null )
                this.m_oPrnDataArray = new List<String>( );
            this.m_oPrnDataArray.Add( RowData );
            this.m_sPrnData = String.Empty;
            return this.m_oPrnDataArray.Count - 1;
        }

        #region "共有メソッド"

        /// <summary>
        /// Only stores the values. The trace log handler is built from them at the next successful
        /// OpenPort.
        /// </summary>
        internal void SetPrintTraceLogSettings(bool IsEnable, string FolderPath)
        {
            m_bIsEnablePrintTraceLog = IsEnable;
            m_sPrintTraceLogFolderPath = FolderPath;
        }

        /// <summary>
        /// Checked inside the static lock, so concurrent constructions load the embedded settings
        /// and language resources once. The resource names depend on the component type. MLWatch
        /// throws InvalidOperationException and other types throw NotImplementedException, but only
        /// while nothing has been loaded yet.
        /// </summary>
        private void LoadCommonSettings() {
            lock ( m_oSyncCommonSettings ) {
                if ( ComponentController.CommonSettings == null ) {
                    var sSettingResource = String.Empty;
                    var sLanguageResource = String.Empty;

                    switch ( ComponentType ) {
                        case EnumComponentType.MLWatch:
                            throw new InvalidOperationException( );
                        case EnumComponentType.MLComponent:
                            sSettingResource = "TELRIVIA.MLComponent.Common.CommonSettings.CommonSettings.bin";
                            sLanguageResource = "TELRIVIA.MLComponent.Common.CommonSettings.ja.CommonSettingsLanguage.xml";
                            ComponentController.CommonSettings = this.LoadCommonSettings( sSettingResource, sLanguageResource );
                            break;
                        case EnumComponentType.MLWebComponent:
                            sSettingResource = "TELRIVIA.MLWebComponent.Common.CommonSettings.CommonSettings.bin";
                            sLanguageResource = "TELRIVIA.MLWebComponent.Common.CommonSettings.ja.CommonSettingsLanguage.xml";
                            ComponentController.CommonSettings = this.LoadCommonSettings( sSettingResource, sLanguageResource );
                            break;
                        default:
                            throw new NotImplementedException( );
                    }
                }
            }
        }

        private Boolean AnalyzeSetting(String sSetting) {
            if ( String.IsNullOrEmpty( sSetting ) )
                return false;

            sSetting = sSetting.TrimEnd();

            // COM form is 'COM<n>:<baud>,<parity>,<bits>,<stop>'. 'COM3:9600,e,7,1.5' stores port
            // 'COM3', 9600, Parity.Even, 7 and StopBits.OnePointFive. The colon must not be the
            // last character, the port number must be 1 to 32767, and there must be exactly four
            // items.
            if ( sSetting.Length >= 3 && sSetting.Substring( 0, 3 ) == "COM" ) // COM
            {
                var nCOMPos = sSetting.IndexOf( ":" );
                if ( nCOMPos == -1 || nCOMPos >= sSetting.Length - 1 )
                    return false;
                var nCOMPort = 0;
                if ( !int.TryParse( sSetting.Substring( 3, nCOMPos - 3 ), out nCOMPort ) )
                    return false;
                if ( nCOMPort < 1 || nCOMPort > 32767 )
                    return false;

                sSetting = sSetting.Substring( nCOMPos + 1 );
                var sCOMSettings = sSetting.Split( ',' );
                if ( sCOMSettings.Length != 4 )
                    return false;

                var nBaudRate = 0;
                if ( !int.TryParse( sCOMSettings[0], out nBaudRate ) )
                    return false;
                // Only these six baud rates pass; any other number makes the setting invalid.
                if ( nBaudRate != 4800 && nBaudRate != 9600 && nBaudRate != 19200 && nBaudRate != 38400 &&
                    nBaudRate != 57600 && nBaudRate != 115200 )
                    return false;

                var sParity = sCOMSettings[1];
                if ( String.IsNullOrEmpty( sParity ) )
                    return false;
                // Parity is trimmed and lower-cased, so 'N' and ' e ' pass. Stop bits are trimmed
                // but compared as text, so '1.0' fails.
                sParity = sParity.Trim();
                sParity = sParity.ToLower();
                var eParity = Parity.None;
                if ( sParity == "n" )
                    eParity = Parity.None;
                else if ( sParity == "e" )
                    eParity = Parity.Even;
                else if ( sParity == "o" )
                    eParity = Parity.Odd;
                else
                    return false;

                var nDataBits = 0;
                if ( !int.TryParse( sCOMSettings[2], out nDataBits ) )
                    return false;
                if ( nDataBits != 7 && nDataBits != 8 )
                    return false;

                var sStopbits = sCOMSettings[3];
                if ( String.IsNullOrEmpty( sCOMSettings[3] ) )
                    return false;
                sStopbits = sStopbits.Trim();
                var eStopBits = StopBits.None;
                if ( sStopbits == "1" )
                    eStopBits = StopBits.One;
                else if ( sStopbits == "1.5" )
                    eStopBits = StopBits.OnePointFive;
                else if ( sStopbits == "2" )
                    eStopBits = StopBits.Two;
                else
                    return false;

                this.m_sPortType = "COM";
                this.m_sComPort = String.Format( "COM{0}", nCOMPort );
                this.m_nBaudRate = nBaudRate;
                this.m_eParity = eParity;
                this.m_nDataBits = nDataBits;
                this.m_eStopBits = eStopBits;
            } else if ( sSetting.Length >= 3 && sSetting.Substring( 0, 3 ) == "LAN" ) // LAN
              {
                sSetting = sSetting.Substring( 3 );
                sSetting = sSetting.TrimStart();
                if ( String.IsNullOrEmpty( sSetting ) || sSetting[0] != ':' ) // ":"がない場合
                    return false;
                sSetting = sSetting.Substring( 1 );
                sSetting = sSetting.TrimStart();
                var sLANSettings = sSetting.Split( ',' );

                if ( sLANSettings.Length < 1 || sLANSettings.Length > 3 )
                    return false;

                var sIPAddress = sLANSettings[0].Split( '.' );
                if ( sIPAddress.Length != 4 )
                    return false;

                var nIPAddress = new Int32[4];

                for ( var nNumIPAddress = 0 ; nNumIPAddress < 4 ; nNumIPAddress++ ) {
                    if ( !int.TryParse( sIPAddress[nNumIPAddress], out nIPAddress[nNumIPAddress] ) )
                        return false;

                    if ( nIPAddress[nNumIPAddress] < 0 || nIPAddress[nNumIPAddress] > 255 )
                        return false;
                }

                if ( nIPAddress[0] == 0 && nIPAddress[1] == 0 && nIPAddress[2] == 0 && nIPAddress[3] == 0 )
                    return false;

                if ( nIPAddress[0] == 255 && nIPAddress[1] == 255 && nIPAddress[2] == 255 && nIPAddress[3] == 255 )
                    return false;

                var sIP = String.Format( "{0}.{1}.{2}.{3}", nIPAddress[0], nIPAddress[1], nIPAddress[2], nIPAddress[3] );
                var nLanPort1 = -1;
                if ( sLANSettings.Length >= 2 && !int.TryParse( sLANSettings[1], out nLanPort1 ) )
                    return false;
                var nLanPort2 = -1;
                if ( sLANSettings.Length >= 3 && !int.TryParse( sLANSettings[2], out nLanPort2 ) )
                    return false;

                this.m_sPortType = "LAN";
                this.m_sIpAddress = sIP;
                this.m_nLanPort1 = nLanPort1;
                this.m_nLanPort2 = nLanPort2;
            } else if ( sSetting.Length >= 4 && sSetting.Substring( 0, 4 ) == "DRVX" ) // DRVX
              {
                // DRVX is tested before DRV because a DRVX setting also starts with 'DRV'. With
                // the tests the other way round, 'DRVX:name' would fail, since the character after
                // 'DRV' would be 'X' rather than ':'.
                sSetting = sSetting.Substring( 4 );
                sSetting = sSetting.TrimStart();
                if ( String.IsNullOrEmpty( sSetting ) || sSetting[0] != ':' ) // ":"がない場合
                    return false;
                sSetting = sSetting.Substring( 1 );
                sSetting = sSetting.TrimStart();
                // The driver name is all text after the colon, trimmed. Because it is never split,
                // it may contain commas.
                var sDrivername = sSetting;
                sDrivername = sDrivername.Trim();
                if ( String.IsNullOrEmpty( sDrivername ) )
                    return false;

                this.m_sPortType = "DRVX";
                this.m_sDrivername = sDrivername;
            } else if ( sSetting.Length >= 3 && sSetting.Substring( 0, 3 ) == "DRV" ) // DRV
              {
                sSetting = sSetting.Substring( 3 );
                sSetting = sSetting.TrimStart();
                if ( String.IsNullOrEmpty( sSetting ) || sSetting[0] != ':' ) // ":"がない場合
                    return false;
                sSetting = sSetting.Substring( 1 );
                sSetting = sSetting.TrimStart();
                var sDrivername = sSetting;
                sDrivername = sDrivername.Trim();
                if ( String.IsNullOrEmpty( sDrivername ) )
                    return false;

                this.m_sPortType = "DRV";
                this.m_sDrivername = sDrivername;
            } else if ( sSetting.Length >= 4 && sSetting.Substring( 0, 4 ) == "FILE" ) // FILE
              {
                // FILE form is 'FILE:<name>,<mode>' with mode 0 or 1. The text is split on commas,
                // so a file name that contains a comma gives more than two parts and is refused.
                sSetting = sSetting.Substring( 4 );
                sSetting = sSetting.TrimStart();
                if ( String.IsNullOrEmpty( sSetting ) || sSetting[0] != ':' ) // ":"がない場合
                    return false;
                sSetting = sSetting.Substring( 1 );
                sSetting = sSetting.TrimStart();
                var sFileSettings = sSetting.Split( ',' );
                if ( sFileSettings.Length != 2 )
                    return false;

                var sFileName = sFileSettings[0];
                sFileName = sFileName.Trim();
                if ( String.IsNullOrEmpty( sFileName ) )
                    return false;

                var nFileMode = 0;
                if ( !int.TryParse( sFileSettings[1], out nFileMode ) )
                    return false;
                if ( nFileMode != 0 && nFileMode != 1 )
                    return false;

                this.m_sPortType = "FILE";
                this.m_sFilename = sFileName;
                this.m_nFilemode = nFileMode;
            } else if ( sSetting.Length >= 3 && sSetting.Substring( 0, 3 ) == "USB" ) // USB
              {
                // USB form is 'USB:[<model or serial>][,<serial>]', and 'USB:' alone leaves PID
                // and serial empty. With one item, a model known to the printer manager supplies
                // its USB product ID, and an unknown name is taken as a serial number. With two
                // items the first must be a known, non-empty model and the second is the serial
                // number.
                sSetting = sSetting.Substring( 3 );
                sSetting = sSetting.TrimStart();
                if ( String.IsNullOrEmpty( sSetting ) || sSetting[0] != ':' ) // ":"がない場合
                    return false;
                sSetting = sSetting.Substring( 1 );
                sSetting = sSetting.TrimStart();
                var sPIDAndSerialNo = sSetting.Split( ',' );

                if ( sPIDAndSerialNo.Length < 1 || sPIDAndSerialNo.Length > 2 )
                    return false;

                var sPID = String.Empty;
                var sSerialNo = String.Empty;

                if ( !String.IsNullOrEmpty( sSetting ) ) {
                    if ( sPIDAndSerialNo.Length >= 1 ) {
                        var sPrinterModel = sPIDAndSerialNo[0];
                        var bPrinterModelDefine = ( sPIDAndSerialNo.Length >= 2 ) ? true : false;
                        if ( bPrinterModelDefine && String.IsNullOrEmpty( sPrinterModel ) )
                            return false;

                        this.m_oPrinterManager.EnablePrinterDriver = false;
                        var oPrinterObject = this.m_oPrinterManager.Printers[sPrinterModel];
                        if ( oPrinterObject == null ) {
                            if ( bPrinterModelDefine )
                                return false;

                            sSerialNo = sPrinterModel;
                        } else {
                            sPID = oPrinterObject.PrinterInfo.MLComponent.USBProductID;
                            // A known model without a USB product ID makes the whole setting
                            // invalid.
                            if ( String.IsNullOrEmpty( sPID ) )
                                return false;
                        }
                    }
                }

                if ( !String.IsNullOrEmpty( sSetting ) && sPIDAndSerialNo.Length >= 2 )
                    sSerialNo = sPIDAndSerialNo[1];

                this.m_sPortType = "USB";
                this.m_sPID = sPID;
                this.m_sSerialNumber = sSerialNo;
            } else if ( sSetting.Length >= 2 && sSetting.Substring( 0, 2 ) == "BT" ) // Bluetooth
              {
                // BT form is 'BT:<address>'. The address is only trimmed and checked for emptiness
                // here.
                sSetting = sSetting.Substring( 2 );
                sSetting = sSetting.TrimStart();
                if ( String.IsNullOrEmpty( sSetting ) || sSetting[0] != ':' ) // ":"がない場合
                    return false;
                sSetting = sSetting.Substring( 1 );
                sSetting = sSetting.TrimStart();

                var sAddress = sSetting;
                sAddress = sAddress.Trim();
                if ( String.IsNullOrEmpty( sAddress ) )
                    return false;

                this.m_sPortType = "BT";
                this.m_sBluetoothDeviceAddress = sAddress;
            } else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unknown values fall back to Status3, although the Protocol setter admits only the two
        /// mapped values.
        /// </summary>
        private Communication.Protocols ConvertProtocols(Protocols eProtocol) {
            switch ( eProtocol ) {
                case Protocols.Status3:
                    return Communication.Protocols.Status3;
                case Protocols.Status4:
                    return Communication.Protocols.Status4;
                default:
                    return Communication.Protocols.Status3;
            }
        }
        /// <summary>
        /// Snapshot of every print setting at call time. Derived values are computed now: the
        /// layout path, the loaded layout, the Offset text, the header and tail paths, and the tax
        /// rate. The data array is copied with ToArray, while the three global file info lists are
        /// passed as the same objects.
        /// </summary>
        private OutputParam CreateOutputParam() {
            return new OutputParam {
                StatusID = this.m_nStatusID,
                JobName = this.ConvertNullString( this.m_sJobName ),
                LayoutPath = GetLayoutFullPath( this.m_sLayoutFile ),
                LayoutFile = this.GetLayoutFile(),
                PrnDataType = this.m_ePrnDataType,
                PrnData = this.ConvertNullString( this.m_sPrnData ),
                PrnDataArray = ( this.m_oPrnDataArray == null ? null : this.m_oPrnDataArray.ToArray() ),
                Darkness = this.m_sDarkness,
                Speed = this.ConvertNullString( this.m_sSpeed ),
                Offset = this.ConvertNullString( this.Offset ),
                OffsetX = this.m_nOffsetX,
                OffsetY = this.m_nOffsetY,
                MultiCut = this.m_nMultiCut,
                SortMark = this.m_bSortMark,
                EjectCut = this.m_bEjectCut,
                HeaderTailSetting = this.m_bHeaderTailSetting,
                HeaderFile = this.ConvertNullString( this.HeaderFile ),
                TailFile = this.ConvertNullString( this.TailFile ),
                Formoverlay = this.m_eFormoverlay,
                LayoutNameCaption = this.ConvertNullString( this.m_sLayoutNameCaption ),
                TotalQtyCaption = this.m_nTotalQtyCaption,
                TaxRate = this.GetPrintTaxRate(this.m_oMLComponentSettings),
                OutCutType = this.m_eOutCut,
                GlobalHeadTailFileInfos = this.m_oGlobalHeadTailFileInfos,
                GlobalTableFileInfos = this.m_oGlobalTableFileInfos,
                GlobalCheckTableFileInfos = this.m_oGlobalCheckTableFileInfos
            };
        }

        /// <summary>
        /// Returns null only for the empty string. Otherwise it splits by the PrnDataType property:
        /// Tsv on tabs, Prn on single spaces, Csv through AnalyzeDelimitedText. Two adjacent spaces
        /// in Prn data therefore give an empty value between them.
        /// </summary>
        private String[] StringToArray(String sPrnData, PrnDataTypes ePrnDataType) {
            if ( sPrnData == String.Empty )
                return null;

            if ( this.PrnDataType == PrnDataTypes.Tsv ) return sPrnData.Split( '\t' );
            else if ( this.PrnDataType == PrnDataTypes.Prn ) return sPrnData.Split( ' ' );
            else {
                var oArray = new String[0];
                this.AnalyzeDelimitedText( sPrnData, out oArray );
                return oArray.ToArray();
            }
        }
        /// <summary>
        /// Carries the inputs to the print work and brings its code back. OutputPrc reads Result
        /// after the work has finished, or after Join for the STA thread.
        /// </summary>
        private class PrintThreadArgument {
            public ComponentControllerBase.OutputTypes OutputType { get; set; }
            public OutputParam OutputParam { get; set; }
            public Int32 Result { get; set; }
        }

        /// <summary>
        /// Thread entry for the print work. It sets the ML default culture on the running thread,
        /// which may be a new STA thread, then stores the result in the argument.
        /// </summary>
        private void DoworkPrintThread(object parameter) {
            Thread.CurrentThread.CurrentCulture = LibCulture.GetMLDefaultCulture( );
            if ( !( parameter is PrintThreadArgument ) ) {
                throw new ArgumentException( );
            }
            var args = parameter as PrintThreadArgument;
            var eOutputType = args.OutputType;
            var oOutputParam = args.OutputParam;

            args.Result = this.DoworkPrintThread( eOutputType, oOutputParam );
        }

        /// <summary>
        /// Checks one print request and prints it, returning 0 or an error code. The checks run in
        /// this order: open port, layout present, bad bitmap detection, file version, symbol
        /// support in document mode, printer type against port type, header or tail file, and
        /// overlay and array rules for layouts. Only then is the print file built and sent.
        /// </summary>
        private int DoworkPrintThread(
            ComponentControllerBase.OutputTypes eOutputType, OutputParam oOutputParam) {
            // ポートが開いているか
            if ( this.m_oCommunication == null ) {
                return (Int32)EnumMLComponentError.UnopenedCommunicationPort;
            }

            // ファイルがあるか
            if ( !System.IO.File.Exists( oOutputParam.LayoutPath ) || oOutputParam.LayoutFile == null ) {
                // 51 covers both a missing file at LayoutPath and a layout that did not load.
                return 51;
            }

            // 不正黒ビットマップのマージを検出するか
            if (oOutputParam.LayoutFile.InputSettings.PrintOperationSettings.OtherSettings.IsDetectBadBitmap) {
                if (BitmapCheck.IsValidateBitmapBlack()) {
                    return (Int32)EnumMLComponentError.DetectBadBlackBitmap;
                }
            }

            if (MLFile.ApplicationFileVersion < oOutputParam.LayoutFile.FileVersion
                && this.m_oMLComponentSettings.IsFileForwardCompatibleError) {
                return (Int32)EnumMLComponentError.MismatchedLayoutVersion;
            }
            if (!Library.CheckCreateSymbolObject()
                && this.m_oCommunication is CommunicationDocument) { //ドキュメントモードでQR/CODEBARが使われ、QR/CODEBARが出力できない環境
                return (Int32)EnumMLComponentError.FailCreateSymbol;
            }

            // Two pairs are allowed: document mode with a color printer layout, and a non-document
            // port with a thermal transfer layout. Document mode with a thermal layout, or a LAN
            // port with a color layout, falls into the branch below, which returns the
            // incompatible-printer code for the output kind.
            if ( this.m_oCommunication is CommunicationDocument && // ドキュメントモードでカラープリンターの場合
                oOutputParam.LayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter ) {
                // 正常処理へ
            } else if ( this.m_oCommunication is CommunicationDocument ||
                oOutputParam.LayoutFile.DesignSettings.DeviceType != EnumDeviceType.ThermalTransferPrinter ) { // ドキュメントモードか熱転写プリンターではない場合
                if ( eOutputType == OutputTypes.Layout ) {
                    return (Int32)EnumMLComponentError.PrinterTypeIncompatibleForPrintLayout;
                } else if ( eOutputType == OutputTypes.Header ) {
                    return (Int32)EnumMLComponentError.PrinterTypeIncompatibleForOutputHeader;
                } else if ( eOutputType == OutputTypes.Tail ) {
                    return (Int32)EnumMLComponentError.PrinterTypeIncompatibleForOutputTail;
                } else {
                    // Output types other than Layout, Header and Tail are written to LastError and
                    // the event log and reported as 201.
                    try {
                        throw new InvalidOperationException( "The printer type of ML file can not be printed in current communication type, like 151, 152 or 153. But this MLFile type is not Layout, Header, nor Tail." );
                    } catch ( Exception ex ) {
                        this.LastError = ex;
                        EventLog.TryWriteEntry( this.LastError, EventLogEntryType.Warning );
                    }
                    return 201;
                }
            }

            // 820 covers both a layout without header output and an empty header file name. A
            // relative name is resolved against LayoutPath before the existence test.
            if ( eOutputType == OutputTypes.Header ) {
                if ( !oOutputParam.LayoutFile.InputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput ) {
                    return 820;
                }
                var sHeaderFileName = oOutputParam.LayoutFile.InputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName;
                if ( String.IsNullOrEmpty( sHeaderFileName ) ) {
                    return 820;
                }
                if ( !System.IO.Path.IsPathRooted( sHeaderFileName ) ) {
                    sHeaderFileName = LibString.GetRootedPathFromBasePath( oOutputParam.LayoutPath, sHeaderFileName );
                }
                if ( !System.IO.File.Exists( sHeaderFileName ) ) {
                    return (Int32)EnumMLComponentError.NotExistHeaderLayoutFile;
                }
            }

            // The tail checks mirror the header checks, with 821 in place of 820.
            if ( eOutputType == OutputTypes.Tail ) {
                if ( !oOutputParam.LayoutFile.InputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput ) {
                    return 821;
                }
                var sTailFileName = oOutputParam.LayoutFile.InputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName;
                if ( String.IsNullOrEmpty( sTailFileName ) ) {
                    return 821;
                }
                if ( !System.IO.Path.IsPathRooted( sTailFileName ) ) {
                    sTailFileName = LibString.GetRootedPathFromBasePath( oOutputParam.LayoutPath, sTailFileName );
                }
                if ( !System.IO.File.Exists( sTailFileName ) ) {
                    return (Int32)EnumMLComponentError.NotExistTailLayoutFile;
                }
            }
            if ( eOutputType == OutputTypes.Layout ) {
                // Saving or loading a form overlay is refused for both-side and multiple layouts,
                // with FormoverlayOperationNotSupported.
                if ( oOutputParam.Formoverlay == FormoverlayTypes.Save || oOutputParam.Formoverlay == FormoverlayTypes.Load ) {
                    if ( oOutputParam.LayoutFile.DesignSettings.PrinterBothSide ) {
                        return (Int32)EnumMLComponentError.FormoverlayOperationNotSupported;
                    }
                    if ( oOutputParam.LayoutFile.DesignSettings.MultipleSettings.IsMultiple ) {
                        return (Int32)EnumMLComponentError.FormoverlayOperationNotSupported;
                    }
                }
                // 804 is returned for array data on serial, TCP/IP, USB and Bluetooth ports unless
                // the layout is multiple. Driver, document and file ports accept array data with
                // any layout.
                if (!(this.m_oCommunication is CommunicationDriver
                    || this.m_oCommunication is CommunicationDocument
                    || this.m_oCommunication is CommunicationFile)
                    && ( oOutputParam.PrnDataArray != null && oOutputParam.PrnDataArray.Length > 0 )
                    && !(oOutputParam.LayoutFile.DesignSettings.MultipleSettings.IsMultiple) ) {
                    return 804;
                }
            }

            try {
                TELRIVIA.MLV5.Common.Printer.Printer oPrinter = null;
                try {
                    // For color printer layouts, drivers are enabled and the layout's PrinterModel
                    // is overwritten with the driver name from the setting before the lookup. A
                    // lookup that throws is treated like a missing printer, and both return 52.
                    this.m_oPrinterManager.EnablePrinterDriver = ( oOutputParam.LayoutFile.DesignSettings.DeviceType == (EnumDeviceType.ColorPrinter) );
                    if ( oOutputParam.LayoutFile.DesignSettings.DeviceType == (EnumDeviceType.ColorPrinter) ) {
                        oOutputParam.LayoutFile.DesignSettings.PrinterModel = this.m_sDrivername;
                    }
                    oPrinter = this.m_oPrinterManager.Printers[oOutputParam.LayoutFile.DesignSettings.PrinterModel];
                } catch {
                    oPrinter = null;
                }

                if ( oPrinter == null ) {
                    return 52;
                }

                MemoryMappedFile mappedFile = null;
                try {
                    // The print file goes into a memory-mapped file of 1024 * 1000 = 1,024,000
                    // bytes with a random name. It is disposed in the finally below on every path.
                    mappedFile = MemoryMappedFile.CreateNew( Path.GetRandomFileName(), 1024 * 1000 );
                    Int32 nQuantityOfLabels;
                    var bSheetError = false;
                    // The sheet-count error flag applies to layout output only, never to header or
                    // tail output.
                    if ( eOutputType == (OutputTypes.Layout) && this.m_oMLComponentSettings != null && this.m_oMLComponentSettings.IsSheetCountError) {
                        bSheetError = true;
                    }
                    // The string overload is used when the array is null or empty; the array
                    // overload also receives the output type. Both report the label count used
                    // when TotalQtyCaption is 0, and any nonzero code is returned at once.
                    if ( oOutputParam.PrnDataArray == null || oOutputParam.PrnDataArray.Length == 0 ) {
                        var nRes = this.CreatePrintFile( ref mappedFile, oOutputParam.LayoutFile, oOutputParam.PrnData, (PrnDataTypesBase)oOutputParam.PrnDataType, bSheetError, out nQuantityOfLabels );
                        if ( nRes != (Int32)EnumMLComponentError.Success )
                            return nRes;
                    } else {
                        var result = this.CreatePrintFile( ref mappedFile, oOutputParam.LayoutFile, oOutputParam.PrnDataArray, (PrnDataTypesBase)oOutputParam.PrnDataType, bSheetError, eOutputType, out nQuantityOfLabels );
                        if ( result != (Int32)EnumMLComponentError.Success )
                            return result;
                    }

                    try {
                        // The base and system print times are set to the same instant, kept in
                        // LastPrintedBaseDateTime and LastPrintedSystemDateTime, and both handed
                        // to CreatePrinterCommandProc.
                        var systemDateTime = DateTime.Now;
                        this.LastPrintedBaseDateTime = systemDateTime;
                        this.LastPrintedSystemDateTime = systemDateTime;

                        var AsyncProcess = new CreatePrinterCommandProc(new CancellationToken?(), oOutputParam.LayoutPath, oOutputParam.LayoutFile,
                                String.Empty, null, mappedFile, this.LastPrintedBaseDateTime.Value, this.LastPrintedSystemDateTime.Value, this.m_sDrivername,
                                this.m_oPrinterManager, oPrinter, false, string.Empty, false, null, true, true, null,
                                false, false, true, false, -1, -1, null, null, false);
                        AsyncProcess.PrintHistoryHandler = this.PrintHistoryHandler;
                        AsyncProcess.TraceLogHandler = m_oTraceLogHandler;
                        AsyncProcess.WinFontLogHandler = m_oWinFontLogHandler;
                        AsyncProcess.WinFontLogDrawingNumOfTimes = m_nWinFontLogDrawingNumOfTimes;
                        // Integer codes for the print info: output kind 0 for layout, 1 for
                        // header, 2 for tail. Overlay None is 0, Save 1, Load 2 and anything else
                        // 3; cut Off is 0, On 1 and anything else 2. HeaderTailSetting passes only
                        // for driver and document ports. A TotalQtyCaption of 0 is replaced by
                        // nQuantityOfLabels, so 0 with 25 labels passes 25.
                        AsyncProcess.MLComponentPrintInfo = new MLComponentPrintInfo(
                            (eOutputType == OutputTypes.Layout) ? 0 :
                                (eOutputType == OutputTypes.Header) ? 1 : 2,
                            oOutputParam.StatusID, oOutputParam.JobName,
                            oOutputParam.Darkness, oOutputParam.Speed,
                            oOutputParam.OffsetX, oOutputParam.OffsetY,
                            oOutputParam.MultiCut, oOutputParam.SortMark,
                            oOutputParam.EjectCut,
                            ( ( this.m_oCommunication is CommunicationDriver ) || ( this.m_oCommunication is CommunicationDocument ) ) ? oOutputParam.HeaderTailSetting : false,
                            ( oOutputParam.Formoverlay == FormoverlayTypes.None ) ? 0 : (
                                ( oOutputParam.Formoverlay == FormoverlayTypes.Save ) ? 1 : (
                                ( oOutputParam.Formoverlay == FormoverlayTypes.Load ) ? 2 : 3 ) ),
                            oOutputParam.LayoutNameCaption, ( oOutputParam.TotalQtyCaption == 0 ) ? nQuantityOfLabels : oOutputParam.TotalQtyCaption,
                            oOutputParam.TaxRate,
                            ( oOutputParam.OutCutType == OutCutTypes.Off ) ? 0 : (
                             ( oOutputParam.OutCutType == OutCutTypes.On ) ? 1 : 2 ),
                            ComponentController.CommonSettings,
                            this.m_sPortType,
                            this.m_oMLComponentSettings.AlternativeFont,
                            this.m_oMLComponentSettings.IsFileForwardCompatibleError,
                            this.m_oMLComponentSettings.IsGraphicCommandConvert,
                            oOutputParam.GlobalHeadTailFileInfos,
                            oOutputParam.GlobalTableFileInfos,
                            oOutputParam.GlobalCheckTableFileInfos
                        );

                        // On failure the last recorded error key decides the code through
                        // MLComponentErrorConverter, and with no keys the result is 202. Codes 201
                        // and 202 from the converter are also written to the event log together
                        // with the key.
                        if ( AsyncProcess.Run() != EnumResult.Success ) {
                            if ( AsyncProcess.PrintErrorCorection == null || AsyncProcess.PrintErrorCorection.Count == 0 ) {
                                try {
                                    throw new InvalidOperationException( "The CreatePrinterCommandProc.Run method is failed, but the causes are not detected." );
                                } catch ( Exception ex ) {
                                    this.LastError = ex;
                                    EventLog.TryWriteEntry( this.LastError, EventLogEntryType.Warning );
                                }
                                return 202;
                            }
                            var sKeys = AsyncProcess.PrintErrorCorection[AsyncProcess.PrintErrorCorection.Count - 1];
                            var nRes = MLComponentErrorConverter.ConvertPrintError( sKeys );
                            if ( nRes == 201 || nRes == 202 ) {
                                try {
                                    throw new InvalidOperationException( String.Format( "The CreatePrinterCommandProc.Run method is failed, but the error code is not defined. The key value is \"{0}\".", sKeys ) );
                                } catch ( Exception ex ) {
                                    this.LastError = ex;
                                    EventLog.TryWriteEntry( this.LastError, EventLogEntryType.Warning );
                                }
                            }
                            return nRes;
                        } else if ( !( this.m_oCommunication is CommunicationDocument ) ) {
                            if ( this.m_oCommunication is CommunicationUsb ) {
                                this.m_oCommunication.OutputAckCheck = false;
                            } else if ( this.m_oCommunication is CommunicationTcpIp && this.m_oCommunication.Protocol == Communication.Protocols.Status4 ) {
                                this.m_oCommunication.OutputAckCheck = false;
                            } else
                                this.m_oCommunication.OutputAckCheck = true;

                            try {
                                var nFrontAckCount = 0;
                                // StartDoc and EndDoc bracket every command of the job. EndDoc
                                // runs in finally, so it also runs when a send fails and the
                                // method returns early.
                                this.m_oCommunication.StartDoc();
                                foreach ( var oPrintCommandInfo in AsyncProcess.MLComponentPrintInfo.CommandInfos ) {
                                    // An overlay clear is sent as a fixed command with a count of
                                    // 1 and followed by a 200 ms pause, before the command it
                                    // belongs to.
                                    if ( oPrintCommandInfo.FormoverlayClear ) {
                                        var abFormoverlayClear = new Byte[] { 0x02, 0x1B, 0x41, 0x1B, 0x2A, 0x26, 0x1B, 0x5A, 0x03 };
                                        var nRet = this.m_oCommunication.Output( abFormoverlayClear, 1 );
                                        if ( nRet != 0 ) {
                                            return this.ConvertCommunicationError( nRet );
                                        }
                                        System.Threading.Thread.Sleep( 200 );
                                    }

                                    // Both-side jobs send the front with a count of 0 and add its
                                    // header and footer counts to the back's send. With front 1+1
                                    // and back 1+1, the front goes with 0 and the back with 4. The
                                    // carried count then resets for the next pair.
                                    if ( oPrintCommandInfo.IsBothSide ) { // 両面プリンター専用
                                        if ( !oPrintCommandInfo.IsBackCommand ) {
                                            nFrontAckCount = oPrintCommandInfo.HeaderAckCount + oPrintCommandInfo.FooterAckCount;
                                            var nRet = this.m_oCommunication.Output( oPrintCommandInfo.GetBytes(), 0 );
                                            if ( nRet == 0 ) continue;
                                            return this.ConvertCommunicationError( nRet );
                                        } else {
                                            var nRet = this.m_oCommunication.Output( oPrintCommandInfo.GetBytes(), oPrintCommandInfo.HeaderAckCount + oPrintCommandInfo.FooterAckCount + nFrontAckCount );
                                            if ( nRet != 0 ) {
                                                return this.ConvertCommunicationError( nRet );
                                            }
                                            nFrontAckCount = 0;
                                        }
                                    } else {
                                        // Single-sided commands are sent with their own header
                                        // plus footer count. The first nonzero send result ends
                                        // the job through ConvertCommunicationError.
                                        var nRet = this.m_oCommunication.Output( oPrintCommandInfo.GetBytes(), oPrintCommandInfo.HeaderAckCount + oPrintCommandInfo.FooterAckCount );
                                        if ( nRet != 0 ) {
                                            return this.ConvertCommunicationError( nRet );
                                        }
                                    }
                                }
                            }  finally {

                                this.m_oCommunication.EndDoc();
                            }
                        }

                    } catch ( System.Exception exc ) {
                        // Any exception while building or sending is stored in LastError, written
                        // to the event log and reported as 202. The mapped file is still disposed.
                        this.LastError = exc;
                        EventLog.TryWriteEntry( this.LastError, EventLogEntryType.Warning );
                        return 202;
                    }
                } finally {
                    if ( mappedFile != null )
                        mappedFile.Dispose();
                }

                return (Int32)EnumMLComponentError.Success;
            } finally {
                // Only the STA thread created for document mode releases background STA resources;
                // work run inline on the caller's thread skips this.
                if ( object.ReferenceEquals( Thread.CurrentThread, this.m_oPrintThread ) ) {
                    LibSystemResource.ReleaseUIElementOnBackgroundSTA();
                    LibSystemResource.NotifyEndOfBackgroundSTA();
                }
            }
        }
        /// <summary>
        /// Document mode prints on a new background STA thread and blocks on Join until it ends, so
        /// callers still get a synchronous result. Other ports run the work on the calling thread.
        /// </summary>
        private void CreatePrintThread( object oArgs ) {
                if ( this.m_oCommunication is CommunicationDocument ) {
                    // An exception on the print thread is taken there and thrown again here,
                    // so it reaches OutputPrc's catch as it does on the other ports.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo oThreadException = null;
                    m_oPrintThread = new Thread( oArg => {
                        try {
                            this.DoworkPrintThread( oArg );
                        } catch ( System.Exception exc ) {
                            oThreadException = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( exc );
                        }
                    } );
                    m_oPrintThread.IsBackground = true;
                    // The apartment state has to be set before Start.
                    m_oPrintThread.SetApartmentState( ApartmentState.STA );
                    m_oPrintThread.Start( oArgs );
                    m_oPrintThread.Join();
                    if ( oThreadException != null )
                        oThreadException.Throw();
                } else {
                    this.DoworkPrintThread( oArgs );
                }
        }

        /// <summary>
        /// Any exception that reaches here, including one thrown again from the STA thread, is
        /// logged and becomes 201. Otherwise the code stored in the argument's Result is returned.
        /// </summary>
        private Int32 OutputPrc(OutputTypes eOutputType, OutputParam oOutputParam) {
            try {
                var paramArg = new PrintThreadArgument
                {
                    OutputType = eOutputType,
                    OutputParam = oOutputParam
                };
                this.CreatePrintThread( paramArg );
                return paramArg.Result;

            } catch ( System.Exception exc ) {
                this.LastError = exc;
                EventLog.TryWriteEntry( this.LastError, EventLogEntryType.Warning );

                return 201;
            }
        }

        /// <summary>
        /// Sends one raw command. A byte array is taken as it is and a string is encoded with
        /// m_oMLEncoding; any other type, a null array, or empty bytes returns InvalidInputData.
        /// The count passed to Output is 1, the same slot the print loop fills with header and
        /// footer counts.
        /// </summary>
        private Int32 ExOutputPrc(Object Command) {
            // ポートが開いているか
            if ( this.m_oCommunication == null ) {
                return (Int32)EnumMLComponentError.UnopenedCommunicationPort;
            }

            if ( this.m_oCommunication is CommunicationDocument ) {
                return (Int32)EnumMLComponentError.NotSupport;
            }

            var abOutput = new Byte[0];
            if ( Command is Byte[] )
                abOutput = (Byte[])Command;
            else if ( Command is String )
                abOutput = this.m_oMLEncoding.Encoding.GetBytes( Command as String );

            if ( abOutput == null || abOutput.Length <= 0 )
                return (Int32)EnumMLComponentError.InvalidInputData;

            // USB and TCP/IP under Status4 always send with checking off; other ports use
            // ExOutputAckCheck. The value stays set on the communication object after the call.
            if ( this.m_oCommunication is CommunicationUsb ) {
                this.m_oCommunication.OutputAckCheck = false;
            } else if ( this.m_oCommunication is CommunicationTcpIp && this.m_oCommunication.Protocol == Communication.Protocols.Status4 ) {
                this.m_oCommunication.OutputAckCheck = false;
            } else {
                this.m_oCommunication.OutputAckCheck = this.m_bExOutputAckCheck;
            }

            try {
                this.m_oCommunication.StartDoc();
                var nRet = this.m_oCommunication.Output( abOutput, 1 );
                if ( nRet != 0 )
                    return this.ConvertCommunicationError( nRet );
            } finally {
                this.m_oCommunication.EndDoc();
            }

            return (Int32)EnumMLComponentError.Success;
        }

        /// <summary>
        /// Sends a command and collects a reply when Length &gt; 0 or EndChar is given. Driver and
        /// file ports return success with no data. Reading stops once Length bytes have arrived or
        /// a chunk contains any byte of EndChar. InputData receives the reply only on success;
        /// early returns leave it empty.
        /// </summary>
        private Int32 SendDataPrc(Object Command, Int32 Length, String EndChar, out Byte[] InputData) {
            InputData = new Byte[0];

            // ポートが開いているか
            if ( this.m_oCommunication == null ) {
                return (Int32)EnumMLComponentError.UnopenedCommunicationPort;
            }

            if ( this.m_oCommunication is CommunicationDocument ) {
                return (Int32)EnumMLComponentError.NotSupport;
            }

            var abOutput = new Byte[0];
            if ( Command is Byte[] )
                abOutput = (Byte[])Command;
            else if ( Command is String )
                abOutput = this.m_oMLEncoding.Encoding.GetBytes( Command as String );

            if ( abOutput == null || abOutput.Length <= 0 )
                return (Int32)EnumMLComponentError.InvalidInputData;


            // The original timeout is restored in the outer finally, after the reads have set it
            // to 0.
            var nOrgTimeout = this.m_oCommunication.TimeOut;
            try {
                // The deadline is counted from before the send, so time spent sending reduces the
                // time left for the reply.
                var nStartTime = Environment.TickCount;
                // Acknowledgement checking is turned off for every port here, whatever
                // ExOutputAckCheck says, and it is not restored afterwards.
                this.m_oCommunication.OutputAckCheck = false;
                try {
                    this.m_oCommunication.StartDoc();

                    var nRet = this.m_oCommunication.Output( abOutput, 1 );
                    if ( nRet != 0 ) {
                        return this.ConvertCommunicationError( nRet );
                    }
                } finally {

                    this.m_oCommunication.EndDoc();
                }

                var abInput = new Byte[0];
                if ( Length > 0 || !String.IsNullOrEmpty( EndChar ) ) {
                    if (!(this.m_oCommunication is CommunicationDriver
                        || this.m_oCommunication is CommunicationFile)) {
                        Byte[] byEndChar = null;
                        if ( !String.IsNullOrEmpty( EndChar ) )
                            byEndChar = this.m_oMLEncoding.Encoding.GetBytes( EndChar );

                        this.m_oCommunication.TimeOut = 0;
                        var nTimeOut = this.m_nTimeout * 1000;

                        while ( true ) {
                            Byte[] abInputBuff;
                            // USB reads whatever is waiting with length 0. Other ports read one
                            // byte per call, so the end-character test sees each byte as it
                            // arrives.
                            if ( this.m_oCommunication is CommunicationUsb )
                                abInputBuff = this.m_oCommunication.GetInputData( 0 );
                            else
                                abInputBuff = this.m_oCommunication.GetInputData( 1 );
                            if ( abInputBuff != null && abInputBuff.Length > 0 ) {
                                var nLen = abInput.Length;
                                Array.Resize<Byte>( ref abInput, abInput.Length + abInputBuff.Length );
                                abInputBuff.CopyTo( abInput, nLen );
                                if ( Length > 0 && Length <= abInput.Length )
                                    break;
                                var bFind = false;
                                // EndChar is treated as a set of bytes. With EndChar 'AB', a reply
                                // stops at whichever of 'A' or 'B' arrives first.
                                if ( byEndChar != null ) {
                                    foreach ( var c in abInputBuff ) {
                                        if ( ( byEndChar.Contains( c ) ) ) {
                                            bFind = true;
                                            break;
                                        }
                                    }
                                }
                                if ( bFind == false )
                                    continue;
                                break;
                            } else {
                                if ( Length == 0 && byEndChar == null )
                                    break;
                                // Elapsed time comes from Environment.TickCount, with wrap-around
                                // handled. A start of Int32.MaxValue - 100 and a current value of
                                // Int32.MinValue + 50 give 100 + 50 = 150 ms. The timeout is
                                // tested only after a read returns nothing, with 30 ms pauses
                                // between empty reads.
                                var nCurTime = Environment.TickCount;
                                Int64 nPassTime;
                                if ( nStartTime <= nCurTime )
                                    nPassTime = (Int64)nCurTime - nStartTime;
                                else
                                    nPassTime = ( (Int64)Int32.MaxValue - nStartTime ) + ( nCurTime - (Int64)Int32.MinValue );
                                if ( nTimeOut < nPassTime )
                                    return (Int32)EnumMLComponentError.TimeoutInputComunication;
                                System.Threading.Thread.Sleep( 30 );
                            }
                        }
                    }
                }
                InputData = abInput;
            } finally {
                this.m_oCommunication.TimeOut = nOrgTimeout;
            }

            return (Int32)EnumMLComponentError.Success;
        }

        private Int32 GetStatusPrc(out String sStatus) {
            sStatus = String.Empty;

            // ポートが開いているか
            if ( this.m_oCommunication == null ) {
                return (Int32)EnumMLComponentError.FailOpenCommunicationPort;
            }

            if ( this.m_oCommunication is CommunicationDriver || this.m_oCommunication is CommunicationDocument || this.m_oCommunication is CommunicationFile ) {
                return (Int32)EnumMLComponentError.NotSupport;
            }

            Byte[] abStatus;
            var nRet = this.m_oCommunication.GetStatus( out abStatus );
            if ( nRet != 0 ) {
                return this.ConvertCommunicationError( nRet );
            }

            if ( abStatus != null ) {
                var sTmp = this.m_oMLEncoding.Encoding.GetString( abStatus );
                if ( !String.IsNullOrEmpty( sTmp ) && sTmp.Substring( 0, 1 ) == "\u0002" )
                    sTmp = sTmp.Substring( 1 );
                if ( !String.IsNullOrEmpty( sTmp ) && sTmp.Substring( sTmp.Length - 1, 1 ) == "\u0003" )
                    sTmp = sTmp.Substring( 0, sTmp.Length - 1 );
                sStatus = sTmp;
            }

            return (Int32)EnumMLComponentError.Success;
        }

        /// <summary>
        /// Sends the cut command configured for the layout's printer model. Any exception in the
        /// checks and lookup, including one caused by a missing layout, ends as 53. An unknown
        /// printer and an empty cut command also give 53. Color printer layouts return NotSupport.
        /// </summary>
        private Int32 CutPrc(OutputParam oOutputParam) {
            // ポートが開いているか
            if ( this.m_oCommunication == null ) {
                return (Int32)EnumMLComponentError.UnopenedCommunicationPort;
            }

            if ( this.m_oCommunication is CommunicationDocument ) {
                return (Int32)EnumMLComponentError.NotSupport;
            }

            TELRIVIA.MLV5.Common.Printer.Printer oPrinter = null;
            try {
                if (MLFile.ApplicationFileVersion < oOutputParam.LayoutFile.FileVersion
                    && this.m_oMLComponentSettings.IsFileForwardCompatibleError) {
                    return (Int32)EnumMLComponentError.MismatchedLayoutVersion;
                }
                if ( oOutputParam.LayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter ) {
                    return (Int32)EnumMLComponentError.NotSupport;
                }
                this.m_oPrinterManager.EnablePrinterDriver = false;
                oPrinter = this.m_oPrinterManager.Printers[oOutputParam.LayoutFile.DesignSettings.PrinterModel];
            } catch {
                oPrinter = null;
            }

            if ( oPrinter == null ) {
                return 53;
            }

            var sCutCmd = oPrinter.PrinterInfo.MLComponent.CutCommand;
            if ( String.IsNullOrEmpty( sCutCmd ) ) {
                return 53;
            }

            // The command text uses '^', '{' and '}' as markers for the bytes 27, 2 and 3, and
            // they are replaced before encoding.
            sCutCmd = sCutCmd.Replace( "^", Encoding.ASCII.GetString( new[] { (Byte)27 } ) );
            sCutCmd = sCutCmd.Replace( "{", Encoding.ASCII.GetString( new[] { (Byte)2 } ) );
            sCutCmd = sCutCmd.Replace( "}", Encoding.ASCII.GetString( new[] { (Byte)3 } ) );
            var abOutput = this.m_oMLEncoding.Encoding.GetBytes( sCutCmd );

            try {
                // Checking is off for USB and for TCP/IP under Status4 and on otherwise while the
                // cut is sent.
                if ( this.m_oCommunication is CommunicationUsb ) {
                    this.m_oCommunication.OutputAckCheck = false;
                } else if ( this.m_oCommunication is CommunicationTcpIp && this.m_oCommunication.Protocol == Communication.Protocols.Status4 ) {
                    this.m_oCommunication.OutputAckCheck = false;
                } else {
                    this.m_oCommunication.OutputAckCheck = true;
                }

                Int32 nRet;
                try {
                    this.m_oCommunication.StartDoc();
                    nRet = this.m_oCommunication.Output( abOutput, 1 );
                    if ( nRet != 0 )
                        return this.ConvertCommunicationError( nRet );
                } finally {

                    this.m_oCommunication.EndDoc();
                }

            } finally {
                // Afterwards acknowledgement checking is set back to ExOutputAckCheck, also when
                // the send fails.
                this.m_oCommunication.OutputAckCheck = this.m_bExOutputAckCheck;
            }

            return (Int32)EnumMLComponentError.Success;
        }

        /// <summary>
        /// Sends the single byte 0x18 with a count of 1. Document and file ports return NotSupport,
        /// but driver ports are allowed. Checking is off only for TCP/IP under Status4, so USB
        /// keeps it on here.
        /// </summary>
        private Int32 SendCancelPrc() {
            // ポートが開いているか
            if ( this.m_oCommunication == null ) {
                return (Int32)EnumMLComponentError.UnopenedCommunicationPort;
            }

            if ( this.m_oCommunication is CommunicationDocument || this.m_oCommunication is CommunicationFile ) {
                return (Int32)EnumMLComponentError.NotSupport;
            }

            var abSend = new Byte[] { 0x18 };
            if ( this.m_oCommunication is CommunicationTcpIp && this.m_oCommunication.Protocol == Communication.Protocols.Status4 ) {
                this.m_oCommunication.OutputAckCheck = false;
            } else {
                this.m_oCommunication.OutputAckCheck = true;
            }

            try {
                this.m_oCommunication.StartDoc();

                var nRet = this.m_oCommunication.Output( abSend, 1 );
                if ( nRet != 0 )
                    return this.ConvertCommunicationError( nRet );
            } finally {

                this.m_oCommunication.EndDoc();
            }

            return (Int32)EnumMLComponentError.Success;
        }

        /// <summary>
        /// Joins 12 fields in this order: name, header/row, rectangle, length, enable state, clear,
        /// IME, sort cut, check type, font, other check and initial value. The separator is a comma
        /// and the quote a double quote, with no forced quoting.
        /// </summary>
        private String GetInputFieldInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            return LibString.MakeSeparatorText( new List<String>( 12 ) { this.GetInputFieldNameInfo( oInput ), this.GetInputFieldHearOrRowInfo( oInput ), this.GetInputFieldRectInfo( oInput ), this.GetInputFieldLengthInfo( oInput ), this.GetInputFieldEnableInfo( oInput ), this.GetInputFieldClearInfo( oInput ), this.GetInputFieldImeInfo( oInput ), this.GetInputFieldSortCutInfo( oInput ), this.GetInputFieldCheckTypeInfo( oInput ), this.GetInputFieldFontInfo( oInput ), this.GetInputFieldOtherCheckTypeInfo( oInput ), this.GetInputFieldInitialValueInfo( oInput ) }, ComponentController.Const.InputFields.Format.DelimitedChar, ComponentController.Const.InputFields.Format.QuotedChar, ComponentController.Const.InputFields.Format.AddQuateMarkAllField );
        }

        private String GetInputFieldNameInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            return oInput.Name;
        }

        private String GetInputFieldHearOrRowInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            if ( oInput.IsRow ) {
                return ComponentController.Const.InputFields.HeaderOrRow.Row;
            } else {
                return ComponentController.Const.InputFields.HeaderOrRow.Header;
            }
        }
        /// <summary>
        /// Row inputs report position 0,0 with InputWidth and InputHeight, and other inputs their
        /// design rectangle. X 10, Y 20, width 100 and height 30 give 'Y20X10H30W100'.
        /// </summary>
        private String GetInputFieldRectInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            var sX = String.Empty;
            var sY = String.Empty;
            var sW = String.Empty;
            var sH = String.Empty;
            if ( oInput.IsRow ) {
                sX = "0";
                sY = "0";
                sW = oInput.InputWidth.ToString();
                sH = oInput.InputHeight.ToString();
            } else {
                sX = oInput.X.ToString();
                sY = oInput.Y.ToString();
                sW = oInput.Width.ToString();
                sH = oInput.Height.ToString();
            }

            return String.Format( "Y{0}X{1}H{2}W{3}", sY, sX, sH, sW );
        }

        private String GetInputFieldLengthInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            return oInput.InputLength.ToString();
        }

        private String GetInputFieldEnableInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            if ( !oInput.CanDisplay )
                return ComponentController.Const.InputFields.EnableState.Hidden;
            else if ( oInput.CanInput )
                return ComponentController.Const.InputFields.EnableState.Enable;
            else
                return ComponentController.Const.InputFields.EnableState.Disable;
        }

        private String GetInputFieldClearInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            if ( oInput.IsClearAfterPrint )
                return ComponentController.Const.InputFields.Clear.On;
            else
                return ComponentController.Const.InputFields.Clear.Off;
        }

        private String GetInputFieldImeInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            if ( oInput.IsIMEStart )
                return ComponentController.Const.InputFields.IME.On;
            else
                return ComponentController.Const.InputFields.IME.Off;
        }
        private String GetInputFieldSortCutInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            if ( oInput.IsSortingCutHeaderTailKey )
                return ComponentController.Const.InputFields.SortCut.On;
            else
                return ComponentController.Const.InputFields.SortCut.Off;
        }

        /// <summary>
        /// Unchecked inputs and enum values without a case both give '0'.
        /// </summary>
        private String GetInputFieldCheckTypeInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            if ( !oInput.InputCheckSettings.IsInputCheck )
                return ComponentController.Const.InputFields.CheckType.None;
            switch ( oInput.InputCheckSettings.InputTypeCheck ) {
                case EnumInputTypeCheck.Numeric: return ComponentController.Const.InputFields.CheckType.Numeric;
                case EnumInputTypeCheck.Alpha: return ComponentController.Const.InputFields.CheckType.Alpha;
                case EnumInputTypeCheck.AlphaNumeric: return ComponentController.Const.InputFields.CheckType.AlphaNumeric;
                case EnumInputTypeCheck.SingleByte: return ComponentController.Const.InputFields.CheckType.SingleByte;
                case EnumInputTypeCheck.MultiByte: return ComponentController.Const.InputFields.CheckType.MultiByte;
                case EnumInputTypeCheck.Date: return ComponentController.Const.InputFields.CheckType.Date;
                case EnumInputTypeCheck.Hex: return ComponentController.Const.InputFields.CheckType.Hex;
                case EnumInputTypeCheck.CODE39: return ComponentController.Const.InputFields.CheckType.CODE39;
                case EnumInputTypeCheck.CODEBER_NW7: return ComponentController.Const.InputFields.CheckType.CODEBER_NW7;
            }
            return ComponentController.Const.InputFields.CheckType.None;
        }

        private String GetInputFieldFontInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            var sFontSize = oInput.InputFontSettings.FontSize.ToString();
            var sFontName = oInput.InputFontSettings.Win32FamilyName;
            return String.Format( "P{0}N{1}", sFontSize, sFontName );        // P12N"MS 表示系"とする
        }
        private String GetInputFieldOtherCheckTypeInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            if ( !oInput.InputCheckSettings.IsInputCheck )
                return ComponentController.Const.InputFields.CheckType.None;
            switch ( oInput.InputCheckSettings.OtherCheckType ) {
                case EnumOtherCheckType.CheckDigit: return ComponentController.Const.InputFields.OtherCheckType.CheckDigit;
                case EnumOtherCheckType.CheckTable: return ComponentController.Const.InputFields.OtherCheckType.CheckTable;
                case EnumOtherCheckType.PriceRound: return ComponentController.Const.InputFields.OtherCheckType.PriceRound;
                case EnumOtherCheckType.DateRange: return ComponentController.Const.InputFields.OtherCheckType.DateRange;
                case EnumOtherCheckType.Special: return ComponentController.Const.InputFields.OtherCheckType.Special;
                case EnumOtherCheckType.Condition: return ComponentController.Const.InputFields.OtherCheckType.Condition;
            }
            return ComponentController.Const.InputFields.OtherCheckType.None;
        }

        private String GetInputFieldInitialValueInfo(TELRIVIA.MLV5.Common.Input.Data.Input oInput) {
            return oInput.InitialValueSettings.InitialValue;
        }

        /// <summary>
        /// '/' and ':' in a custom format are replaced by the culture's separators, so the text
        /// depends on the culture of the calling thread: the ML culture inside locked members and
        /// in the worker.
        /// </summary>
        private String GetNowtimeString() {
            return DateTime.Now.ToString( "yyyy/MM/dd HH:mm:ss.fff" );
        }

        /// <summary>
        /// Any value other than Status4 gives 'Status3'.
        /// </summary>
        private String GetProtocolString(Protocols eProtocol) {
            if ( eProtocol == Protocols.Status3 )
                return "Status3";
            else if ( eProtocol == Protocols.Status4 )
                return "Status4";
            return "Status3";
        }

        /// <summary>
        /// Unknown types fall back to 'Tsv', the constructor's default.
        /// </summary>
        private String GetPrnDataTypeString(PrnDataTypes ePrnDataType) {
            if ( ePrnDataType == PrnDataTypes.Tsv )
                return "Tsv";
            else if ( ePrnDataType == PrnDataTypes.Csv )
                return "Csv";
            else if ( ePrnDataType == PrnDataTypes.Prn )
                return "Prn";
            return "Tsv";
        }

        /// <summary>
        /// Unknown values fall back to 'None'.
        /// </summary>
        private String GetFormoverlayString(FormoverlayTypes eFormoverlay) {
            if ( eFormoverlay == FormoverlayTypes.None )
                return "None";
            else if ( eFormoverlay == FormoverlayTypes.Save )
                return "Save";
            else if ( eFormoverlay == FormoverlayTypes.Load )
                return "Load";
            else if ( eFormoverlay == FormoverlayTypes.Auto )
                return "Auto";
            return "None";
        }

        /// <summary>
        /// Unknown values fall back to 'Off'.
        /// </summary>
        private String OutCutTypeString(OutCutTypes eOutCutType) {
            if ( eOutCutType == OutCutTypes.Off )
                return "Off";
            else if ( eOutCutType == OutCutTypes.On )
                return "On";
            else if ( eOutCutType == OutCutTypes.None )
                return "None";
            return "Off";
        }

        /// <summary>
        /// Appends one tab-separated line and closes the file every time, so no handle stays open
        /// between calls. Open, write and close errors are all swallowed, so logging never changes
        /// a method's result.
        /// </summary>
        private void WriteLogfile(String sLogFile, String[] sLogItems) {
            try {
                if ( this.m_oLogWriter == null ) {
                    try {
                        this.m_oLogWriter = System.IO.File.AppendText( sLogFile );
                    } catch {
                        this.m_oLogWriter = null;
                    }
                }

                if ( this.m_oLogWriter != null ) {
                    var sb = new StringBuilder();
                    foreach ( var sLogItem in sLogItems ) {
                        if ( sb.Length > 0 )
                            sb.Append( "\t" );
                        sb.Append( sLogItem );
                    }

                    try {
                        this.m_oLogWriter.WriteLine( sb.ToString() );
                        this.m_oLogWriter.Flush();
                    } catch {
                    }
                }
            } catch {
            } finally {
                // Closing in finally also runs after a failed write, so the next call opens the
                // file afresh.
                if ( this.m_oLogWriter != null ) {
                    this.m_oLogWriter.Close();
                    this.m_oLogWriter = null;
                }
            }
        }

        /// <summary>
        /// Replaces the font log handler, which stays null when font tracing is off.
        /// </summary>
        private void CreateWindowsFontLogHandler() {
            this.DisposeWindowsFontLogHandler();
            if ( this.m_bIsWindowsFontLog ) {
                this.m_oWinFontLogHandler = new WinFontLogHandler(m_sWindowsFontLogFolder);
            }
        }

        private void DisposeWindowsFontLogHandler() {
            this.m_oWinFontLogHandler = null;
        }

        /// <summary>
        /// Replaces the trace log handler, which stays null unless SetPrintTraceLogSettings enabled
        /// it before the open.
        /// </summary>
        private void CreateTraceLogHandler()
        {
            this.DisposeTraceLogHandler();
            if (this.m_bIsEnablePrintTraceLog)
            {
                this.m_oTraceLogHandler = new TraceLogHandler(m_sPrintTraceLogFolderPath);
            }
        }

        private void DisposeTraceLogHandler()
        {
            this.m_oTraceLogHandler = null;
        }

        /// <summary>
        /// Maps communication return codes to component codes. For example, -2 becomes 7, -20
        /// TimeoutOutputCommand, and -21 to -24 the enumerated-port errors. Timeout and no-status
        /// both become TimeoutInputComunication. Any other value is written to LastError and the
        /// event log and returned as 201.
        /// </summary>
        public Int32 ConvertCommunicationError(Int32 nCommunicationError) {
            switch ( nCommunicationError ) {
                case CommunicationException.COMMUNICATION_RESULT_NONE:
                    return (Int32)EnumMLComponentError.NotSupport;
                case CommunicationException.COMMUNICATION_RESULT_HANDLELESS:
                    return (Int32)EnumMLComponentError.FailOpenCommunicationPort;
                case -2:
                    return 7;
                case -20:
                    return (Int32)EnumMLComponentError.TimeoutOutputCommand;
                case -3:
                    return (Int32)EnumMLComponentError.FailInputComunication;
                case CommunicationException.COMMUNICATION_RESULT_TIMEOUT:
                case CommunicationException.COMMUNICATION_RESULT_STATUSNONE:
                    return (Int32)EnumMLComponentError.TimeoutInputComunication;
                case CommunicationException.COMMUNICATION_RESULT_NOTREADY:
                    return 11;
                case -21:
                    return (Int32)EnumMLComponentError.ThereIsNoEnumPort;
                case -22:
                    return (Int32)EnumMLComponentError.NotFoundTargetEnumPort;
                case -23:
                    return (Int32)EnumMLComponentError.CannotOpenEnumPort;
                case -24:
                    return (Int32)EnumMLComponentError.EnumPortDriverError;
            }
            try {
                throw new InvalidOperationException( String.Format( "The communication error is happend, but this error number \"{0}\" is not defined.", nCommunicationError ) );
            } catch ( Exception ex ) {
                this.LastError = ex;
                EventLog.TryWriteEntry( this.LastError, EventLogEntryType.Warning );
            }
            return 201;
        }

        /// <summary>
        /// Message text for ExceptionExecute. It is static, and codes without a case give an empty
        /// string.
        /// </summary>
        public static String ConvertMLComponentExceptionMessage(Int32 nResult) {
            switch ( nResult ) {
                case (Int32)EnumMLComponentError.UnopenedCommunicationPort:
                    return "Port is not open.";
                case 7:
                    return "An error occurred while sending command.";
                case (Int32)EnumMLComponentError.TimeoutOutputCommand:
                    return "An timeout occurred while sending command.";
                case (Int32)EnumMLComponentError.FailInputComunication:
                    return "An error occurred while receiving response.";
                case (Int32)EnumMLComponentError.TimeoutInputComunication:
                    return "An timeout occurred while receiving response.";
                case (Int32)EnumMLComponentError.InvalidInputData:
                    return "Command is empty.";
                case (Int32)EnumMLComponentError.NotSupport:
                    return "Not Support.";
                case (Int32)EnumMLComponentError.InvalidInputData2:
                    return "Command is invalid array.";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Success and any result without a case give 0, which Authenticate returns as success.
        /// </summary>
        private Int32 ConvertAuthenticateResult( EnumAuthenticateResult eAuthResult ) {
            var result = 0;

            switch ( eAuthResult ) {
            case EnumAuthenticateResult.NotExistFile:
                result = (Int32)EnumMLComponentError.NotExistLicenseFile;
                break;
            case EnumAuthenticateResult.IoError:
                result = (Int32)EnumMLComponentError.DisableAccessLicenseFile;
                break;
            case EnumAuthenticateResult.InvalidFormat:
                result = (Int32)EnumMLComponentError.InvalidLicenseFile;
                break;
            case EnumAuthenticateResult.Falsificated:
                result = (Int32)EnumMLComponentError.ChangedTampering;
                break;
            case EnumAuthenticateResult.Expired:
                result = (Int32)EnumMLComponentError.ExpiredLicenseFile;
                break;
            case EnumAuthenticateResult.MismatchedKey:
                result = (Int32)EnumMLComponentError.MismatchedLicenseKey;
                break;
            case EnumAuthenticateResult.MismatchedApplication:
                result = (Int32)EnumMLComponentError.MismatchedLicenseApplication;
                break;
            case EnumAuthenticateResult.NotAllowColorLayout:
                result = (Int32)EnumMLComponentError.MissMatchColorLayout;
                break;
            default:
                break;
            }

            return result;
        }

        /// <summary>
        /// An explicit LocalPath wins. Otherwise the executing assembly's folder is taken from its
        /// escaped code base URI, and Uri.LocalPath decodes escapes such as %20 back to a space.
        /// </summary>
        private String GetAuthenticateFilePath(String LocalPath) {
            if ( !String.IsNullOrEmpty( LocalPath ) ) {
                return LocalPath;
            }

            var sCurDir = Path.GetDirectoryName( new Uri( Assembly.GetExecutingAssembly().EscapedCodeBase ).LocalPath );

            String sLicenceFileName;
            switch ( ComponentType ) {
                case EnumComponentType.MLComponent:
                    sLicenceFileName = "MLComponent.lic";
                    break;
                case EnumComponentType.MLWebComponent:
                    sLicenceFileName = "MLWebComponent.lic";
                    break;
                case EnumComponentType.MLPreviewComponent:
                default:
                    throw new NotSupportedException( );
            }

            return Path.Combine( sCurDir, sLicenceFileName );
        }

        /// <summary>
        /// The application name checked against the license. Other component types throw
        /// NotSupportedException.
        /// </summary>
        private String GetAuthenticateAppName() {
            switch ( ComponentType ) {
                case EnumComponentType.MLComponent:
                    return "MLComponent";
                case EnumComponentType.MLWebComponent:
                    return "MLWebComponent";
                case EnumComponentType.MLPreviewComponent:
                default:
                    throw new NotSupportedException( );
            }
        }
        #endregion
        #region "キュー バッファ"

        /// <summary>
        /// Marker for one queued cancel; it needs no data.
        /// </summary>
        private class CanParam {
        }

        /// <summary>
        /// One queued request, with only the properties its MethodType uses filled in. Print and
        /// cut use OutputParam. Raw sends use StringCommand or ByteCommand. Send-and-receive also
        /// uses InputDataType, Length and EndChar.
        /// </summary>
        private class OutParam {
            public MethodTypes MethodType { get; set; }
            public OutputParam OutputParam { get; set; }
            public String StringCommand { get; set; }
            public Byte[] ByteCommand { get; set; }
            public Int32 InputDataType { get; set; }
            public Int32 Length { get; set; }
            public String EndChar { get; set; }
        }

        /// <summary>
        /// Adds this class's three enums to the shared base snapshot.
        /// </summary>
        private class OutputParam : OutputParamBase {
            public PrnDataTypes PrnDataType { get; set; }
            public FormoverlayTypes Formoverlay { get; set; }
            public OutCutTypes OutCutType { get; set; }
        }

        /// <summary>
        /// Reply passed from DoWork to ProgressChanged, which converts InputData by InputDataType
        /// before raising SendDataStatus.
        /// </summary>
        private class SendDataStatusParam {
            public Int32 Result { get; set; }
            public Int32 InputDataType { get; set; }
            public Byte[] InputData { get; set; }
        }

        /// <summary>
        /// Carries the StatusID and JobName captured when the request was queued, so OutputStatus
        /// reports those values, not the current properties.
        /// </summary>
        private class OutputStatusParam {
            public Int32 StatusID { get; set; }
            public String JobName { get; set; }
            public Int32 Result { get; set; }
        }

        private class RecvStatusParam {
            public String Status { get; set; }
            public Int32 Result { get; set; }
        }

        #endregion

        #region "イベント デリゲート"

        /// <summary>
        /// Event signatures; Result carries the same code that the sync call would have returned.
        /// </summary>
        public delegate void OutputStatusDelegate(Int32 StatusID, String JobName, Int32 Result);
        public delegate void ExOutputStatusDelegate(Int32 Result);
        public delegate void SendDataStatusDelegate(Int32 Result, Object InputData);
        public delegate void RecvStatusDelegate(String Status, Int32 Result);
        public delegate void CutStatusDelegate(Int32 Result);
        public delegate void CancelStatusDelegate(Int32 Result);

        #endregion

        #region "スレッド"
        /// <summary>
        /// Replaced by CreateWorker when OpenPort finds the previous worker still busy.
        /// </summary>
        private BackgroundWorker m_oWorker;
        /// <summary>
        /// Set true by DoWork as its last step; ClosePort clears it and then waits for it.
        /// </summary>
        private Boolean m_bStop;
        /// <summary>
        /// True while the worker holds a dequeued request, guarded by m_oOutQueue's lock.
        /// OutBufferCount adds one for it.
        /// </summary>
        private Boolean m_bAsyncRun;
        /// <summary>
        /// Guards the public members. DoWork runs requests without taking it.
        /// </summary>
        private Object m_oLock;

        /// <summary>
        /// Request kinds for the output queue; cancels use the separate CanParam queue.
        /// </summary>
        private enum MethodTypes {
            Output,
            OutputHeader,
            OutputTail,
            ExOutput,
            ExOutputB,
            SendStringData,
            SendRawData,
            GetStatus,
            Cut,
        }

        private Queue<CanParam> m_oCanQueue;
        private Queue<OutParam> m_oOutQueue;

        /// <summary>
        /// The worker that runs the queued requests in async mode and raises their events.
        /// </summary>
        private void CreateWorker() {
            // Progress reporting carries results out of the worker, and cancellation support lets
            // ClosePort call CancelAsync. The handlers are attached to each new instance.
            this.m_oWorker = new BackgroundWorker();
            this.m_oWorker.WorkerReportsProgress = true;
            this.m_oWorker.WorkerSupportsCancellation = true;
            this.m_oWorker.DoWork += new DoWorkEventHandler( this.DoWork );
            this.m_oWorker.ProgressChanged += new ProgressChangedEventHandler( this.ProgressChanged );
            this.m_oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( this.RunWorkerCompleted );
        }

        /// <summary>
        /// Each pass takes at most one cancel, then at most one request. The request runs without
        /// m_oLock, and its result goes out through ReportProgress with the Const.Event id as the
        /// percentage. A pass that finds nothing exits if cancellation is pending and otherwise
        /// sleeps 100 ms.
        /// </summary>
        private void DoWork(Object sender, DoWorkEventArgs e) {
            Thread.CurrentThread.CurrentCulture = LibCulture.GetMLDefaultCulture( );
            var oWorker = sender as BackgroundWorker;

            while ( true ) {
                // キャンセル
                CanParam oCanParam = null;
                lock ( this.m_oCanQueue ) {
                    if ( this.m_oCanQueue.Count > 0 )
                        oCanParam = this.m_oCanQueue.Dequeue();
                }

                // A cancel drops every request still queued, so those requests are never sent, and
                // then the cancel byte goes out.
                if ( oCanParam != null ) {
                    // 溜まった通信要求キャンセル
                    lock ( this.m_oOutQueue ) {
                        if ( this.m_oOutQueue.Count > 0 ) {
                            this.m_oOutQueue.Clear();
                        }
                    }

                    // キャンセル送信
                    var nRes = this.SendCancelPrc();
                    if ( this.m_bIsLog ) {
                        var sLogItems = new[] { this.GetNowtimeString(), "SendCancel", nRes.ToString() };
                        this.WriteLogfile( this.m_sLogFile, sLogItems );
                    }

                    oWorker.ReportProgress( ComponentController.Const.Event.CancelStatus, nRes );
                }

                OutParam oOutParam = null;
                lock ( this.m_oOutQueue ) {
                    if ( this.m_oOutQueue.Count > 0 ) {
                        // The flag is set in the same lock as the dequeue, so OutBufferCount never
                        // sees the request in neither place.
                        this.m_bAsyncRun = true;
                        oOutParam = this.m_oOutQueue.Dequeue();
                    }
                }

                if ( oOutParam != null ) {
                    if ( oOutParam.MethodType == MethodTypes.Output ) {
                        // Log lines match the sync ones, except that values come from the snapshot
                        // in the request rather than from the current properties.
                        var nRes = this.OutputPrc( OutputTypes.Layout, oOutParam.OutputParam );
                        if ( this.m_bIsLog ) {
                            var sPrnData = "";
                            if ( !String.IsNullOrEmpty( oOutParam.OutputParam.PrnData ) )
                                sPrnData = oOutParam.OutputParam.PrnData;
                            else if ( oOutParam.OutputParam.PrnDataArray != null ) {
                                foreach ( var sBuff in oOutParam.OutputParam.PrnDataArray )
                                    sPrnData = sPrnData + "|" + sBuff;
                            }
                            var sLogItems = new[] { this.GetNowtimeString(), "Output", nRes.ToString(), oOutParam.OutputParam.LayoutPath, oOutParam.OutputParam.Darkness, oOutParam.OutputParam.Speed, oOutParam.OutputParam.Offset, oOutParam.OutputParam.MultiCut.ToString(), oOutParam.OutputParam.SortMark.ToString(), oOutParam.OutputParam.HeaderTailSetting.ToString(), this.GetFormoverlayString( oOutParam.OutputParam.Formoverlay ), oOutParam.OutputParam.TaxRate, this.GetPrnDataTypeString( oOutParam.OutputParam.PrnDataType ), sPrnData };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        var oStatusParam = new OutputStatusParam() {
                            StatusID = oOutParam.OutputParam.StatusID,
                            JobName = oOutParam.OutputParam.JobName,
                            Result = nRes
                        };
                        oWorker.ReportProgress( ComponentController.Const.Event.OutputStatus, oStatusParam );
                    } else if ( oOutParam.MethodType == MethodTypes.OutputHeader ) {
                        var nRes = this.OutputPrc( OutputTypes.Header, oOutParam.OutputParam );
                        if ( this.m_bIsLog ) {
                            var sPrnData = "";
                            if ( !String.IsNullOrEmpty( oOutParam.OutputParam.PrnData ) )
                                sPrnData = oOutParam.OutputParam.PrnData;
                            else if ( oOutParam.OutputParam.PrnDataArray != null ) {
                                foreach ( var sBuff in oOutParam.OutputParam.PrnDataArray )
                                    sPrnData = sPrnData + "|" + sBuff;
                            }
                            var sLogItems = new[] { this.GetNowtimeString(), "OutputHeader", nRes.ToString(), oOutParam.OutputParam.LayoutPath, oOutParam.OutputParam.Darkness, oOutParam.OutputParam.Speed, oOutParam.OutputParam.Offset, oOutParam.OutputParam.MultiCut.ToString(), oOutParam.OutputParam.SortMark.ToString(), oOutParam.OutputParam.TaxRate, oOutParam.OutputParam.HeaderFile, this.GetPrnDataTypeString( oOutParam.OutputParam.PrnDataType ), sPrnData };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        var oStatusParam = new OutputStatusParam() {
                            StatusID = oOutParam.OutputParam.StatusID,
                            JobName = oOutParam.OutputParam.JobName,
                            Result = nRes
                        };
                        oWorker.ReportProgress( ComponentController.Const.Event.OutputStatus, oStatusParam );
                    } else if ( oOutParam.MethodType == MethodTypes.OutputTail ) {
                        var nRes = this.OutputPrc( OutputTypes.Tail, oOutParam.OutputParam );
                        if ( this.m_bIsLog ) {
                            var sPrnData = "";
                            if ( !String.IsNullOrEmpty( oOutParam.OutputParam.PrnData ) )
                                sPrnData = oOutParam.OutputParam.PrnData;
                            else if ( oOutParam.OutputParam.PrnDataArray != null ) {
                                foreach ( var sBuff in oOutParam.OutputParam.PrnDataArray )
                                    sPrnData = sPrnData + "|" + sBuff;
                            }
                            var sLogItems = new[] { this.GetNowtimeString(), "OutputTail", nRes.ToString(), oOutParam.OutputParam.LayoutPath, oOutParam.OutputParam.Darkness, oOutParam.OutputParam.Speed, oOutParam.OutputParam.Offset, oOutParam.OutputParam.MultiCut.ToString(), oOutParam.OutputParam.SortMark.ToString(), oOutParam.OutputParam.TaxRate, oOutParam.OutputParam.TailFile, this.GetPrnDataTypeString( oOutParam.OutputParam.PrnDataType ), sPrnData };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        var oStatusParam = new OutputStatusParam() {
                            StatusID = oOutParam.OutputParam.StatusID,
                            JobName = oOutParam.OutputParam.JobName,
                            Result = nRes
                        };
                        oWorker.ReportProgress( ComponentController.Const.Event.OutputStatus, oStatusParam );
                    } else if ( oOutParam.MethodType == MethodTypes.ExOutput ) {
                        var nRes = this.ExOutputPrc( oOutParam.StringCommand );
                        if ( this.m_bIsLog ) {
                            var sLogItems = new[] { this.GetNowtimeString(), "ExOutput", nRes.ToString() };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        oWorker.ReportProgress( ComponentController.Const.Event.ExOutputStatus, nRes );
                    } else if ( oOutParam.MethodType == MethodTypes.ExOutputB ) {
                        var nRes = this.ExOutputPrc( oOutParam.ByteCommand );
                        // As in ExOutputB, an empty array is reported as InvalidInputData2.
                        if ( nRes == (Int32)EnumMLComponentError.InvalidInputData )
                            nRes = (Int32)EnumMLComponentError.InvalidInputData2;
                        if ( this.m_bIsLog ) {
                            var sLogItems = new[] { this.GetNowtimeString(), "ExOutputB", nRes.ToString() };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        oWorker.ReportProgress( ComponentController.Const.Event.ExOutputStatus, nRes );
                    } else if ( oOutParam.MethodType == MethodTypes.SendStringData ) {
                        Byte[] abRecv;
                        var nRes = this.SendDataPrc( oOutParam.StringCommand, oOutParam.Length, oOutParam.EndChar, out abRecv );
                        if ( this.m_bIsLog ) {
                            var sLogItems = new[] { this.GetNowtimeString(), "SendStringData", nRes.ToString() };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        var sendStatusParam = new SendDataStatusParam() {
                            Result = nRes,
                            InputDataType = oOutParam.InputDataType,
                            InputData = abRecv
                        };
                        oWorker.ReportProgress( ComponentController.Const.Event.SendDataStatus, sendStatusParam );
                    } else if ( oOutParam.MethodType == MethodTypes.SendRawData ) {
                        Byte[] abRecv;
                        var nRes = this.SendDataPrc( oOutParam.ByteCommand, oOutParam.Length, oOutParam.EndChar, out abRecv );
                        if ( nRes == (Int32)EnumMLComponentError.InvalidInputData )
                            nRes = (Int32)EnumMLComponentError.InvalidInputData2;
                        if ( this.m_bIsLog ) {
                            var sLogItems = new[] { this.GetNowtimeString(), "SendRawData", nRes.ToString() };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        var sendStatusParam = new SendDataStatusParam() {
                            Result = nRes,
                            InputDataType = oOutParam.InputDataType,
                            InputData = abRecv
                        };
                        oWorker.ReportProgress( ComponentController.Const.Event.SendDataStatus, sendStatusParam );
                    } else if ( oOutParam.MethodType == MethodTypes.GetStatus ) {
                        String sStatus;
                        var nRes = this.GetStatusPrc( out sStatus );
                        if ( this.m_bIsLog ) {
                            var sLogItems = new[] { this.GetNowtimeString(), "GetStatus", nRes.ToString(), sStatus };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        var recvStatusParam = new RecvStatusParam() {
                            Status = sStatus,
                            Result = nRes
                        };
                        oWorker.ReportProgress( ComponentController.Const.Event.RecvStatus, recvStatusParam );
                    } else if ( oOutParam.MethodType == MethodTypes.Cut ) {
                        var nRes = this.CutPrc( oOutParam.OutputParam );
                        if ( this.m_bIsLog ) {
                            var sLogItems = new[] { this.GetNowtimeString(), "Cut", nRes.ToString() };
                            this.WriteLogfile( this.m_sLogFile, sLogItems );
                        }
                        oWorker.ReportProgress( ComponentController.Const.Event.CutStatus, nRes );
                    }
                }

                // Cleared after every pass, also when nothing was dequeued.
                lock ( this.m_oOutQueue ) {
                    this.m_bAsyncRun = false;
                }

                if ( oCanParam == null && oOutParam == null ) {
                    // The worker ends only on an idle pass, so a request taken in this pass
                    // completes and reports before a pending cancellation is honored.
                    if ( oWorker.CancellationPending ) {
                        break;
                    }
                    Thread.Sleep( 100 );
                }
            }
            // Tells ClosePort that the loop has ended. IsBusy may stay true until
            // RunWorkerCompleted has run on the thread that started the worker.
            this.m_bStop = true;
        }

        /// <summary>
        /// Runs where BackgroundWorker delivers progress: on the synchronization context current at
        /// RunWorkerAsync, or else on a pool thread. It maps the percentage back to its event and
        /// raises it only when a handler is attached.
        /// </summary>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e) {
            if ( e.ProgressPercentage == ComponentController.Const.Event.OutputStatus ) {
                if ( this.OutputStatus != null ) {
                    var param = e.UserState as OutputStatusParam;
                    this.OutputStatus( param.StatusID, param.JobName, param.Result );
                }
            } else if ( e.ProgressPercentage == ComponentController.Const.Event.ExOutputStatus ) {
                if ( this.ExOutputStatus != null ) {
                    this.ExOutputStatus( (Int32)e.UserState );
                }
            } else if ( e.ProgressPercentage == ComponentController.Const.Event.SendDataStatus ) {
                if ( this.SendDataStatus != null ) {
                    var param = e.UserState as SendDataStatusParam;
                    Object oInputData;
                    // Conversion happens here, not in the worker, with the same rules as the sync
                    // return of SendStringData.
                    if ( param.InputDataType == (Int32)EnumInputDataType.Ascii ) oInputData = this.m_oMLEncoding.Encoding.GetString( param.InputData );
                    else if ( param.InputDataType == (Int32)EnumInputDataType.Hex ) oInputData = LibString.ToHexStringFromBytes( param.InputData );
                    else oInputData = param.InputData;
                    this.SendDataStatus( param.Result, oInputData );
                }
            } else if ( e.ProgressPercentage == ComponentController.Const.Event.RecvStatus ) {
                if ( this.RecvStatus != null ) {
                    var param = e.UserState as RecvStatusParam;
                    this.RecvStatus( param.Status, param.Result );
                }
            } else if ( e.ProgressPercentage == ComponentController.Const.Event.CutStatus ) {
                if ( this.CutStatus != null ) {
                    this.CutStatus( (Int32)e.UserState );
                }
            } else if ( e.ProgressPercentage == ComponentController.Const.Event.CancelStatus ) {
                if ( this.CancelStatus != null ) {
                    this.CancelStatus( (Int32)e.UserState );
                }
            }
        }

        /// <summary>
        /// Does nothing. ClosePort learns that the loop has ended through m_bStop instead.
        /// </summary>
        private void RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e) {
        }
        #endregion
    }
}
