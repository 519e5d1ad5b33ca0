/*
 * Wraps a Direct3D Line created on the chart renderer's current device with a fixed width,
 * antialiasing and pattern scale 1. RebuildLine either creates a fresh Line or, when the renderer
 * has no device, disposes and clears the existing one.
 */
namespace LineAdapters {
	using System.Runtime.CompilerServices;
	using Microsoft.DirectX.Direct3D;
	using ChartRendering;

	class D3DLineAdapter {
		#region Variables

		private Line line;
		private float width = 1f;
		private ChartRenderer renderer;

		#endregion Variables

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal D3DLineAdapter(ChartRenderer chartRenderer, float lineWidth) {
			renderer = chartRenderer;
			// Width is set before RebuildLine so that the first Line is created with it.
			width = lineWidth;
			RebuildLine();
		}
		#endregion Constructors

		#region Properties

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetWidth() {
			return width;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Line GetLine() {
			// Returns null while the renderer has no graphics device.
			return line;
		}
		#endregion Properties

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RebuildLine() {
			if (renderer.GraphicsDevice != null) {
				line = new Line(renderer.GraphicsDevice) {
					PatternScale = 1f,
					Antialias = true,
					Width = width
				};
				return;
			}
			if (line != null) {
				line.Dispose();
			}
			line = null;
		}

		#endregion Methods
	}
}
