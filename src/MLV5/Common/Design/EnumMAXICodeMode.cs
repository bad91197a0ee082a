namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// The mode of a MaxiCode: 2 and 3 carry a delivery address (service class, country code,
    /// post code), 4 and 5 data only.
    /// </summary>
    public enum EnumMAXICodeMode
    {
        Delivery_Numeric,
        Delivery_AlphaNumeric,
        Standard,
        FullEcc
    }
}
