/*
 * Describes a button image, given either as a file path or as raw bytes with stored pixel
 * dimensions, along with its entry method, position and size handling and custom settings. Each
 * setter notifies on change. The original width and height are read from the file on every access
 * and fall back to 0. ImageByte hides the bytes when the entry method is Path, while ImageData and
 * Clone read the field directly. ClearImage resets the bytes and size without notifications.
 */
using System;
using System.IO;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Variable.Data;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// ボタン画像情報設定クラス
    /// </summary>
    [System.Serializable]
    public class ButtonImageSettings : MLDataBase
    {
        #region プロパティ
        /// <summary>
        /// ファイル名
        /// </summary>
        private string m_sFileName = string.Empty;
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get
            {
                return m_sFileName;
            }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;

                    //NotifyPropertyChangedイベント発火
                    this.NotifyPropertyChanged("FileName");
                    // A second name is raised so that bindings on BindFileName refresh whenever
                    // the path changes.
                    this.NotifyPropertyChanged("BindFileName");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int OriginalImageHeight
        {
            get
            {
                // Null or empty paths and missing files give 0. Otherwise LibImage is queried on
                // every access with no caching, and any exception also gives 0.
                if(string.IsNullOrEmpty(this.FileName))
                {
                    return 0;
                }
                if (!System.IO.File.Exists(this.FileName))
                {
                    return 0;
                }

                System.Drawing.Size ioOrgImageSize;
                int nOrgImageHeight;
                try
                {
                    ioOrgImageSize = LibImage.GetImagePixelSize(this.FileName);
                    nOrgImageHeight = ioOrgImageSize.Height;
                }
                catch (System.Exception)
                {
                    nOrgImageHeight = 0;
                }

                return nOrgImageHeight;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int OriginalImageWidth
        {
            get
            {
                // Uses the same checks and fallback to 0 as OriginalImageHeight, but returns the
                // width.
                if (string.IsNullOrEmpty(this.FileName))
                {
                    return 0;
                }
                if (!System.IO.File.Exists(this.FileName))
                {
                    return 0;
                }

                System.Drawing.Size ioOrgImageSize;
                int nOrgImageWidth;
                try
                {
                    ioOrgImageSize = LibImage.GetImagePixelSize(this.FileName);
                    nOrgImageWidth = ioOrgImageSize.Width;
                }
                catch (System.Exception)
                {
                    nOrgImageWidth = 0;
                }

                return nOrgImageWidth;
            }
        }

        private EnumEntryMethod m_eEntryMethod;
        /// <summary>
        /// 入力方式
        /// </summary>
        public EnumEntryMethod EntryMethod
        {
            get
            {
                return m_eEntryMethod;
            }
            set
            {
                if (value != m_eEntryMethod)
                {
                    m_eEntryMethod = value;
                    this.NotifyPropertyChanged("EntryMethod");
                }
            }
        }

        private int m_nImagePixelWidth;
        /// <summary>
        /// 横幅
        /// </summary>
        public int ImagePixelWidth
        {
            get
            {
                return m_nImagePixelWidth;
            }
            set
            {
                if (value != m_nImagePixelWidth)
                {
                    m_nImagePixelWidth = value;
                    this.NotifyPropertyChanged("ImagePixelWidth");
                }
            }
        }

        private int m_nImagePixelHeight;
        /// <summary>
        /// 高さ
        /// </summary>
        public int ImagePixelHeight
        {
            get
            {
                return m_nImagePixelHeight;
            }
            set
            {
                if (value != m_nImagePixelHeight)
                {
                    m_nImagePixelHeight = value;
                    this.NotifyPropertyChanged("ImagePixelHeight");
                }
            }
        }

        private byte[] m_oImageByte;
        /// <summary>
        /// 画像バイト列
        /// </summary>
        public byte[] ImageByte
        {
            get
            {
                // In Path mode the getter returns null whatever bytes are stored. XmlSerializer
                // reads through this getter, so the bytes are then not written.
                if (m_eEntryMethod == EnumEntryMethod.Path)
                {
                    return null;
                }
                return m_oImageByte;
            }
            set
            {
                if (value != m_oImageByte)
                {
                    m_oImageByte = value;
                    this.NotifyPropertyChanged("ImageByte");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.Media.Imaging.BitmapSource ImageData
        {
            get
            {
                // Reads the field rather than the property, so an image is still produced in Path
                // mode when bytes are stored. A decode failure returns null.
                if (this.m_oImageByte == null)
                {
                    return null;
                }
                try
                {
                    // The dimensions come from the stored pixel fields, not from the file, so they
                    // must describe the byte array.
                    return LibImage.GetBitmapSource(this.m_nImagePixelWidth, this.m_nImagePixelHeight, this.m_oImageByte);
                }
                catch(Exception)
                {
                    return null;
                }
            }
        }

        private EnumPosAndSizeType m_ePosAndSizeType;
        /// <summary>
        /// 位置、サイズの扱い
        /// </summary>
        public EnumPosAndSizeType PosAndSizeType
        {
            get
            {
                return m_ePosAndSizeType;
            }
            set
            {
                if (value != m_ePosAndSizeType)
                {
                    m_ePosAndSizeType = value;
                    this.NotifyPropertyChanged("PosAndSizeType");
                }
            }
        }

        private ImageCustomSettings m_oImageCustomSettings = new ImageCustomSettings();
        /// <summary>
        /// カスタマイズ設定
        /// </summary>
        public ImageCustomSettings ImageCustomSettings
        {
            get
            {
                return m_oImageCustomSettings;
            }
            set
            {
                if (value !=  m_oImageCustomSettings)
                {
                    m_oImageCustomSettings = value;
                    this.NotifyPropertyChanged("ImageCustomSettings");
                }
            }
        }
        #endregion

        #region IClonable メンバ
        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            ButtonImageSettings io_NewButtonImageSettings = new ButtonImageSettings();

            io_NewButtonImageSettings.FileName = this.FileName;
            if (this.m_oImageByte != null)
            {
                // Passes the private field rather than the getter, so the bytes are copied even in
                // Path mode. Cloning the array gives the copy its own buffer.
                io_NewButtonImageSettings.ImageByte = this.m_oImageByte.Clone() as byte[];
            }
            else
            {
                io_NewButtonImageSettings.ImageByte = null;
            }
            io_NewButtonImageSettings.ImagePixelWidth = this.ImagePixelWidth;
            io_NewButtonImageSettings.ImagePixelHeight = this.ImagePixelHeight;
            io_NewButtonImageSettings.EntryMethod = this.EntryMethod;
            io_NewButtonImageSettings.PosAndSizeType = this.PosAndSizeType;
            // The custom settings are deep-copied, and null is preserved.
            if (this.ImageCustomSettings != null)
            {
                io_NewButtonImageSettings.ImageCustomSettings = this.ImageCustomSettings.Clone() as ImageCustomSettings;
            }
            else
            {
                io_NewButtonImageSettings.ImageCustomSettings = null;
            }

            return io_NewButtonImageSettings;
        }
        #endregion

        public ButtonImageSettings()
        {

        }

        /// <summary>
        /// Sets fields directly, so no notifications are raised. FileName and EntryMethod are left
        /// unchanged.
        /// </summary>
        public void ClearImage()
        {
            this.m_nImagePixelWidth = 0;
            this.m_nImagePixelHeight = 0;
            this.m_oImageByte = null;
        }
    }
}
