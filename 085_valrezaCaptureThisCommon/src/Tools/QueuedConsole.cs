/*
 * Lets callers queue console lines, which a background thread writes in queue order. The thread
 * starts on a WriteLine that finds the flag cleared, sleeps 10 ms whenever the queue is empty, and
 * exits once Wait has cleared the flag and the queue is drained.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace valreza.CaptureThis.Common.Tools
{
	using System;

	public static class QueuedConsole
	{
		private static readonly ConcurrentQueue<string> _messageQueue = new ConcurrentQueue<string>();
		private static Thread _outputThread;
		private static volatile bool _isRunning = false;

		private static void Start()
		{
			_outputThread = new Thread(OutputProcess);
			// A background thread does not keep the process alive, so Wait must be called to flush
			// the queue before the process exits.
			_outputThread.IsBackground = true;
			_isRunning = true;
			_outputThread.Start();
		}

		public static void Wait()
		{
			// Messages still queued when the flag clears are written before the thread ends.
			// A later WriteLine restarts the thread.
			_isRunning = false;
			_outputThread?.Join();
		}

		[DebuggerStepThrough]
		public static void WriteLine(string message)
		{
			_messageQueue.Enqueue(message);

			if (!_isRunning)
			{
				Start();
			}
		}

		private static void OutputProcess()
		{
			while (_isRunning || !_messageQueue.IsEmpty)
			{
				if (_messageQueue.TryDequeue(out var nextLine))
				{
					Console.WriteLine(nextLine);
				}
				else
				{
					Thread.Sleep(10);
				}
			}
		}
	}
}
