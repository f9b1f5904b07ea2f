/*
 * Serializable data shapes for a LINE login reply: the user profile, a credential with access
 * token and granted permissions, a token verification result, and an error message.
 */
using System.Collections.Generic;

namespace Com.Suriyun.LinePlugin
{
	/// <summary>
	/// Unlike the types below, this wrapper has no Serializable attribute.
	/// </summary>
	public class LineLogin
	{
		public LineProfile profile;
		public LineCredential credential;
	}

	[System.Serializable]
	public class LineProfile
	{
		public string userId;
		public string displayName;
		public string pictureUrl;
		public string statusMessage;
	}

	[System.Serializable]
	public class LineCredential
	{
		public LineAccessToken accessToken;
		public List<string> permission;
	}

	[System.Serializable]
	public class LineAccessToken
	{
		public string accessToken;
		public long estimatedExpirationTimeMillis;
		public long expiresInMillis;
	}

	[System.Serializable]
	public class LineVerifyResult
	{
		public long expiresInMillis;
		public List<string> permission;
	}

	[System.Serializable]
	public class LineError
	{
		public string message;
	}
}
