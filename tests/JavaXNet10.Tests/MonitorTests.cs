/*
 * Checks WMUtils.MonitorHelper against Monitor semantics: Pulse wakes exactly one of five waiters,
 * PulseAll wakes the rest, and a Wait that times out returns with the lock held again.
 */
using System;
using System.Threading;
using Xunit;

namespace JavaXNet10.Tests
{
	public class MonitorTests
	{
		[Fact]
		public void PulseWakesOneWaiterAndPulseAllWakesEveryOne()
		{
			object sync = new object();
			int woken = 0;
			int waiting = 0;
			Thread[] waiters = new Thread[5];
			for (int i = 0; i < waiters.Length; i++)
			{
				waiters[i] = new Thread(() =>
				{
					lock (sync)
					{
						waiting++;
						WMUtils.MonitorHelper.Wait(sync, 10000);
						woken++;
					}
				});
				waiters[i].IsBackground = true;
				waiters[i].Start();
			}
			// A waiter counts itself under the lock and gives the lock back only by waiting.
			for (int n = 0; n < 250 && waiting < waiters.Length; n++)
				Thread.Sleep(20);
			lock (sync)
				WMUtils.MonitorHelper.Pulse(sync);
			// The pause lets the single pulsed waiter take the lock back and count itself before
			// woken is checked.
			Thread.Sleep(300);
			Assert.Equal(1, woken);
			lock (sync)
				WMUtils.MonitorHelper.PulseAll(sync);
			foreach (Thread t in waiters)
				Assert.True(t.Join(5000));
			Assert.Equal(5, woken);
		}

		[Fact]
		public void WaitReturnsAfterTheTimeoutWithTheLockHeld()
		{
			object sync = new object();
			lock (sync)
			{
				DateTime start = DateTime.UtcNow;
				// Nothing pulses, so only the 100 ms timeout ends the wait. The 90 ms bound leaves
				// slack for timer granularity.
				WMUtils.MonitorHelper.Wait(sync, 100);
				Assert.True(DateTime.UtcNow - start >= TimeSpan.FromMilliseconds(90));
				Assert.True(Monitor.IsEntered(sync));
			}
		}
	}
}
