/*
 * Starts two measurements together on a high-priority worker thread and keeps polling their status
 * until it is stopped. Run stops and restarts both, waits for their status to settle, marks itself
 * running and may wait for an external signal before polling every millisecond. idleEvent orders
 * Start and Stop against the worker's startup, and the finally block always stops both
 * measurements.
 */
using System;
using System.Diagnostics;
using System.Threading;
using ZenveNo.Logic.Tools;
using Measurement;

internal class DualSourcePump
{
	public DualSourcePump(IMeasurement2 o, IMeasurement2 @as)
	{
		this.idleEvent = new ManualResetEvent(true);
		this.stopRequested = false;
		this.firstMeasurement = o;
		this.secondMeasurement = @as;
	}

	public void Start(EventWaitHandle o)
	{
		this.failed = false;
		DualSourcePump.activeCount++;
		// idleEvent is reset while a worker starts up, so this wait holds a caller until an earlier
		// worker is running or has ended.
		this.idleEvent.WaitOne();
		// A worker that has already reached the running state is kept, so no second thread starts.
		if (this.running)
		{
			return;
		}
		this.idleEvent.Reset();
		this.startSignal = o;
		this.workerThread = new Thread(new ThreadStart(this.Run));
		this.workerThread.Name = ResourceStrings.StringTable.svl7ILftAN(412);
		this.workerThread.Priority = ThreadPriority.Highest;
		this.workerThread.Start();
	}

	public void Stop()
	{
		// Waits out a worker that is still starting; when there is no thread yet, the event is
		// already set.
		if (this.workerThread == null || this.workerThread.IsAlive)
		{
			this.idleEvent.WaitOne();
		}
		if (this.running)
		{
			DualSourcePump.activeCount--;
			this.stopRequested = true;
			Thread thread = this.workerThread;
			if (thread != null)
			{
				thread.Join();
				this.workerThread = null;
			}
		}
		this.idleEvent.Set();
	}

	public bool IsRunning()
	{
		return this.running;
	}

	public bool HasFailed()
	{
		return this.failed;
	}

	private void Run()
	{
		try
		{
			if (this.firstMeasurement.IsMeasuring())
			{
				this.firstMeasurement.Stop();
			}
			if (this.secondMeasurement.IsMeasuring())
			{
				this.secondMeasurement.Stop();
			}
			this.firstMeasurement.Measure();
			this.secondMeasurement.Measure();
			this.firstMeasurement.Start(null, false);
			this.secondMeasurement.Start(null, false);
			int i = 0;
			int j = 0;
			// Each status is polled until it is non-zero, then both are polled every millisecond
			// until neither is positive.
			while (i == 0)
			{
				i = this.firstMeasurement.ReadStatus();
			}
			while (j == 0)
			{
				j = this.secondMeasurement.ReadStatus();
			}
			while (i > 0 || j > 0)
			{
				i = this.firstMeasurement.ReadStatus();
				j = this.secondMeasurement.ReadStatus();
				Thread.Sleep(1);
			}
			this.running = true;
			this.idleEvent.Set();
			// The signal gets 2000 ms; on timeout an exception is thrown, caught below, and leaves
			// HasFailed true.
			if (this.startSignal != null && !this.startSignal.WaitOne(2000))
			{
				this.running = false;
				throw new TimeoutException(ResourceStrings.StringTable.svl7ILftAN(460));
			}
			while (!this.stopRequested)
			{
				// The measurement with the higher status is read once more before both are read
				// again; for example, i of 3 and j of 1 gives the first an extra read.
				if (i > j)
				{
					this.firstMeasurement.ReadStatus();
				}
				else if (j > i)
				{
					this.secondMeasurement.ReadStatus();
				}
				i = this.firstMeasurement.ReadStatus();
				j = this.secondMeasurement.ReadStatus();
				Thread.Sleep(1);
			}
		}
		catch (Exception ex)
		{
			Trace.WriteLine(ErrorLogger.GetError(ResourceStrings.StringTable.svl7ILftAN(570), ex));
			this.failed = true;
		}
		finally
		{
			this.firstMeasurement.Stop();
			this.secondMeasurement.Stop();
			this.running = false;
			this.stopRequested = false;
			this.idleEvent.Set();
		}
	}

	private static int activeCount;

	private readonly IMeasurement2 firstMeasurement;

	private readonly IMeasurement2 secondMeasurement;

	private Thread workerThread;

	private volatile bool running;

	private volatile bool stopRequested;

	private volatile EventWaitHandle startSignal;

	private ManualResetEvent idleEvent;

	private bool failed;
}
