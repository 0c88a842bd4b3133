/*
 * Holds a single UUID string for a login session.
 */
using JetBrains.Annotations;

public class LoginSessionData
{
	[UsedImplicitly]
	public string UUID;
}
