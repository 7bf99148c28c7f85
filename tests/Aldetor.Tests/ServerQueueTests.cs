/*
 * Checks that ServerMessageSeperator splits a reply body, given as a JSON array of objects, into
 * messages with their type and raw JSON, even when a string value contains braces.
 */
using aldetor.server;
using aldetor.server.response;
using UnityEngine;
using Xunit;

namespace Aldetor.Tests
{
	public class ServerQueueTests
	{
		[Fact]
		public void SeperatorSplitsReplyBodyIntoTypedMessages()
		{
			var parser = new ServerMessageSeperator("[{\"type\":\"wallet\",\"currency\":5,\"batteries\":{\"count\":2}},\n{\"sessionId\":\"a}{\\\"b\",\"type\":\"session\"}]");
			while (parser.Next()) { }

			Assert.Equal(2, parser.ServerMessages.Count);
			Assert.Equal("wallet", parser.ServerMessages[0].Type);
			Assert.Equal("session", parser.ServerMessages[1].Type);
			Assert.Equal(5, JsonUtility.FromJson<WalletResponse>(parser.ServerMessages[0].Json).currency);
			Assert.Equal("a}{\"b", JsonUtility.FromJson<SessionResponse>(parser.ServerMessages[1].Json).sessionId);
		}
	}
}
