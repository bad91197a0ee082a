using System;
using System.Collections.Generic;
using System.IO;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// The Windows font trace log, turned on by the component's settings: for each text whose
    /// drawing is traced, Output appends to WinFontLog.log in the log folder a line with the time,
    /// the layout, the label's place on the sheet, the text's number and drawing order, name and
    /// font, then a line on each drawing, and writes each drawing beside it as a PNG file
    /// (time_order_drawing.png).
    /// </summary>
    public class WinFontLogHandler
    {
        #region Fields
        private string m_sFolder;
        private string m_sLayoutPath;
        private int m_nSheetVertical;
        private int m_nSheetHorizontal;
        private int m_nObjectNumber;
        private DesignObject m_oDesignObject;
        private List<string> m_oTraceData;
        private List<byte[]> m_oTraceBitmaps;
        #endregion

        public WinFontLogHandler(string sFolder)
        {
            this.m_sFolder = sFolder;
        }

        /// <summary>
        /// Forgets the object and its drawings.
        /// </summary>
        public void ClearTraceObject()
        {
            this.m_oDesignObject = null;
            this.m_oTraceData = null;
            this.m_oTraceBitmaps = null;
        }

        /// <summary>
        /// Writes the text given and its drawings.
        /// </summary>
        public void Output()
        {
            string sTime = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            Text oText = this.m_oDesignObject as Text;
            List<string> oLines = new List<string>();
            oLines.Add(string.Join("\t", sTime, this.m_sLayoutPath, this.m_nSheetVertical + "," + this.m_nSheetHorizontal, this.m_nObjectNumber, this.CreateOrder,
                this.m_oDesignObject == null ? string.Empty : this.m_oDesignObject.Name, oText == null ? string.Empty : oText.FontName + " " + oText.FontSize + "pt"));
            if (this.m_oTraceData != null)
            {
                oLines.AddRange(this.m_oTraceData.ConvertAll(sLine => "\t" + sLine));
            }
            Directory.CreateDirectory(this.m_sFolder);
            System.IO.File.AppendAllLines(Path.Combine(this.m_sFolder, "WinFontLog.log"), oLines);
            for (int i = 0; this.m_oTraceBitmaps != null && i < this.m_oTraceBitmaps.Count; i++)
            {
                System.IO.File.WriteAllBytes(Path.Combine(this.m_sFolder, string.Format("{0}_{1}_{2}.png", sTime, this.CreateOrder, i + 1)), this.m_oTraceBitmaps[i]);
            }
        }

        /// <summary>
        /// The text whose drawings follow, and its number.
        /// </summary>
        public void SetDesingObject(int nObjectNumber, Text oText)
        {
            this.m_nObjectNumber = nObjectNumber;
            this.m_oDesignObject = oText;
        }

        /// <summary>
        /// The object being built for the label.
        /// </summary>
        public void SetDesingObject(DesignObject oDesignObject)
        {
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

        /// <summary>
        /// Each drawing of the text as a PNG file.
        /// </summary>
        public void SetTextDrawingTraceBitmap(List<byte[]> oTraceBitmaps)
        {
            this.m_oTraceBitmaps = oTraceBitmaps;
        }

        /// <summary>
        /// A line on each drawing of the text.
        /// </summary>
        public void SetTextDrawingTraceData(List<string> oTraceData)
        {
            this.m_oTraceData = oTraceData;
        }

        /// <summary>The order in which the text was drawn among the label's texts.</summary>
        public int CreateOrder { get; set; }
    }
}
