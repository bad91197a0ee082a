/*
 * Holds MLCultureInfo items as a serializable collection. It deep-copies the collection by cloning
 * each item in order, and writes every item's parameters to a trace stream in list order.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// MLCultureInfoのコレクション
    /// </summary>
    [Serializable]
    public class ArrayOfMLCultureInfo : MLDataCollectionBase<MLCultureInfo>
    {
        public override object Clone()
        {
            ArrayOfMLCultureInfo oNew = new ArrayOfMLCultureInfo();
            foreach (MLCultureInfo oInfo in this)
            {
                // The as cast turns any Clone result that is not an MLCultureInfo into a null
                // entry rather than an exception.
                oNew.Add(oInfo.Clone() as MLCultureInfo);
            }

            return oNew;
        }

        /// <summary>
        /// トレースログに出力する
        /// </summary>
        public void OutputParam(StreamWriter stream)
        {
            foreach (MLCultureInfo item in this)
            {
                item.OutputParam(stream);
            }
        }
    }
}
