/*
 * Holds an HTTP failure as a display message, the raw server message and a numeric code. The
 * message-only constructors find the code as a three-digit number in the server text, then fall
 * back to a status line in the response headers; 0 means no code was found.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class HttpError
{
	public string CustomMessage;
	public string ServerErrorMessage;
	public int ErrorCode;

	public HttpError()
	{
	}

	public HttpError(string message)
	{
		var errorCode = ParseErrorCode(message);
		Init(message, message, errorCode);
	}

	public HttpError(int errorCode)
	{
		Init(string.Empty, string.Empty, errorCode);
	}

	public HttpError(string customMessage, string serverErrorMessage)
	{
		var errorCode = ParseErrorCode(serverErrorMessage);
		Init(customMessage, serverErrorMessage, errorCode);
	}

	public HttpError(string customMessage, string serverErrorMessage, Dictionary<string, string> responseHeaders)
	{
		var errorCode = ParseErrorCode(serverErrorMessage, responseHeaders);
		Init(customMessage, serverErrorMessage, errorCode);
	}

	public HttpError(string errorMessage, int errorCode)
	{
		Init(errorMessage, errorMessage, errorCode);
	}

	public HttpError(string customErrorMessage, string serverErrorMessage, int errorCode)
	{
		Init(customErrorMessage, serverErrorMessage, errorCode);
	}

	private int ParseErrorCode(string serverError, Dictionary<string, string> responseHeaders = null)
	{
		var result = 0;
		try
		{
			const string GROUP_DIGIT = "digit";
			// Takes the first run of exactly three digits that is followed by a non-digit: "404
			// Not Found" gives 404, but "Error 500" gives nothing, because nothing follows the
			// digits.
			var match = Regex.Match(serverError, "([^0-9]|^)(?'" + GROUP_DIGIT + "'[0-9][0-9][0-9])[^0-9]");
			var digits = match.Groups[GROUP_DIGIT].Value;
			if (string.IsNullOrEmpty(digits) == false)
			{
				result = int.Parse(digits);
			}
		}
		catch
		{
			// A null message makes Regex.Match throw, which lands here with the code left at 0.
			result = 0;
		}

		// Headers are read only when the message gave no code.
		if (responseHeaders != null && responseHeaders.Count > 0 && result == 0)
		{
			try
			{
				string serverStatusCode = null;

				if (responseHeaders.ContainsKey("STATUS"))
				{
					serverStatusCode = responseHeaders["STATUS"];
				}
				else if (responseHeaders.ContainsKey("NULL"))
				{
					serverStatusCode = responseHeaders["NULL"];
				}

				if (string.IsNullOrEmpty(serverStatusCode) == false)
				{
					// Expects a status line such as "HTTP/1.1 404 NotFound", where group 2 is the
					// code; a status name containing a space fails the match, and int.Parse on the
					// empty group throws, giving 0.
					var match = Regex.Match(serverStatusCode, @"^(HTTP/\d.\d) (\d+) (\w+)$"); //HTTP_VERSION STATUS_CODE STATUS_NAME

					var code = match.Groups[2].Value;
					result = int.Parse(code);
				}
			}
			catch
			{
				result = 0;
			}
		}

		return result;
	}

	private void Init(string customMessage, string serverErrorMessage, int errorCode)
	{
		CustomMessage = customMessage;
		ServerErrorMessage = serverErrorMessage;
		ErrorCode = errorCode;
	}
}
