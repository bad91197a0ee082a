using System;
using System.IO;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// The print trace log: when an object has been built for a label (ClearTraceObject after
    /// SetDesingObject), a line in TraceLog.log in the log folder with the time, the layout, the
    /// label's place on the sheet, and the object's number, kind and name.
    /// </summary>
    public class TraceLogHandler
    {
        #region Fields
        private string m_sFolder;
        private string m_sLayoutPath;
        private int m_nSheetVertical;
        private int m_nSheetHorizontal;
        private int m_nObjectNumber;
        private DesignObject m_oDesignObject;
        #endregion

        public TraceLogHandler(string sFolder)
        {
            this.m_sFolder = sFolder;
        }

        /// <summary>
        /// Writes the line of the object given, if any, and forgets it.
        /// </summary>
        public void ClearTraceObject()
        {
            if (this.m_oDesignObject == null)
            {
                return;
            }
            Directory.CreateDirectory(this.m_sFolder);
            System.IO.File.AppendAllLines(Path.Combine(this.m_sFolder, "TraceLog.log"), new[] { string.Join("\t", DateTime.Now.ToString("yyyyMMddHHmmssfff"), this.m_sLayoutPath,
                this.m_nSheetVertical + "," + this.m_nSheetHorizontal, this.m_nObjectNumber, this.m_oDesignObject.ObjectType, this.m_oDesignObject.Name) });
            this.m_oDesignObject = null;
        }

        /// <summary>
        /// The object being built for the label, and its number in the layout.
        /// </summary>
        public void SetDesingObject(int nObjectNumber, DesignObject oDesignObject)
        {
            this.m_nObjectNumber = nObjectNumber;
            this.m_oDesignObject = oDesignObject;
        }

        public void SetLayoutPath(string sLayoutPath)
        {
            this.m_sLayoutPath = sLayoutPath;
        }

        /// <summary>
        /// The label's place on the sheet of a multiple layout.
        /// </summary>
        public void SetSheet(int nVertical, int nHorizontal)
        {
            this.m_nSheetVertical = nVertical;
            this.m_nSheetHorizontal = nHorizontal;
        }
    }
}
