/*
 * Holds TaxInfo items as a serializable collection. It deep-copies the collection by cloning each
 * item in order, and writes each item's parameters to a trace stream in list order.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 税率情報のコレクション
    /// </summary>
    [Serializable]
    public class ArrayOfTaxInfo : MLDataCollectionBase<TaxInfo>
    {
        public override object Clone()
        {
            ArrayOfTaxInfo oNew = new ArrayOfTaxInfo();
            foreach (TaxInfo oElement in this)
            {
                oNew.Add(oElement.Clone() as TaxInfo);
            }
            return oNew;
        }

        /// <summary>
        /// トレースログに出力する
        /// </summary>
        public void OutputParam(StreamWriter stream)
        {
            // Items write to the same stream one after another; an empty collection writes
            // nothing.
            foreach (TaxInfo item in this)
            {
                item.OutputParam(stream);
            }
        }
    }
}
