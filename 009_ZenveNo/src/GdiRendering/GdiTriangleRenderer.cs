/*
 * Draws triangle lists and strips with GDI+ by collecting every triangle into one GraphicsPath and
 * filling it with a single solid brush. The brush colour is taken from the lowest-scoring vertex
 * colour under GetLightness. Other primitive types are passed to the SoftwareRenderer base.
 * Colours for text, polylines, lines and solid brushes are each passed through
 * SoftwareRenderer.BlendWithBackground before the base draws them. Images are scaled about their
 * centre.
 */
namespace GdiRendering {
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.CompilerServices;
	using LineAdapters;
	using ZenveNo.MelleFen;
	using Direct3DBuffers;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	using Rendering.Text;
	using uj953BkXsCePgwIoar;
	using Images;

	class GdiTriangleRenderer : uj953BkXsCePgwIoar.SoftwareRenderer {
		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GdiTriangleRenderer(Graphics graphicsTarget) : base(graphicsTarget) {
			if (graphicsTarget != null) {
				// Turns off antialiasing, so filled triangles that touch do not show seams along
				// their shared edges.
				graphicsTarget.SmoothingMode = SmoothingMode.None;
			}
		}

		#endregion Constructors

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPrimitives(VertexBufferBase buffer) {
			CustomVertex.PositionColored[] vertices;
			short[] indices;

			Brush brush;
			PointF[] points;

			if (buffer.GetPrimitiveType() != PrimitiveType.TriangleList &&
			    buffer.GetPrimitiveType() != PrimitiveType.TriangleStrip) {
				base.DrawPrimitives(buffer);
				return;
			}
			vertices = buffer.GetVertices();
			indices = buffer.GetIndices();
			// One brush covers the whole primitive, so per-vertex colours are flattened to a
			// single fill. A null brush means nothing is drawn at all.
			brush = GetDarkestBrush(vertices);
			if (brush == null) {
				return;
			}
			points = ToPointFArray(vertices);
			using (GraphicsPath path = new GraphicsPath()) {
				if (vertices == null) {
					graphics.FillPath(brush, path);
					return;
				}
				if (indices != null) {
					switch (buffer.GetPrimitiveType()) {
						case PrimitiveType.TriangleList:
							// Index list: each group of three indices forms one triangle.
							for (short i = 0; i < indices.Length; i += 3) {
								AddTriangle(path, points, indices[i], indices[i + 1], indices[i + 2]);
							}
							break;
						case PrimitiveType.TriangleStrip:
							// Strip: each window of three consecutive indices forms a triangle.
							// For example, indices 0,1,2,3 give (0,1,2) and (1,2,3).
							for (short i = 0; i < indices.Length - 2; i += 1) {
								AddTriangle(path, points, indices[i], indices[i + 1], indices[i + 2]);
							}
							break;
					}
					graphics.FillPath(brush, path);
					return;
				}
				switch (buffer.GetPrimitiveType()) {
					case PrimitiveType.TriangleList:
						// Without indices, vertices are used in order in the same grouping as
						// above.
						for (short i = (short)0; i < vertices.Length; i += 3) {
							AddTriangle(path, points, i, (short)(i + 1), (short)(i + 2));
						}
						break;
					case PrimitiveType.TriangleStrip:
						for (short i = (short)0; i < vertices.Length - 2; i += 1) {
							AddTriangle(path, points, i, (short)(i + 1), (short)(i + 2));
						}
						break;
				}
				graphics.FillPath(brush, path);
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawImage(ImageSource source, Vector3 position, Vector3 offset, double scale) {
			Vector3 location = position + offset;
			Point point = Point.Round(Vector3ToPointF(location));
			try {
				Image image = source.GetFullImage();
				// Width and height are the full image size divided by scale. Adding half the full
				// size minus half the scaled size centres the result within the full-size
				// footprint. For example, a 100-pixel-wide image at scale 2 is drawn 50 wide,
				// starting 25 pixels right of the point.
				float width = (float)((double)source.GetFullImage().Width / scale);
				float height = (float)((double)source.GetFullImage().Height / scale);
				float halfWidth = (float)((double)source.GetFullImage().Width / 2.0);
				float halfHeight = (float)((double)source.GetFullImage().Height / 2.0);
				graphics.DrawImage(image, (float)point.X + (halfWidth - width / 2f), (float)point.Y + (halfHeight - height / 2f), width, height);
			} catch (Exception) {
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void
			DrawText(TextMeasure textMeasure, string text, ContentAlignment alignment, Rectangle bounds, Color color) {
			base.DrawText(textMeasure, text, alignment, bounds, SoftwareRenderer.BlendWithBackground(color));
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void
			DrawPolyline(D3DLineAdapter lineAdapter, Vector3[] points, Color color, LineStyle style) {
			base.DrawPolyline(lineAdapter, points, SoftwareRenderer.BlendWithBackground(color), style);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void DrawLine(PointF[] points, short startIndex, short endIndex, Color color) {
			base.DrawLine(points, startIndex, endIndex, SoftwareRenderer.BlendWithBackground(color));
		}


		/// <summary>
		/// Only the first and third vertex colours are compared, and the second is ignored. The one
		/// with the lower lightness is used, with ties keeping the first. The result is a solid
		/// brush despite the method name, and a zero-alpha pick yields null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Brush
			CreateGradientBrush(CustomVertex.PositionColored first, CustomVertex.PositionColored second,
			           CustomVertex.PositionColored third) {
			Color color = Color.FromArgb(first.Color);
			Color otherColor = Color.FromArgb(third.Color);
			if (GetLightness(color) > GetLightness(otherColor)) {
				color = otherColor;
			}
			if (color.A == 0) {
				return null;
			}
			return GetSolidBrush(color);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Brush GetSolidBrush(Color color) {
			return base.GetSolidBrush(SoftwareRenderer.BlendWithBackground(color));
		}


		/// <summary>
		/// On ties the earliest vertex wins, because only a strictly lower score replaces the
		/// current pick. An empty array leaves Color.Transparent, whose zero alpha returns null, so
		/// nothing is drawn.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Brush GetDarkestBrush(CustomVertex.PositionColored[] vertices) {
			if (vertices == null) {
				return null;
			}
			float lowest = float.MaxValue;
			Color darkest = Color.Transparent;
			foreach (CustomVertex.PositionColored vertex in vertices) {
				Color color = Color.FromArgb(vertex.Color);
				float lightness = GetLightness(color);
				if (lowest <= lightness) {
					continue;
				}
				lowest = lightness;
				darkest = color;
			}
			if (darkest.A == 0) {
				return null;
			}
			return GetSolidBrush(darkest);
		}


		/// <summary>
		/// Scales the RGB sum by the inverse of alpha. For example, A=0 with R=G=B=255 gives
		/// 255·765/1020 = 191.25, and any colour with A=255 gives 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static float GetLightness(Color color) {
			return ((float)(255 - color.A) * (float)(color.R + color.G + color.B)) / 1020f;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddTriangle(GraphicsPath path, PointF[] points, int first, int second, int third) {
			path.AddPolygon(new[] {
				points[first],
				points[second],
				points[third],
			});
		}

		#endregion Methods
	}
}
