namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Where a tax edit takes its rate from (TaxEditSettings.TaxSelectionType).
    /// </summary>
    public enum EnumTaxSelectionType
    {
        /// <summary>
        /// 0: the user tax rate given to the print (the component's TaxRate), by TaxSelectionNumber
        /// </summary>
        UserTax = 0,
        /// <summary>
        /// the rate of the common settings' tax table (TaxInfos), by TaxSelectionNumber from 1
        /// </summary>
        TaxTable = 1,
        /// <summary>
        /// the rate read from another variable of the record
        /// </summary>
        Variable = 2
    }
}
