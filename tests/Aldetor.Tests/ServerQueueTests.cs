using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;
using UnityEngine;
using Xunit;

namespace Aldetor.Tests
{
	public class ServerQueueTests
	{
		class Worker : MonoBehaviour { }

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

		[Fact]
		public void QueueHandsParsedResponseToHandlersOfItsType()
		{
			TestHost.Fresh();
			int port = TestHost.FreePort();
			var server = TestHost.StartServer(port, s => s.ServerVersion = 4);
			ServerVersionResponse got = null;
			bool wrongType = false;
			System.Action<IServerResponse> onVersion = r => got = r as ServerVersionResponse;
			System.Action<IServerResponse> onWallet = r => wrongType = true;
			var queue = ServerQueue.Instance;
			queue.AddHandler<ServerVersionResponse>(onVersion);
			queue.AddHandler<WalletResponse>(onWallet);
			try
			{
				queue.SetServerURL("http://127.0.0.1:" + port, "test");
				var worker = new GameObject("Worker").AddComponent<Worker>();
				worker.StartCoroutine(queue.WorkerThread(worker));
				queue.QueueCommand(new GetVersionCommand());

				TestHost.Until(() => got != null, "the serverVersion response");
				Assert.Equal(4, got.version);
				Assert.False(wrongType);
			}
			finally
			{
				queue.RemoveHandler<ServerVersionResponse>(onVersion);
				queue.RemoveHandler<WalletResponse>(onWallet);
				server.Stop();
				Engine.Reset();
			}
		}
	}
}
