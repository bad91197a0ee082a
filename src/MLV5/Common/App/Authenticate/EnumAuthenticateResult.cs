/*
 * Results of reading a licence file and of validating its contents; only Success accepts it.
 */
namespace TELRIVIA.MLV5.Common.App.Authenticate
{
    public enum EnumAuthenticateResult
    {
        Success,
        NotExistFile,
        IoError,
        InvalidFormat,
        Falsificated,
        Expired,
        MismatchedKey,
        MismatchedApplication,
        NotAllowColorLayout
    }
}
