/*
 * Draws a data series as a polyline and pairs it with a text marker labelled "Trend" whose colour
 * and coordinate system follow the curve. UpdateGeometry converts the data points into pixel
 * vectors in the `lines` array, and Draw passes that array to the drawing strategy through a line
 * adapter that AttachToChart fetches for the current width. All three work under `lock (this)`, so
 * Draw never reads an array that is only half converted.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using ZALNERO.Multilinguism;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ChartRendering;
using LineAdapters;
using Rendering2;

namespace ZenveNo.MelleFen
{
    public class LineCurve : Curve
    {
        private float lineWidth = 1;

        private LineStyle curveStyle;

        private D3DLineAdapter line;

        protected internal Vector3[] lines;

        protected internal CurveTextMarker textMarker;
        private bool textMarkerVisible;

        public CurveTextMarker CurveTextMarker
        {
            get { return textMarker; }
        }

        public float LineWidth
        {
            get { return lineWidth; }
            set 
            {
                lineWidth = value;                
                // AttachToChart fetches a new adapter for the new width and, through the base
                // call, sets uiChanged.
                AttachToChart(parent);
            }
        }

        public bool TextMarkerVisible
        {
            get { return textMarkerVisible; }
            set
            {
                // Only a real change acts, so setting the same value twice never adds the marker
                // to the chart twice.
                if (textMarkerVisible != value)
                {
                    textMarkerVisible = value;
                    // When the curve is not in the chart, the marker is removed and hidden even
                    // though the flag now reads true.
                    if (textMarkerVisible && parent.CurveExist(this))
                    {
                        textMarker.SetAutoFlip(false);
                        parent.AddMarker(textMarker);
                    }
                    else
                    {
                        parent.RemoveMarker(textMarker);
                        textMarker.Hidden = true;
                    }
                }
            }
        }

        public override Color Color
        {
            get { return color; }
            set 
            { 
                color = value;
                textMarker.TextColor = value;
                // The label text takes the curve colour and gets no background box.
                textMarker.FillColor = Color.Transparent;
                uiChanged = true;
            }
        }

        /// <summary>
        ///     Style of the line the curve is drawn with.
        /// </summary>
        /// <value>The style of the curve.</value>
        public LineStyle LineStyle
        {
            get { return curveStyle; }
            set { curveStyle = value; }
        }

        public bool HideLine
        {
            get { return Hidden; }
            set { Hidden = value; }
        }

        internal LineCurve(Chart parent)
            : base(parent, CurveType.Line)
        {
            lineWidth = 1;
            curveStyle = LineStyle.Continuous;
            lines = new Vector3[0];
            textMarker = new CurveTextMarker(parent, false, false, ContentAlignment.TopCenter);
            // Tag links the marker back to this curve.
            textMarker.Tag = this;
            textMarker.Position = new XYPoint(40, -0.5);
            textMarker.Text = MlStringResMan.String("Trend");
            textMarker.ShadowSize = 3f;
            // Registering the marker means GuiElement.DoDispose disposes it along with the curve.
            AddDisposable(textMarker);
        }

        /// <summary>
        ///     Gets or sets the coordinate system in which this curve should
        ///     paint its values.
        /// </summary>
        /// <value>The coordinate system.</value>
        public override CoordinateSystem CoordinateSystem
        {
            get { return coordinateSystem; }
            set 
            { 
                coordinateSystem = value;
                textMarker.CoordinateSystem = value;
            }
        }

        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                // Passing `lines` by ref lets the conversion reuse the array or replace it when
                // the point count changes.
                coordinateSystem.ToVector3Points(dataPoints, 0, ref lines);
            }
        }

        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            // A polyline needs at least two points, and LineStyle.None means nothing is drawn.
            if (lines == null || lines.Length <= 1
                || curveStyle == LineStyle.None) return;
            lock (this)
            {
                drawingStrategy.DrawPolyline(line, lines, color, curveStyle);
            }
        }

        internal override void AttachToChart(Chart parent)
        {
            ChartRenderer cs = parent.GetDeviceHost();
            base.AttachToChart(parent);
            lock (this)
            {
                line = cs.GetScaleEntry(lineWidth);
            }
        }

        internal override void OnCurveChanged()
        {
            // parent is null after disposal, so the check keeps this call from failing then.
            if (parent != null) parent.RemoveMarker(textMarker);
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            textMarker.Dispose();
            lines = null;
        }
    }
}
