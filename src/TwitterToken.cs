/*
 * Copies a Twitter Kit AuthToken's token and secret into serializable fields.
 */
using System;
using TwitterKit.Unity;


[Serializable]
public class TwitterToken
{
	public string AuthToken;
	public string AuthSecret;

	public TwitterToken(AuthToken authToken)
	{
		AuthToken = authToken.token;
		AuthSecret = authToken.secret;
	}
}
