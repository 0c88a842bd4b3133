/*
 * Holds the API base URL and API version as strings.
 */
using JetBrains.Annotations;

public class ServerConfig
{
	[UsedImplicitly]
	public string APIUrl;

	[UsedImplicitly]
	public string APIVersion;
}
