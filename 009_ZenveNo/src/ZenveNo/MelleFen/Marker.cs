/*
 * Holds a chart marker's data position and the axes it may move along, and routes geometry updates
 * and mouse events for subclasses to build on. Setting CoordinateSystem, Position or
 * ScreenPosition sets the inherited uiChanged flag. ScreenPosition converts pixels to data
 * coordinates through the coordinate system and copies only the moveable components, so a marker
 * fixed in X keeps its X while dragged. UpdateGeometry forwards to DrawMarker and Draw to
 * DrawBackground, both empty here, so subclasses override those two. The internal On methods let
 * the chart raise the public mouse events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenveNo.GeneralSuiteAndModuleInterface;
using Rendering2;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Base of the chart markers: an element at a data position that the mouse can hit and drag
    /// along the axes it is moveable on.
    /// </summary>
    public abstract class Marker : GuiElement
    {
        protected bool xPositionMoveable;
        protected bool yPositionMoveable;
        /// <summary>
        /// Kept as a field so ScreenPosition can change X and Y separately; the chart assembly can
        /// reach it too.
        /// </summary>
        protected internal XYPoint position;

        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;
        public event MouseEventHandler MouseClicked;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;

        internal Marker(Chart parent, bool xPositionMoveable, bool yPositionMoveable)
            : base(parent)
        {
            this.xPositionMoveable = xPositionMoveable;
            this.yPositionMoveable = yPositionMoveable;
        }

        public virtual CoordinateSystem CoordinateSystem
        {
            get { return coordinateSystem; }
            set
            {
                coordinateSystem = value;
                uiChanged = true;
            }
        }

        /// <summary>
        /// Position in data coordinates.
        /// </summary>
        public XYPoint Position
        {
            get { return position; }
            set
            {
                position = value;
                uiChanged = true;
            }
        }

        /// <summary>
        /// Position in screen pixels. Setting it moves the marker only along its moveable axes.
        /// </summary>
        public Point ScreenPosition
        {
            // Needs a coordinate system set first; the pixel conversion is the coordinate
            // system's.
            get { return coordinateSystem.ToScreen(position); }
            set
            {
                XYPoint p = coordinateSystem.FromScreen(value);
                // Example: a marker moveable only in X, set to a pixel that maps to data point (5,
                // 7), takes X 5 and keeps its old Y.
                if (xPositionMoveable)
                    position.X = p.X;
                if (yPositionMoveable)
                    position.Y = p.Y;
                uiChanged = true;
            }
        }

        /// <summary>
        /// Changing the moveable axes does not set uiChanged; it only affects later ScreenPosition
        /// sets.
        /// </summary>
        public bool XPositionMoveable
        {
            get { return xPositionMoveable; }
            set { xPositionMoveable = value; }
        }

        public bool YPositionMoveable
        {
            get { return yPositionMoveable; }
            set { yPositionMoveable = value; }
        }

        /// <summary>
        /// Each subclass decides whether a screen point falls on it.
        /// </summary>
        internal abstract bool HitTest(Point location);

        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            DrawMarker(drawingStrategy);
        }

        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            DrawBackground(drawingStrategy);
        }

        /// <summary>
        /// Lays out the marker's geometry.
        /// </summary>
        internal virtual void DrawMarker(DrawingStrategy drawingStrategy)
        {
        }

        /// <summary>
        /// Draws the marker's geometry.
        /// </summary>
        internal virtual void DrawBackground(DrawingStrategy drawingStrategy)
        {
        }

        /// <summary>
        /// Size defaults to the text size, which is 0 here, so a marker without text measures 0 by
        /// 0 unless a subclass overrides.
        /// </summary>
        internal virtual int GetWidth()
        {
            return GetTextWidth();
        }

        internal virtual int GetHeight()
        {
            return GetTextHeight();
        }

        internal virtual int GetTextWidth()
        {
            return 0;
        }

        internal virtual int GetTextHeight()
        {
            return 0;
        }

        /// <summary>
        /// Each On method raises its event only when a handler is attached, and passes on the given
        /// sender.
        /// </summary>
        internal void OnMouseEnter(object sender, EventArgs e)
        {
            if (MouseEnter != null) MouseEnter(sender, e);
        }

        internal void OnMouseLeave(object sender, EventArgs e)
        {
            if (MouseLeave != null) MouseLeave(sender, e);
        }

        internal void OnMouseClicked(object sender, MouseEventArgs e)
        {
            if (MouseClicked != null) MouseClicked(sender, e);
        }

        internal void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (MouseDown != null) MouseDown(sender, e);
        }

        internal void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (MouseUp != null) MouseUp(sender, e);
        }
    }
}
