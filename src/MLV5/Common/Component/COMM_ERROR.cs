
namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Results of the driver port, in the codes ComponentController.ConvertCommunicationError maps.
    /// </summary>
    public enum COMM_ERROR
    {
        TPCL_SUCCEED = 0,
        TPCL_ERR_NODEVICE = -1,
        TPCL_ERR_SEND = -2,
        TPCL_ERR_INITIALIZATION = -4,
        TPCL_ERR_ARGRUMENT = -99
    }
}
