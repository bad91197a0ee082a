namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumMAXICodeMode
    {
        Delivery_Numeric,
        Delivery_AlphaNumeric
    }
}
