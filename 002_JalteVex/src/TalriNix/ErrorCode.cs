namespace TalriNix
{
    /// <summary>
    /// Why a backend call failed; ChickenBackendClient passes it to the call's Failed signal.
    /// Aborted and TimedOut come from RestSharp's response status, RequestFailed from a transport
    /// error or a status other than 200, CustomError from a reply whose Res is not 0.
    /// </summary>
    public enum ErrorCode
    {
        Aborted,
        TimedOut,
        RequestFailed,
        CustomError
    }
}
