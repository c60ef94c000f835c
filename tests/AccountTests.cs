using System;
using Engine.Wrapper;
using UnityEngine;
using Xunit;

public class AccountTests
{
	// Runs frames until the condition holds (at most ten seconds of game time).
	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
			EngineHost.Step();
		Assert.True(done());
	}

	// Calls a Wrapper request and runs frames until its callback comes.
	static ErrorWrapper Call(Action<CallbackWrapper.DelNoParam> request)
	{
		ErrorWrapper result = null;
		request(e => result = e);
		RunUntil(() => result != null);
		return result;
	}

	[Fact]
	public void WrapperConnectsSignsUpLogsOutAndInAndReadsItsProfile()
	{
		Harness.Start();
		IWrapperManager manager = WrapperManager.Instance;
		NetworkEngine.Instance.SFServer.Disconnect();
		EngineHost.Run(1f);

		Assert.True(Call(cb => manager.Connect(Startup.ServerAddress, Startup.ServerPort, cb)).IsSuccess);
		Assert.True(Call(cb => Wrapper.Instance.LoginGuest(cb)).IsSuccess);
		Assert.True(Call(cb => manager.SignUp("bob_w", "Bob W", "pw1234", "bob@example.com", cb)).IsSuccess);
		Assert.True(Call(cb => manager.Logout(cb)).IsSuccess);
		Assert.False(Wrapper.Instance.LOGGED);

		Assert.Equal(ErrorWrapper.ErrCode.WRONG_PASSWORD, Call(cb => manager.Login("bob_w", "pw9999", "OFC", cb)).ERROR_CODE);
		Assert.True(Call(cb => manager.Login("bob_w", "pw1234", "OFC", cb)).IsSuccess);
		Assert.True(Wrapper.Instance.LOGGED);
		Assert.Equal("bob_w", Wrapper.currentUser.Name);

		UserProfileShort profile = null;
		manager.BUDDY_MANAGER.GetProfileShort("bob_w", (e, p) => profile = p);
		RunUntil(() => profile != null);
		Assert.Equal("Bob W", profile.dname);
	}

	// A connect while connected answers at once and queues nothing, so the next login still goes out.
	[Fact]
	public void ConnectWhileConnectedLeavesTheQueueFree()
	{
		Harness.Start();
		Assert.False(Call(cb => WrapperManager.Instance.Connect(Startup.ServerAddress, Startup.ServerPort, cb)).IsSuccess);
		Assert.True(Call(cb => Wrapper.Instance.LoginGuest(cb)).IsSuccess);
	}
}
