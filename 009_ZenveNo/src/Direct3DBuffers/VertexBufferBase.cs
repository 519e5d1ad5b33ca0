/*
 * Keeps a managed vertex and index array alongside matching Direct3D buffers for one primitive
 * set, and rebuilds a device buffer whenever its array length or the graphics device changes.
 * Subclasses size the arrays through the two Ensure methods, fill them, and then call
 * UploadBuffers to copy them to the device. The renderers read the arrays and buffers back through
 * the getters. Array swaps and uploads lock on the instance, while buffer disposal locks on the
 * buffer object being disposed, so that EnsureVertexCapacity, EnsureIndexCapacity and Dispose use
 * the same lock for each buffer.
 */
namespace Direct3DBuffers {
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using Microsoft.DirectX.Direct3D;
	using Rendering2;

	abstract class VertexBufferBase : IDisposable {
		#region Variables

		protected PrimitiveType primitiveType;
		protected int vertexCount;
		protected CustomVertex.PositionColored[] vertices;
		protected VertexBuffer vertexBuffer;
		protected int primitiveCount;
		protected short[] indices;
		protected IndexBuffer indexBuffer;

		/// <summary>
		/// Device the buffers are created on. Each Ensure method compares it with the buffer's own
		/// Device to decide whether to rebuild the buffer.
		/// </summary>
		private Device device;

		#endregion Variables

		#region Constructors


		[MethodImpl(MethodImplOptions.NoInlining)]
		public VertexBufferBase(Device graphicsDevice) {
			device = graphicsDevice;
		}
		#endregion Constructors

		#region Properties

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal PrimitiveType GetPrimitiveType() {
			return primitiveType;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetVertexCount() {
			return vertexCount;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetPrimitiveCount() {
			return primitiveCount;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CustomVertex.PositionColored[] GetVertices() {
			return vertices;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal VertexBuffer GetVertexBuffer() {
			return vertexBuffer;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal short[] GetIndices() {
			return indices;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IndexBuffer GetIndexBuffer() {
			return indexBuffer;
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// The managed array is replaced only when its length differs from capacity, and the new
		/// array starts zeroed, so old vertex data is lost on any resize. The device buffer is
		/// rebuilt when it is missing, belongs to another device, or the length changed. For
		/// example, calling with capacity 0 leaves an empty array and no buffer, and UploadBuffers
		/// then skips the vertices.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void EnsureVertexCapacity(int capacity) {
			int oldLength;
			// Held while swapping the array so UploadBuffers, which takes the same lock, never
			// copies during a swap.
			Monitor.Enter(this);
			try {
				oldLength = vertices == null ? 0 : vertices.Length;
				if (oldLength != capacity) {
					vertices = new CustomVertex.PositionColored[capacity];
				}
			} finally {
				Monitor.Exit(this);
			}
			if (vertexBuffer == null || device != vertexBuffer.Device || capacity != oldLength) {
				if (vertexBuffer != null) {
					VertexBuffer oldBuffer = vertexBuffer;
					Monitor.Enter(oldBuffer);
					try {
						vertexBuffer.Dispose();
						vertexBuffer = null;
					} finally {
						Monitor.Exit(oldBuffer);
					}
				}
				// With no device or zero capacity the buffer stays null until a later call with a
				// device.
				if (capacity != 0 && device != null) {
					vertexBuffer = new VertexBuffer(typeof(CustomVertex.PositionColored), capacity, device, BufferOptions.BufferUsage(),
					                              CustomVertex.PositionColored.Format,
					                              BufferOptions.BufferPool());
				}
			}
		}


		/// <summary>
		/// Same steps as EnsureVertexCapacity, applied to the 16-bit index array and index buffer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void EnsureIndexCapacity(int capacity) {
			int oldLength;
			Monitor.Enter(this);
			try {
				oldLength = indices == null ? 0 : indices.Length;
				if (oldLength != capacity) {
					indices = new short[capacity];
				}
			} finally {
				Monitor.Exit(this);
			}
			if (indexBuffer == null || device != indexBuffer.Device || capacity != oldLength) {
				if (indexBuffer != null) {
					IndexBuffer oldBuffer = indexBuffer;
					Monitor.Enter(oldBuffer);
					try {
						indexBuffer.Dispose();
						indexBuffer = null;
					} finally {
						Monitor.Exit(oldBuffer);
					}
				}
				if (capacity != 0 && device != null) {
					indexBuffer = new IndexBuffer(typeof(short), capacity, device, BufferOptions.BufferUsage(),
					                             BufferOptions.BufferPool());
				}
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void UploadBuffers() {
			// The vertex array and index array are copied from offset 0 in one locked pass. A
			// buffer that is null or already disposed is skipped rather than written.
			Monitor.Enter(this);
			try {
				if (vertices != null && vertexBuffer != null && !vertexBuffer.Disposed) {
					vertexBuffer.SetData(vertices, 0, BufferOptions.WriteLockFlags());
				}
				if (indices != null && indexBuffer != null && !indexBuffer.Disposed) {
					indexBuffer.SetData(indices, 0, BufferOptions.WriteLockFlags());
				}
			} finally {
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Each buffer's reference is checked again after its lock is taken, because another caller
		/// may have disposed it and set it to null meanwhile. The managed arrays are dropped
		/// together with their buffers, so the getters return null afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			if (indexBuffer != null) {
				IndexBuffer lockedIndexBuffer = indexBuffer;
				Monitor.Enter(lockedIndexBuffer);
				try {
					if (indexBuffer != null) {
						indices = null;
						indexBuffer.Dispose();
						indexBuffer = null;
					}
				} finally {
					Monitor.Exit(lockedIndexBuffer);
				}
			}
			if (vertexBuffer == null) {
				return;
			}
			VertexBuffer lockedVertexBuffer = vertexBuffer;
			Monitor.Enter(lockedVertexBuffer);
			try {
				if (vertexBuffer == null) {
					return;
				}
				vertices = null;
				vertexBuffer.Dispose();
				vertexBuffer = null;
			} finally {
				Monitor.Exit(lockedVertexBuffer);
			}
		}


		#endregion Methods
	}
}
