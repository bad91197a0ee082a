namespace TELRIVIA.MLV5.Common.Component
{
    public enum COMM_ERROR
    {
        TPCL_ERR_INITIALIZATION,
        TPCL_SUCCEED,
        TPCL_ERR_NODEVICE,
        TPCL_ERR_SEND,
        TPCL_ERR_ARGRUMENT
    }
}
