/*
 * The check digit method and the items it is calculated over.
 */
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class CheckDigitSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public EnumCheckDigitType CheckDigitType { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<CheckDigitItemVariable> Items { get; set; } = new List<CheckDigitItemVariable>();
    }
}
