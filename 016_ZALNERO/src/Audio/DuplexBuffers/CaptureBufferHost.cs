/*
 * Holds the latest capture and playback buffers with their descriptions, and disposes any current
 * FullDuplex pairing whenever either buffer is set, including when it is set to null.
 */
using System.Runtime.CompilerServices;
using Microsoft.DirectX.DirectSound;

namespace Audio.DuplexBuffers
{
	internal class CaptureBufferHost
	{
		/// <summary>
		/// This does nothing; capture is cleared by passing null to SetCaptureBuffer instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearCapture()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearPlayback()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCaptureBuffer(CaptureBufferDescription bufferDetails, CaptureBuffer buffer)
		{
			this.captureDescription = bufferDetails;
			this.captureBuffer = buffer;
			// A null buffer, as passed by StopCapture, records that capture is gone and still
			// disposes the duplex.
			this.ResetDuplex();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPlaybackBuffer(BufferDescription bufferDetails, SecondaryBuffer buffer)
		{
			this.playbackDescription = bufferDetails;
			this.playbackBuffer = buffer;
			this.ResetDuplex();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetDuplex()
		{
			// Setting duplex to null after disposing it means a second reset finds nothing to
			// dispose.
			if (this.duplex != null)
			{
				this.duplex.Dispose();
				this.duplex = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CaptureBufferHost()
		{
		}

		private FullDuplex duplex;

		private CaptureBuffer captureBuffer;

		private SecondaryBuffer playbackBuffer;

		private CaptureBufferDescription captureDescription;

		private BufferDescription playbackDescription;
	}
}
