/*
 * Maps error codes to the message, button label and button link the app shows for them.
 * AddDefaultServerErrorMessages fills the Errors table from the static defaults, AddErrorData adds
 * or replaces one entry, and GetServerErrorData falls back to DefaultError for any code without an
 * entry.
 */
using System.Collections.Generic;

public class ServerErrorMessages
{
    public const int NotAuthorizedErrorCode = 401;
    public const int ForbiddenErrorCode = 403;
    public const int ServerErrorCode = 500;
    public const int BadServerErrorCode = 502;
    /// <summary>
    /// Code of the app's own errors, whose text is the error's custom message.
    /// </summary>
    public const int NoDataErrorCode = 999;

    /// <summary>
    /// Per instance, and empty until AddDefaultServerErrorMessages or AddErrorData fills it.
    /// </summary>
    public Dictionary<int, ServerErrorData> Errors = new Dictionary<int, ServerErrorData>();

    /// <summary>
    /// Static and shared by every instance, so changing a field of one of these objects changes it
    /// in every table that holds it.
    /// </summary>
    public static ServerErrorData DefaultError      = new ServerErrorData(-1, "Failed to connect to Melvario.", "Contact Support", "https://support.viewer-service.example");
    public static ServerErrorData DefaultErrorCustom = new ServerErrorData(-1, "Failed to connect to Melvario.", "Contact Support", "https://support.viewer-service.example");
    public static ServerErrorData DefaultError401   = new ServerErrorData(NotAuthorizedErrorCode, "Email/Password is incorrect.", "Need Help?", "https://dashboard.viewer-service.example/forgot-password");
    public static ServerErrorData DefaultError403   = new ServerErrorData(ForbiddenErrorCode, "You do not have permissions to execute the function.", "Contact Support", "https://support.viewer-service.example");
    public static ServerErrorData DefaultError422   = new ServerErrorData(422, "Email is invalid", "Contact Support", "https://support.viewer-service.example");
    public static ServerErrorData DefaultError500   = new ServerErrorData(ServerErrorCode, "Failed to connect to Melvario.", "Contact Support", "https://support.viewer-service.example");
    public static ServerErrorData DefaultError502   = new ServerErrorData(BadServerErrorCode, "Failed to connect to Melvario.", "Contact Support", "https://support.viewer-service.example");

    public void AddDefaultServerErrorMessages()
    {
        AddErrorData(DefaultError401);
        AddErrorData(DefaultError403);
        AddErrorData(DefaultError422);
        AddErrorData(DefaultError500);
        AddErrorData(DefaultError502);
        // DefaultErrorCustom carries code -1, so it is stored under -1 and answers lookups for -1.
        AddErrorData(DefaultErrorCustom);
    }

    public ServerErrorData GetServerErrorData(int errorCode)
    {
        // For example, 401 after the defaults are added gives DefaultError401, while 404 has no
        // entry and gives DefaultError.
        if (Errors.ContainsKey(errorCode))
            return Errors[errorCode];
        return DefaultError;
    }

    public void AddErrorData(ServerErrorData errorData)
    {
        // Assignment through the indexer replaces an entry with the same code, so the last data
        // added wins.
        Errors[errorData.ErrorCode] = errorData;
    }
}

/// <summary>
/// Holds the code, message, button label and button link of one error, as given to the constructor.
/// </summary>
public class ServerErrorData
{
    public int ErrorCode;
    public string FriendlyErrorMessage;
    public string ButtonText;
    public string ButtonUrl;

    public ServerErrorData(int errorCode, string friendlyErrorMessage, string buttonText, string buttonUrl)
    {
        ErrorCode = errorCode;
        FriendlyErrorMessage = friendlyErrorMessage;
        ButtonText = buttonText;
        ButtonUrl = buttonUrl;
    }
}
