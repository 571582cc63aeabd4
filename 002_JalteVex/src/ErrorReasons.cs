/// <summary>
/// Purchase error reasons, plus a callback that takes a reason and the returned data text.
/// </summary>
public enum ErrorReasons
{
    Unknown,
    UserCanceled,
    UnableToConnectToStore,
    StoreNotSupported
}

public delegate void ErrorReceivedResponse(ErrorReasons reason, string returnedData);
