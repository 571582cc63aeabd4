using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BackendStandIn;
using TalriNix;
using TalriNix.Aviation;
using TalriNix.Threading;
using Xunit;

public class BackendTests
{
	// Runs the dispatcher on the test thread, as DispatcherInvoker does each frame, until done() or 10 s.
	static void Pump(IDispatcher dispatcher, Func<bool> done)
	{
		// The 10 s cap stops a missing callback from hanging the run; the assertion after it then
		// fails instead.
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 10)
		{
			// Queued replies run here, on the calling thread, so handlers see the test thread's
			// id.
			dispatcher.InvokePending();
			Thread.Sleep(10);
		}
	}

	[Fact]
	public void GiftFromAToBIsCountedCheckedAndAcceptedThroughTheStandInServer()
	{
		var server = BackendServer.Start(Encryption.EncryptData, Encryption.DecryptData);
		Environment.SetEnvironmentVariable("BACKEND_URL", server.Url);
		var dispatcher = new Dispatcher();
		var client = new ChickenBackendClient(BuildParameters.BackendURL) { Dispatcher = dispatcher };
		// Guid-based ids keep these users apart from any others, so B's count reflects only this
		// gift.
		string a = "A-" + Guid.NewGuid(), b = "B-" + Guid.NewGuid();
		int testThread = Thread.CurrentThread.ManagedThreadId;

		string pong = null;
		client.OnPingComplete.AddOnce(p => { Assert.Equal(testThread, Thread.CurrentThread.ManagedThreadId); pong = p; });
		client.PingBackend();
		Thread.Sleep(200);
		Assert.Null(pong); // only InvokePending hands the reply over
		Pump(dispatcher, () => pong != null);
		Assert.Equal("pong", pong);

		RegistrationItem registered = null;
		client.OnRegisterUserComplete.AddOnce(r => registered = r);
		client.RegisterUser(b);
		Pump(dispatcher, () => registered != null);
		Assert.Equal(b, registered.SiteUID);

		bool gifted = false;
		client.OnGiftItemComplete.AddOnce(() => gifted = true);
		// The amount goes out as the string "3" and comes back as OutgoingAmount 3.
		client.GiftItem(a, b, "DH9B", "3");
		Pump(dispatcher, () => gifted);
		Assert.True(gifted);

		TransactionAmountItem count = null;
		client.OnCountTransactionsComplete.AddOnce(c => count = c);
		client.CountTransactions(b);
		Pump(dispatcher, () => count != null);
		Assert.Equal(1, count.amount);

		List<TransactionItem> received = null;
		client.OnCheckTransactionsComplete.AddOnce(t => received = t);
		client.CheckTransactions(b);
		Pump(dispatcher, () => received != null);
		TransactionItem gift = Assert.Single(received);
		Assert.Equal(a, gift.SenderID);
		Assert.Equal("DH9B", gift.SID);
		Assert.Equal(3, gift.OutgoingAmount);

		TransactionItem accepted = null;
		client.OnAcceptGiftComplete.AddOnce(t => accepted = t);
		client.AcceptGift(gift.ID.ToString(), b);
		Pump(dispatcher, () => accepted != null);
		Assert.Equal(gift.ID, accepted.ID);
		Assert.Equal(BackendServer.Accepted, accepted.Status);

		count = null;
		client.OnCountTransactionsComplete.AddOnce(c => count = c);
		client.CountTransactions(b);
		Pump(dispatcher, () => count != null);
		// Once accepted, the gift no longer counts: 1 before, 0 now.
		Assert.Equal(0, count.amount);
	}

	[Fact]
	public void ClosedPortFiresFailedWithRequestFailed()
	{
		// Port 0 lets the OS pick a free port; stopping the listener leaves it closed, so the
		// connect is refused.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var dispatcher = new Dispatcher();
		var client = new ChickenBackendClient("http://127.0.0.1:" + port + "/") { Dispatcher = dispatcher };

		ErrorCode? error = null;
		client.OnPingFailed.AddOnce(e => error = e);
		client.PingBackend();
		Pump(dispatcher, () => error != null);
		Assert.Equal(ErrorCode.RequestFailed, error);
	}

	[Fact]
	public void SilentServerFiresFailedWithTimedOut()
	{
		// Started but never accepting or answering, so the request ends only at the client's own
		// time-out, which must fall within Pump's 10 s.
		var silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			var dispatcher = new Dispatcher();
			var client = new ChickenBackendClient("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/") { Dispatcher = dispatcher };

			ErrorCode? error = null;
			client.OnCountTransactionsFailed.AddOnce(e => error = e);
			client.CountTransactions("anyone");
			Pump(dispatcher, () => error != null);
			Assert.Equal(ErrorCode.TimedOut, error);
		}
		finally
		{
			silent.Stop();
		}
	}
}
