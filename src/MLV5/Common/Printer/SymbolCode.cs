/*
 * Stores a minimum and maximum byte code, serialized to XML as hex text, and renders the first
 * byte of each as a short lowercase hex label.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
   [Serializable]
   [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/SymbolListSchema")]
   public class SymbolCode
   {
      public SymbolCode()
      {
         Initialize();
      }

      [System.Runtime.Serialization.OnDeserializing]
      protected void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
      {
         Initialize();
      }

      protected void Initialize()
      {
         m_arrayCodeMin = null;
         m_arrayCodeMax = null;
      }

      private byte[] m_arrayCodeMin;
      /// <summary>
      /// hexBinary makes XmlSerializer write the array as hex digit text instead of base64.
      /// </summary>
      [XmlElement(DataType = "hexBinary")]
      public byte[] CodeMin
      {
         get { return m_arrayCodeMin; }
         set { m_arrayCodeMin = value; }
      }

      private byte[] m_arrayCodeMax;
      [XmlElement(DataType = "hexBinary")]
      public byte[] CodeMax
      {
         get { return m_arrayCodeMax; }
         set { m_arrayCodeMax = value; }
      }

      [XmlIgnore]
      public string ParameterText
      {
         get
         {
            // Missing or empty bounds yield an empty label.
            if (m_arrayCodeMin == null || m_arrayCodeMax == null || m_arrayCodeMin.Length == 0 || m_arrayCodeMax.Length == 0)
            {
               return string.Empty;
            }
            else
            {
               // Only the first byte of each bound is compared and shown; for min {0x1B} and max
               // {0x1B} the label is "1b".
               if (m_arrayCodeMin[0] == m_arrayCodeMax[0])
               {
                  return string.Format("{0,0:x2}", m_arrayCodeMin[0]);
               }
               else
               {
                  // For min {0x20} and max {0x7E} this gives "20_7e".
                  return string.Format("{0,0:x2}_{1,0:x2}", m_arrayCodeMin[0], m_arrayCodeMax[0]);
               }
            }
         }
      }
   }
}
